// Headless UnityEngine stand-in: a rectangular clip (plain state; nothing is clipped).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Rect canvasRect
        {
            get { return rectTransform.rect; }
        }
    }
}
