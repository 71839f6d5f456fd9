// Headless UnityEngine stand-in: NavMeshAgent, walks in a straight line to its destination at `speed` (scaled time),
// stopping within stoppingDistance; no acceleration, avoidance or navmesh.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [SerializeField]
        private float m_Speed = 3.5f;
        [SerializeField]
        private float m_AngularSpeed = 120f;
        [SerializeField]
        private float m_Acceleration = 8f;
        [SerializeField]
        private float m_StoppingDistance;
        [SerializeField]
        private bool m_AutoBraking = true;
        [SerializeField]
        private float m_Radius = 0.5f;
        [SerializeField]
        private float m_Height = 2f;
        [SerializeField]
        private int m_AvoidancePriority = 50;
        [SerializeField]
        private ObstacleAvoidanceType m_ObstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        [SerializeField]
        private int m_AreaMask = NavMesh.AllAreas;

        private bool m_HasPath;
        private bool m_IsStopped;
        private Vector3 m_Destination;
        private Vector3 m_Velocity;
        private bool m_UpdatePosition = true;
        private bool m_HasNextPosition;
        private Vector3 m_NextPosition;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public float angularSpeed
        {
            get { return m_AngularSpeed; }
            set { m_AngularSpeed = value; }
        }

        public float acceleration
        {
            get { return m_Acceleration; }
            set { m_Acceleration = value; }
        }

        public float stoppingDistance
        {
            get { return m_StoppingDistance; }
            set { m_StoppingDistance = value; }
        }

        public bool autoBraking
        {
            get { return m_AutoBraking; }
            set { m_AutoBraking = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public int avoidancePriority
        {
            get { return m_AvoidancePriority; }
            set { m_AvoidancePriority = value; }
        }

        public ObstacleAvoidanceType obstacleAvoidanceType
        {
            get { return m_ObstacleAvoidanceType; }
            set { m_ObstacleAvoidanceType = value; }
        }

        public int areaMask
        {
            get { return m_AreaMask; }
            set { m_AreaMask = value; }
        }

        public bool updatePosition
        {
            get { return m_UpdatePosition; }
            set
            {
                if (value && !m_UpdatePosition && m_HasNextPosition)
                {
                    transform.position = m_NextPosition;
                }
                m_UpdatePosition = value;
            }
        }

        public bool updateRotation { get; set; } = true;

        // NOTE: The simulated position: the transform's, unless updatePosition is off.
        public Vector3 nextPosition
        {
            get { return m_UpdatePosition || !m_HasNextPosition ? transform.position : m_NextPosition; }
            set
            {
                m_NextPosition = value;
                m_HasNextPosition = true;
                if (m_UpdatePosition)
                {
                    transform.position = value;
                }
            }
        }

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : nextPosition; }
            set { SetDestination(value); }
        }

        public bool isStopped
        {
            get { return m_IsStopped; }
            set { m_IsStopped = value; }
        }

        public bool hasPath
        {
            get { return m_HasPath; }
        }

        public bool pathPending
        {
            get { return false; }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public NavMeshPathStatus pathStatus
        {
            get { return NavMeshPathStatus.PathComplete; }
        }

        public float remainingDistance
        {
            get { return m_HasPath ? Vector3.Distance(nextPosition, m_Destination) : 0f; }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
        }

        public Vector3 desiredVelocity
        {
            get { return m_Velocity; }
        }

        public Vector3 steeringTarget
        {
            get { return m_HasPath ? m_Destination : nextPosition; }
        }

        public NavMeshPath path
        {
            get
            {
                var result = new NavMeshPath();
                if (m_HasPath)
                {
                    result.Set(nextPosition, m_Destination);
                }
                return result;
            }
            set { SetPath(value); }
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

        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.m_Corners.Length == 0)
            {
                ResetPath();
                return false;
            }
            return SetDestination(path.m_Corners[path.m_Corners.Length - 1]);
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.Set(nextPosition, targetPosition);
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            m_NextPosition = newPosition;
            m_HasNextPosition = true;
            transform.position = newPosition;
            return true;
        }

        public void Move(Vector3 offset)
        {
            nextPosition = nextPosition + offset;
        }

        public void Stop()
        {
            m_IsStopped = true;
        }

        public void Resume()
        {
            m_IsStopped = false;
        }

        internal override void EngineUpdate()
        {
            float deltaTime = Time.deltaTime;
            m_Velocity = Vector3.zero;
            if (!isActiveAndEnabled || m_GameObject.m_IsAsset || !m_HasPath || m_IsStopped || deltaTime <= 0f)
            {
                return;
            }
            var position = nextPosition;
            var offset = m_Destination - position;
            float distance = offset.magnitude;
            float travel = distance - Mathf.Max(0f, m_StoppingDistance);
            if (travel <= 1e-5f)
            {
                if (distance <= 1e-4f)
                {
                    m_HasPath = false;
                }
                return;
            }
            float step = Mathf.Min(m_Speed * deltaTime, travel);
            var direction = offset / distance;
            m_Velocity = direction * (step / deltaTime);
            nextPosition = position + direction * step;
            if (step >= distance - 1e-5f)
            {
                m_HasPath = false;
            }
            var flat = new Vector3(direction.x, 0f, direction.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f && step > 0f)
            {
                var target = Quaternion.LookRotation(flat);
                float angle = Quaternion.Angle(transform.rotation, target);
                float turn = m_AngularSpeed * deltaTime;
                transform.rotation = angle <= turn ? target : Quaternion.Slerp(transform.rotation, target, turn / angle);
            }
        }
    }

    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4
    }
}
