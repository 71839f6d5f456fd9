// Plug-in stand-in: UnityEngine.UI.Extensions' line renderer for UI graphs; it holds its points and margins.
namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Draws no line, unlike UI Extensions.
    /// </summary>
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField]
        private Vector2[] m_Points = new Vector2[0];

        public Vector2 Margin;

        public bool UseMargins;

        public Vector2[] Points
        {
            get { return m_Points; }
            set { m_Points = value; }
        }
    }
}
