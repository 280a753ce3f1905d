// Stand-in for UnityEngine's cameras and textures: a plain renderer (Render fills the target with the background
// colour), RenderTexture, Texture2D.ReadPixels and a real PNG encoder; CanvasGroup and UnityEngine.UI.Image.
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f);

        public static Camera main => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public void Render()
        {
            if (targetTexture == null) return;
            for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = backgroundColor;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal Color[] pixels;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        /// <summary>
        /// The depth argument is ignored here, whereas Unity creates a depth buffer with that many
        /// bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // A null active texture throws here, whereas Unity reads from the screen instead.
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }

        /// <summary>
        /// Does nothing here, whereas Unity's Apply uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)(Mathf.Clamp01(v) * 255 + 0.5f));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width); WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xffffffff;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
}
