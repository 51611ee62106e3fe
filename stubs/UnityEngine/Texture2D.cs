// Stand-in for UnityEngine.Texture2D (Unity engine), written from the calls in src/.
// Holds its pixels; EncodeToPNG writes a real PNG of them and LoadImage reads one back (8-bit RGB/RGBA PNGs,
// the kind EncodeToPNG writes); other image bytes are kept as they are with the size from their header.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        Color32[] pixels;
        byte[] undecoded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        /// <summary>
        /// textureFormat and mipChain are ignored here, so pixels are always 32-bit RGBA. Unity
        /// creates the texture in the given format, with mipmaps when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            pixels[y * width + x] = color;
            undecoded = null;
        }

        // Copies from the active RenderTexture; with no renderer its pixels are blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
            }
        }

        /// <summary>
        /// Empty here, since pixels are read straight from the array. Unity's Apply uploads the
        /// changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            int w = BigEndian(data, 16), h = BigEndian(data, 20);
            // Only PNG data passes this check, whereas Unity's LoadImage also decodes JPG data;
            // here JPG returns false.
            if (data[1] != 'P' || data[2] != 'N' || data[3] != 'G' || w <= 0 || h <= 0) return false;
            width = w;
            height = h;
            pixels = new Color32[w * h];
            // For PNGs that DecodePng rejects, every pixel stays blank here, unlike Unity, which
            // decodes them.
            undecoded = DecodePng(data, pixels, w, h) ? null : data;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            if (undecoded != null) return undecoded;
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            WriteBigEndian(ihdr, 0, width);
            WriteBigEndian(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static bool DecodePng(byte[] data, Color32[] target, int w, int h)
        {
            byte bitDepth = data[24], colorType = data[25], interlace = data[28];
            if (bitDepth != 8 || (colorType != 6 && colorType != 2) || interlace != 0) return false;
            int bpp = colorType == 6 ? 4 : 3;
            MemoryStream idat = new MemoryStream();
            for (int pos = 8; pos + 8 <= data.Length;)
            {
                int len = BigEndian(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "IDAT") idat.Write(data, pos + 8, len);
                pos += 12 + len;
            }
            idat.Position = 0;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
            byte[] bytes = raw.ToArray();
            int stride = w * bpp;
            if (bytes.Length < h * (stride + 1)) return false;
            byte[] prev = new byte[stride], line = new byte[stride];
            for (int row = 0; row < h; row++)
            {
                int filter = bytes[row * (stride + 1)];
                Array.Copy(bytes, row * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? line[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                    line[i] = (byte)(line[i] + add);
                }
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    int o = x * bpp;
                    target[y * w + x] = new Color32(line[o], line[o + 1], line[o + 2], bpp == 4 ? line[o + 3] : (byte)255);
                }
                byte[] t = prev;
                prev = line;
                line = t;
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(body);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc(head, body));
            s.Write(crc);
        }

        static uint Crc(byte[] head, byte[] body)
        {
            uint c = 0xFFFFFFFF;
            void Add(byte[] b, int from)
            {
                for (int i = from; i < b.Length; i++)
                {
                    c ^= b[i];
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            Add(head, 4);
            Add(body, 0);
            return c ^ 0xFFFFFFFF;
        }

        static int BigEndian(byte[] b, int i)
        {
            return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        }

        static void WriteBigEndian(byte[] b, int i, int v)
        {
            b[i] = (byte)(v >> 24);
            b[i + 1] = (byte)(v >> 16);
            b[i + 2] = (byte)(v >> 8);
            b[i + 3] = (byte)v;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }
}
