// Headless UnityEngine stand-in: the base of layout groups: padding as state; nothing is laid out, but the preferred
// size is estimated from the children (LayoutElement, nested groups, texts, else their rect).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only the first enabled LayoutElement is read here. Unity instead weighs every ILayoutElement
    /// on the child by layoutPriority, which includes Text and nested groups.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding ?? (m_Padding = new RectOffset()); }
            set { m_Padding = value; }
        }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected List<RectTransform> rectChildren
        {
            get
            {
                var children = new List<RectTransform>();
                foreach (Transform child in transform)
                {
                    var rect = child as RectTransform;
                    if (rect == null || !child.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    var element = child.GetComponent<LayoutElement>();
                    if (element != null && element.enabled && element.ignoreLayout)
                    {
                        continue;
                    }
                    children.Add(rect);
                }
                return children;
            }
        }

        public virtual float preferredWidth
        {
            get { return PreferredSize(0); }
        }

        public virtual float preferredHeight
        {
            get { return PreferredSize(1); }
        }

        protected abstract float PreferredSize(int axis);

        // NOTE: A child's preferred size along an axis (0 = width, 1 = height).
        internal static float ChildPreferred(RectTransform child, int axis)
        {
            var element = child.GetComponents<LayoutElement>().FirstOrDefault(e => e.enabled);
            if (element != null)
            {
                float preferred = axis == 0 ? element.preferredWidth : element.preferredHeight;
                float min = axis == 0 ? element.minWidth : element.minHeight;
                if (preferred >= 0f || min >= 0f)
                {
                    return Mathf.Max(preferred, min);
                }
            }
            var group = child.GetComponent<LayoutGroup>();
            if (group != null && group.enabled)
            {
                return axis == 0 ? group.preferredWidth : group.preferredHeight;
            }
            var text = child.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                return axis == 0 ? text.preferredWidth : text.preferredHeight;
            }
            // With no size source, a child gives its current rect size in this stub. Unity's
            // LayoutUtility gives 0 there.
            return child.rect.size[axis];
        }
    }
}
