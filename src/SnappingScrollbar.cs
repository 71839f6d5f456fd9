/*
 * Paging works in two halves: the drag handlers only pick a target page index, and Update glides
 * the ScrollRect's normalized position each frame to that page's snap value. Init switches inertia
 * off, so the glide alone decides where the content comes to rest. The shared state is the target
 * indices, the page count taken from the content's active children, and the snap table. The snap
 * table is rebuilt whenever the page count changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// NOTE: Snaps the ScrollRect on its object to pages: the active children of its content, columns (X) when it
// scrolls horizontally, rows (Y, 0 at the bottom) when it scrolls vertically only. A swipe of at least
// SWIPE_THRESHOLD of a page moves to the next page in its direction; SetTargetIndex glides there, SetColumn jumps.
// OnPositionChanged reports every new target (also the same one again), OldPositionX the column before.
// SnapPositions (the normalized position of each page) stay null until UpdatePositions; they follow the page count.
[RequireComponent(typeof(ScrollRect))]
public class SnappingScrollbar : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private const float SNAP_SPEED = 12f;
    /// <summary>
    /// A swipe must cover this fraction of the view's size to turn a page: 120 px on an 800 px wide
    /// view.
    /// </summary>
    private const float SWIPE_THRESHOLD = 0.15f;

    public delegate void OnPositionChangedListener(int x, int y);

    public event OnPositionChangedListener OnPositionChanged;

    private ScrollRect m_ScrollRect;
    private bool m_IsDragging;
    private Vector2 m_DragStart;

    public ScrollRect ScrollRect
    {
        get { return m_ScrollRect ?? (m_ScrollRect = GetComponent<ScrollRect>()); }
    }

    public float[] SnapPositions { get; private set; }

    public int TargetIndexX { get; private set; }

    public int TargetIndexY { get; private set; }

    public int OldPositionX { get; private set; }

    private bool IsVertical
    {
        get { return ScrollRect.vertical && !ScrollRect.horizontal; }
    }

    private int Count
    {
        get
        {
            int count = 0;
            if (ScrollRect.content != null)
            {
                foreach (Transform child in ScrollRect.content)
                {
                    count += child.gameObject.activeSelf ? 1 : 0;
                }
            }
            return count;
        }
    }

    public void Init()
    {
        ScrollRect.inertia = false;
    }

    public void UpdatePositions()
    {
        UpdateSnapPositions();
        SetTargetIndex(0, 0);
        Jump();
    }

    public void SetTargetIndex(int x)
    {
        SetTargetIndex(x, TargetIndexY);
    }

    public void SetTargetIndex(int x, int y)
    {
        int count = Count;
        OldPositionX = TargetIndexX;
        // The axis that is not scrolled is pinned to 0. Clamping to count - 1 with a floor of 0
        // keeps an empty content at index 0.
        TargetIndexX = IsVertical ? 0 : Mathf.Clamp(x, 0, Mathf.Max(0, count - 1));
        TargetIndexY = IsVertical ? Mathf.Clamp(y, 0, Mathf.Max(0, count - 1)) : 0;
        if (OnPositionChanged != null)
        {
            OnPositionChanged(TargetIndexX, TargetIndexY);
        }
    }

    public void SetColumn(int x)
    {
        SetTargetIndex(x);
        Jump();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!ScrollRect.IsActive())
        {
            return;
        }
        m_IsDragging = true;
        m_DragStart = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_IsDragging)
        {
            return;
        }
        m_IsDragging = false;
        Vector2 delta = eventData.position - m_DragStart;
        Rect rect = ((RectTransform)ScrollRect.transform).rect;
        // A drag to the left or upward counts as positive. Left moves to the next column, and up
        // moves to a lower row, since row 0 is at the bottom.
        float moved = IsVertical ? delta.y : -delta.x;
        // A rect with no size yet falls back to the screen's size as the page length.
        float page = IsVertical ? (rect.height > 0f ? rect.height : Screen.height) : (rect.width > 0f ? rect.width : Screen.width);
        // Below the threshold no page turns. Otherwise the swipe length in pages is rounded,
        // raised to at least 1 and signed by direction. On an 800 px view, a 500 px left swipe
        // gives +1 and a 1300 px one gives +2. A 100 px swipe gives 0, is still reported, and the
        // view glides back.
        int pages = Mathf.Abs(moved) < page * SWIPE_THRESHOLD ? 0 : Mathf.Max(1, Mathf.RoundToInt(Mathf.Abs(moved) / page)) * (moved > 0f ? 1 : -1);
        if (IsVertical)
        {
            SetTargetIndex(TargetIndexX, TargetIndexY - pages);
        }
        else
        {
            SetTargetIndex(TargetIndexX + pages, TargetIndexY);
        }
    }

    private void Update()
    {
        // Nothing moves before UpdatePositions has filled the table. Nothing moves during a drag
        // either, while the ScrollRect itself follows the pointer.
        if (SnapPositions == null || m_IsDragging)
        {
            return;
        }
        UpdateSnapPositions();
        float target = GetTargetPosition();
        float current = IsVertical ? ScrollRect.verticalNormalizedPosition : ScrollRect.horizontalNormalizedPosition;
        if (!Mathf.Approximately(current, target))
        {
            // Each frame closes 12 × frame time of the remaining gap, about a fifth at 60 fps,
            // unaffected by time scale. The position lands exactly on the target once within
            // 0.001.
            float next = Mathf.Abs(current - target) < 0.001f ? target : Mathf.Lerp(current, target, Mathf.Clamp01(SNAP_SPEED * Time.unscaledDeltaTime));
            SetNormalizedPosition(next);
        }
    }

    private void UpdateSnapPositions()
    {
        int count = Count;
        if (SnapPositions != null && SnapPositions.Length == count)
        {
            return;
        }
        SnapPositions = new float[count];
        for (int i = 0; i < count; i++)
        {
            // Snap values spread evenly over 0..1: three pages give 0, 0.5 and 1, and a single
            // page sits at 0.
            SnapPositions[i] = count > 1 ? (float)i / (count - 1) : 0f;
        }
    }

    private float GetTargetPosition()
    {
        int index = IsVertical ? TargetIndexY : TargetIndexX;
        // An index beyond the table, as with an empty content, falls back to 0.
        return SnapPositions != null && index < SnapPositions.Length ? SnapPositions[index] : 0f;
    }

    private void Jump()
    {
        // Before UpdatePositions this does nothing, so SetColumn only stores the target.
        if (SnapPositions != null)
        {
            UpdateSnapPositions();
            SetNormalizedPosition(GetTargetPosition());
        }
    }

    private void SetNormalizedPosition(float position)
    {
        if (IsVertical)
        {
            ScrollRect.verticalNormalizedPosition = position;
        }
        else
        {
            ScrollRect.horizontalNormalizedPosition = position;
        }
    }
}
