/*
 * Context menu for a selected scene element, built from two child action wheels: a product wheel
 * and an action wheel. SetElement is the entry point. It branches on whether the element is a
 * Shelf, BakingStation, Advertisement or anything else, and for each case initializes the wheels
 * with callbacks, updates the currency panel, and checks help and tutorial hints. Action ids in
 * m_Actions come from GetActions and go to OnClick when an action item is clicked. Hint arrow
 * repositioning runs UpdateHintArrow half a second later; OnPause cancels that pending call and
 * unsubscribes the shelf amount listener.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIElementMenu : UIComponent
{
	/// <summary>
	/// Action ids are passed to OnClick. Product-group actions are encoded as BUTTON_PRODUCT_GROUP
	/// plus the group's enum value, for example group 2 becomes 22, and ids of 20 and above are
	/// decoded by subtracting 20.
	/// </summary>
	public const int BUTTON_APPLY = 1;
    public const int BUTTON_CONSTRUCTION_MODE = 2;
    public const int BUTTON_FILL_UP = 3;
    public const int BUTTON_SELL = 4;
    public const int BUTTON_DONATE = 5;
    public const int BUTTON_UPGRADE = 6;
    public const int BUTTON_PRODUCT_GROUP = 20;
    /// <summary>
    /// ButtonId mirrors the constants with CLOSE as 0; BUTTON_SELL has no member here.
    /// </summary>
    public enum ButtonId { CLOSE = 0, CHANGE_PRODUCT = BUTTON_APPLY, MOVE = BUTTON_CONSTRUCTION_MODE, FILL = BUTTON_FILL_UP, DONATE = BUTTON_DONATE, UPGRADE = BUTTON_UPGRADE }
    public enum PriceType { SELLING, DONATION }

	Button m_ButtonCancel;
    UIActionWheel m_ProductWheel;
    UIActionWheel m_ActionWheel;
    UIHintArrow m_HintArrow;
    Element m_Element;
    /// <summary>
    /// Ids currently on the action wheel, indexed by wheel position.
    /// </summary>
    int[] m_Actions;
    [SerializeField]
    private UICurrencyPanel m_CurrencyPanel = null;

    /// <summary>
    /// These typed views use "as" casts, so each one returns null unless m_Element is of that type.
    /// </summary>
    Shelf Shelf
    {
        get
        {
            return m_Element as Shelf;
        }
    }

    BakingStation BakingStation
    {
        get
        {
            return m_Element as BakingStation;
        }
    }

    Advertisement Advertisement
    {
        get
        {
            return m_Element as Advertisement;
        }
    }

    public UICurrencyPanel CurrencyPanel
    {
        get 
        {
            // Uses the serialized reference if one is assigned; otherwise it searches the children
            // once and caches the result.
            return m_CurrencyPanel ??( m_CurrencyPanel = GetComponentInChildren<UICurrencyPanel>());
        }
    }

    public override void Awake()
    {
        base.Awake();

        // cache components
        List<Button> buttons = GetComponentsInChildren<Button>().ToList();
        // Depends on child order: the first Button found is OK and the second is cancel, and both
        // send 0 (close).
        Button buttonOK = buttons[0];
        m_ButtonCancel = buttons[1];

        // set state colors
        UIExtensions.SetStateColors(m_ButtonCancel, ColorSetPrimary);
      
        // add listeners
        buttonOK.onClick.RemoveAllListeners();
        buttonOK.onClick.AddListener(() => OnClick(0));
        m_ButtonCancel.onClick.RemoveAllListeners();
        m_ButtonCancel.onClick.AddListener(() => OnClick(0));

        // cache components
        UIActionWheel[] actionWheels = GetComponentsInChildren<UIActionWheel>();
        // Also depends on order: the first wheel holds products and the second holds actions.
        m_ProductWheel = actionWheels[0];
        m_ActionWheel = actionWheels[1];

        if (null == m_HintArrow)
        {
            // Gets the shared hint arrow, hidden, from the screen canvas.
            m_HintArrow = UI.GetInstance().Hide<UIHintArrow>( CanvasTag.SCREEN);
        }
    }

    public override void OnPause()
    {
        // Cancels any pending UpdateHintArrow so the arrow is not re-anchored after the menu
        // pauses.
        CancelInvoke();

        base.OnPause();

        if (m_Element is Shelf)
        {
            Shelf.OnAmountChangedEvent -= OnShelfAmountChanged;
        }

        if (m_HintArrow.IsActive)
        {
            // Hides the arrow only when it shows one of the hints this menu owns.
            if (m_HintArrow.LatestTag == HintTag.PRODUCT_WHEEL || m_HintArrow.LatestTag == HintTag.TWO_KINDS_OF_FRUITS_AND_VEGETABLES || m_HintArrow.LatestTag == HintTag.BAKING_STATION_MENU || m_HintArrow.LatestTag == HintTag.BAKING_FILL_UP)
            {
                m_HintArrow.IsActive = false;
            }
        }
    }

    public override void NotifyDataSetChanged()
    {
        base.NotifyDataSetChanged();
        
        // update wheels
        m_ProductWheel.Invalidate();

        // update actions
        if (null != Shelf)
        {
            // For shelves the action list and currency panel are rebuilt from the product
            // currently selected.
            UpdateShelfActions(Shelf, GetProductIndex());
        }
    }

	public void SetElement(Element element)
	{
        m_Element = element;

        // The panel starts hidden, and only the baking station branch turns it on here; shelves
        // show it later through UpdateShelfActions or OnShelfProductClick.
        CurrencyPanel.IsActive = false;

        if (m_Element is Shelf)
        {
            Shelf shelf = Shelf;

            // invalidate wheel
            m_ProductWheel.gameObject.SetActive( true);
            // Product.Index is 1-based and wheel positions are 0-based, so Index 3 starts on item
            // 2; Max maps Index 0 to item 0. Campaign shelves get a single item.
            m_ProductWheel.Init(Mathf.Max(0, shelf.Product.Index - 1), shelf.Type == ProductGroup.CAMPAIGN ? 1 : shelf.Entity.GetProductCount(true), true, InitShelfProduct, OnShelfProductClick, OnShelfProductSelected);
            if(shelf.Type.HasPackageCurrency(shelf))
            {
                // Package indices are 1-based, so product Index 0 is treated as 1.
                int index = Mathf.Max(1, shelf.Product.Index);
                CurrencyPanel.SetCurrencyImage(Singleton<SpriteLoader>.GetInstance().TryGetPackageSprite( shelf.Type, index ));
                CurrencyPanel.SetCurrencyText( shelf.Type.GetPackageCount( index).ToString());
            }

            // add shelf amount changed listener
            shelf.OnAmountChangedEvent -= OnShelfAmountChanged;
            shelf.OnAmountChangedEvent += OnShelfAmountChanged;

            // help
            if( !Help.GetInstance().Validate(this, HelpTag.ELEMENTS_5))
            { 
                // Help cascade: ELEMENTS_5 is tried first. If it does not validate, ELEMENTS_8 is
                // tried when a fill-up is possible. If that also fails and the market is at level
                // 3, SPECIAL_OFFER_2 is tried and then SPECIAL_OFFER_3.
                bool advice = false;
                if( shelf.IsFillUpPossible(true))
                    advice = Help.GetInstance().Validate(this, HelpTag.ELEMENTS_8);

                if( !advice && Singleton<GameManager>.GetInstance().Market.Level == 3)
                { 
                    if( !Help.GetInstance().Validate(this, HelpTag.SPECIAL_OFFER_2))
                    {
                        Help.GetInstance().Validate( this, HelpTag.SPECIAL_OFFER_3);
                    }
                }
            }

            // validate hint and update hint arrow
            bool changedHintArrow = m_HintArrow.ValidateActive(HintTag.PRODUCT_WHEEL,
                                                               Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_SHELF),
                                                               m_ProductWheel.Items[0].TryGetRectTransform(),
                                                               new Vector2(0f, 20f));

            // The && short-circuits, so the fruit-and-vegetable hint is checked only for shelves
            // of that group.
            bool changedHintArrow2 = shelf.Type == ProductGroup.FRUITS_AND_VEGETABLES && m_HintArrow.ValidateActive(HintTag.TWO_KINDS_OF_FRUITS_AND_VEGETABLES,
                                                                                                                    Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_2_KINDS_FRUITS_AND_VEGGIES),
                                                                                                                    m_ProductWheel.Items[0].TryGetRectTransform(),
                                                                                                                    new Vector2(0f, 20f));
            if (changedHintArrow2)
            {
                Singleton<ElementManager>.GetInstance().GetElements<Shelf>().Where(s => s.Type == ProductGroup.FRUITS_AND_VEGETABLES).ForEach(s => s.HideIndicator());
            }

            bool changedHintArrow3 = m_HintArrow.ValidateActive(HintTag.BAKING_FILL_UP,
                                                                Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_BAKING_FILL_UP) && shelf.Type == ProductGroup.BACKERY,
                                                                m_ProductWheel.Items[0].TryGetRectTransform(),
                                                                new Vector2(0f, 20f));
            if (changedHintArrow3)
            {
                Singleton<ElementManager>.GetInstance().GetElements<Shelf>().Where(s => s.Type == ProductGroup.BACKERY).ForEach(s => s.HideIndicator());
            }

            // If any hint changed, the arrow is hidden and moved to the front, and UpdateHintArrow
            // re-anchors it to a wheel item 0.5 s later.
            if (changedHintArrow || changedHintArrow2 || changedHintArrow3)
            {
                m_HintArrow.IsActive = false;
                m_HintArrow.transform.SetAsLastSibling();
                Invoke("UpdateHintArrow", 0.5f);
            }
        }
        else if (m_Element is BakingStation)
        {
            CurrencyPanel.IsActive = true;
            // invalidate true wheel
            m_ProductWheel.gameObject.SetActive(true);
            // The bakery product count depends on both market level and supplier level; the wheel
            // opens on the station's last selected product.
            m_ProductWheel.Init(BakingStation.LastSelectedProductIndex, ProductGroupExtensions.GetProductCount(ProductGroup.BACKERY, Singleton<GameManager>.GetInstance().Market.Level, Singleton<ElementManager>.GetInstance().Supplier.Level), true, InitBakingStationProduct, OnBakingStationProductClick, OnBakingStationProductSelected);

            // get actions
            m_Actions = GetActions(m_Element);

            // invalidate action wheel
            m_ActionWheel.Init( 0, m_Actions.Length, false, InitAction, OnActionClick);

            // select item
            OnBakingStationProductSelected(BakingStation.LastSelectedProductIndex);

            // validate hint and update hint arrow
            if (m_HintArrow.ValidateActive(HintTag.BAKING_STATION_MENU,
                                           Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_BAKING_STATION),
                                           m_ProductWheel.Items[0].TryGetRectTransform(),
                                           new Vector2(0f, 20f)))
            {
                m_HintArrow.IsActive = false;
                m_HintArrow.transform.SetAsLastSibling();
                Invoke("UpdateHintArrow", 0.5f);
            }

            // help
            Help.GetInstance().Validate(this, HelpTag.BAKING_STATION_2);
        }
        else if (m_Element is Advertisement)
        {
            // cast to advertisement
            Advertisement advertisement = (Advertisement)element;

            // invalidate true wheel
            m_ProductWheel.gameObject.SetActive(true);

            // get actions
            m_Actions = GetActions(m_Element);

            // invalidate action wheel
            m_ActionWheel.Init(System.Array.IndexOf(m_Actions, BUTTON_PRODUCT_GROUP + (int)advertisement.ProductGroup), m_Actions.Length, false, InitAction, OnActionClick, OnAdvertisementActionSelected);

            // select item
            OnAdvertisementProductSelected(advertisement.ProductIndex - 1);
        }
        else
        {
            // invalidate false wheel
            m_ProductWheel.gameObject.SetActive(false);

            // get actions
            m_Actions = GetActions(m_Element);

            // invalidate action wheel
            m_ActionWheel.Init(0, m_Actions.Length, false, InitAction, OnActionClick);
        }
	}
	
	void InitAction(int index, UIActionWheelItem item)
	{
        string src = "Textures/Debug/Warning";

        // Ids of 20 and above become a group icon with the group number as suffix, so 23 loads
        // ".._product_group_3". Ids with no case, BUTTON_SELL among them, keep the warning
        // texture.
        if (m_Actions[index] >= BUTTON_PRODUCT_GROUP)
        {
            src = "Textures/UI/ui_btn_action_product_group_" + (m_Actions[index] - BUTTON_PRODUCT_GROUP);
        }
        else
        {
            switch (m_Actions[index])
            {
                case BUTTON_APPLY:
                    src = "Textures/UI/ui_btn_action_apply";
                    break;
                case BUTTON_CONSTRUCTION_MODE:
                    src = "Textures/UI/ui_btn_action_construction_mode";
                    break;
                case BUTTON_FILL_UP:
                    src = "Textures/UI/ui_btn_action_refresh";
                    break;
                case BUTTON_UPGRADE:
                    src = "Textures/UI/ui_btn_action_upgrade";
                    break;
                case BUTTON_DONATE:
                    src = "Textures/UI/ui_btn_action_donate";
                    break;
            }
        }

        item.SetIcon(src);
	}

    void InitShelfProduct(int index, UIActionWheelItem item)
    {
        ((UIProductWheelItem)item).SetItem(Shelf);
    }

    void InitBakingStationProduct(int index, UIActionWheelItem item)
    {
        ((UIProductWheelItem)item).SetItem(BakingStation);
    }

    void InitAdvertisementProduct(int index, UIActionWheelItem item)
    {
        ((UIProductWheelItem)item).SetItem(Advertisement);
    }

    void OnActionClick(int index, bool isCurrentItem)
    {
        // The clicked action's id goes to OnClick, then the menu refreshes so the action list
        // reflects any change.
        OnClick(m_Actions[index]);
        NotifyDataSetChanged();
    }

    void OnShelfProductSelected(int index)
    {
        // Refreshing rebuilds the shelf actions and currency panel for the newly selected product.
        NotifyDataSetChanged();

        // validate or update arrow if shown
        if (m_HintArrow.IsActive)
        {
            if (m_HintArrow.LatestTag == HintTag.PRODUCT_WHEEL || m_HintArrow.LatestTag == HintTag.TWO_KINDS_OF_FRUITS_AND_VEGETABLES || m_HintArrow.LatestTag == HintTag.BAKING_FILL_UP)
            {
                m_HintArrow.IsActive = false;
                // Re-anchors the arrow after the wheel moves, because its items have changed
                // place.
                Invoke("UpdateHintArrow", 0.5f);
            }
        }
    }

   void OnShelfProductClick(int index, bool isCurrentItem)
   {
        // Package index is the wheel index plus 1.
        CurrencyPanel.IsActive = Shelf.Type.HasPackageCurrency(Shelf);
        if (Shelf.Type.HasPackageCurrency(Shelf))
        {
            CurrencyPanel.SetCurrencyImage(Singleton<SpriteLoader>.GetInstance().TryGetPackageSprite(Shelf.Type, index + 1));
            CurrencyPanel.SetCurrencyText(Shelf.Type.GetPackageCount(index+1).ToString());
            // BAKING_STATION_4 help fires when the player switches to an item whose bakery package
            // count is 0. The count is read from the bakery group whatever the shelf's type is.
            if( !isCurrentItem && Help.GetInstance().IsActive(HelpTag.BAKING_STATION_4) && ProductGroup.BACKERY.GetPackageCount(index + 1) == 0)
            {
                Help.GetInstance().Validate( this, HelpTag.BAKING_STATION_4);
            }
        }
        
        // Tapping the already-centered item confirms it. Picking any item past the first completes
        // the two-kinds hint. The click becomes fill-up when a fill-up is possible for that
        // product, and apply otherwise.
        if (isCurrentItem)
        {
            // validate product wheel select and update hint arrow
            m_HintArrow.ValidateDone(HintTag.PRODUCT_WHEEL);

            // validate 2kinds fruits and veggies select and update hint arrow
            if (index > 0)
            {
                m_HintArrow.ValidateDone(HintTag.TWO_KINDS_OF_FRUITS_AND_VEGETABLES);
            }

            OnClick(Shelf.Entity.IsFillUpPossible(GetProductIndex()) ? BUTTON_FILL_UP : BUTTON_APPLY);
        }

        m_ProductWheel.Invalidate();
   }

    void OnShelfAmountChanged(Shelf shelf, float oldValue, float newValue)
    {
        // One handler serves every shelf it was added to, so events from other shelves are
        // ignored.
        if (Shelf == shelf)
        {
            m_ProductWheel.NotifyDataSetChanged();
        }
    }

    void OnBakingStationProductSelected(int index)
    {
        // Storing the index lets the wheel reopen on this product next time.
        BakingStation.LastSelectedProductIndex = index;
        CurrencyPanel.SetCurrencyImage( Singleton<SpriteLoader>.GetInstance().TryGetPackageSprite( ProductGroup.BACKERY, index+1));
        CurrencyPanel.SetCurrencyText( ProductGroup.BACKERY.GetPackageCount(index+1).ToString());

        // validate or update arrow if shown
        if (m_HintArrow.IsActive && m_HintArrow.LatestTag == HintTag.BAKING_STATION_MENU)
        {
            m_HintArrow.IsActive = false;
            Invoke("UpdateHintArrow", 0.5f);
        }

    }

    void OnBakingStationProductClick(int index, bool isCurrentItem)
    {
        if (isCurrentItem)
        {
            OnClick(BUTTON_APPLY);
        }
    }

    void OnAdvertisementProductSelected(int index)
    {
        // If the wheel is not yet on index it is moved there; the choice is stored only when the
        // wheel is already on that item.
        if (m_ProductWheel.GetCurrentItem() != index)
        {
            // invalidate wheel
            m_ProductWheel.SetCurrentItem(index);
        }
        else
        {
            // update product choice
            Advertisement.LastSelectedProductIndex = Advertisement.LastSelectedProductGroup == ProductGroup.CAMPAIGN ? Singleton<GameManager>.GetInstance().CampaignIndex : index + 1;
            Advertisement.UpdateLastProductChoice();
        }
    }

    void OnAdvertisementProductClick(int index, bool isCurrentItem)
    {
        if (isCurrentItem)
        {
            OnClick(BUTTON_APPLY);
        }
    }

    void OnAdvertisementActionSelected(int index)
    {
        // Indices past the end skip the group change, but the last choice is still updated below.
        if (index < m_Actions.Length)
        {
            if (m_Actions[index] >= BUTTON_PRODUCT_GROUP)
            {
                // Decodes the group, for example 23 becomes group 3, then resets the product to
                // the first one and rebuilds the product wheel for that group.
                Advertisement.LastSelectedProductGroup = (ProductGroup)(m_Actions[index] - BUTTON_PRODUCT_GROUP);
                Advertisement.LastSelectedProductIndex = 1;

                // invalidate wheel
                m_ProductWheel.Init(0, Advertisement.LastSelectedProductGroup == ProductGroup.CAMPAIGN ? 1 : Advertisement.LastSelectedProductGroup.GetProductCount(Advertisement.Entity.MarketLevel, Singleton<ElementManager>.GetInstance().Supplier.Level), false, InitAdvertisementProduct, OnAdvertisementProductClick, OnAdvertisementProductSelected);
           }
        }

        Advertisement.UpdateLastProductChoice();
    }

    public int GetProductIndex()
    {
        // Returns a 1-based product index: the global campaign index for campaign shelves,
        // otherwise the wheel position plus 1.
        return Shelf != null && Shelf.Type == ProductGroup.CAMPAIGN ? Singleton<GameManager>.GetInstance().CampaignIndex : m_ProductWheel.GetCurrentItem() + 1;
    }

	int[] GetActions(Element element)
	{
        // Order on the wheel: donate for non-empty shelves, move if movable, upgrade unless fully
        // upgraded or decor, then one id for each product group, in enum order, that has products
        // at the current market and supplier levels. A null element gives an empty array.
        List<int> actions = new List<int>();

        if (element != null)
        {
            if (element is Shelf && !(element as Shelf).IsEmpty)
            {
                actions.Add(BUTTON_DONATE);
            }

            if (element.Movable)
            {
                actions.Add(BUTTON_CONSTRUCTION_MODE);
            }

            if (!element.IsFullyUpgraded && !(element is Decor))
            {
                actions.Add(BUTTON_UPGRADE);
            }

            if (element is Advertisement)
            {
                ProductGroup[] productGroups = (ProductGroup[])ProductGroup.GetValues(typeof(ProductGroup));

                foreach (ProductGroup productGroup in productGroups)
                {
                    if (productGroup.GetProductCount(Advertisement.Entity.MarketLevel, Singleton<ElementManager>.GetInstance().Supplier.Level) > 0)
                    {
                        actions.Add(BUTTON_PRODUCT_GROUP + (int)productGroup);
                    }
                }
            }
        }

        return actions.ToArray();
    }
	
	bool UpdateShelfActions(Shelf shelf, int index)
	{
        // The action lists are compared as strings so the wheel is rebuilt only when the list
        // changed; the return value reports whether it was rebuilt.
        string prevActionsString = m_Actions.ToCString();

        m_Actions = GetActions(shelf);

        string newActionsString = m_Actions.ToCString();

        CurrencyPanel.IsActive = shelf.Type.HasPackageCurrency(shelf);
        if (shelf.Type.HasPackageCurrency(shelf))
        {
            CurrencyPanel.SetCurrencyImage( Singleton<SpriteLoader>.GetInstance().TryGetPackageSprite( shelf.Type, index));
            CurrencyPanel.SetCurrencyText( shelf.Type.GetPackageCount( index).ToString());
        }

        if (prevActionsString != newActionsString)
        {
            // The wheel starts on item 1 unless the first action is move: [DONATE, MOVE, UPGRADE]
            // starts on MOVE (1), while [MOVE, UPGRADE] starts on 0.
            m_ActionWheel.Init( m_Actions.Length > 0 && m_Actions[0] != BUTTON_CONSTRUCTION_MODE ? 1 : 0, m_Actions.Length, false, InitAction, OnActionClick);
            return true;
        }

        return false;
	}
	
    void UpdateHintArrow()
    {
        if (m_HintArrow.LatestTag == HintTag.PRODUCT_WHEEL)
        {
            m_HintArrow.SetAnchor(m_ProductWheel.Items[0].TryGetRectTransform(), new Vector2(0f, 20f), 225f);
        }
        else if (m_HintArrow.LatestTag == HintTag.TWO_KINDS_OF_FRUITS_AND_VEGETABLES)
        {
            // The two-kinds hint points at the second product, since picking index 0 does not
            // complete it.
            m_HintArrow.SetAnchor(m_ProductWheel.Items[1].TryGetRectTransform(), new Vector2(0f, 20f), 225f);
        }
        else if (m_HintArrow.LatestTag == HintTag.BAKING_STATION_MENU)
        {
            m_HintArrow.SetAnchor(m_ProductWheel.Items[0].TryGetRectTransform(), new Vector2(0f, 20f), 225f);
        }
        else if (m_HintArrow.LatestTag == HintTag.BAKING_FILL_UP)
        {
            // The bakery fill-up hint points at the first product if it has packages, and at the
            // second otherwise.
            int index = ProductGroup.BACKERY.GetPackageCount(1) > 0 ? 0 : 1;
            m_HintArrow.SetAnchor(m_ProductWheel.Items[index].TryGetRectTransform(), new Vector2(0f, 20f), 225f);
        }
    }
}
