// Stand-in for the missing MainEffect.fx and the effect compiler, which runs only on Windows:
// writes Data/MainEffect.xnb in the compiled-effect format MonoGame DesktopGL reads, holding every
// parameter and technique the game names, drawn by plain GLSL. Usage: MainEffect <output.xnb>
using System.Collections.Generic;
using System.IO;
using System.Text;

static class Program
{
    // Parameter class and type as the effect reader numbers them.
    const byte Scalar = 0, Vector = 1, Matrix = 2, Object = 3;
    const byte Single = 3, Texture2D = 7, TextureCube = 9;

    // Name, class, type, rows, columns. The first three are in the vertex constant buffer,
    // the next three in the pixel one, and Texture is the one sampled.
    static readonly (string, byte, byte, byte, byte)[] sParameters =
    {
        ("World", Matrix, Single, 4, 4), ("View", Matrix, Single, 4, 4), ("Projection", Matrix, Single, 4, 4),
        ("DiffuseColor", Vector, Single, 1, 4), ("LightPosition", Vector, Single, 1, 3), ("Shininess", Scalar, Single, 1, 1),
        ("Texture", Object, Texture2D, 0, 0),
        ("ShadowView", Matrix, Single, 4, 4), ("ShadowProjection", Matrix, Single, 4, 4),
        ("ShadowMap", Object, Texture2D, 0, 0), ("ShadowMapClips", Vector, Single, 1, 4),
        ("BroadShadowView", Matrix, Single, 4, 4), ("BroadShadowProjection", Matrix, Single, 4, 4),
        ("BroadShadowMap", Object, Texture2D, 0, 0), ("BroadShadowMapClips", Vector, Single, 1, 4),
        ("DepthMap", Object, Texture2D, 0, 0), ("EnvironmentMap", Object, TextureCube, 0, 0),
        ("NormalMap", Object, Texture2D, 0, 0), ("ShadowStrength", Scalar, Single, 1, 1),
        ("BlurStepSize", Scalar, Single, 1, 1), ("PlayerPosition", Vector, Single, 1, 4),
        ("Velvet", Scalar, Single, 1, 1), ("BillboardBoost", Scalar, Single, 1, 1),
        ("Time", Scalar, Single, 1, 1), ("InvTextureDim", Vector, Single, 1, 2),
    };
    const int TextureParameter = 6;

    // One pixel shader mode per material technique, in the order of MaterialManager's names.
    static readonly string[] sMaterials = { "Default", "GrayScale", "InvertColor", "AllWhite", "Shadow", "Water", "Glass", "FullBright" };

    const string MainVertexShader = @"#version 110
uniform vec4 vs_uniforms_vec4[12];
uniform vec4 posFixup;
attribute vec4 vs_v0;
attribute vec4 vs_v1;
attribute vec4 vs_v2;
varying vec3 vWorldPos;
varying vec3 vNormal;
varying vec2 vTex;
vec4 mul(vec4 p, int m)
{
    return vec4(dot(p, vs_uniforms_vec4[m]), dot(p, vs_uniforms_vec4[m + 1]), dot(p, vs_uniforms_vec4[m + 2]), dot(p, vs_uniforms_vec4[m + 3]));
}
void main()
{
    vec4 world = mul(vec4(vs_v0.xyz, 1.0), 0);
    gl_Position = mul(mul(world, 4), 8);
    vWorldPos = world.xyz;
    vNormal = mul(vec4(vs_v1.xyz, 0.0), 0).xyz;
    vTex = vs_v2.xy;
" + PositionFixup;

    const string ScreenVertexShader = @"#version 110
uniform vec4 posFixup;
attribute vec4 vs_v0;
attribute vec4 vs_v2;
varying vec2 vTex;
void main()
{
    gl_Position = vec4(vs_v0.xy, 0.0, 1.0);
    vTex = vs_v2.xy;
" + PositionFixup;

    const string PositionFixup = @"    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
";

    const string DepthPixelShader = @"#version 110
void main()
{
    gl_FragColor = vec4(vec3(gl_FragCoord.z), 1.0);
}
";

    const string ScreenPixelShader = @"#version 110
uniform sampler2D ps_s0;
varying vec2 vTex;
void main()
{
    gl_FragColor = texture2D(ps_s0, vTex);
}
";

    // The texture times DiffuseColor, lit from LightPosition; the blend is premultiplied.
    const string MaterialPixelShader = @"
uniform vec4 ps_uniforms_vec4[3];
uniform sampler2D ps_s0;
varying vec3 vWorldPos;
varying vec3 vNormal;
varying vec2 vTex;
void main()
{
    vec4 t = texture2D(ps_s0, vTex);
    vec3 rgb = t.rgb * ps_uniforms_vec4[0].rgb;
    float a = ps_uniforms_vec4[0].a;
    vec3 n = normalize(vNormal);
    float diffuse = max(dot(n, normalize(ps_uniforms_vec4[1].xyz - vWorldPos)), 0.0);
    float light = 0.55 + 0.45 * diffuse;
    float specular = ps_uniforms_vec4[2].x * pow(diffuse, 24.0);
#if MODE == 1
    rgb = vec3(dot(rgb * light, vec3(0.3, 0.59, 0.11)));
#elif MODE == 2
    rgb = (1.0 - rgb) * light;
#elif MODE == 3
    rgb = vec3(1.0);
#elif MODE == 4
    rgb = vec3(0.0);
    a *= 0.5;
#elif MODE == 5
    rgb = mix(rgb, vec3(0.2, 0.45, 0.8), 0.7) * light;
    a *= 0.6;
#elif MODE == 6
    rgb = rgb * light + specular;
    a *= 0.6;
#elif MODE == 0
    rgb = rgb * light + specular;
#endif
    gl_FragColor = vec4(rgb * a, a);
}
";

    static void Main(string[] args)
    {
        MemoryStream effect = new MemoryStream();
        BinaryWriter w = new BinaryWriter(effect);
        w.Write(Encoding.ASCII.GetBytes("MGFX"));
        w.Write((byte)10);
        w.Write((byte)0);
        w.Write(0x4d61696e);

        // Constant buffers: World, View, Projection for the vertex shader, the material values
        // for the pixel shader.
        w.Write(2);
        WriteConstantBuffer(w, "vs_uniforms_vec4", 0, 64);
        WriteConstantBuffer(w, "ps_uniforms_vec4", 3, 16);

        List<string> pixelShaders = new List<string> { DepthPixelShader, ScreenPixelShader };
        foreach (string material in sMaterials)
        {
            pixelShaders.Add("#version 110\n#define MODE " + (pixelShaders.Count - 2) + MaterialPixelShader);
        }
        w.Write(2 + pixelShaders.Count);
        WriteShader(w, true, MainVertexShader, false, 0, new[] { "vs_v0", "vs_v1", "vs_v2" });
        WriteShader(w, true, ScreenVertexShader, false, -1, new[] { "vs_v0", null, "vs_v2" });
        for (int i = 0; i < pixelShaders.Count; i++)
        {
            WriteShader(w, false, pixelShaders[i], i > 0, i > 1 ? 1 : -1, new string[0]);
        }

        w.Write(sParameters.Length);
        foreach ((string name, byte parameterClass, byte type, byte rows, byte columns) in sParameters)
        {
            w.Write(parameterClass);
            w.Write(type);
            w.Write(name);
            w.Write("");
            w.Write(0);
            w.Write(rows);
            w.Write(columns);
            w.Write(0);
            w.Write(0);
            for (int i = 0; i < rows * columns; i++)
            {
                w.Write(0f);
            }
        }

        // Techniques: Depth, FinalComposite, then one per material; each one pass.
        w.Write(2 + sMaterials.Length);
        WriteTechnique(w, "Depth", 0, 2);
        WriteTechnique(w, "FinalComposite", 1, 3);
        for (int i = 0; i < sMaterials.Length; i++)
        {
            WriteTechnique(w, sMaterials[i], 0, 4 + i);
        }
        w.Write(Encoding.ASCII.GetBytes("MGFX"));
        w.Flush();

        byte[] effectBytes = effect.ToArray();
        MemoryStream xnb = new MemoryStream();
        BinaryWriter x = new BinaryWriter(xnb);
        x.Write(Encoding.ASCII.GetBytes("XNBd"));
        x.Write((byte)5);
        x.Write((byte)0);
        x.Write(0);
        x.Write7BitEncodedInt(1);
        x.Write("Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework");
        x.Write(0);
        x.Write7BitEncodedInt(0);
        x.Write7BitEncodedInt(1);
        x.Write(effectBytes.Length);
        x.Write(effectBytes);
        x.Seek(6, SeekOrigin.Begin);
        x.Write((int)xnb.Length);
        x.Flush();

        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[0])));
        File.WriteAllBytes(args[0], xnb.ToArray());
    }

    // Parameters from the first given one on, the given stride apart.
    static void WriteConstantBuffer(BinaryWriter w, string name, int firstParameter, int stride)
    {
        w.Write(name);
        w.Write((short)(3 * stride));
        w.Write(3);
        for (int i = 0; i < 3; i++)
        {
            w.Write(firstParameter + i);
            w.Write((ushort)(i * stride));
        }
    }

    // The attributes are the position, the normal and the texture coordinate, in that order;
    // a null one is left out.
    static void WriteShader(BinaryWriter w, bool isVertexShader, string source, bool samplesTexture, int constantBuffer, string[] attributes)
    {
        byte[] code = Encoding.UTF8.GetBytes(source);
        w.Write(isVertexShader);
        w.Write(code.Length);
        w.Write(code);

        w.Write((byte)(samplesTexture ? 1 : 0));
        if (samplesTexture)
        {
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write(false);
            w.Write("ps_s0");
            w.Write((byte)TextureParameter);
        }

        w.Write((byte)(constantBuffer >= 0 ? 1 : 0));
        if (constantBuffer >= 0)
        {
            w.Write((byte)constantBuffer);
        }

        byte[] usages = { 0, 3, 2 };
        List<int> used = new List<int>();
        for (int i = 0; i < attributes.Length; i++)
        {
            if (attributes[i] != null)
                used.Add(i);
        }
        w.Write((byte)used.Count);
        foreach (int i in used)
        {
            w.Write(attributes[i]);
            w.Write(usages[i]);
            w.Write((byte)0);
            w.Write((short)0);
        }
    }

    static void WriteTechnique(BinaryWriter w, string name, int vertexShader, int pixelShader)
    {
        w.Write(name);
        w.Write(0);
        w.Write(1);
        w.Write("P0");
        w.Write(0);
        w.Write(vertexShader);
        w.Write(pixelShader);
        w.Write(false);
        w.Write(false);
        w.Write(false);
    }
}
