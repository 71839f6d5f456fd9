// Headless UnityEngine stand-in: NavMeshAgent, walks in a straight line to its destination at `speed` (scaled time),
// turning towards it at its angular speed; no acceleration, avoidance or navmesh.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [SerializeField]
        private float m_Speed = 3.5f;
        [SerializeField]
        private float m_AngularSpeed = 120f;
        [SerializeField]
        private int m_AvoidancePriority = 50;

        private bool m_HasPath;
        private bool m_IsStopped;
        private Vector3 m_Destination;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public int avoidancePriority
        {
            get { return m_AvoidancePriority; }
            set { m_AvoidancePriority = value; }
        }

        public bool isStopped
        {
            get { return m_IsStopped; }
            set { m_IsStopped = value; }
        }

        public NavMeshPath path
        {
            get
            {
                var result = new NavMeshPath();
                if (m_HasPath)
                {
                    result.SetComplete();
                }
                return result;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        /// <summary>
        /// Ignores targetPosition, always marks the path complete and returns true, and never moves
        /// the agent; Unity's CalculatePath searches the NavMesh and can return false or leave the
        /// path partial or invalid.
        /// </summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.SetComplete();
            return true;
        }

        /// <summary>
        /// Always returns true here; Unity's Warp returns false when the position is not close
        /// enough to a NavMesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            m_HasPath = false;
            transform.position = newPosition;
            return true;
        }

        internal override void EngineUpdate()
        {
            float deltaTime = Time.deltaTime;
            if (!isActiveAndEnabled || m_GameObject.m_IsAsset || !m_HasPath || m_IsStopped || deltaTime <= 0f)
            {
                return;
            }
            var position = transform.position;
            var offset = m_Destination - position;
            float distance = offset.magnitude;
            if (distance <= 1e-5f)
            {
                m_HasPath = false;
                return;
            }
            float step = Mathf.Min(m_Speed * deltaTime, distance);
            var direction = offset / distance;
            transform.position = position + direction * step;
            if (step >= distance - 1e-5f)
            {
                m_HasPath = false;
            }
            var flat = new Vector3(direction.x, 0f, direction.z);
            if (flat.sqrMagnitude > 1e-8f && step > 0f)
            {
                var target = Quaternion.LookRotation(flat);
                float angle = Quaternion.Angle(transform.rotation, target);
                float turn = m_AngularSpeed * deltaTime;
                transform.rotation = angle <= turn ? target : Quaternion.Slerp(transform.rotation, target, turn / angle);
            }
        }
    }
}
