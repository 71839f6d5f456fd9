/*
 * Shows a customer's shopping list as a grid of item widgets whose colour and status icon track
 * each entry's progress. Init loads the palette, status icons and item prefab, and must run before
 * any items are built. SetCustomer clears the old widgets and starts a coroutine that builds one
 * widget per list entry after a fixed-update wait. Invalidate later re-reads the customer's list,
 * adds widgets for new entries and restyles all of them. m_Colors and m_Icons are both indexed by
 * the ICON_ constants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class UIShoppingList : UIComponent
{
    /// <summary>
    /// Shared indices into m_Colors and m_Icons, one per item state.
    /// </summary>
    private const int ICON_NEUTRAL = 0;
    private const int ICON_ONHOLD = 1;
    private const int ICON_SUCCESS = 2;
    private const int ICON_FAIL = 3;

    private Color[] m_Colors;
    public Sprite[] m_Icons;

    private List<UIShoppingListItem> m_Items;

    private UIShoppingListItem m_ItemPrefab;

    /// <summary>
    /// Reports zero while no widgets exist, so callers need not check for null.
    /// </summary>
    public int Count { get { return m_Items != null ? m_Items.Count : 0; } }

    /// <summary>
    /// Widget last marked as on hold; SetCurrentItem skips repeat calls for it.
    /// </summary>
    private UIShoppingListItem m_CurrentItem;

    private Customer m_Customer;
    private float m_Scale = 1.0f;
    /// <summary>
    /// Handle to the running build, so a new build can stop it first.
    /// </summary>
    private Coroutine m_CreateItemsRoutine;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_Colors = new Color[]
        {
            ResourceManager.GetInstance().GetColor("tertiary_dark"),
            ResourceManager.GetInstance().GetColor("secondary_normal"),
            ResourceManager.GetInstance().GetColor("signal_positive"),
            ResourceManager.GetInstance().GetColor("signal_negative")
        };

        m_Icons = new Sprite[]
        {
            null,
            Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_onhold"),
            Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_success"),
            Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_failed"),
        };

        m_ItemPrefab = ResourceManager.GetInstance().GetPrefab("Prefabs/UI/UIShoppingListItem").GetComponent<UIShoppingListItem>();

        base.Init(canvas, active);
    }

    /// <summary>
    /// DestroyImmediate removes the widgets at once rather than at frame end. Nulling the list
    /// makes Count zero and Invalidate a no-op until a rebuild.
    /// </summary>
    public void Clear()
    {
        if (m_Items == null || Count < 1)
        {
            return;
        }
        foreach (var item in m_Items)
        {
            DestroyImmediate(item.gameObject);
        }
        m_Items = null;
    }

    public void SetCustomer(Customer customer)
    {
        m_Customer = customer;
        Clear();
        // CreateItems clears again inside its coroutine, so the widgets are gone before the
        // rebuild either way.
        CreateItems(m_Customer.ShoppingList);
    }

    public void SetScale(float scale)
    {
        m_Scale = scale;
        // The scale is kept even without widgets, so items created later pick it up in CreateItem.
        if (m_Items.NullOrEmpty())
        {
            return;
        }
        m_Items.ForEach(i => i.SetScale(m_Scale));
    }

    public void Invalidate()
    {
        if (m_Customer == null)
        {
            return;
        }
        UpdateList(m_Customer.ShoppingList);
    }

    /// <summary>
    /// Grows the widget list to match the shopping list, then restyles every widget from its entry.
    /// It does nothing until the build coroutine has produced at least one widget.
    /// </summary>
    private void UpdateList(ShoppingList shoppingList)
    {
        if (shoppingList == null || shoppingList.Items.NullOrEmpty() || m_Items.NullOrEmpty())
        {
            return;
        }

        // The loop starts at the current widget count, so with three widgets and five entries only
        // indices 3 and 4 get new widgets.
        for (int i = (Count); i < shoppingList.Count; i++)
        {
            if (shoppingList.Items.Length > i)
            {
                m_Items.Add(CreateItem(shoppingList.Items[i], i));
            }
        }

        shoppingList.Items.ForEach((item, i) =>
        {
            if (shoppingList.Items.Length > i)
            {
                UpdateItem(m_Items[i], item);
            }
        });
    }

    /// <summary>
    /// Picks one state in priority order: complete, then current item, then failed or already
    /// checked, and otherwise neutral.
    /// </summary>
    private void UpdateItem(UIShoppingListItem item, ShoppingList.Item shoppingItem)
    {
        if (item == null || shoppingItem == null)
        {
            return;
        }
        item.SetIcon(Singleton<SpriteLoader>.GetInstance().TryGetProductUISprite(shoppingItem.Product.Type, shoppingItem.Product.Index), UIShoppingListItem.IMAGE_PRODUCT, Color.white);
        item.SetAmount(shoppingItem.Amount, shoppingItem.Demand);
        item.ImpulsiveBuy = shoppingItem.IsImpulsBuyingItem;
        if (shoppingItem.IsComplete())
        {
            item.SetColor(m_Colors[ICON_SUCCESS], UIShoppingListItem.IMAGE_TEXT_BG);
            item.SetIcon(m_Icons[ICON_SUCCESS], UIShoppingListItem.IMAGE_STATUS_ICON, Color.white);
            return;
        }
        // While the customer is still shopping and its current-item index is inside the widget
        // range, the widget at that index is marked rather than the one passed in.
        if ((!m_Customer.IsDoneShopping) &&
            m_Customer.CurrentItem != null && m_Customer.CurrentItem.Equals(shoppingItem) &&
            (m_Customer.CurrentItemIndex >= 0 && m_Customer.CurrentItemIndex < Count))
        {
            SetCurrentItem(m_Items[m_Customer.CurrentItemIndex], shoppingItem.IsComplete());
            return;
        }
        // An entry counts as failed once it has been checked at least once without being complete.
        if (shoppingItem.Failed || shoppingItem.TimesChecked > 0)
        {
            item.SetColor(m_Colors[ICON_FAIL], UIShoppingListItem.IMAGE_TEXT_BG);
            item.SetIcon(m_Icons[ICON_FAIL], UIShoppingListItem.IMAGE_STATUS_ICON, Color.white);
            return;
        }
        item.SetIcon(m_Icons[ICON_NEUTRAL], UIShoppingListItem.IMAGE_STATUS_ICON, Color.clear);
        item.SetColor(m_Colors[ICON_NEUTRAL], UIShoppingListItem.IMAGE_TEXT_BG);
    }

    private void SetCurrentItem(UIShoppingListItem item, bool complete = false)
    {
        // Marking is skipped for the widget already marked and for completed entries.
        if (item == null || item == m_CurrentItem || complete)
        {
            return;
        }
        m_CurrentItem = item;
        m_CurrentItem.SetIcon(m_Icons[ICON_ONHOLD], UIShoppingListItem.IMAGE_STATUS_ICON, Color.white);
        m_CurrentItem.SetColor(m_Colors[ICON_ONHOLD], UIShoppingListItem.IMAGE_TEXT_BG);
    }

    private UIShoppingListItem CreateItem(ShoppingList.Item shoppingItem, int position, bool impulsiceBuy = false)
    {
        GameObject itemGameObject = Instantiate(m_ItemPrefab).gameObject;
        // Parenting without keeping the world position lets the required GridLayoutGroup place the
        // widget.
        itemGameObject.transform.SetParent(transform, false);
        UIShoppingListItem item = itemGameObject.GetComponent<UIShoppingListItem>();
        item.Init(Canvas, true);
        item.SetScale(m_Scale);
        item.ImpulsiveBuy = impulsiceBuy;
        UpdateItem(item, shoppingItem);
        return item;
    }

    public void CreateItems(ShoppingList shoppingList)
    {
        // Stopping an earlier build prevents two coroutines from filling the list at once.
        if (m_CreateItemsRoutine != null)
        {
            StopCoroutine(m_CreateItemsRoutine);
        }
        m_CreateItemsRoutine = StartCoroutine(CreateItemsRoutine(shoppingList));
    }

    private IEnumerator CreateItemsRoutine(ShoppingList shoppingList)
    {
        Clear();
        // Waits one fixed update between clearing and rebuilding.
        yield return new WaitForFixedUpdate();
        m_Items = new List<UIShoppingListItem>();
        // Without a customer the list stays empty, so Invalidate does nothing.
        if (m_Customer != null)
        {
            for (int i = 0; i < (shoppingList.Count); i++)
            {
                m_Items.Add(CreateItem(shoppingList.Items[i], i));
            }
        }
        // The panel is shown only after the widgets exist.
        IsActive = true;
    }
}
