/*
 * Keeps one ModelData per ModelType, indexed by the enum value. Loaded models are stored with Set,
 * and the three custom ones come from CustomModel. PostLoadModels then reads each model's vertex
 * positions to give it a bounding box and sphere. Every loaded model must be Set before
 * PostLoadModels runs, and bounds are only valid after it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BradaDex
{
    /// <summary>
    /// Holds every model, loaded or custom, with the bounds Actor.Setup reads. The constructor
    /// registers the newest instance as the shared one returned by GetModelManager.
    /// </summary>
    public class ModelManager
    {
        /// <summary>
        /// The order of modelNames in LoadData; the last three are built at run time and Count
        /// must stay last.
        /// </summary>
        public enum ModelType
        {
            a,
            b,
            c,
            d,
            e,
            f,
            g,
            h,
            i,
            j,
            k,
            l,
            m,
            n,
            o,
            p,
            q,
            r,
            s,
            t,
            u,
            v,
            w,
            x,
            y,
            z,
            n0,
            n1,
            n2,
            n3,
            n4,
            n5,
            n6,
            n7,
            n8,
            n9,
            n10,
            triangle,
            circle,
            square,
            oval,
            rectangle,
            ball,
            plane,
            box,
            customBeveledCube,
            customBillboard,
            customBox,
            Count,
        };

        /// <summary>
        /// Set stores only the model; the bounds stay empty until PostLoadModels fills them.
        /// </summary>
        public class ModelData
        {
            public Model mModel;
            public BoundingSphere mBoundingSphere;
            public BoundingBox mBoundingBox;

            public void Set(Model model)
            {
                mModel = model;
            }
        }

        /// <summary>
        /// The constructor fills every slot, so entries are never null, but mModel stays null until
        /// it is set.
        /// </summary>
        public ModelData[] mModels = new ModelData[(int)ModelType.Count];
        public string[] mModelNames;

        public ModelManager()
        {
            for (int i = 0; i < mModels.Length; i++)
            {
                mModels[i] = new ModelData();
            }
            sModelManager = this;
        }

        private static ModelManager sModelManager = null;
        public static ModelManager GetModelManager()
        {
            return sModelManager;
        }

        /// <summary>
        /// Works out the bounds of every model from its vertices: a box around them, and a sphere
        /// at the box centre reaching the farthest vertex.
        /// </summary>
        public void PostLoadModels()
        {
            for (int i = 0; i < mModels.Length; i++)
            {
                System.Collections.Generic.List<Vector3> positions = new System.Collections.Generic.List<Vector3>();
                // Custom types take their positions from CustomModel. Every other type reads its
                // mModel, so a model that was never Set makes this throw.
                if (IsCustomModel((ModelType)i))
                {
                    positions.AddRange(GetCustomModel((ModelType)i).GetPositions());
                }
                else
                {
                    foreach (ModelMesh mesh in mModels[i].mModel.Meshes)
                    {
                        foreach (ModelMeshPart part in mesh.MeshParts)
                        {
                            // Finds where the position sits inside each vertex. The offset stays 0
                            // if there is no Position element, and the last one wins if there are
                            // several.
                            int offset = 0;
                            foreach (VertexElement element in part.VertexBuffer.VertexDeclaration.GetVertexElements())
                            {
                                if (element.VertexElementUsage == VertexElementUsage.Position)
                                    offset = element.Offset;
                            }
                            Vector3[] partPositions = new Vector3[part.NumVertices];
                            // Reads NumVertices Vector3s, one per VertexStride bytes, starting at
                            // the part's first vertex plus the position offset. For example,
                            // stride 32, VertexOffset 10 and offset 0 start reading at byte 320.
                            part.VertexBuffer.GetData(part.VertexOffset * part.VertexBuffer.VertexDeclaration.VertexStride + offset,
                                partPositions, 0, part.NumVertices, part.VertexBuffer.VertexDeclaration.VertexStride);
                            positions.AddRange(partPositions);
                        }
                    }
                }

                BoundingBox box = BoundingBox.CreateFromPoints(positions);
                // The sphere is centred on the box rather than fitted. Points (0,0,0), (2,0,0) and
                // (0,4,0) give a box up to (2,4,0), centre (1,2,0), and radius √5, about 2.24.
                Vector3 center = (box.Min + box.Max) * .5f;
                float radius = 0;
                foreach (Vector3 position in positions)
                {
                    radius = MathHelper.Max(radius, (position - center).Length());
                }
                mModels[i].mBoundingBox = box;
                mModels[i].mBoundingSphere = new BoundingSphere(center, radius);
            }
        }

        public ModelData GetModel(ModelType modelType)
        {
            return mModels[(int)modelType];
        }

        public static bool IsCustomModel(ModelType modelType)
        {
            return modelType == ModelType.customBeveledCube || modelType == ModelType.customBillboard || modelType == ModelType.customBox;
        }

        public static CustomModel GetCustomModel(ModelType modelType)
        {
            // Any loaded type gets null; PostLoadModels calls this only after IsCustomModel
            // passes.
            switch (modelType)
            {
                case ModelType.customBeveledCube:
                    return CustomModel.GetBeveledCube();
                case ModelType.customBillboard:
                    return CustomModel.GetBillboard();
                case ModelType.customBox:
                    return CustomModel.GetBox();
                default:
                    return null;
            }
        }
    }
}
