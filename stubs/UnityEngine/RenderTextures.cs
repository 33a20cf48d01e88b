// Stand-in for the Unity engine: Texture, Texture2D (with a real PNG encoder), RenderTexture, Cubemap and TextureFormat.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Pixel formats of a texture.
    /// </summary>
    public enum TextureFormat
    {
        /// <summary>Red, green and blue, 8 bits each.</summary>
        RGB24 = 3,
        /// <summary>Alpha, red, green and blue, 8 bits each.</summary>
        ARGB32 = 5
    }

    /// <summary>
    /// Base class of the textures. Nothing is drawn; the texture keeps its size.
    /// </summary>
    public class Texture : Object
    {
        internal int m_Width = 1;
        internal int m_Height = 1;

        /// <summary>Creates a 1 x 1 placeholder texture.</summary>
        protected internal Texture()
        {
        }

        /// <summary>Width of the texture in pixels.</summary>
        public virtual int width
        {
            get { return m_Width; }
        }

        /// <summary>Height of the texture in pixels.</summary>
        public virtual int height
        {
            get { return m_Height; }
        }
    }

    /// <summary>
    /// A texture whose pixels are kept in memory, so they can be set, read and written as a PNG.
    /// </summary>
    public class Texture2D : Texture
    {
        internal TextureFormat m_Format = TextureFormat.ARGB32;
        internal bool m_MipMap = true;
        internal Color[] m_Pixels;

        /// <summary>Creates a 1 x 1 placeholder texture (how missing art is made).</summary>
        internal Texture2D() : this(1, 1)
        {
        }

        /// <summary>
        /// Creates a blank texture (every pixel black and transparent) in ARGB32 with mipmaps.
        /// </summary>
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        /// <summary>
        /// Creates a blank texture (every pixel black and transparent) of the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = Math.Max(width, 1);
            m_Height = Math.Max(height, 1);
            m_Format = format;
            m_MipMap = mipmap;
            m_Pixels = new Color[m_Width * m_Height];
        }

        Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
                {
                    m_Pixels = new Color[m_Width * m_Height];
                }
                return m_Pixels;
            }
        }

        /// <summary>
        /// Sets every pixel from an array of width * height colours, row by row from the bottom;
        /// extra colours are ignored, a too short array changes nothing.
        /// </summary>
        public void SetPixels(Color[] colors)
        {
            Color[] pixels = Pixels;
            if (colors == null || colors.Length < pixels.Length)
            {
                Debug.LogError("SetPixels called with invalid number of pixels in the array");
                return;
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// Uploads the pixels to the graphics card; here the pixels are already where they are read.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Uploads the pixels, remaking the mipmaps if asked; here the pixels are already where
        /// they are read.
        /// </summary>
        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>
        /// Reads a rectangle of the screen (or the active render texture) into the texture at
        /// (destX, destY). Nothing is drawn here, so the pixels read are black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color[] pixels = Pixels;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                int ty = destY + y;
                if (ty < 0 || ty >= m_Height)
                {
                    continue;
                }
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x;
                    if (tx >= 0 && tx < m_Width)
                    {
                        pixels[ty * m_Width + tx] = new Color(0f, 0f, 0f, 1f);
                    }
                }
            }
        }

        /// <summary>
        /// The texture as a PNG file: 8 bits a channel, RGB for RGB24, RGBA otherwise.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            Color[] pixels = Pixels;
            bool alpha = m_Format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            int stride = m_Width * channels + 1;
            byte[] raw = new byte[stride * m_Height];
            for (int y = 0; y < m_Height; y++)
            {
                // PNG rows run from the top, the texture's from the bottom.
                int row = (m_Height - 1 - y) * m_Width;
                int o = y * stride;
                raw[o++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    Color c = pixels[row + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    if (alpha)
                    {
                        raw[o++] = ToByte(c.a);
                    }
                }
            }

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }

            byte[] header = new byte[13];
            WriteInt(header, 0, m_Width);
            WriteInt(header, 4, m_Height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float v)
        {
            if (v <= 0f)
            {
                return 0;
            }
            if (v >= 1f)
            {
                return 255;
            }
            return (byte)(v * 255f + 0.5f);
        }

        static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream output, string type, byte[] data)
        {
            byte[] buffer = new byte[12 + data.Length];
            WriteInt(buffer, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                buffer[4 + i] = (byte)type[i];
            }
            Array.Copy(data, 0, buffer, 8, data.Length);
            WriteInt(buffer, 8 + data.Length, (int)Crc32(buffer, 4, 4 + data.Length));
            output.Write(buffer, 0, buffer.Length);
        }

        static uint[] s_CrcTable;

        /// <summary>
        /// The CRC-32 (polynomial 0xEDB88320) that PNG puts after each chunk.
        /// </summary>
        static uint Crc32(byte[] data, int offset, int count)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    /// <summary>
    /// A texture cameras render into. Nothing is rendered; it keeps its size.
    /// </summary>
    public class RenderTexture : Texture
    {
        /// <summary>Creates a placeholder render texture.</summary>
        internal RenderTexture()
        {
        }

        /// <summary>The render texture that ReadPixels reads from (null: the screen).</summary>
        public static RenderTexture active;
    }

    /// <summary>
    /// A texture of six square faces (used for reflections). Kept as a placeholder.
    /// </summary>
    public class Cubemap : Texture
    {
        /// <summary>Creates a placeholder cube map.</summary>
        internal Cubemap()
        {
        }
    }
}
