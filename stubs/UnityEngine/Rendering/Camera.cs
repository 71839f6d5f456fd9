// Headless UnityEngine stand-in: Camera (nothing is drawn); its aspect is the Screen's unless set.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField]
        private bool m_Orthographic;
        [SerializeField]
        private float m_OrthographicSize = 5f;
        [SerializeField]
        private Color m_BackgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);

        // NOTE: The first enabled camera tagged MainCamera on an active object, else the first enabled camera.
        public static Camera main
        {
            get
            {
                var cameras = Headless.Live<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        // NOTE: The screen's width over height.
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }
    }
}
