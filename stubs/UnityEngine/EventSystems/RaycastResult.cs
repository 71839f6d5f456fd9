// Headless UnityEngine stand-in: what a pointer hit. Headless hits are named by the host, so they have no module.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's also has isValid, Clear, depth and sorting fields; this stub does not.
    /// </summary>
    public struct RaycastResult
    {
        private GameObject m_GameObject;

        public BaseRaycaster module;
        public float distance;
        public float index;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }
    }
}
