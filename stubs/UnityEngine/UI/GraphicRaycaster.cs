// Headless UnityEngine stand-in: the raycaster of a canvas. Headless hits are named by the host (Headless.Tap), so its
// own Raycast finds nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3
        }

        [SerializeField]
        private bool m_IgnoreReversedGraphics = true;
        [SerializeField]
        private BlockingObjects m_BlockingObjects = BlockingObjects.None;
        [SerializeField]
        protected LayerMask m_BlockingMask = -1;

        public bool ignoreReversedGraphics
        {
            get { return m_IgnoreReversedGraphics; }
            set { m_IgnoreReversedGraphics = value; }
        }

        public BlockingObjects blockingObjects
        {
            get { return m_BlockingObjects; }
            set { m_BlockingObjects = value; }
        }

        public override Camera eventCamera
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                return canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
            }
        }

        public override int sortOrderPriority
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }
}
