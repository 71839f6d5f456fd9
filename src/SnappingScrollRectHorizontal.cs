/*
 * Keeps a horizontal ScrollRect snapped to evenly spaced item positions, easing toward the chosen
 * one every frame while no drag is under way. UpdatePositions runs a coroutine that counts the
 * items, builds one normalized snap position per item, selects the first item and pads the layout
 * so the end items can sit in the middle of the viewport. Init then turns on inertia, caches the
 * layout group and can hook each item's button to select it. UpdatePositions has to have completed
 * its first wait before Init wires click listeners or anything sets TargetIndex, because both read
 * the state that coroutine fills in. On drag release the target becomes the item nearest the
 * scroll position, shifted by one item when the release velocity passes InertiaCutoff.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class SnappingScrollRectHorizontal : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{

    /// <summary>
    /// Update passes SnapSpeed * Time.deltaTime as the Lerp fraction each frame, so zero leaves the
    /// scroll still and larger values snap faster.
    /// </summary>
    public float SnapSpeed;
    /// <summary>
    /// Horizontal release velocity, in the ScrollRect's velocity units, above which the target
    /// moves one extra item in the direction of the fling.
    /// </summary>
    public float InertiaCutoff = 250F;

    private GameObject m_Columns;
    private GameObject m_ItemPrefab;

    private ScrollRect m_ScrollRect;

    private float[] m_SnapPositions;

    private float m_TargetPosition;
    private int m_TargetIndex;
    private int m_ElementCount;

    private bool m_IsDragging;

    private bool m_IsInitialized;

    private HorizontalLayoutGroup m_HorizontalLayout;

    private RectTransform m_Parent;

    public delegate void OnPositionChangedDelegate(int x);

    public OnPositionChangedDelegate OnPositionChanged;

    public GameObject Columns
    {
        get { return m_Columns ?? (m_Columns = GetComponentInChildren<HorizontalLayoutGroup>().gameObject); }
    }

    public GameObject ItemPrefab
    {
        get { return m_ItemPrefab ?? (m_ItemPrefab = GetComponentInChildren<Button>().gameObject); }
    }

    public ScrollRect ScrollRect
    {
        get { return m_ScrollRect ?? (m_ScrollRect = gameObject.GetOrAddComponent<ScrollRect>()); }
    }

    public int TargetIndex
    {
        get { return m_TargetIndex; }
        set
        {
            // Needs m_SnapPositions from UpdatePositions. Listeners are notified on every
            // assignment, even when the index does not change.
            m_TargetIndex = Mathf.Clamp(value, 0, m_ElementCount - 1);
            m_TargetPosition = m_SnapPositions[m_TargetIndex];

            if (OnPositionChanged != null)
            {
                OnPositionChanged.Invoke(m_TargetIndex);
            }
        }
    }

    public virtual void Init(bool initClickListener = true)
    {
        if (m_IsInitialized)
        {
            return;
        }

        ScrollRect.inertia = true;

        m_HorizontalLayout = Columns.GetComponentInChildren<HorizontalLayoutGroup>();
        m_IsInitialized = true;

        if (initClickListener)
        {
            InitClickListeners();
        }
    }

    public void UpdatePositions()
    {
        StartCoroutine(UpdatePostionCoroutine());
    }

    IEnumerator UpdatePostionCoroutine()
    {
        //Forces the layout to update its layout
        yield return new WaitForFixedUpdate();
        m_Parent = ScrollRect.content.GetComponent<RectTransform>();
        // The items are the children of the content's first child, so the count comes from that
        // grandchild level.
        m_ElementCount = ScrollRect.content.GetChild(0).childCount;

        // With no items the coroutine stops here, leaving the snap positions and padding as they
        // were.
        if (m_ElementCount <= 0)
        {
            yield break;

        }

        m_SnapPositions = new float[m_ElementCount];

        // Positions run evenly from 0 to 1. With 5 items the step is 0.25, giving 0, 0.25, 0.5,
        // 0.75 and 1. A single item gets just 0.
        var horizonzalDistance = m_ElementCount > 1 ? 1f / (m_ElementCount - 1) : 0f;
        for (var i = 0; i < m_ElementCount; i++)
        {
            var distance = i * horizonzalDistance;
            m_SnapPositions[i] = Mathf.Abs(distance);
        }

        TargetIndex = 0;
        // Jumps straight to the first snap position rather than easing toward it.
        ScrollRect.normalizedPosition = new Vector2(m_TargetPosition, 0);

        //Second frame after update
        yield return new WaitForFixedUpdate();
        // Half of the viewport width minus the first item's width, applied to both sides. With a
        // 1000-wide viewport and 200-wide items, each side gets 400, which lets the first and last
        // item sit centred.
        float paddingH = (m_ScrollRect.GetComponent<RectTransform>().rect.width -
                      m_Parent.GetChild(0).GetChild(0).GetComponent<RectTransform>().rect.width) * 0.5f;
        m_HorizontalLayout.padding.left = m_HorizontalLayout.padding.right = (int) (paddingH);
        // Changing the padding does not move anything until the layout is rebuilt.
        LayoutRebuilder.MarkLayoutForRebuild(m_HorizontalLayout.GetComponent<RectTransform>());
    }

    public virtual void Update()
    {
        // While a drag is going on the ScrollRect moves the content itself, and easing here would
        // fight the pointer.
        if (!m_IsInitialized || m_IsDragging)
        {
            return;
        }

        if (LerpHorizontal(m_TargetPosition))
        {
            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition,
                m_TargetPosition, SnapSpeed * Time.deltaTime);
        }
    }

    private float FindNearestPosition(Vector2 clickPosition)
    {
        var inertiaDir = 0;

        if (ScrollRect.velocity.x > InertiaCutoff)
        {
            inertiaDir = -1;
        }
        else if (ScrollRect.velocity.x < -InertiaCutoff)
        {
            inertiaDir = 1;
        }

        // Rounds the normalized x to the closest item index, then adds the inertia offset. With 5
        // items at x 0.6, Round(2.4) gives 2, and a velocity of -300 with a cutoff of 250 adds 1
        // for index 3. The result is clamped to the valid range.
        TargetIndex = Mathf.Clamp((int) Mathf.Round(clickPosition.x * (m_ElementCount - 1)) + inertiaDir, 0, m_ElementCount - 1);
        return m_SnapPositions[TargetIndex];
    }

    private void InitClickListeners()
    {
        //All this does is initialize click listeners on the buttons
        var buttons = new List<Button>();
        // m_Parent is assigned only in UpdatePostionCoroutine, so this needs that coroutine to
        // have run first.
        for (var i = 0; i < m_Parent.GetChild(0).childCount; i++)
        {
            buttons.Add(m_Parent.GetChild(0).GetChild(i).GetComponent<Button>());
        }
        for (var i = 0; i < buttons.Count; i++)
        {
            // Copying the index gives each lambda its own value; capturing i would make every
            // button use the final loop value.
            var index = i;
            buttons[i].onClick.AddListener(() => { SetTargetIndex(index); });
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // FindNearestPosition has already set TargetIndex, which updated m_TargetPosition and
        // notified listeners; this stores the same position again.
        SetActiveTarget(FindNearestPosition(ScrollRect.normalizedPosition));
        m_IsDragging = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The flag is set on every drag event, so Update stays paused from the first movement
        // until OnEndDrag clears it.
        m_IsDragging = true;
    }

    /// <summary>
    /// Only reports whether the scroll is still short of the target by more than
    /// Mathf.Approximately's tolerance; Update does the actual easing.
    /// </summary>
    private bool LerpHorizontal(float target)
    {
        if (Mathf.Approximately(ScrollRect.horizontalNormalizedPosition, target))
        {
            return false;
        }

        return true;
    }

    private void SetActiveTarget(float target)
    {
        m_TargetPosition = target;
    }

    private void SetTargetIndex(int index)
    {
        TargetIndex = index;
    }

}
