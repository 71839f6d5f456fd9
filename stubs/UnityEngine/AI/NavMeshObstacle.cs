// Headless UnityEngine stand-in: NavMeshObstacle, a state holder (agents walk straight through).
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
        [SerializeField]
        private bool m_Carve;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;
        [SerializeField]
        private Vector3 m_Center;

        public bool carving
        {
            get { return m_Carve; }
            set { m_Carve = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }
    }
}
