// Headless UnityEngine stand-in: Texture2D, an image of 32-bit pixels (row 0 at the bottom) with PNG load/encode.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;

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

        /// <summary>
        /// The format, mipChain and linear arguments are ignored, and pixels are always one Color32
        /// array with no mip levels, whereas Unity allocates what is asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Allocate(width, height);
        }

        private void Allocate(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture dimensions must not be negative.");
            }
            m_Width = width;
            m_Height = height;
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

        // NOTE: Nothing is rendered headless, so the screen reads as black pixels.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var black = new Color(0f, 0f, 0f, 1f);
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, black);
                }
            }
        }

        /// <summary>
        /// Empty here, since GetPixel reads the same array SetPixel writes; in Unity, Apply uploads
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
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
            // markNonReadable is ignored, so the texture stays readable, and JPEG data fails;
            // Unity also loads JPEG and can make the texture non-readable.
            if (data == null || !Png.TryDecode(data, out pixels, out w, out h))
            {
                return false;
            }
            Allocate(w, h);
            m_Pixels = pixels;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(m_Pixels, m_Width, m_Height);
        }
    }
}
