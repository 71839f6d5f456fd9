// Headless UnityEngine stand-in: the base of horizontal and vertical layout groups: spacing.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        // NOTE: Along the group's axis the children and spacing add up; across it the largest child counts.
        protected float Estimate(int axis, bool isVertical)
        {
            var children = rectChildren;
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            bool alongAxis = (axis == 1) == isVertical;
            float total = 0f;
            foreach (var child in children)
            {
                float size = ChildPreferred(child, axis);
                total = alongAxis ? total + size : Mathf.Max(total, size);
            }
            if (alongAxis && children.Count > 1)
            {
                total += m_Spacing * (children.Count - 1);
            }
            return pad + total;
        }
    }
}
