// Headless UnityEngine stand-in: the raycaster of a camera's 3D world. Headless hits are named by the host (Headless.Tap),
// so its own Raycast finds nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        [SerializeField]
        protected LayerMask m_EventMask = -1;

        public LayerMask eventMask
        {
            get { return m_EventMask; }
            set { m_EventMask = value; }
        }

        /// <summary>
        /// Unity's casts a ray from the camera through the pointer position; this appends nothing.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }
}
