/*
 * Builds small indexed triangle meshes on the CPU and uploads them to GPU vertex and index buffers
 * for drawing through the global graphics device. A mesh is built in a fixed order.
 * BeginCreateNewMesh sets the vertex layout and opens building, AddVertex, AddTriangle and AddQuad
 * append to two lists, and EndCreateNewMesh copies those lists into write-only GPU buffers and
 * closes building. Drawing needs SetupForRender to bind the buffers before Draw issues the indexed
 * draw call. Static getters lazily build and cache shared meshes: a full-screen quad, a unit box,
 * a two-sided billboard, and a cube with rounded edges and corners made from flat faces, swept
 * edge strips and subdivided corner patches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BradaDex
{
    public class CustomModel
    {
        /// <summary>
        /// Vertex layout of 32 bytes: position at byte 0, normal at 12 and texture coordinate at
        /// 24. The field order must match the offsets in VertexElements, because SetData copies the
        /// structs in their field order.
        /// </summary>
        public struct CustomVertex
        {
            public CustomVertex(Vector3 position, Vector3 normal, Vector2 texture)
            {
                mPosition = position;
                mNormal = normal;
                mTexture = texture;
            }
            public Vector3 mPosition;
            public Vector3 mNormal;
            public Vector2 mTexture;

            /// <summary>
            /// Three floats, then three, then two, at 4 bytes each, gives 32 bytes per vertex.
            /// </summary>
            public static int SizeInBytes = sizeof(float) * 3 + sizeof(float) * 3 + sizeof(float) * 2;

            /// <summary>
            /// Offsets 0, 12 and 24 follow from the two 12-byte Vector3 fields that come before the
            /// Vector2. Changing a field's type or order means updating these offsets and
            /// SizeInBytes together.
            /// </summary>
            public static VertexElement[] VertexElements = new VertexElement[]
                {
                    new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                    new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                    new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
                };
        }

        /// <summary>
        /// CPU-side copy of every vertex added. The index that AddVertex returns is the vertex's
        /// position in this list. The list is not cleared after upload, so GetPositions can still
        /// read it.
        /// </summary>
        public List<CustomVertex> mVertices = new List<CustomVertex>();

        /// <summary>
        /// Holds three entries per triangle. Indices are stored as 16-bit shorts, so a vertex index
        /// above 32767 does not survive the cast in AddTriangle.
        /// </summary>
        public List<short> mIndices = new List<short>();

        /// <summary>
        /// Stay null until EndCreateNewMesh first runs on this instance.
        /// </summary>
        public VertexBuffer mVertexBuffer = null;
        public IndexBuffer mIndexBuffer = null;
        public VertexDeclaration mVertexDeclaration = null;
        /// <summary>
        /// mBytesPerVertex is set when a build opens; the two counts are set when it closes and are
        /// then passed to the draw call.
        /// </summary>
        public int mBytesPerVertex;
        public int mNumTriangles;
        public int mNumVertices;

        /// <summary>
        /// Returns positions in vertex-list order, so entry i here is vertex index i as used by the
        /// triangles. It reads the CPU list because the GPU buffers are created write-only.
        /// </summary>
        public Vector3[] GetPositions()
        {
            Vector3[] positions = new Vector3[mVertices.Count];

            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = mVertices[i].mPosition;
            }
            return positions;
        }

        /// <summary>
        /// True between BeginCreateNewMesh and EndCreateNewMesh. The Add methods require it to be
        /// set, and Draw requires it to be clear.
        /// </summary>
        bool mCreatingMesh = false;
        /// <summary>
        /// Opens a build and fixes the vertex declaration and stride from CustomVertex. It does not
        /// clear mVertices or mIndices, so a second build on the same instance appends to the
        /// earlier data.
        /// </summary>
        public void BeginCreateNewMesh()
        {
            mVertexDeclaration = new VertexDeclaration(CustomVertex.VertexElements);
            mBytesPerVertex = CustomVertex.SizeInBytes;
            mCreatingMesh = true;
        }

        /// <summary>
        /// Returns the new vertex's index, which is the value AddTriangle and AddQuad expect. For
        /// example, the fourth vertex added returns 3.
        /// </summary>
        public int AddVertex(Vector3 position, Vector3 normal, Vector2 texture)
        {
            RenroTro.Verify(mCreatingMesh, "Oops, Must be creating a mesh for this to be called.");

            mVertices.Add(new CustomVertex(position, normal, texture));
            return mVertices.Count - 1;
        }

        /// <summary>
        /// The order v0, v1, v2 sets the triangle's winding. The shape builders below flip this
        /// order for faces that point the opposite way.
        /// </summary>
        public void AddTriangle(int v0, int v1, int v2)
        {
            RenroTro.Verify(mCreatingMesh, "Oops, Must be creating a mesh for this to be called.");

            mIndices.Add((short)v0);
            mIndices.Add((short)v1);
            mIndices.Add((short)v2);
        }

        /// <summary>
        /// Splits quad v0-v1-v2-v3 along the v2-v0 diagonal into (v0,v1,v2) and (v2,v3,v0). Both
        /// triangles keep the winding of the quad's vertex order.
        /// </summary>
        public void AddQuad(int v0, int v1, int v2, int v3)
        {
            RenroTro.Verify(mCreatingMesh, "Oops, Must be creating a mesh for this to be called.");

            AddTriangle(v0, v1, v2);
            AddTriangle(v2, v3, v0);
        }
        
        


        /// <summary>
        /// Closes a build by uploading both lists to new GPU buffers on the global device, so that
        /// device must already exist. The vertex and triangle counts that Draw uses are recorded
        /// here.
        /// </summary>
        public void EndCreateNewMesh()
        {
            GraphicsDevice device = Globals.gGraphicsDeviceManager.GraphicsDevice;
            RenroTro.Verify(mCreatingMesh, "Oops, Must be creating a mesh for this to be called.");

            mVertexBuffer = new VertexBuffer(
                device, 
                mVertexDeclaration, mVertices.Count, 
                BufferUsage.WriteOnly);
            mVertexBuffer.SetData<CustomVertex>(mVertices.ToArray());
            mNumVertices = mVertices.Count;

            // SixteenBits matches the short element type of mIndices and the SetData<short> call;
            // all three have to change together.
            mIndexBuffer = new IndexBuffer(
                device,
                IndexElementSize.SixteenBits,
                mIndices.Count,
                BufferUsage.WriteOnly);
            mIndexBuffer.SetData<short>(mIndices.ToArray());
            // Each triangle adds three indices. For example, the box's 36 indices give 12
            // triangles.
            mNumTriangles = mIndices.Count / 3;            

            mCreatingMesh = false;
        }

        /// <summary>
        /// Binds this model's buffers on the shared device. Draw does not bind anything itself, so
        /// this must run before Draw, and again after another model's buffers have been bound.
        /// </summary>
        public void SetupForRender()
        {
            GraphicsDevice device = Globals.gGraphicsDeviceManager.GraphicsDevice;
            device.SetVertexBuffer(mVertexBuffer);
            device.Indices = mIndexBuffer;

        }

        
        /// <summary>
        /// Draws the whole mesh as a triangle list starting at index 0 with no base vertex offset.
        /// It uses whatever buffers are currently bound, so SetupForRender must come first.
        /// </summary>
        public void Draw()
        {
            GraphicsDevice device = Globals.gGraphicsDeviceManager.GraphicsDevice;
            RenroTro.Verify(!mCreatingMesh, "Oops, Must NOT be creating a mesh for this to be called.");

            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, mNumVertices, 0, mNumTriangles);
        }

        /// <summary>
        /// Built on the first call and cached, so later calls return the same instance. The corners
        /// span -1 to 1 in X and Y at Z 0, and texture V increases as Y decreases.
        /// </summary>
        static public CustomModel GetFullScreenQuad()
        {
            if (sFullScreenQuad == null)
            {
                sFullScreenQuad = new CustomModel();
                sFullScreenQuad.BeginCreateNewMesh();
                int v0 = sFullScreenQuad.AddVertex(new Vector3(1, 1, 0), new Vector3(0, 0, 1), new Vector2(.999f, .0f));
                int v1 = sFullScreenQuad.AddVertex(new Vector3(1, -1, 0), new Vector3(0, 0, 1), new Vector2(.999f, .999f));
                int v2 = sFullScreenQuad.AddVertex(new Vector3(-1, -1, 0), new Vector3(0, 0, 1), new Vector2(0, .999f));
                int v3 = sFullScreenQuad.AddVertex(new Vector3(-1, 1, 0), new Vector3(0, 0, 1), new Vector2(0, 0f));
                // Same split that AddQuad(v0, v1, v2, v3) would produce.
                sFullScreenQuad.AddTriangle(v0, v1, v2);
                sFullScreenQuad.AddTriangle(v2, v3, v0);
                sFullScreenQuad.EndCreateNewMesh();
            }
            return sFullScreenQuad;
        }

        /// <summary>
        /// Lazily created caches for the static getters. Each stays null until its getter first
        /// runs.
        /// </summary>
        static private CustomModel sFullScreenQuad = null;
        static private CustomModel sBoxModel = null;
        /// <summary>
        /// Unit cube centred on the origin, with each side running from -0.5 to 0.5. It is built
        /// from six separate quads so each face carries its own flat normal. Each corner position
        /// therefore appears in three vertices, giving 24 vertices and 12 triangles in all.
        /// </summary>
        static public CustomModel GetBox()
        {
            if (sBoxModel == null)
            {
                sBoxModel = new CustomModel();
                sBoxModel.BeginCreateNewMesh();
                // front
                int v0 = sBoxModel.AddVertex(new Vector3(-.5f, -.5f, .5f), new Vector3(0, 0, 1), new Vector2(0, 1));
                int v1 = sBoxModel.AddVertex(new Vector3(-.5f, .5f, .5f), new Vector3(0, 0, 1), new Vector2(0, 0));
                int v2 = sBoxModel.AddVertex(new Vector3(.5f, .5f, .5f), new Vector3(0, 0, 1), new Vector2(1, 0));
                int v3 = sBoxModel.AddVertex(new Vector3(.5f, -.5f, .5f), new Vector3(0, 0, 1), new Vector2(1, 1));
                sBoxModel.AddTriangle(v0, v1, v2);
                sBoxModel.AddTriangle(v2, v3, v0);
                
                // back
                v0 = sBoxModel.AddVertex(new Vector3(-.5f, -.5f, -.5f), new Vector3(0, 0, -1), new Vector2(1, 1));
                v1 = sBoxModel.AddVertex(new Vector3(-.5f, .5f, -.5f), new Vector3(0, 0, -1), new Vector2(1, 0));
                v2 = sBoxModel.AddVertex(new Vector3(.5f, .5f, -.5f), new Vector3(0, 0, -1), new Vector2(0, 0));
                v3 = sBoxModel.AddVertex(new Vector3(.5f, -.5f, -.5f), new Vector3(0, 0, -1), new Vector2(0, 1));
                // Index order here is reversed compared with the front face (v0, v2, v1), since
                // this face points along -Z and needs the opposite winding.
                sBoxModel.AddTriangle(v0, v2, v1);
                sBoxModel.AddTriangle(v2, v0, v3);

                // Right
                v0 = sBoxModel.AddVertex(new Vector3(.5f, -.5f, -.5f), new Vector3(1, 0, 0), new Vector2(0, 1));
                v1 = sBoxModel.AddVertex(new Vector3(.5f, .5f, -.5f), new Vector3(1, 0, 0), new Vector2(0, 0));
                v2 = sBoxModel.AddVertex(new Vector3(.5f, .5f, .5f), new Vector3(1, 0, 0), new Vector2(1, 0));
                v3 = sBoxModel.AddVertex(new Vector3(.5f, -.5f, .5f), new Vector3(1, 0, 0), new Vector2(1, 1));
                // Reversed order is used here as well. Which order a face uses depends on how its
                // four corners are listed relative to its normal.
                sBoxModel.AddTriangle(v0, v2, v1);
                sBoxModel.AddTriangle(v2, v0, v3);
                
                // Left
                v0 = sBoxModel.AddVertex(new Vector3(-.5f, -.5f, -.5f), new Vector3(-1, 0, 0), new Vector2(0, 1));
                v1 = sBoxModel.AddVertex(new Vector3(-.5f, .5f, -.5f), new Vector3(-1, 0, 0), new Vector2(0, 0));
                v2 = sBoxModel.AddVertex(new Vector3(-.5f, .5f, .5f), new Vector3(-1, 0, 0), new Vector2(1, 0));
                v3 = sBoxModel.AddVertex(new Vector3(-.5f, -.5f, .5f), new Vector3(-1, 0, 0), new Vector2(1, 1));
                sBoxModel.AddTriangle(v0, v1, v2);
                sBoxModel.AddTriangle(v2, v3, v0);

                // Top
                v0 = sBoxModel.AddVertex(new Vector3(-.5f, .5f, -.5f), new Vector3(0, 1, 0), new Vector2(0, 1));
                v1 = sBoxModel.AddVertex(new Vector3(-.5f, .5f, .5f), new Vector3(0, 1, 0), new Vector2(0, 0));
                v2 = sBoxModel.AddVertex(new Vector3(.5f, .5f, .5f), new Vector3(0, 1, 0), new Vector2(1, 0));
                v3 = sBoxModel.AddVertex(new Vector3(.5f, .5f, -.5f), new Vector3(0, 1, 0), new Vector2(1, 1));
                sBoxModel.AddTriangle(v0, v2, v1);
                sBoxModel.AddTriangle(v2, v0, v3);

                // Bottom
                v0 = sBoxModel.AddVertex(new Vector3(-.5f, -.5f, -.5f), new Vector3(0, -1, 0), new Vector2(0, 1));
                v1 = sBoxModel.AddVertex(new Vector3(-.5f, -.5f, .5f), new Vector3(0, -1, 0), new Vector2(0, 0));
                v2 = sBoxModel.AddVertex(new Vector3(.5f, -.5f, .5f), new Vector3(0, -1, 0), new Vector2(1, 0));
                v3 = sBoxModel.AddVertex(new Vector3(.5f, -.5f, -.5f), new Vector3(0, -1, 0), new Vector2(1, 1));
                sBoxModel.AddTriangle(v0, v1, v2);
                sBoxModel.AddTriangle(v2, v3, v0);

                sBoxModel.EndCreateNewMesh();
            }
            return sBoxModel;
        }

        static private CustomModel sBeveledCubeModel = null;
        /// <summary>
        /// Cube of half-size 0.5 whose edges and corners are rounded with radius 0.15. It has six
        /// flat faces shrunk to ±0.35, twelve quarter-turn strips from AddBeveledEdge and eight
        /// patches from AddBeveledCorner, all sharing the inner offset 0.5 - 0.15 = 0.35. With
        /// these arguments the mesh has 24 + 12·32 + 8·192 = 1944 vertices and 12 + 12·16 + 8·64 =
        /// 716 triangles, which stays within the 16-bit index range.
        /// </summary>
        static public CustomModel GetBeveledCube()
        {
            if (sBeveledCubeModel == null)
            {
                sBeveledCubeModel = new CustomModel();
                sBeveledCubeModel.BeginCreateNewMesh();


                // front
                int v0 = sBeveledCubeModel.AddVertex(new Vector3(-.35f, -.35f, .5f), new Vector3(0, 0, 1), new Vector2(0, 1));
                int v1 = sBeveledCubeModel.AddVertex(new Vector3(-.35f, .35f, .5f), new Vector3(0, 0, 1), new Vector2(0, 0));
                int v2 = sBeveledCubeModel.AddVertex(new Vector3(.35f, .35f, .5f), new Vector3(0, 0, 1), new Vector2(1, 0));
                int v3 = sBeveledCubeModel.AddVertex(new Vector3(.35f, -.35f, .5f), new Vector3(0, 0, 1), new Vector2(1, 1));
                sBeveledCubeModel.AddTriangle(v0, v1, v2);
                sBeveledCubeModel.AddTriangle(v2, v3, v0);

                // back
                v0 = sBeveledCubeModel.AddVertex(new Vector3(-.35f, -.35f, -.5f), new Vector3(0, 0, -1), new Vector2(1, 1));
                v1 = sBeveledCubeModel.AddVertex(new Vector3(-.35f, .35f, -.5f), new Vector3(0, 0, -1), new Vector2(1, 0));
                v2 = sBeveledCubeModel.AddVertex(new Vector3(.35f, .35f, -.5f), new Vector3(0, 0, -1), new Vector2(0, 0));
                v3 = sBeveledCubeModel.AddVertex(new Vector3(.35f, -.35f, -.5f), new Vector3(0, 0, -1), new Vector2(0, 1));
                sBeveledCubeModel.AddTriangle(v0, v2, v1);
                sBeveledCubeModel.AddTriangle(v2, v0, v3);

                // Right
                v0 = sBeveledCubeModel.AddVertex(new Vector3(.5f, -.35f, -.35f), new Vector3(1, 0, 0), new Vector2(0, 1));
                v1 = sBeveledCubeModel.AddVertex(new Vector3(.5f, .35f, -.35f), new Vector3(1, 0, 0), new Vector2(0, 0));
                v2 = sBeveledCubeModel.AddVertex(new Vector3(.5f, .35f, .35f), new Vector3(1, 0, 0), new Vector2(1, 0));
                v3 = sBeveledCubeModel.AddVertex(new Vector3(.5f, -.35f, .35f), new Vector3(1, 0, 0), new Vector2(1, 1));
                sBeveledCubeModel.AddTriangle(v0, v2, v1);
                sBeveledCubeModel.AddTriangle(v2, v0, v3);

                // Left
                v0 = sBeveledCubeModel.AddVertex(new Vector3(-.5f, -.35f, -.35f), new Vector3(-1, 0, 0), new Vector2(0, 1));
                v1 = sBeveledCubeModel.AddVertex(new Vector3(-.5f, .35f, -.35f), new Vector3(-1, 0, 0), new Vector2(0, 0));
                v2 = sBeveledCubeModel.AddVertex(new Vector3(-.5f, .35f, .35f), new Vector3(-1, 0, 0), new Vector2(1, 0));
                v3 = sBeveledCubeModel.AddVertex(new Vector3(-.5f, -.35f, .35f), new Vector3(-1, 0, 0), new Vector2(1, 1));
                sBeveledCubeModel.AddTriangle(v0, v1, v2);
                sBeveledCubeModel.AddTriangle(v2, v3, v0);

                // Top
                v0 = sBeveledCubeModel.AddVertex(new Vector3(-.35f, .5f, -.35f), new Vector3(0, 1, 0), new Vector2(0, 1));
                v1 = sBeveledCubeModel.AddVertex(new Vector3(-.35f, .5f, .35f), new Vector3(0, 1, 0), new Vector2(0, 0));
                v2 = sBeveledCubeModel.AddVertex(new Vector3(.35f, .5f, .35f), new Vector3(0, 1, 0), new Vector2(1, 0));
                v3 = sBeveledCubeModel.AddVertex(new Vector3(.35f, .5f, -.35f), new Vector3(0, 1, 0), new Vector2(1, 1));
                sBeveledCubeModel.AddTriangle(v0, v2, v1);
                sBeveledCubeModel.AddTriangle(v2, v0, v3);

                // Bottom
                v0 = sBeveledCubeModel.AddVertex(new Vector3(-.35f, -.5f, -.35f), new Vector3(0, -1, 0), new Vector2(0, 1));
                v1 = sBeveledCubeModel.AddVertex(new Vector3(-.35f, -.5f, .35f), new Vector3(0, -1, 0), new Vector2(0, 0));
                v2 = sBeveledCubeModel.AddVertex(new Vector3(.35f, -.5f, .35f), new Vector3(0, -1, 0), new Vector2(1, 0));
                v3 = sBeveledCubeModel.AddVertex(new Vector3(.35f, -.5f, -.35f), new Vector3(0, -1, 0), new Vector2(1, 1));
                sBeveledCubeModel.AddTriangle(v0, v1, v2);
                sBeveledCubeModel.AddTriangle(v2, v3, v0);

                
                // Each call names the two faces an edge joins. The strip sweeps from the first
                // normal toward the second, around their cross product. For example, (1,0,0) with
                // (0,1,0) rounds the edge where X and Y are both 0.5.
                AddBeveledEdge(sBeveledCubeModel, new Vector3(1, 0, 0), new Vector3(0, 1, 0), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(0, 1, 0), new Vector3(-1, 0, 0), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(-1, 0, 0), new Vector3(0, -1, 0), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(0, -1, 0), new Vector3(1, 0, 0), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(0, 0, 1), new Vector3(0, 1, 0), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(0, -1, 0), new Vector3(0, 0, 1), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(0, 0, -1), new Vector3(0, -1, 0), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(0, 1, 0), new Vector3(0, 0, -1), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(0, 0, 1), new Vector3(-1, 0, 0), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(1, 0, 0), new Vector3(0, 0, 1), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(0, 0, -1), new Vector3(1, 0, 0), 0.5f, .15f, 3);
                AddBeveledEdge(sBeveledCubeModel, new Vector3(-1, 0, 0), new Vector3(0, 0, -1), 0.5f, .15f, 3);

                // In each call, faceForward is the direction that gets rotated and faceUp and
                // faceLeft are the rotation axes. The patch is centred at 0.35·(faceForward +
                // faceUp - faceLeft), so this first call puts it at (0.35, 0.35, 0.35). These four
                // calls cover the +Z corners.
                AddBeveledCorner(sBeveledCubeModel,  new Vector3(0, 0, 1), new Vector3(0, 1, 0), new Vector3(-1, 0, 0), 0.5f, .15f, 3);
                AddBeveledCorner(sBeveledCubeModel, new Vector3(0, 0, 1), new Vector3(-1, 0, 0), new Vector3 (0,-1,0), 0.5f, .15f, 3);
                AddBeveledCorner(sBeveledCubeModel, new Vector3(0, 0, 1), new Vector3(0, -1, 0), new Vector3 (1,0,0), 0.5f, .15f, 3);
                AddBeveledCorner(sBeveledCubeModel, new Vector3(0, 0, 1), new Vector3(1, 0, 0), new Vector3(0, 1, 0), 0.5f, .15f, 3);
                
                // These four cover the -Z corners. For example, (1,0,0)+(0,1,0)-(0,0,1) centres
                // the first at 0.35·(1,1,-1), so the eight calls reach all eight sign
                // combinations.
                AddBeveledCorner(sBeveledCubeModel, new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1), 0.5f, .15f, 3);
                AddBeveledCorner(sBeveledCubeModel, new Vector3(0,-1, 0), new Vector3(1, 0, 0), new Vector3(0,0,1), 0.5f, .15f, 3);
                AddBeveledCorner(sBeveledCubeModel, new Vector3(-1,0, 0), new Vector3(0, -1, 0), new Vector3(0,0,1), 0.5f, .15f, 3);
                AddBeveledCorner(sBeveledCubeModel, new Vector3(0, 1, 0), new Vector3(-1, 0, 0), new Vector3(0,0,1), 0.5f, .15f, 3);

                sBeveledCubeModel.EndCreateNewMesh();
            }
            return sBeveledCubeModel;
        }

        /// <summary>
        /// Line segment used while subdividing corner patches. Its points live in the 2D angle
        /// space (Z stays 0) that ConvertToWorldSpace maps to directions.
        /// </summary>
        struct SubDEdge
        {
            public Vector3 mP0;
            public Vector3 mP1;

            public void Setup(Vector3 p0, Vector3 p1)
            {
                mP0 = p0;
                mP1 = p1;
            }

            public Vector3 GetMidPoint()
            {
                return (mP0 + mP1) * 0.5f;
            }

            /// <summary>
            /// Splits this segment at its midpoint into edge0, running from the start to the
            /// middle, and edge1, running from the middle to the end.
            /// </summary>
            public void Subdivide(ref SubDEdge edge0, ref SubDEdge edge1)
            {
                Vector3 midPoint = GetMidPoint();

                edge0.mP0 = mP0;
                edge0.mP1 = midPoint;

                edge1.mP0 = midPoint;
                edge1.mP1 = mP1;
            }
        };

        /// <summary>
        /// Triangle held as three edges. Its vertices are read as each edge's start point mP0, and
        /// those are the points AddBeveledCorner emits.
        /// </summary>
        struct SubDTriangle
        {
            public SubDEdge mEdge0;
            public SubDEdge mEdge1;
            public SubDEdge mEdge2;

            /// <summary>
            /// Builds a closed edge loop p0→p1, p1→p2, p2→p0.
            /// </summary>
            public void Setup(Vector3 p0, Vector3 p1, Vector3 p2)
            {
                mEdge0.Setup(p0, p1);
                mEdge1.Setup(p1, p2);
                mEdge2.Setup(p2, p0);
            }

            /// <summary>
            /// Copies the edges as given. Nothing here checks that each edge ends where the next
            /// one begins.
            /// </summary>
            public void Setup(SubDEdge edge0, SubDEdge edge1, SubDEdge edge2)
            {
                mEdge0 = edge0;
                mEdge1 = edge1;
                mEdge2 = edge2;
            }

            /// <summary>
            /// Midpoint subdivision into four triangles. For a closed loop with corners a, b, c and
            /// midpoints mab, mbc, mca: tri0 is (a, mab, mca), tri1 is (mab, b, mbc), tri2 is the
            /// middle (mab, mbc, mca) and tri3 is (mca, mbc, c). Each keeps the parent's winding.
            /// </summary>
            public void Subdivide(ref SubDTriangle tri0, ref SubDTriangle tri1, ref SubDTriangle tri2, ref SubDTriangle tri3)
            {
                SubDEdge edge0 = new SubDEdge();
                SubDEdge edge1 = new SubDEdge();
                SubDEdge edge2 = new SubDEdge();

                edge0.Setup(mEdge0.mP0, mEdge0.GetMidPoint());
                edge1.Setup(mEdge0.GetMidPoint(), mEdge2.GetMidPoint());
                edge2.Setup(mEdge2.GetMidPoint(), mEdge2.mP1);
                tri0.Setup(edge0, edge1, edge2);

                tri1.Setup(mEdge0.GetMidPoint(), mEdge1.mP0, mEdge1.GetMidPoint());
                tri2.Setup(mEdge0.GetMidPoint(), mEdge1.GetMidPoint(), mEdge2.GetMidPoint());
                tri3.Setup(mEdge2.GetMidPoint(), mEdge1.GetMidPoint(), mEdge2.mP0);
            }
        };

        // Corner of the beveled cube has 3 faces. The coordinates here are defined in terms of
        // two of the face coordinates, and the angle space connecting the faces that we want to connect.
        static private void AddBeveledCorner(CustomModel model, Vector3 faceForward, Vector3 faceUp, Vector3 faceLeft, float boxRadius, float bevelRadius, int numSubDivisions)
        {
            // Each pass turns every triangle into four, so after n passes there are 4^n triangles,
            // which is 64 for the 3 passes the beveled cube uses. Both arrays hold 256, which is
            // enough for at most four passes.
            SubDTriangle[] TrisBefore = new SubDTriangle[256];
            SubDTriangle[] TrisAfter = new SubDTriangle[256];

            SubDEdge edge0 = new SubDEdge();
            SubDEdge edge1 = new SubDEdge();
            SubDEdge edge2 = new SubDEdge();

            // Starting patch in angle space, where an X or Y value from 0 to 1 stands for up to a
            // quarter turn in ConvertToWorldSpace. The emitted corners of this first triangle are
            // the edge starts (0,1), (0,0) and (1,0).
            edge0.Setup(new Vector3(0, 1, 0), new Vector3(0, 0, 0));
            edge1.Setup(new Vector3(0, 0, 0), new Vector3(1, 0, 0));
            edge2.Setup(new Vector3(1, 0, 0), new Vector3(1, 1, 0));

            TrisBefore[0].Setup(edge0, edge1, edge2);

            int numTrisBefore = 1;
            int numTrisAfter;
            // Subdivide writes into TrisAfter, then the arrays swap roles so the next pass reads
            // what this one wrote. After the loop, TrisBefore holds the final numTrisBefore
            // triangles.
            for (int iSub = 0; iSub < numSubDivisions; iSub++)
            {
                numTrisAfter = 0;
                for (int iTriBefore = 0; iTriBefore < numTrisBefore; iTriBefore++)
                {
                    TrisBefore[iTriBefore].Subdivide(ref TrisAfter[numTrisAfter], ref TrisAfter[numTrisAfter + 1], ref TrisAfter[numTrisAfter + 2], ref TrisAfter[numTrisAfter + 3]);
                    numTrisAfter += 4;
                }

                SubDTriangle[] temp = TrisBefore;
                TrisBefore = TrisAfter;
                TrisAfter = temp;

                numTrisBefore = numTrisAfter;
            }

            // Centre of the rounding: 0.35 along faceForward and faceUp and against faceLeft with
            // the cube's arguments. This is the inner corner where the shrunk faces would meet.
            Vector3 beveledFaceOffset = (faceForward + faceUp - faceLeft) * (boxRadius - bevelRadius);

            // Convert the triangles to world space.
            float normScale = bevelRadius;
            // Each vertex takes the unit direction as its normal, and bevelRadius times that
            // direction plus the corner offset as its position, so normals point straight out and
            // shade the corner smoothly. Vertices are not shared between triangles, and texture
            // coordinates are left at zero.
            for (int iTri = 0; iTri < numTrisBefore; iTri++)
            {
                Vector3 p0 = ConvertToWorldSpace(TrisBefore[iTri].mEdge0.mP0, faceForward, faceUp, faceLeft);
                Vector3 p1 = ConvertToWorldSpace(TrisBefore[iTri].mEdge1.mP0, faceForward, faceUp, faceLeft);
                Vector3 p2 = ConvertToWorldSpace(TrisBefore[iTri].mEdge2.mP0, faceForward, faceUp, faceLeft);

                int iVert0 = model.AddVertex(p0 * normScale + beveledFaceOffset, p0, new Vector2());
                int iVert1 = model.AddVertex(p1 * normScale + beveledFaceOffset, p1, new Vector2());
                int iVert2 = model.AddVertex(p2 * normScale + beveledFaceOffset, p2, new Vector2());

                model.AddTriangle(iVert0, iVert1, iVert2);
            }
        }

        /// <summary>
        /// Rotates faceForward about faceUp by Y quarter turns, then about faceLeft by X quarter
        /// turns; XNA applies row vectors left to right, so the first matrix acts first. For
        /// example, (0,0) returns faceForward unchanged, and (0,1) turns it 90° about faceUp.
        /// Rotations keep faceForward's length, so unit inputs give unit directions.
        /// </summary>
        static private Vector3 ConvertToWorldSpace(Vector3 angleSpacePoint, Vector3 faceForward, Vector3 faceUp, Vector3 faceLeft)
        {
            Matrix mat = Matrix.CreateFromAxisAngle(faceUp, angleSpacePoint.Y * MathHelper.PiOver2);
            mat *= Matrix.CreateFromAxisAngle(faceLeft, angleSpacePoint.X * MathHelper.PiOver2);
            return Vector3.TransformNormal(faceForward, mat);
        }

        // This creates the quads that will be used to round off the edges...
        static private void AddBeveledEdge(CustomModel model, Vector3 faceForward, Vector3 faceUp, float boxRadius, float bevelRadius, int numSlices)
        {
            // The slice count is 2^numSlices, which is 8 for the cube's 3, so numSlices counts
            // doublings rather than quads.
            int numSubDivisions = 1;
            for (int i = 0; i < numSlices; i++)
            {
                numSubDivisions *= 2;
            }

            // Sweep axis and direction along the edge. For example, faceForward (1,0,0) and faceUp
            // (0,1,0) give (0,0,1).
            Vector3 faceLeft = Vector3.Cross(faceForward, faceUp);
            int iVert0;
            int iVert1;
            int iVert2;
            int iVert3;

            Matrix mat;
            Vector3 normVec;
            // The strip's centre line sits 0.35 out along both faces. edgeOffset stretches it
            // ±0.35 along the edge, matching the trimmed face width.
            Vector3 beveledFaceOffset = (faceForward + faceUp) * (boxRadius - bevelRadius);
            float normScale = bevelRadius;
            Vector3 edgeOffset = faceLeft * (boxRadius - bevelRadius);
            // Each slice adds four vertices of its own: two at the start angle iSub/n and two at
            // the end angle (iSub+1)/n of the quarter turn. Neighbouring slices therefore
            // duplicate shared positions rather than sharing indices. For the (1,0,0),(0,1,0) edge
            // at iSub 0, normVec is (1,0,0) and iVert0 lands at (0.5, 0.35, 0.35), a corner of the
            // right face. At the last end angle normVec is (0,1,0), which reaches the top face at
            // y = 0.5.
            for (int iSub = 0; iSub < numSubDivisions; iSub++)
            {
                float angle = (((float)iSub) / numSubDivisions);
                mat = Matrix.CreateFromAxisAngle(faceLeft, angle * MathHelper.PiOver2);
                normVec = Vector3.TransformNormal(faceForward, mat);
                iVert0 = model.AddVertex(normVec * normScale + edgeOffset + beveledFaceOffset, normVec, new Vector2());
                iVert1 = model.AddVertex(normVec * normScale - edgeOffset + beveledFaceOffset, normVec, new Vector2());
                
                angle = (((float)(iSub + 1)) / numSubDivisions);
                mat = Matrix.CreateFromAxisAngle(faceLeft, angle * MathHelper.PiOver2);
                normVec = Vector3.TransformNormal(faceForward, mat);
                iVert2 = model.AddVertex(normVec * normScale + edgeOffset + beveledFaceOffset, normVec, new Vector2());
                iVert3 = model.AddVertex(normVec * normScale - edgeOffset + beveledFaceOffset, normVec, new Vector2());

                // Passed as (iVert1, iVert0, iVert2, iVert3), which gives triangles (iVert1,
                // iVert0, iVert2) and (iVert2, iVert3, iVert1) across the slice.
                model.AddQuad(iVert1, iVert0, iVert2, iVert3);
            }
        }

        static private CustomModel sBillboardModel = null;
        /// <summary>
        /// Square of side 1 in the Z = 0 plane, built as two coincident quads with normals +Z and
        /// -Z and opposite index orders, so each side has its own triangles. Texture U is mirrored
        /// on the back quad so the image is not reversed when seen from behind.
        /// </summary>
        static public CustomModel GetBillboard()
        {
            if (sBillboardModel == null)
            {
                sBillboardModel = new CustomModel();
                sBillboardModel.BeginCreateNewMesh();
                // front
                int v0 = sBillboardModel.AddVertex(new Vector3(-.5f, -.5f, 0f), new Vector3(0, 0, 1), new Vector2(0, 1));
                int v1 = sBillboardModel.AddVertex(new Vector3(-.5f, .5f, 0f), new Vector3(0, 0, 1), new Vector2(0, 0));
                int v2 = sBillboardModel.AddVertex(new Vector3(.5f, .5f, 0f), new Vector3(0, 0, 1), new Vector2(1, 0));
                int v3 = sBillboardModel.AddVertex(new Vector3(.5f, -.5f, 0f), new Vector3(0, 0, 1), new Vector2(1, 1));
                sBillboardModel.AddTriangle(v0, v1, v2);
                sBillboardModel.AddTriangle(v2, v3, v0);

                // back
                v0 = sBillboardModel.AddVertex(new Vector3(-.5f, -.5f, -0f), new Vector3(0, 0, -1), new Vector2(1, 1));
                v1 = sBillboardModel.AddVertex(new Vector3(-.5f, .5f, -0f), new Vector3(0, 0, -1), new Vector2(1, 0));
                v2 = sBillboardModel.AddVertex(new Vector3(.5f, .5f, -0f), new Vector3(0, 0, -1), new Vector2(0, 0));
                v3 = sBillboardModel.AddVertex(new Vector3(.5f, -.5f, -0f), new Vector3(0, 0, -1), new Vector2(0, 1));
                // Index order is reversed compared with the front quad, matching this quad's -Z
                // normal.
                sBillboardModel.AddTriangle(v0, v2, v1);
                sBillboardModel.AddTriangle(v2, v0, v3);

                sBillboardModel.EndCreateNewMesh();
            }
            return sBillboardModel;
        }
    }
}
