// Headless UnityEngine stand-in: Collider, the base of the box colliders that raycasts and trigger messages use.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return m_GameObject != null ? m_GameObject.GetComponentInParent<Rigidbody>() : null; }
        }

        // NOTE: Enabled, on an active scene object and not destroyed: takes part in raycasts and triggers.
        internal bool IsLive()
        {
            return m_Enabled && !m_Destroyed && m_GameObject != null && !m_GameObject.m_IsAsset && m_GameObject.activeInHierarchy;
        }

        // NOTE: The collider's shape as a local box (centre, size); colliders without a shape have none.
        internal virtual bool LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
            return false;
        }

        internal OrientedBox WorldBox()
        {
            Vector3 center;
            Vector3 size;
            LocalBox(out center, out size);
            return OrientedBox.FromLocal(transform, center, size);
        }

        internal bool Hit(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 center;
            Vector3 size;
            if (!LocalBox(out center, out size))
            {
                return false;
            }
            float distance;
            Vector3 normal;
            direction = direction.normalized;
            if (!OrientedBox.FromLocal(transform, center, size).Raycast(origin, direction, maxDistance, out distance, out normal))
            {
                return false;
            }
            hit = new RaycastHit(this, origin + direction * distance, normal, distance);
            return true;
        }
    }
}
