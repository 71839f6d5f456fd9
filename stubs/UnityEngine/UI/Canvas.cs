// Headless UnityEngine stand-in: the canvas of UI objects and its render mode, as plain state (nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField]
        private Camera m_Camera;
        [SerializeField]
        private float m_PlaneDistance = 100f;
        [SerializeField]
        private bool m_PixelPerfect;
        [SerializeField]
        private bool m_OverrideSorting;
        [SerializeField]
        private int m_SortingOrder;
        [SerializeField]
        private string m_SortingLayerName = "Default";
        [SerializeField]
        private float m_ScaleFactor = 1f;
        [SerializeField]
        private float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; }
        }

        public bool pixelPerfect
        {
            get { return m_PixelPerfect; }
            set { m_PixelPerfect = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }

        public float referencePixelsPerUnit
        {
            get { return m_ReferencePixelsPerUnit; }
            set { m_ReferencePixelsPerUnit = value; }
        }

        public bool isRootCanvas
        {
            get
            {
                var parent = transform.parent;
                return parent == null || parent.GetComponentInParent<Canvas>() == null;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                foreach (var canvas in GetComponentsInParent<Canvas>(true))
                {
                    root = canvas;
                }
                return root;
            }
        }

        public static void ForceUpdateCanvases()
        {
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }
}
