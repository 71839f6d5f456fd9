// Headless UnityEngine stand-in: a shadow effect's colour (plain state).
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }
}
