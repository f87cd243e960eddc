// Stand-in for the Unity engine's rendering, audio and immediate-mode GUI: nothing is drawn;
// renderers keep what they would show, sounds and lines are recorded in EngineLoop, and a
// screenshot is the blank frame in the camera's background colour, written as a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored and the sprite is always named "capture"; Unity uses both
        /// to cut and place the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = "capture" }; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }

        // Reads the frame, which here is the camera's background alone.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color bg = Camera.main != null ? Camera.main.backgroundColor : Color.black;
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = bg;
        }

        /// <summary>
        /// Does nothing here, where Unity uploads the changed pixels to the GPU; ReadPixels already
        /// writes the array that EncodeToPNG reads.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw.WriteByte(ToByte(c.r)); raw.WriteByte(ToByte(c.g)); raw.WriteByte(ToByte(c.b));
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, width); BigEndian(header, 4, height);
            header[8] = 8; header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xffffffff;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] c = new byte[4];
            BigEndian(c, 0, (int)~crc);
            s.Write(c);
        }
    }

    // Orthographic, 100 pixels a world unit on the 720 x 1280 screen.
    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's default is 5; 6.4 gives 1280 / (2 × 6.4) = 100 pixels a unit.
        /// </summary>
        public float orthographicSize = 6.4f;
        public Color backgroundColor = Color.black;

        /// <summary>
        /// Unlike Unity, a disabled camera is still returned: only the tag and the presence of the
        /// component are checked.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject o in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = o.GetComponent<Camera>();
                    if (c != null) return c;
                }
                return null;
            }
        }

        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public void Play() { if (!mute) EngineLoop.played.Add(name); }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();
        public Material(Shader shader) { name = shader.name; }
        public void SetInt(string name, int value) { ints[name] = value; }
        public bool SetPass(int pass) { return true; }
    }

    // Lines drawn go to EngineLoop.lines, in world space.
    public static class GL
    {
        public const int LINES = 1;
        static Stack<Matrix4x4> stack = new Stack<Matrix4x4>();
        static Matrix4x4 matrix = Matrix4x4.identity;
        static List<Vector3> vertices = new List<Vector3>();

        public static void PushMatrix() { stack.Push(matrix); }
        public static void PopMatrix() { matrix = stack.Count > 0 ? stack.Pop() : Matrix4x4.identity; }
        public static void MultMatrix(Matrix4x4 m) { matrix = m; }
        /// <summary>
        /// The mode is ignored: whatever is drawn between Begin and End is taken as pairs of line
        /// ends, unlike Unity, which also draws triangles and quads.
        /// </summary>
        public static void Begin(int mode) { vertices.Clear(); }
        /// <summary>
        /// Colour is dropped, so recorded lines carry none; Gizmos.color is likewise never applied.
        /// </summary>
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { vertices.Add(matrix.MultiplyPoint(v)); }
        public static void End()
        {
            for (int i = 0; i + 1 < vertices.Count; i += 2) EngineLoop.lines.Add(new[] { vertices[i], vertices[i + 1] });
            vertices.Clear();
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { EngineLoop.lines.Add(new[] { from, to }); }
    }

    // GUI coordinates: origin top-left. A button is hit on the frame a press lands in its rect.
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            Vector3 m = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
    public enum CullMode { Off = 0, Front = 1, Back = 2 }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
