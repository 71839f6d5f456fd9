/*
 * Lays a set of items out on a circular arc on screen and lets the user turn the arc by dragging
 * vertically. Each drag event turns the vertical pointer movement into a screen-height fraction
 * and broadcasts it through OnScrollEvent. The items subscribe to that event, move their own
 * target angles and snap back to whole positions when OnScrollEndEvent fires. The wheel holds the
 * current item index. Setting it shifts every item's Index so the current one lands at angle 0,
 * optionally moves the tag marker, and notifies the selection listener. FixedUpdate keeps easing
 * each active item toward its angle once the data-driven Init has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

public class UIActionWheel : UIComponent, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Angle between neighbouring items in degrees; Spacing holds it converted to radians.
    /// </summary>
    private const int DENSITY = 35;
    /// <summary>
    /// Arc radius as a fraction of screen height. On a 1080-pixel-high screen that is 432 pixels.
    /// </summary>
    private const float RADIUS = 0.4f;
    public const int ORIENTATION_LEFT = 0;
    public const int ORIENTATION_RIGHT = 1;

    public delegate void InitItemDelegate(int index, UIActionWheelItem item);
    public delegate void OnItemClickListener(int index, bool isCurrentItem);
    public delegate void OnItemSelectedListener(int index);
    public delegate void OnScrollListener(float delta);
    public delegate void OnScrollEndListener();

    private InitItemDelegate m_InitItemDelegate;
    private OnItemClickListener m_OnItemClickListener;
    private OnItemSelectedListener m_OnItemSelectedListener;
    public event OnScrollListener OnScrollEvent;
    public event OnScrollEndListener OnScrollEndEvent;

    public List<UIActionWheelItem> Items { get; private set; }
    public int Count { get; private set; }
    public int Orientation { get; private set; }
    public Vector2 Center { get; private set; }
    public float Radius { get; private set; }
    public float Spacing { get; private set; }
    public bool AutoTagSelection { get; set; }

    private int m_CurrentItem = -1;
    private float m_Delta;
    private bool m_Initialized;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        // Initialize cache
        Items = GetComponentsInChildren<UIActionWheelItem>().ToList();
        // A pivot x of exactly 1 makes the arc open to the left of Center; any other pivot places
        // it to the right.
        Orientation = this.TryGetRectTransform().pivot.x == 1f ? ORIENTATION_LEFT : ORIENTATION_RIGHT;
        Center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Radius = Screen.height * RADIUS;
        Spacing = DENSITY * Mathf.Deg2Rad;
    }

    public void Init(int currentIndex, int count, bool autoTagSelection,
        InitItemDelegate initItem, OnItemClickListener onItemClickListener = null, OnItemSelectedListener onItemSelectedlistener = null)
    {
        // Resetting to -1 stops the SetCurrentItem call at the end of CreateItems from returning
        // early when currentIndex matches the previous selection.
        Clear();

        Count = count;
        AutoTagSelection = autoTagSelection;
        m_InitItemDelegate = initItem;
        m_OnItemClickListener = onItemClickListener;
        m_OnItemSelectedListener = onItemSelectedlistener;

        CreateItems(currentIndex);
        // The dirty flag makes each item recompute its alpha, scale and raycast blocking even if
        // it already sits at its target angle.
        Invalidate(true);

        m_Initialized = true;
    }

    public void FixedUpdate()
    {
        if (m_Initialized)
        {
            Invalidate();
        }
    }

    public override void NotifyDataSetChanged()
    {
        base.NotifyDataSetChanged();
        Items.ForEach(i => i.NotifyDataSetChanged());
    }

    public void Invalidate(bool isDirty = false)
    {
        // Only the first Count items are animated; the extra pooled items that CreateItems hides
        // are skipped.
        for (int i = 0; i < Count; ++i)
        {
            if (Items[i] != null)
            {
                Items[i].Invalidate(isDirty);
            }
        }
    }

    public void OnItemClick(int index)
    {
        // This has to be read before SetCurrentItem changes m_CurrentItem, so the listener can
        // tell a click on the already-current item apart from one on another item.
        var isCurrentItem = m_CurrentItem == index;
        SetCurrentItem(index);

        if (m_OnItemClickListener != null)
        {
            m_OnItemClickListener.Invoke(index, isCurrentItem);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        float moveAmount = eventData.GetDragDelta().y;
        // This is not summed across events: each event replaces m_Delta with the latest movement.
        // For example, 54 pixels on a 1080-pixel-high screen gives 0.05.
        m_Delta = moveAmount / Screen.height;

        if (OnScrollEvent != null)
        {
            OnScrollEvent.Invoke(m_Delta);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (OnScrollEndEvent != null)
        {
            OnScrollEndEvent.Invoke();
        }
    }

    /// <summary>
    /// Clears cached indexes.
    /// </summary>
    private void Clear()
    {
        m_CurrentItem = -1;
    }

    /// <summary>
    /// Create or reuses child gameobjects.
    /// </summary>
    private void CreateItems(int currentIndex)
    {
        // The first existing child item serves as the clone template, so the hierarchy must
        // already hold at least one UIActionWheelItem.
        GameObject template = Items[0].gameObject; // Get in hierarchy

        // Create items until minimum number required
        while (Items.Count < Count)
        {
            GameObject clone = Instantiate(template);
            // Clones are parented beside the template so they share its layout container.
            clone.transform.SetParent(template.transform.parent);

            UIActionWheelItem wheelItem = clone.GetComponent<UIActionWheelItem>();
            Items.Add(wheelItem);
        }

        for (int i = 0; i < Items.Count; ++i)
        {
            // This runs on every item, including the ones about to be hidden, before OnItemClick
            // is subscribed again.
            Items[i].RemoveAllListeners();

            if (i < Count)
            {
                Items[i].gameObject.SetActive(true);
                Items[i].Init(CanvasTag.SCREEN, i, this);
                Items[i].OnClickEvent += OnItemClick;
                Items[i].Clear();
                // The caller's delegate fills in each item's content after its state has been
                // reset.
                m_InitItemDelegate(i, Items[i]);
            }
            else
            {
                Items[i].gameObject.SetActive(false);
            }
        }

        SetCurrentItem(currentIndex);
    }

    /// <summary>
    /// Gets the current item.
    /// </summary>
    /// <returns>The current item index.</returns>
    public int GetCurrentItem()
    {
        return m_CurrentItem;
    }

    /// <summary>
    /// Sets the current item.
    /// </summary>
    public void SetCurrentItem(int index)
    {
        // The equality check uses the unclamped index, and the clamp comes after. With Count 4,
        // index 7 becomes 3.
        if (m_CurrentItem == index)
        {
            return;
        }

        m_CurrentItem = Mathf.Clamp(index, 0, Count - 1);

        if (AutoTagSelection)
        {
            // This receives the raw index; SetCurrentTag applies its own clamp.
            SetCurrentTag(index);
        }

        for (int i = 0; i < Count; ++i)
        {
            // Each item sets its Index to StartIndex minus the current index, so the selected item
            // moves to angle 0 and the others rotate around it.
            Items[i].ApplyCurrentItem(m_CurrentItem);
        }

        if (m_OnItemSelectedListener != null)
        {
            m_OnItemSelectedListener.Invoke(m_CurrentItem);
        }
    }

    public void SetCurrentTag(int index)
    {
        index = Mathf.Clamp(index, 0, Count - 1);
        for (int i = 0; i < Count; ++i)
        {
            // Exactly one of the first Count items holds the tag after this loop.
            Items[i].HasTag = (i == index);
        }
    }

}
