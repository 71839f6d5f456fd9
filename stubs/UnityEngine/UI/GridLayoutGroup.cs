// Headless UnityEngine stand-in: a grid layout group: cell size, spacing and constraint as state, a preferred size estimate.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        [SerializeField]
        protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField]
        protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField]
        protected int m_ConstraintCount = 2;

        protected override float PreferredSize(int axis)
        {
            int count = rectChildren.Count;
            int columns;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                columns = Mathf.Min(m_ConstraintCount, Mathf.Max(1, count));
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                columns = Mathf.CeilToInt(count / (float)m_ConstraintCount);
            }
            else
            {
                // For its width, Unity's flexible grid prefers the ceiling of the square root of
                // the child count as columns, and uses the rect's width only for its height. This
                // stub uses the rect's width for both axes.
                float width = rectTransform.rect.width - padding.horizontal + m_Spacing.x;
                columns = Mathf.Max(1, Mathf.FloorToInt(width / (m_CellSize.x + m_Spacing.x)));
            }
            columns = Mathf.Max(1, columns);
            int rows = Mathf.CeilToInt(count / (float)columns);
            int cells = axis == 0 ? Mathf.Min(columns, Mathf.Max(count, 1)) : rows;
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            return pad + cells * m_CellSize[axis] + Mathf.Max(0, cells - 1) * m_Spacing[axis];
        }
    }
}
