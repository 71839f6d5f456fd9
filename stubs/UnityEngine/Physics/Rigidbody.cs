// Headless UnityEngine stand-in: Rigidbody, a state holder (no dynamics); its presence enables trigger messages.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// These flags are only stored here: no body ever moves or falls, unlike in Unity.
        /// </summary>
        [SerializeField]
        private bool m_IsKinematic;
        [SerializeField]
        private bool m_UseGravity = true;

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
    }
}
