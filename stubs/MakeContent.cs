// Stand-in for the XNA content pipeline, which can't run here (MonoGame's content tool builds no
// models nor effects on these machines): writes SeaWolf's placeholder art as MonoGame DesktopGL
// .xnb files, and the ParticleFX effect as GLSL in MonoGame's OpenGL effect format (MGFX).
// The art is missing: every model is the same plain cube (-1 to 1), tinted for the red or blue team;
// the textures are plain images and the sounds are silent. SpriteFont1 is built from SpriteFont1.spritefont.
// Run from the repository root: dotnet run stubs/MakeContent.cs
using System;
using System.IO;
using System.Text;

const string Dir = "src/SeaWolf/Project/SeaWolf/SeaWolf/Content";
const string Readers = "Microsoft.Xna.Framework.Content.";

float[] grey = { 0.5f, 0.5f, 0.5f }, red = { 0.8f, 0.1f, 0.1f }, blue = { 0.1f, 0.2f, 0.9f };
foreach (string name in new[] { "WaterBox", "SkyBox", "LightTower", "LightTower2", "Sphere" })
    Cube(name, grey);
foreach (string name in new[] { "Missle", "Rowboat", "Sailboat", "Speedboat", "Tugboat", "Yacht", "Ship", "Freighter" })
{
    Cube(name + "r", red);
    Cube(name + "b", blue);
}

Texture("Particle", 8, 8, (x, y) => new byte[] { 255, 255, 255, 255 });
Texture("ParticleColors", 3, 1, (x, y) => new byte[] { 255, (byte)(40 + 90 * x), 0, 255 });
Texture("Title1", 600, 200, (x, y) => new byte[] { 20, 40, 110, 255 });
Texture("Title2", 500, 150, (x, y) => new byte[] { 110, 20, 20, 255 });

for (int i = 1; i <= 6; i++)
{
    Sound("EX" + i, 5512);
    Sound("SC" + i, 5512);
}
Sound("SeaSound", 22050);

ParticleFX();

void Xnb(string name, string[] readers, int sharedResources, Action<BinaryWriter> write)
{
    var body = new MemoryStream();
    var w = new BinaryWriter(body);
    w.Write7BitEncodedInt(readers.Length);
    foreach (string reader in readers)
    {
        w.Write(Readers + reader);
        w.Write(0);
    }
    w.Write7BitEncodedInt(sharedResources);
    write(w);
    w.Flush();

    var file = new BinaryWriter(File.Create(Path.Combine(Dir, name + ".xnb")));
    file.Write(Encoding.ASCII.GetBytes("XNBd"));
    file.Write((byte)5);
    file.Write((byte)0);
    file.Write((uint)(10 + body.Length));
    file.Write(body.ToArray());
    file.Close();
}

void Floats(BinaryWriter w, params float[] values)
{
    foreach (float value in values) w.Write(value);
}

// One bone, one mesh of one part: 24 vertices (position, normal, texture coordinate) and 12 triangles
// wound clockwise from outside, drawn with a BasicEffect of the given diffuse colour.
void Cube(string name, float[] diffuse)
{
    string[] readers = { "ModelReader", "VertexBufferReader", "VertexDeclarationReader", "IndexBufferReader", "BasicEffectReader" };
    Xnb(name, readers, 3, w =>
    {
        w.Write7BitEncodedInt(1);
        w.Write(1u);
        w.Write7BitEncodedInt(0);
        Floats(w, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
        w.Write((byte)0);
        w.Write(0u);

        w.Write(1);
        w.Write7BitEncodedInt(0);
        w.Write((byte)1);
        Floats(w, 0, 0, 0, (float)Math.Sqrt(3));
        w.Write7BitEncodedInt(0);
        w.Write(1);
        w.Write(0); w.Write(24); w.Write(0); w.Write(12);
        w.Write7BitEncodedInt(0);
        w.Write7BitEncodedInt(1); w.Write7BitEncodedInt(2); w.Write7BitEncodedInt(3);
        w.Write((byte)1);
        w.Write7BitEncodedInt(0);

        w.Write7BitEncodedInt(2);
        w.Write(32); w.Write(3);
        w.Write(0); w.Write(2); w.Write(0); w.Write(0);
        w.Write(12); w.Write(2); w.Write(3); w.Write(0);
        w.Write(24); w.Write(1); w.Write(2); w.Write(0);
        w.Write(24u);
        int[][] faces = { new[] { 0, 1, 2 }, new[] { 1, 2, 0 }, new[] { 2, 0, 1 } };
        foreach (int[] axes in faces)
            foreach (int sign in new[] { 1, -1 })
            {
                // Corners n + a*u + b*v, with u x v = n
                var n = new float[3]; var u = new float[3]; var v = new float[3];
                n[axes[0]] = sign; u[axes[1]] = sign; v[axes[2]] = 1;
                foreach (var (a, b) in new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) })
                {
                    Floats(w, n[0] + a * u[0] + b * v[0], n[1] + a * u[1] + b * v[1], n[2] + a * u[2] + b * v[2]);
                    Floats(w, n[0], n[1], n[2], (a + 1) / 2, (1 - b) / 2);
                }
            }

        w.Write7BitEncodedInt(4);
        w.Write((byte)1);
        w.Write(72);
        for (short face = 0; face < 6; face++)
            foreach (short corner in new short[] { 0, 2, 1, 0, 3, 2 })
                w.Write((short)(face * 4 + corner));

        w.Write7BitEncodedInt(5);
        w.Write("");
        Floats(w, diffuse);
        Floats(w, 0, 0, 0, 0, 0, 0, 16, 1);
        w.Write((byte)0);
    });
}

void Texture(string name, int width, int height, Func<int, int, byte[]> pixel)
{
    Xnb(name, new[] { "Texture2DReader" }, 0, w =>
    {
        w.Write7BitEncodedInt(1);
        w.Write(0); w.Write(width); w.Write(height); w.Write(1);
        w.Write(width * height * 4);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                w.Write(pixel(x, y));
    });
}

// Silent 16-bit mono PCM at 22050 Hz, looping over all of its samples
void Sound(string name, int samples)
{
    Xnb(name, new[] { "SoundEffectReader" }, 0, w =>
    {
        w.Write7BitEncodedInt(1);
        w.Write(18);
        w.Write((short)1); w.Write((short)1); w.Write(22050); w.Write(44100); w.Write((short)2); w.Write((short)16); w.Write((short)0);
        w.Write(samples * 2);
        w.Write(new byte[samples * 2]);
        w.Write(0); w.Write(samples);
        w.Write(samples * 1000 / 22050);
    });
}

// Technique1: each vertex's position times WorldViewProjection, each pixel theTexture's colour times particleColor
void ParticleFX()
{
    const string precision = "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n\n";
    string vertexShader = precision + @"uniform vec4 vs_uniforms_vec4[4];
uniform vec4 posFixup;
attribute vec4 vs_v0;
attribute vec4 vs_v1;
varying vec4 vTexCoord0;

void main()
{
    gl_Position.x = dot(vs_v0, vs_uniforms_vec4[0]);
    gl_Position.y = dot(vs_v0, vs_uniforms_vec4[1]);
    gl_Position.z = dot(vs_v0, vs_uniforms_vec4[2]);
    gl_Position.w = dot(vs_v0, vs_uniforms_vec4[3]);
    vTexCoord0 = vs_v1;
    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
";
    string pixelShader = precision + @"uniform vec4 ps_uniforms_vec4[1];
uniform sampler2D ps_s0;
varying vec4 vTexCoord0;

void main()
{
    gl_FragColor = texture2D(ps_s0, vTexCoord0.xy) * ps_uniforms_vec4[0];
}
";
    var blob = new MemoryStream();
    var w = new BinaryWriter(blob);
    w.Write(Encoding.ASCII.GetBytes("MGFX"));
    w.Write((byte)10);
    w.Write((byte)0);
    w.Write(0x5EA3F0F1);

    // Constant buffers: WorldViewProjection (parameter 1) for the vertex shader, particleColor (2) for the pixel shader
    w.Write(2);
    w.Write("vs_uniforms_vec4"); w.Write((short)64); w.Write(1); w.Write(1); w.Write((ushort)0);
    w.Write("ps_uniforms_vec4"); w.Write((short)16); w.Write(1); w.Write(2); w.Write((ushort)0);

    w.Write(2);
    w.Write(true);
    w.Write(Encoding.ASCII.GetByteCount(vertexShader)); w.Write(Encoding.ASCII.GetBytes(vertexShader));
    w.Write((byte)0);
    w.Write((byte)1); w.Write((byte)0);
    w.Write((byte)2);
    w.Write("vs_v0"); w.Write((byte)0); w.Write((byte)0); w.Write((short)0);
    w.Write("vs_v1"); w.Write((byte)2); w.Write((byte)0); w.Write((short)1);

    w.Write(false);
    w.Write(Encoding.ASCII.GetByteCount(pixelShader)); w.Write(Encoding.ASCII.GetBytes(pixelShader));
    w.Write((byte)1);
    w.Write((byte)0); w.Write((byte)0); w.Write((byte)0); w.Write(false); w.Write("ps_s0"); w.Write((byte)0);
    w.Write((byte)1); w.Write((byte)1);
    w.Write((byte)0);

    // Parameters: class, type, name, semantic, annotations, rows, columns, elements, struct members, defaults
    w.Write(3);
    w.Write((byte)3); w.Write((byte)7); w.Write("theTexture"); w.Write(""); w.Write(0);
    w.Write((byte)0); w.Write((byte)0); w.Write(0); w.Write(0);
    w.Write((byte)2); w.Write((byte)3); w.Write("WorldViewProjection"); w.Write(""); w.Write(0);
    w.Write((byte)4); w.Write((byte)4); w.Write(0); w.Write(0);
    w.Write(new byte[64]);
    w.Write((byte)1); w.Write((byte)3); w.Write("particleColor"); w.Write(""); w.Write(0);
    w.Write((byte)1); w.Write((byte)4); w.Write(0); w.Write(0);
    w.Write(new byte[16]);

    w.Write(1);
    w.Write("Technique1"); w.Write(0);
    w.Write(1);
    w.Write("Pass1"); w.Write(0); w.Write(0); w.Write(1);
    w.Write(new byte[3]);
    w.Write(Encoding.ASCII.GetBytes("MGFX"));
    w.Flush();

    Xnb("ParticleFX", new[] { "EffectReader" }, 0, x =>
    {
        x.Write7BitEncodedInt(1);
        x.Write((int)blob.Length);
        x.Write(blob.ToArray());
    });
}
