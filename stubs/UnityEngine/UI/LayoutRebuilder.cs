// Headless UnityEngine stand-in: layout rebuilds, no-ops (there is no layout pass).
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
