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
        [SerializeField]
        private bool m_FlipY;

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

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Bounds local;
                return LocalSpriteBounds(out local)
                    ? OrientedBox.FromLocal(transform, local.center, local.size).ToBounds()
                    : base.bounds;
            }
        }

        // NOTE: The sprite's bounds in the renderer's space; false without a sprite.
        internal bool LocalSpriteBounds(out Bounds bounds)
        {
            bounds = m_Sprite != null ? m_Sprite.bounds : new Bounds();
            return m_Sprite != null;
        }
    }
}
