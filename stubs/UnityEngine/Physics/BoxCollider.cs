// Headless UnityEngine stand-in: BoxCollider; a new one fits the sprite of a SpriteRenderer on its object, else 1×1×1.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        private static readonly Vector3 UNSET = new Vector3(float.NaN, float.NaN, float.NaN);

        // NOTE: Unset (NaN) until given by code, a prefab or a copy; then fitted on first use, as Unity fits on adding.
        [SerializeField]
        private Vector3 m_Center = UNSET;
        [SerializeField]
        private Vector3 m_Size = UNSET;

        public Vector3 center
        {
            get
            {
                Fit();
                return m_Center;
            }
            set
            {
                Fit();
                m_Center = value;
            }
        }

        public Vector3 size
        {
            get
            {
                Fit();
                return m_Size;
            }
            set
            {
                Fit();
                m_Size = value;
            }
        }

        internal override bool LocalBox(out Vector3 center, out Vector3 size)
        {
            Fit();
            center = m_Center;
            size = m_Size;
            return true;
        }

        private void Fit()
        {
            if (!float.IsNaN(m_Center.x) && !float.IsNaN(m_Size.x))
            {
                return;
            }
            var fitted = new Bounds(Vector3.zero, Vector3.one);
            var renderer = m_GameObject != null ? m_GameObject.GetComponent<SpriteRenderer>() : null;
            Bounds sprite;
            if (renderer != null && renderer.LocalSpriteBounds(out sprite))
            {
                // NOTE: A blank placeholder sprite (no pixels) counts as one unit square.
                fitted = sprite.size.x > 0f || sprite.size.y > 0f
                    ? new Bounds(new Vector3(sprite.center.x, sprite.center.y, 0f), new Vector3(sprite.size.x, sprite.size.y, 0.2f))
                    : new Bounds(Vector3.zero, new Vector3(1f, 1f, 0.2f));
            }
            if (float.IsNaN(m_Center.x))
            {
                m_Center = fitted.center;
            }
            if (float.IsNaN(m_Size.x))
            {
                m_Size = fitted.size;
            }
        }
    }
}
