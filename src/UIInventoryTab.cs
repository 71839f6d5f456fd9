/*
 * Holds one inventory tab's scrollable list of items built from entities. The first item found
 * under the tab is a template: it is reused for position 0 and cloned for the rest, and each
 * item's click and upgrade events are forwarded with this tab attached. Items are marked noticed
 * as they scroll into view, and HasNew reports whether any new item is still unnoticed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIInventoryTab : UITab
{
    public List<UIInventoryItem> Items { get { return m_Items; } }
    public int Count { get { return m_Items.Count; } }
    /// <summary>
    /// Height of one row including layout padding: with top and bottom padding of 10 each, 205 + 20
    /// = 225.
    /// </summary>
    public float MeasuredItemHeight { get { return UIInventoryMenu.ITEM_HEIGHT + m_LayoutGroup.padding.top + m_LayoutGroup.padding.bottom; } }

    private ScrollRect m_ScrollRect;
    private UIInventoryItem m_TemplateItem;
    private VerticalLayoutGroup m_LayoutGroup;

    private readonly List<UIInventoryItem> m_Items = new List<UIInventoryItem>();

    public bool HasNew()
    {
        return m_Items.Any(i => i.IsNew && !i.Entity.Noticed);
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        m_TemplateItem = GetComponentInChildren<UIInventoryItem>();
        m_LayoutGroup = GetComponent<VerticalLayoutGroup>();
    }

    public void Init(ScrollRect scrollRect, bool active = true)
    {
        // Scroll-rect overload that initializes on the screen canvas.
        Init(CanvasTag.SCREEN, active);
        m_ScrollRect = scrollRect;
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void NotifyDataSetChanged()
    {
        base.NotifyDataSetChanged();
        if (!Items.NullOrEmpty())
        {
            Items.ForEach(i => i.NotifyDataSetChanged());
        }
    }

    public void SetScrollRect(ScrollRect scrollRect)
    {
        m_ScrollRect = scrollRect;
    }

    public void Clear()
    {
        // The template item is kept for reuse, so only its handlers are removed while every other
        // item object is destroyed.
        m_TemplateItem.OnItemClickEvent -= OnItemClickEvent;
        m_TemplateItem.OnItemUpgradeClickEvent -= OnItemUpgradeClickEvent;

        m_Items.Remove(m_TemplateItem);
        m_Items.ForEach(i => DestroyImmediate(i.gameObject));
        m_Items.Clear();
    }

    public void CreateItems(List<Entity> entities)
    {
        // With a single item there is nothing besides the template to destroy.
        if (Count > 1)
            Clear();

        int count = entities.Count;
        var contentHeight = count * MeasuredItemHeight;
        // Content height equals the item count times the padded row height, so scroll positions
        // map evenly onto items.
        Content.sizeDelta = new Vector2(0, contentHeight);

        for (int i = 0; i < count; i++)
        {
            m_Items.Add(CreateItem(entities[i], i));
        }
    }

    private UIInventoryItem CreateItem(Entity entity, int position)
    {
        UIInventoryItem instance;
        if (position > 0)
        {
            var obj = Instantiate(m_TemplateItem.gameObject);
            obj.transform.SetParent(m_TemplateItem.transform.parent, false);
            instance = obj.GetComponent<UIInventoryItem>();
        }
        else
        {
            instance = m_TemplateItem;
        }

        instance.Init(m_ScrollRect, entity, position);
        // Removing before adding prevents a double subscription on the reused template item.
        instance.OnItemClickEvent -= OnItemClickEvent;
        instance.OnItemClickEvent += OnItemClickEvent;
        instance.OnItemUpgradeClickEvent -= OnItemUpgradeClickEvent;
        instance.OnItemUpgradeClickEvent += OnItemUpgradeClickEvent;

        return instance;
    }

    public delegate void OnTabItemEventListener(UIInventoryTab tab, UIInventoryItem item, int position);
    public event OnTabItemEventListener OnTabItemClickEvent;
    public event OnTabItemEventListener OnTabItemUpgradeClickEvent;

    private void OnItemClickEvent(UIInventoryItem item, int position)
    {
        if (OnTabItemClickEvent != null)
        {
            OnTabItemClickEvent(this, item, position);
        }
    }

    private void OnItemUpgradeClickEvent(UIInventoryItem item, int position)
    {
        if (OnTabItemUpgradeClickEvent != null)
        {
            OnTabItemUpgradeClickEvent(this, item, position);
        }
    }

    public void OnItemScroll(int index)
    {
        var entity = m_Items[index].Entity;
        // Locked element entities are not marked noticed; every other entity is.
        if (!(entity is ElementEntity) || !(entity as ElementEntity).IsLocked())
        {
            m_Items[index].Entity.Noticed = true;
        }
    }
}
