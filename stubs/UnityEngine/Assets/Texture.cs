// Headless UnityEngine stand-in: Texture, the base of images (its size and sampling settings, no GPU side).
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        protected Texture()
        {
            filterMode = FilterMode.Bilinear;
        }

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }
    }
}
