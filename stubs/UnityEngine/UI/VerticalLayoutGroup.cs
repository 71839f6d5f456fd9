// Headless UnityEngine stand-in: a vertical layout group (settings and a preferred size estimate; no layout).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override float PreferredSize(int axis)
        {
            return Estimate(axis, true);
        }
    }
}
