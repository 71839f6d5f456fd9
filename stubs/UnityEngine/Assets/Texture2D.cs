// Headless UnityEngine stand-in: Texture2D, an image of 32-bit pixels (row 0 at the bottom) with PNG load/encode.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;
        private TextureFormat m_Format;
        private int m_MipmapCount;

        // NOTE: The blank placeholder Resources returns for absent art: 8×8 white.
        private Texture2D() : this(8, 8)
        {
            var white = new Color32(255, 255, 255, 255);
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                m_Pixels[i] = white;
            }
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Allocate(width, height, textureFormat, mipChain);
        }

        private void Allocate(int width, int height, TextureFormat format, bool mipChain)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture dimensions must not be negative.");
            }
            m_Width = width;
            m_Height = height;
            m_Format = format;
            m_MipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            m_Pixels = new Color32[width * height];
        }

        public override int width
        {
            get { return m_Width; }
            set { throw new NotSupportedException("Texture2D.width can't be set; use Resize."); }
        }

        public override int height
        {
            get { return m_Height; }
            set { throw new NotSupportedException("Texture2D.height can't be set; use Resize."); }
        }

        public TextureFormat format
        {
            get { return m_Format; }
        }

        public int mipmapCount
        {
            get { return m_MipmapCount; }
        }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, m_Width - 1);
                y = Mathf.Clamp(y, 0, m_Height - 1);
            }
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y)
        {
            return m_Pixels.Length == 0 ? Color.clear : (Color)m_Pixels[Index(x, y)];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            if (m_Pixels.Length == 0)
            {
                return Color.clear;
            }
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, m_Width, m_Height);
        }

        public Color[] GetPixels(int miplevel)
        {
            return GetPixels();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    result[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
                }
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, m_Width, m_Height, colors);
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            SetPixels(colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    m_Pixels[(y + j) * m_Width + x + i] = colors[j * blockWidth + i];
                }
            }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_Pixels.Clone();
        }

        public Color32[] GetPixels32(int miplevel)
        {
            return GetPixels32();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        public void SetPixels32(Color32[] colors, int miplevel)
        {
            SetPixels32(colors);
        }

        // NOTE: Nothing is rendered headless, so the screen reads as black pixels.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var black = new Color(0f, 0f, 0f, 1f);
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    if (destX + x < width && destY + y < height)
                    {
                        SetPixel(destX + x, destY + y, black);
                    }
                }
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public bool Resize(int width, int height)
        {
            Allocate(width, height, m_Format, m_MipmapCount > 1);
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            Allocate(width, height, format, hasMipMap);
            return true;
        }

        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        // NOTE: A PNG (8-bit gray, RGB, palette, gray+alpha or RGBA); the texture takes the image's size.
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            Color32[] pixels;
            int w, h;
            if (data == null || !Png.TryDecode(data, out pixels, out w, out h))
            {
                return false;
            }
            Allocate(w, h, TextureFormat.RGBA32, m_MipmapCount > 1);
            m_Pixels = pixels;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(m_Pixels, m_Width, m_Height);
        }
    }
}
