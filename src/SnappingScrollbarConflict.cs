/*
 * OnBeginDrag decides the drag's direction once, from the first movement, and m_ToParent carries
 * that choice through OnDrag and OnEndDrag. A drag handed to the pager is replayed with
 * ExecuteEvents on the parent objects. This view's ScrollRect stays disabled until that drag ends,
 * so it does not scroll along.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// NOTE: On a scroll view inside a SnappingScrollbar's page: a drag that starts mostly across this view's own scroll
// direction belongs to the pager; it is handed to the pager's object (its ScrollRect and SnappingScrollbar) while
// this view's ScrollRect sits the drag out.
public class SnappingScrollbarConflict : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private ScrollRect m_ScrollRect;
    private ScrollRect m_ParentScrollRect;
    private SnappingScrollbar m_ParentScrollbar;
    private bool m_ToParent;

    public void Init()
    {
        Transform parent = transform.parent;
        // Searching from the parent skips this object's own ScrollRect and finds the nearest one
        // above it.
        Init(parent != null ? parent.GetComponentInParent<ScrollRect>() : null, parent != null ? parent.GetComponentInParent<SnappingScrollbar>() : null);
    }

    public void Init(ScrollRect scrollRect, SnappingScrollbar scrollbar)
    {
        m_ScrollRect = GetComponent<ScrollRect>();
        m_ParentScrollRect = scrollRect;
        m_ParentScrollbar = scrollbar;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (m_ParentScrollRect == null)
        {
            return;
        }
        Vector2 delta = eventData.delta;
        bool horizontal = Mathf.Abs(delta.x) > Mathf.Abs(delta.y);
        // A horizontal view passes vertical drags up, and a vertical view passes horizontal drags;
        // a tie counts as vertical. A first delta of (5, 2) in a vertical view goes to the pager.
        // Without its own ScrollRect, every drag goes to the pager.
        m_ToParent = m_ScrollRect == null || (m_ScrollRect.horizontal ? !horizontal : horizontal);
        if (!m_ToParent)
        {
            return;
        }
        if (m_ScrollRect != null)
        {
            m_ScrollRect.enabled = false;
        }
        ExecuteEvents.Execute(m_ParentScrollRect.gameObject, eventData, ExecuteEvents.beginDragHandler);
        // When the SnappingScrollbar shares the ScrollRect's object, the call above has already
        // reached it.
        if (m_ParentScrollbar != null && m_ParentScrollbar.gameObject != m_ParentScrollRect.gameObject)
        {
            ExecuteEvents.Execute(m_ParentScrollbar.gameObject, eventData, ExecuteEvents.beginDragHandler);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_ToParent)
        {
            // Drag moves go only to the ScrollRect's object; the pager needs just begin and end,
            // since its OnDrag is empty.
            ExecuteEvents.Execute(m_ParentScrollRect.gameObject, eventData, ExecuteEvents.dragHandler);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_ToParent)
        {
            return;
        }
        m_ToParent = false;
        ExecuteEvents.Execute(m_ParentScrollRect.gameObject, eventData, ExecuteEvents.endDragHandler);
        if (m_ParentScrollbar != null && m_ParentScrollbar.gameObject != m_ParentScrollRect.gameObject)
        {
            ExecuteEvents.Execute(m_ParentScrollbar.gameObject, eventData, ExecuteEvents.endDragHandler);
        }
        if (m_ScrollRect != null)
        {
            m_ScrollRect.enabled = true;
        }
    }
}
