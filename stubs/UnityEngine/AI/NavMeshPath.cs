// Headless UnityEngine stand-in: NavMeshPath, the status of a straight path (complete once calculated).
namespace UnityEngine.AI
{
    /// <summary>
    /// Unlike Unity's, it keeps no corners.
    /// </summary>
    public sealed class NavMeshPath
    {
        internal NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

        public NavMeshPathStatus status
        {
            get { return m_Status; }
        }

        internal void SetComplete()
        {
            m_Status = NavMeshPathStatus.PathComplete;
        }
    }

    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }
}
