// Headless UnityEngine stand-in: Rigidbody, a state holder (no dynamics); its presence enables trigger messages.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [SerializeField]
        private bool m_IsKinematic;
        [SerializeField]
        private bool m_UseGravity = true;
        [SerializeField]
        private float m_Mass = 1f;

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }
    }
}
