// Headless UnityEngine stand-in: the raycaster of a camera's 3D world. Headless hits are named by the host (Headless.Tap),
// so its own Raycast finds nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        protected const int kNoEventMaskSet = -1;

        [SerializeField]
        protected LayerMask m_EventMask = kNoEventMaskSet;
        [SerializeField]
        protected int m_MaxRayIntersections;

        public override Camera eventCamera
        {
            get { return GetComponent<Camera>(); }
        }

        public virtual int depth
        {
            get { return 0; }
        }

        public int finalEventMask
        {
            get { return m_EventMask; }
        }

        public LayerMask eventMask
        {
            get { return m_EventMask; }
            set { m_EventMask = value; }
        }

        public int maxRayIntersections
        {
            get { return m_MaxRayIntersections; }
            set { m_MaxRayIntersections = value; }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }
}
