// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, TextureFormat, FilterMode, TextureWrapMode,
// RenderTexture, Sprite): real pixels (8 bits a channel, row 0 at the bottom as in Unity), PNG read and written by
// Png below; a RenderTexture holds one blank colour (what Camera.Render "drew").
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        int w, h;
        Color32[] pixels;

        public TextureFormat format { get; private set; }
        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }

        // Blank textures start opaque white (the engine's placeholder art), at a size real art has.
        public Texture2D() : this(256, 256) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Allocate(width, height);
        }

        void Allocate(int width, int height)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
        }

        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy.pixels = (Color32[])pixels.Clone();
            return copy;
        }

        int Index(int x, int y)
        {
            // Coordinates are always clamped here, whatever wrapMode says, whereas Unity repeats
            // them when wrapMode is Repeat.
            x = Math.Clamp(x, 0, w - 1);
            y = Math.Clamp(y, 0, h - 1);
            return y * w + x;
        }

        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, w, h); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = pixels[Index(x + i, y + j)];
            return result;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        /// <summary>
        /// Nothing is uploaded: the pixel array is the only copy, so edits show at once, while
        /// Unity shows them on the GPU only after Apply.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>
        /// Resizing refills every pixel with opaque white, where Unity leaves the new contents
        /// undefined.
        /// </summary>
        public bool Resize(int width, int height) { Allocate(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        // Copies from the active RenderTexture (or the screen), which is a blank frame of one colour.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            // Copies the single fill colour of the active RenderTexture, or opaque black when none
            // is active, instead of rendered pixels; recalculateMipMaps is ignored.
            Color32 c = rt != null ? rt.fill : new Color32(0, 0, 0, 255);
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, c);
        }

        public bool LoadImage(byte[] data)
        {
            // Only PNG is decoded here, while Unity also accepts JPG; format is left unchanged.
            if (!Png.Decode(data, out int width, out int height, out Color32[] decoded)) return false;
            w = width;
            h = height;
            pixels = decoded;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            return Png.Encode(w, h, pixels, alpha);
        }
    }

    public class RenderTexture : Texture
    {
        internal Color32 fill = new Color32(0, 0, 0, 255);

        public static RenderTexture active { get; set; }

        RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public void Release() { }

        /// <summary>
        /// Every call makes a new texture, whereas Unity reuses released ones from a pool;
        /// ReleaseTemporary here does nothing.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture(width, height, depthBuffer);
        }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        // A blank sprite over a white texture (placeholder art).
        public Sprite()
        {
            texture = new Texture2D();
            rect = new Rect(0f, 0f, texture.width, texture.height);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored here, while Unity keeps it as the sprite's pivot.
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    // PNG for Texture2D: writes 8-bit RGB/RGBA; reads 8-bit non-interlaced grey, grey+alpha, RGB, RGBA and palette.
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        static uint Crc(byte[] type, byte[] data)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in type) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteUInt(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            WriteUInt(s, (uint)data.Length);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            WriteUInt(s, Crc(t, data));
        }

        public static byte[] Encode(int w, int h, Color32[] px, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 c = px[y * w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
                    if (alpha) raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);

            var header = new MemoryStream();
            WriteUInt(header, (uint)w);
            WriteUInt(header, (uint)h);
            header.Write(new byte[] { 8, (byte)(channels == 4 ? 6 : 2), 0, 0, 0 }, 0, 5);

            var png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static int ReadInt(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }

        public static bool Decode(byte[] data, out int w, out int h, out Color32[] px)
        {
            w = h = 0;
            px = null;
            if (data == null || data.Length < 33) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            int colorType = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            for (int at = 8; at + 8 <= data.Length;)
            {
                int len = ReadInt(data, at);
                string type = System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
                int body = at + 8;
                if (len < 0 || body + len > data.Length) return false;
                if (type == "IHDR")
                {
                    w = ReadInt(data, body);
                    h = ReadInt(data, body + 4);
                    colorType = data[body + 9];
                    if (data[body + 8] != 8 || data[body + 12] != 0) return false;
                }
                else if (type == "PLTE") palette = data.AsSpan(body, len).ToArray();
                else if (type == "tRNS") trns = data.AsSpan(body, len).ToArray();
                else if (type == "IDAT") idat.Write(data, body, len);
                else if (type == "IEND") break;
                at = body + len + 4;
            }
            int bpp = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (bpp == 0 || w <= 0 || h <= 0 || (colorType == 3 && palette == null)) return false;

            int stride = w * bpp;
            var raw = new byte[(stride + 1) * h];
            idat.Position = 0;
            using (var zs = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = zs.Read(raw, read, raw.Length - read)) > 0) read += n;
                if (read < raw.Length) return false;
            }

            var cur = new byte[stride];
            var prev = new byte[stride];
            px = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int filter = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int add = filter switch
                    {
                        1 => a,
                        2 => b,
                        3 => (a + b) / 2,
                        4 => Paeth(a, b, c),
                        _ => 0,
                    };
                    cur[i] = (byte)(cur[i] + add);
                }
                int row = (h - 1 - y) * w;
                for (int x = 0; x < w; x++)
                {
                    int o = x * bpp;
                    Color32 col;
                    switch (colorType)
                    {
                        case 0: col = new Color32(cur[o], cur[o], cur[o], 255); break;
                        case 4: col = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
                        case 2: col = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
                        case 6: col = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
                        default:
                            int p = cur[o] * 3;
                            if (p + 2 >= palette.Length) p = 0;
                            col = new Color32(palette[p], palette[p + 1], palette[p + 2],
                                trns != null && cur[o] < trns.Length ? trns[cur[o]] : (byte)255);
                            break;
                    }
                    px[row + x] = col;
                }
                (prev, cur) = (cur, prev);
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }
}
