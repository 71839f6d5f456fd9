/*
 * Drives an inventory panel with three tabs (shelves, decor, boosters), each backed by a
 * scrollable list of entity items and selected by one of three toggles. Init wires the close
 * buttons and the scroll listener, takes the first toggle and tab found under it as templates, and
 * builds the toggles; tabs are built later, when OnResume calls Invalidate, from LoadEntities.
 * Scroll movement is turned into a window of visible item indices, which marks items as noticed.
 * Noticed flags are loaded from the market when tabs are built and written back in OnPause. Item
 * click and upgrade events bubble up from items through tabs to this menu's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIInventoryMenu : UIComponent
{
    public const int TAB_COUNT = 3;
    public const int TAB_SHELF = 0;
    public const int TAB_DECOR = 1;
    public const int TAB_BOOSTER = 2;
    public enum ButtonId { CLOSE = 0 }
    public enum TabId { BOOSTER = TAB_BOOSTER + 1 }

    public const int VISIBLE_ITEM_COUNT = 3;

    public const int TOGGLE_HEIGHT = 110;
    public const int ITEM_HEIGHT = 205;

    private ScrollRect m_ScrollRect;
    private UIInventoryToggle m_TemplateToggle;
    private UIInventoryTab m_TemplateTab;

    private readonly List<UIInventoryToggle> m_Toggles = new List<UIInventoryToggle>();
    private readonly List<UIInventoryTab> m_Tabs = new List<UIInventoryTab>();

    /// <summary>
    /// Index of the selected tab; the scroll state below always refers to this tab.
    /// </summary>
    private int m_CurrentTab;
    private int m_CurrentTabCount;
    /// <summary>
    /// One-based index of the top visible item, or -1 right after a tab switch so the next scroll
    /// callback is treated as the first one.
    /// </summary>
    private int m_CurrentTabScrollIndexTop;
    private int m_CurrentTabScrollIndexBottom;

    private bool m_Initialized;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        //// Find proper objects to connect listeners ////

        var buttonClose = GetComponentInChildren<Button>(true);
        // Listeners are cleared before adding so a repeated Init does not fire OnClick twice.
        buttonClose.onClick.RemoveAllListeners();
        buttonClose.onClick.AddListener(() => { OnClick(0); });

        // Fixed child path into the prefab's hierarchy; it breaks if the prefab's child order
        // changes.
        var topPanel = transform.GetChild(1).GetChild(0).GetChild(1);
        topPanel.GetComponentInChildren<LocalizedText>().Key = "ui_inventory_menu_title";

        var buttonClose2 = topPanel.GetComponentInChildren<Button>();
        buttonClose2.onClick.RemoveAllListeners();
        buttonClose2.onClick.AddListener(() => { OnClick(0); });

        m_ScrollRect = GetComponentInChildren<ScrollRect>();
        m_ScrollRect.onValueChanged.RemoveAllListeners();
        m_ScrollRect.onValueChanged.AddListener(OnScrollPositionChanged);

        // The first toggle and tab found become templates: position 0 reuses them and later
        // positions clone them.
        m_TemplateToggle = GetComponentInChildren<UIInventoryToggle>();
        m_TemplateTab = GetComponentInChildren<UIInventoryTab>();

        CreateToggles();

        m_Initialized = true;
    }

    public override void OnResume()
    {
        base.OnResume();
        if (m_Initialized)
        {
            // Removing before adding keeps exactly one subscription across repeated resumes.
            CashManager.GetInstance().OnValueChangedEvent -= OnCashManagerValueChangedEvent;
            CashManager.GetInstance().OnValueChangedEvent += OnCashManagerValueChangedEvent;

            // Builds the tabs only while fewer than TAB_COUNT exist, so later resumes keep the
            // existing tabs.
            Invalidate();

            // Delayed so the "new" badges are computed after the tabs and their items have
            // settled.
            Invoke("ValidateNoticedToggles", 0.1f);

            if (m_CurrentTab == TAB_SHELF && GameManager.GetInstance().Market.Level >= 3 && Help.GetInstance().Validate(this, HelpTag.SPECIAL_OFFER_1))
            {
                Invoke("ScrollDown", 0.4f);
            }
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        CashManager.GetInstance().OnValueChangedEvent -= OnCashManagerValueChangedEvent;

        if (m_Tabs.Count > 0)
        {
            // Guarded because the tab list is empty until the first Invalidate.
            CommitNoticed();
        }
    }

    public void NotifyDataSetChanged(string id)
    {
        // Reloads every list and matches by ID; each loaded list must have at least as many
        // entries as its tab has items, or the index lookup throws.
        var entities = LoadEntities();
        for (int i = 0; i < TAB_COUNT; i++)
        {
            var tab = m_Tabs[i];
            var count = tab.Count;
            for (int j = 0; j < count; j++)
            {
                var entity = entities[i][j];
                if (entity.ID == id)
                {
                    tab.Items[j].SetEntity(entity, j);
                }
            }
        }
    }

    public override void OnActiveStateChanged(bool active)
    {
        if (active)
        {
            base.OnActiveStateChanged(active);
            StartAnimation(ANIMATION_SLIDE_IN_LEFT);
        }
        else
        {
            // Slide-out runs only when an animation has played before; deactivation is finished in
            // OnAnimationEnd.
            if (LatestAnimation != null)
            {
                StartAnimation(ANIMATION_SLIDE_OUT_LEFT);
            }
        }
    }

    public override void OnAnimationEnd(string animation)
    {
        base.OnAnimationEnd(animation);
        if (animation == ANIMATION_SLIDE_OUT_LEFT)
        {
            // Deactivates only after the slide-out has finished, so the panel stays visible while
            // it animates.
            base.OnActiveStateChanged(false);
        }
        else if (animation == ANIMATION_SLIDE_IN_LEFT)
        {
        }
    }

    private void OnToggleValueChanged(int toggle)
    {
        SoundManager.GetInstance().Play(SoundTag.FX_UI_BUTTON_TAP);
        // Toggles also fire when switched off, so only the toggle turning on selects a tab.
        if (m_Toggles[toggle].IsOn)
        {
            SetCurrentTab(toggle);
        }
    }

    public delegate void OnMenuItemEventListener(UIInventoryItem item, int position);
    public event OnMenuItemEventListener OnMenuItemClickEvent;
    public event OnMenuItemEventListener OnMenuItemUpgradeClickEvent;

    private void OnTabItemClickEvent(UIInventoryTab tab, UIInventoryItem item, int position)
    {
        if (OnMenuItemClickEvent != null)
        {
            OnMenuItemClickEvent(item, position);
        }
    }

    private void OnTabItemUpgradeClickEvent(UIInventoryTab tab, UIInventoryItem item, int position)
    {
        if (OnMenuItemUpgradeClickEvent != null)
        {
            OnMenuItemUpgradeClickEvent(item, position);
        }
    }

    public void OnScrollPositionChanged(Vector2 position)
    {
        // Maps the normalized position (1 at the top, 0 at the bottom) to one-based visible
        // indices. With 10 items and 3 visible: y=1 gives top 1 and bottom 3, y=0 gives top 8 and
        // bottom 10, y=0.5 gives top 4 and bottom 6.
        int top = (int)((1.0f - position.y) * m_CurrentTabCount - (1.0f - position.y) * VISIBLE_ITEM_COUNT + 1);
        int bottom = (int)((1.0f - position.y) * m_CurrentTabCount + position.y * VISIBLE_ITEM_COUNT);

        if (top != m_CurrentTabScrollIndexTop || bottom != m_CurrentTabScrollIndexBottom)
        {
            // A rising top means scrolling down, unless the previous top was the -1 reset, which
            // gives zero (the first window). Any other change, including a change in bottom only,
            // is treated as up.
            Vector2 direction = top > m_CurrentTabScrollIndexTop ? m_CurrentTabScrollIndexTop == -1 ? Vector2.zero : Vector2.down : Vector2.up;
            m_CurrentTabScrollIndexTop = top;
            m_CurrentTabScrollIndexBottom = bottom;

            OnScrollIndexChanged(m_CurrentTabScrollIndexTop, m_CurrentTabScrollIndexBottom, direction);
        }
    }

    public void OnScrollIndexChanged(int top, int bottom, Vector2 direction)
    {
        if (direction == Vector2.zero)
        {
            // On the first window, all initially visible items are marked, at most
            // VISIBLE_ITEM_COUNT and never more than the tab holds.
            int count = Mathf.Min(VISIBLE_ITEM_COUNT, m_CurrentTabCount);
            for (int i = 0; i < count; i++)
            {
                m_Tabs[m_CurrentTab].OnItemScroll(i);
            }
        }
        else if (direction == Vector2.up)
        {
            // Converts the one-based top to a zero-based item index, clamped at 0.
            m_Tabs[m_CurrentTab].OnItemScroll(Mathf.Max(0, top - 1));
        }
        else if (direction == Vector2.down)
        {
            // Converts the one-based bottom to a zero-based item index, clamped to the last item.
            m_Tabs[m_CurrentTab].OnItemScroll(Mathf.Min(m_CurrentTabCount - 1, bottom - 1));
        }
    }

    private void OnCashManagerValueChangedEvent(Currency currency, int newValue, int oldValue)
    {
        // Only these currencies change what the items show, so other currency changes skip the
        // refresh.
        if (currency == Currency.POLICE_COIN || currency == Currency.GARDEREN_POINTS || currency.IsBooster())
        {
            m_Tabs[m_CurrentTab].NotifyDataSetChanged();
        }
    }

    public void Invalidate()
    {
        if (m_Tabs.Count < TAB_COUNT)
            UpdateTabs(LoadEntities());
    }

    public void ScrollTo(int index)
    {
        // Index 0 gives 1.0, the top; with 10 items, index 5 gives 0.5.
        m_ScrollRect.verticalNormalizedPosition = 1.0f - (float)index / m_Tabs[m_CurrentTab].Count;
    }

    public void ScrollDown()
    {
        m_ScrollRect.verticalNormalizedPosition = 0.0f;
    }

    public void PerformUpgrade(string id)
    {
        foreach (var tab in m_Tabs)
        {
            var count = tab.Count;
            for (int i = 0; i < count; i++)
            {
                // Raises the upgrade event for the first item whose entity ID matches, then stops
                // searching.
                if (tab.Items[i].Entity.ID == id)
                {
                    OnMenuItemUpgradeClickEvent(tab.Items[i], i);
                    return;
                }
            }
        }
    }

    private bool SetCurrentTab(int tab, bool ignoreEquality = true)
    {
        m_CurrentTab = tab;
        m_CurrentTabCount = m_Tabs[m_CurrentTab].Count;
        // Resetting to -1 makes the next scroll callback report direction zero, which marks the
        // new tab's first visible items.
        m_CurrentTabScrollIndexTop = -1;
        m_CurrentTabScrollIndexBottom = -1;

        // If the toggle is still off, setting it on below fires OnToggleValueChanged, which calls
        // this method again and takes this branch.
        if (m_Toggles[tab].IsOn)
        {
            for (int i = 0; i < TAB_COUNT; i++)
            {
                m_Tabs[i].IsActive = (i == m_CurrentTab);
                ValidateNoticedToggles();
            }

            // The scroll view is pointed at the selected tab's content, then scrolled to the top.
            m_ScrollRect.content = m_Tabs[m_CurrentTab].TryGetRectTransform();
            ScrollTo(0);
        }
        else
        {
            m_Toggles[tab].IsOn = true;
        }

        if (tab == TAB_BOOSTER)
        {
            Help.GetInstance().Validate(this, HelpTag.INVENTORY_8);
            if (GameManager.GetInstance().Market.Level > 1)
            {
                Help.GetInstance().Validate(this, HelpTag.INVENTORY_9);
            }
        }
        else if (tab == TAB_DECOR)
        {
            Help.GetInstance().Validate(this, HelpTag.INVENTORY_7);
        }

        return true;
    }

    private List<List<Entity>> LoadEntities()
    {
        var market = GameManager.GetInstance().Market;
        var entities = new List<List<Entity>>();

        var shelves = market.GetUpgradeInfo(typeof(ShelfEntity));
        var shelfEntities = new List<ShelfEntity>();
        shelves.ForEach(i =>
        {
            var shelf = EntityLoader.GetInstance().TryGetShelf(i);
            if (shelf != null)
            {
                shelfEntities.Add(shelf);
            }
        });
        // List order must match TAB_SHELF, TAB_DECOR and TAB_BOOSTER. Shelves that EntityLoader
        // cannot resolve are dropped, and the rest are sorted by their Type value.
        entities.Add(new List<Entity>(shelfEntities.OrderBy(s => (int)s.Type).ToArray()));
        entities.Add(new List<Entity>(EntityLoader.GetInstance().Decors.ToArray()));
        entities.Add(new List<Entity>(EntityLoader.GetInstance().Booster.ToArray()));

        return entities;
    }

    private void Clear()
    {
        // The template is taken out before the destroy pass so it survives, then put back as the
        // only entry at index 0.
        m_Tabs.Remove(m_TemplateTab);
        m_TemplateTab.Clear();
        m_TemplateTab.OnTabItemClickEvent -= OnTabItemClickEvent;
        m_TemplateTab.OnTabItemUpgradeClickEvent -= OnTabItemUpgradeClickEvent;

        m_Tabs.ForEach(i => DestroyImmediate(i.gameObject));
        m_Tabs.Clear();

        m_Tabs.Add(m_TemplateTab);
    }

    public void CreateToggles()
    {
        var toggleContainer = m_TemplateToggle.transform.parent.TryGetRectTransform();
        // Sizes the toggle container to fit every toggle: 3 × 110 = 330.
        toggleContainer.sizeDelta = new Vector2(toggleContainer.sizeDelta.x, TAB_COUNT * TOGGLE_HEIGHT);

        for (int i = 0; i < TAB_COUNT; i++)
        {
            m_Toggles.Add(CreateToggle(i));
        }
    }

    private UIInventoryToggle CreateToggle(int position)
    {
        UIInventoryToggle instance;
        if (position > 0)
        {
            var obj = Instantiate(m_TemplateToggle.gameObject);
            obj.transform.SetParent(m_TemplateToggle.transform.parent, false);
            instance = obj.GetComponent<UIInventoryToggle>();
        }
        else
        {
            instance = m_TemplateToggle;
        }

        instance.Init(Canvas, position);
        // The lambda captures position so each toggle reports its own tab index.
        instance.Toggle.onValueChanged.AddListener((a) => OnToggleValueChanged(position));
        return instance;
    }

    public void UpdateTabs(List<List<Entity>> entities)
    {
        Clear();
        RestoreNoticed(entities);

        // Tabs 1 and up are cloned from the template before tab 0 fills it, so clones copy only
        // the template item. Because the template sits at index 0 after Clear, each Add lands at
        // index j.
        for (int i = entities.Count, j = 1; j < i; j++)
        {
            m_Tabs.Add(CreateTab(entities[j], j));
            m_Tabs[j].LinkedToogle = m_Toggles[j];

            m_Tabs[j].OnTabItemClickEvent -= OnTabItemClickEvent;
            m_Tabs[j].OnTabItemClickEvent += OnTabItemClickEvent;

            m_Tabs[j].OnTabItemUpgradeClickEvent -= OnTabItemUpgradeClickEvent;
            m_Tabs[j].OnTabItemUpgradeClickEvent += OnTabItemUpgradeClickEvent;
        }

        // Position 0 reuses the template tab, which already occupies index 0.
        m_Tabs[0] = CreateTab(entities[0], 0);
        m_Tabs[0].LinkedToogle = m_Toggles[0];

        m_Tabs[0].OnTabItemClickEvent -= OnTabItemClickEvent;
        m_Tabs[0].OnTabItemClickEvent += OnTabItemClickEvent;

        m_Tabs[0].OnTabItemUpgradeClickEvent -= OnTabItemUpgradeClickEvent;
        m_Tabs[0].OnTabItemUpgradeClickEvent += OnTabItemUpgradeClickEvent;

        SetCurrentTab(0);
    }

    private UIInventoryTab CreateTab(List<Entity> entities, int position)
    {
        UIInventoryTab instance;
        if (position > 0)
        {
            var obj = Instantiate(m_TemplateTab.gameObject);
            obj.transform.SetParent(m_TemplateTab.transform.parent, false);
            instance = obj.GetComponent<UIInventoryTab>();
            instance.Init(m_ScrollRect);
        }
        else
        {
            instance = m_TemplateTab;
        }

        instance.SetScrollRect(m_ScrollRect);
        instance.TryGetRectTransform().anchoredPosition = Vector3.zero;

        instance.CreateItems(entities);
        return instance;
    }

    private void ValidateNoticedToggles()
    {
        for (int i = 0; i < TAB_COUNT; i++)
        {
            // The selected tab never shows the badge; other tabs show it while they hold an
            // unnoticed new item.
            m_Toggles[i].IsNew = (i != m_CurrentTab && m_Tabs[i].HasNew());
            m_Toggles[i].NewEffect.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);
        }
    }

    private void RestoreNoticed(List<List<Entity>> data)
    {
        var market = GameManager.GetInstance().Market;
        foreach (var entities in data)
        {
            foreach (var entity in entities)
            {
                // Loads each entity's noticed flag from the market's persisted state before items
                // are created.
                entity.Noticed = market.Entity.IsNoticed(entity);
            }
        }
    }

    private void CommitNoticed()
    {
        var noticed = new List<Entity>();
        for (int i = 0; i < m_Tabs.Count; i++)
        {
            var items = m_Tabs[i].Items;
            foreach (var item in items)
            {
                if (item.Entity.Noticed)
                {
                    noticed.Add(item.Entity);
                }
            }
        }
        // Persists every entity currently flagged as noticed, across all tabs.
        GameManager.GetInstance().Market.Entity.SetNoticed(noticed.ToArray());
    }

}
