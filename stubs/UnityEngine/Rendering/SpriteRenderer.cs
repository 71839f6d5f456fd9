// Headless UnityEngine stand-in: SpriteRenderer (nothing is drawn); its sprite's bounds size a new BoxCollider.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_FlipX;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        // NOTE: The sprite's bounds in the renderer's space; false without a sprite.
        internal bool LocalSpriteBounds(out Bounds bounds)
        {
            bounds = m_Sprite != null ? m_Sprite.bounds : new Bounds();
            return m_Sprite != null;
        }
    }
}
