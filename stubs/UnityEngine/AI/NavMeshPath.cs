// Headless UnityEngine stand-in: NavMeshPath, a straight path (start and end corners) and its status.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        internal NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        public NavMeshPathStatus status
        {
            get { return m_Status; }
        }

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int count = Mathf.Min(results.Length, m_Corners.Length);
            System.Array.Copy(m_Corners, results, count);
            return count;
        }

        public void ClearCorners()
        {
            m_Corners = new Vector3[0];
            m_Status = NavMeshPathStatus.PathInvalid;
        }

        internal void Set(Vector3 start, Vector3 end)
        {
            m_Corners = new[] { start, end };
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
