// Headless UnityEngine stand-in: a horizontal layout group (settings and a preferred size estimate; no layout).
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override float PreferredSize(int axis)
        {
            return Estimate(axis, false);
        }
    }
}
