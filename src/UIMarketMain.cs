/*
 * Drives the market's main overlay: a row of menu buttons, a happiness bar, a special-event bar,
 * two counter bars for money and Garderen points, a daily-reward button, a sticky shopping list
 * and a tombola ticket. Init finds these by searching the child hierarchy, routes button clicks
 * into OnClick and subscribes to special-event start and end notifications. OnResume and OnPause
 * show or hide the tutorial hint arrows over the menu buttons and the shopping list.
 * SetActiveExceptCurrencyBars toggles the button and bar groups and can move this component to
 * another component's sibling position. Before a click reaches the base component, WasHintDriven
 * records whether that click completed an active hint.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIMarketMain : UIComponent
{
    /// <summary>
    /// Indexes into m_Buttons, which is filled in hierarchy order, so these values hold only while
    /// the child buttons keep that order. BUTTON_HAPPINESS_BAR has no Button; it is the id
    /// OnHappinessBarClickEvent sends to OnClick.
    /// </summary>
    public const int BUTTON_MAIN_MENU = 0;
    public const int BUTTON_DAILY_REWARD = 1;
    public const int BUTTON_INVENTORY_MENU = 2;
    public const int BUTTON_MARKET_MENU = 3;
    public const int BUTTON_HAPPINESS_BAR = 4;
    public enum ButtonId { MAIN = BUTTON_MAIN_MENU, INVENTORY = BUTTON_INVENTORY_MENU, MARKET_MENU = BUTTON_MARKET_MENU, HAPPINESS_BAR = BUTTON_HAPPINESS_BAR }

    /// <summary>
    /// Icon indices that SetHappiness passes to the happiness bar's SetIconEnabled.
    /// </summary>
    private const int HAPPINESS_ICON_INDEX_POSITIVE = 0;
    private const int HAPPINESS_ICON_INDEX_NEGATIVE = 1;

    /// <summary>
    /// Happiness at or above 0.5 shows the positive icon; for example 0.5 is positive and 0.49 is
    /// negative.
    /// </summary>
    private const float HAPPINESS_TREND_THRESHOLD = 50f/100f;

    private List<Button> m_Buttons;
    private GameObject m_GroupButtons;
    private GameObject m_GroupBars;
    private UIProgressBar m_HappinessBar;
    private UISpecialEventBar m_SpecialEventBar;
    private UICounterBar m_CreditBar;
    private UICounterBar m_GarderenPointsBar;
    private UIHintArrow m_HintArrow;
    private UIStickyShoppingList m_StickyShoppingList;
    
	private UITombolaTicket m_TombolaTicket;    

    /// <summary>
    /// Sibling index captured at the end of Init; ResetSiblingIndex moves the transform back to it.
    /// </summary>
    private int m_StartSiblingIndex = 0;
    /// <summary>
    /// Set last in Init; until it is true, OnResume does nothing beyond the base call.
    /// </summary>
    private bool m_Initialized;

    /// <summary>
    /// Shorthand used in Init to reach a button by its BUTTON_ constant.
    /// </summary>
    private Button this[int index]
    {
        get { return m_Buttons[index]; }
    }

    public UIStickyShoppingList StickyShoppingList
    {
        get
        {
            return m_StickyShoppingList;
        }
    }

    /// <summary>
    /// True while SetActiveExceptCurrencyBars has hidden the groups; OnActiveStateChanged clears it
    /// on every active-state change.
    /// </summary>
    public bool SemiVisible
    {
        get;
        set;
    }

    /// <summary>
    /// OnResume uses this flag to decide whether to show the list again.
    /// </summary>
    public bool HasStickyShoppingList
    {
        get
        {
            return m_StickyShoppingList.IsActive;
        }
    }

    /// <summary>
    /// Defines if the market main menu was triggered by a hint
    /// </summary>
    public bool WasHintDriven
    {
        // OnClick resets this to false on every call and sets it true only when the clicked button
        // completed its hint, so the value is settled before base.OnClick runs.
        get;
        private set;
    }

    //===========================================================================================

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        // The default GetComponentsInChildren skips inactive objects, so the list order, and with
        // it the BUTTON_ constants, depends on which buttons are active here. Existing listeners
        // are cleared so that repeated Init calls do not stack handlers.
        m_Buttons = GetComponentsInChildren<Button>().ToList();
        m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());

        // The last two buttons found are left out of the primary color set; for example, with six
        // buttons only indices 0 to 3 are recolored.
        for (int i = 0; i < m_Buttons.Count - 2 ; i++)
        {
            m_Buttons[i].SetStateColors(ColorSetPrimary);
        }

        // The first child of Content is taken as the button group that SetActiveExceptCurrencyBars
        // toggles.
        m_GroupButtons = Content.GetChild(0).gameObject;
        m_HappinessBar = GetComponentInChildren<UIProgressBar>();
        m_HappinessBar.UseGradiant = true;
        // Removing before adding keeps at most one subscription if Init runs more than once; the
        // same pattern is used for the special-event bar and the manager events.
        m_HappinessBar.OnClickEvent -= OnHappinessBarClickEvent;
        m_HappinessBar.OnClickEvent += OnHappinessBarClickEvent;

        // Searched including inactive objects and forced inactive here. Only
        // OnSpecialEventStartEvent turns it on, so it stays hidden until that handler is called.
        m_SpecialEventBar = GetComponentInChildren<UISpecialEventBar>(true);
        m_SpecialEventBar.IsActive = false;
        m_SpecialEventBar.OnClickEvent -= OnSpecialEventBarClickEvent;
        m_SpecialEventBar.OnClickEvent += OnSpecialEventBarClickEvent;

        // The happiness bar's parent is the bar group that SetActiveExceptCurrencyBars hides and
        // shows.
        m_GroupBars = m_HappinessBar.transform.parent.gameObject;
        // In hierarchy order, the first active counter bar shows money and the second shows
        // Garderen points. Both are seeded from CashManager here, and SetCredit and
        // SetGarderenPoints overwrite them afterwards.
        UICounterBar[] counterBars = GetComponentsInChildren<UICounterBar>();
        m_CreditBar = counterBars[0];
        m_CreditBar.Value = CashManager.GetInstance().GetValue(Currency.MONEY);
        m_GarderenPointsBar = counterBars[1];
        m_GarderenPointsBar.Value = CashManager.GetInstance().GetValue(Currency.GARDEREN_POINTS);

        this[BUTTON_MAIN_MENU].onClick.AddListener(() => OnClick(BUTTON_MAIN_MENU));
        this[BUTTON_DAILY_REWARD].onClick.AddListener(() => OnClick(BUTTON_DAILY_REWARD));
        this[BUTTON_INVENTORY_MENU].onClick.AddListener(() => OnClick(BUTTON_INVENTORY_MENU));
        this[BUTTON_MARKET_MENU].onClick.AddListener(() => OnClick(BUTTON_MARKET_MENU));

        this[BUTTON_DAILY_REWARD].GetComponentInChildren<Effect>().PlayOnAwake = true;

        ValidateDailyRewardButtonVisibility();

        // Fetched through the UI manager for the screen canvas rather than from this component's
        // children.
        m_HintArrow = UI.GetInstance().Hide<UIHintArrow>(CanvasTag.SCREEN);
        m_StickyShoppingList = GetComponentInChildren<UIStickyShoppingList>(true);
        m_StickyShoppingList.Init();        

		m_TombolaTicket = GetComponentInChildren<UITombolaTicket>(true);

        UI.GetInstance().HintsEnabled = true;
        // Recorded after all setup so that ResetSiblingIndex can restore this position after
        // SetActiveExceptCurrencyBars moves the transform.
        m_StartSiblingIndex = this.transform.GetSiblingIndex();

        Singleton<SpecialEventManager>.GetInstance().OnSpecialEventStartEvent -= OnSpecialEventStartEvent;
        Singleton<SpecialEventManager>.GetInstance().OnSpecialEventStartEvent += OnSpecialEventStartEvent;

        Singleton<SpecialEventManager>.GetInstance().OnSpecialEventEndEvent -= OnSpecialEventStartEnd;
        Singleton<SpecialEventManager>.GetInstance().OnSpecialEventEndEvent += OnSpecialEventStartEnd;

        m_Initialized = true;
    }

    /// <summary>
    /// Unsubscribes both special-event handlers; the null check skips this when the manager returns
    /// no instance.
    /// </summary>
    public override void OnDestroy() {
        base.OnDestroy();

        if (Singleton<SpecialEventManager>.GetInstance() != null) {
            Singleton<SpecialEventManager>.GetInstance().OnSpecialEventStartEvent -= OnSpecialEventStartEvent;
            Singleton<SpecialEventManager>.GetInstance().OnSpecialEventEndEvent -= OnSpecialEventStartEnd;
        }
    }

    public override void OnActiveStateChanged(bool active)
    {
        base.OnActiveStateChanged(active);
        // Any full activation or deactivation ends the semi-visible state set by
        // SetActiveExceptCurrencyBars.
        this.SemiVisible = false;
    }

    public override void OnResume()
    {
        base.OnResume();

        // Skips the hint, list and daily-button work when OnResume runs before Init has assigned
        // the fields they use.
        if (m_Initialized)
        {
            ValidateHint();

            if (HasStickyShoppingList)
            {
                m_StickyShoppingList.Show();
            }
        
            // Rechecked on every resume, so the button disappears once the daily-reward-claimed
            // option is set.
            ValidateDailyRewardButtonVisibility();
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        // Hides only the arrows of the three menu-button hints before the sticky list is cleared.
        ValidateHint(false);
        m_StickyShoppingList.Clear(false);
    }

    public override void OnClick(int id)
    {        
        WasHintDriven = false;

        switch (id)
        {
            case BUTTON_MAIN_MENU:

                // ValidateDone is asked about the clicked button's hint tag, and a true result
                // marks the click as hint driven; the inventory and market cases follow the same
                // rule.
                if (m_HintArrow.ValidateDone(HintTag.MAIN_MENU)) { WasHintDriven = true; }
                break;

            case BUTTON_DAILY_REWARD :

				// The daily-reward button opens its dialog here and then still reaches
				// base.OnClick.
				Singleton<GameManager>.GetInstance().Market.Observer.ShowDailyRewardDialog();
                break;

            case BUTTON_INVENTORY_MENU:

                if (m_HintArrow.ValidateDone(HintTag.INVENTORY_MENU)) { WasHintDriven = true; }
                break;

            case BUTTON_MARKET_MENU:             

                if (m_HintArrow.ValidateDone(HintTag.MARKET_MENU)) { WasHintDriven = true; }                
                break;
        }

        // Every id reaches the base handler after WasHintDriven is settled, including
        // BUTTON_HAPPINESS_BAR, which no case handles.
        base.OnClick(id);
    }

    private void OnHappinessBarClickEvent(int id) {
        // Only click id 0 from the bar is forwarded; other ids are ignored.
        if (id == 0) {
            OnClick(BUTTON_HAPPINESS_BAR);
        }
    }

    private void OnSpecialEventBarClickEvent(int id) {
        if (id == 0) {
            Singleton<DialogManager>.GetInstance().CreateSpecialEventDialog(Singleton<SpecialEventManager>.GetInstance().CurrentEvent, 2, null, true);
        }
    }

    public void OnSpecialEventStartEvent(SpecialEvent specialEvent) {
        m_SpecialEventBar.IsActive = true;
    }

    public void OnSpecialEventStartEnd(SpecialEvent specialEvent) {
        m_SpecialEventBar.IsActive = false;
    }

    public void SetHappiness(float happiness)
    {
        // The raw value goes to the bar unchanged; only the icon choice uses the threshold.
        this.m_HappinessBar.SetValue(happiness);
        this.m_HappinessBar.SetIconEnabled(happiness >= HAPPINESS_TREND_THRESHOLD ? HAPPINESS_ICON_INDEX_POSITIVE : HAPPINESS_ICON_INDEX_NEGATIVE);    
    }

    public float GetHappiness()
    {
        return this.m_HappinessBar.GetValue();
    }

    public void SetCredit(int value)
    {
        this.m_CreditBar.Value = value;
    }

    public void SetGarderenPoints(int value)
    {
        m_GarderenPointsBar.Value = value;
    }

    /// <summary>
    /// Hides or shows the button and bar groups and runs OnPause or OnResume to match. When a
    /// context component is given, it moves this transform to the context's sibling index on hide
    /// and restores the start index half a second after show.
    /// </summary>
    public void SetActiveExceptCurrencyBars(bool active, UIComponent context)
    {
        m_GroupButtons.SetActive(active);
        m_GroupBars.SetActive(active);

		// On deactivate the ticket is always hidden, but on activate it is shown only while the
		// TOMBOLA special event is running.
		if (!active || Singleton<SpecialEventManager>.GetInstance().IsEventRunning(SpecialEventTag.TOMBOLA))
		{
			//Enable or disable tomboola indipendently of the current active state
			m_TombolaTicket.gameObject.SetActive(active);
		}	

        this.SemiVisible = !active;

        if (active)
        {
            this.OnResume();
        }
        else
        {
            this.OnPause();
        }

        // Switch if context is set
        if (context != null)
        {
            if (active)
            {
                // Invoke looks the method up by its name string, so renaming ResetSiblingIndex
                // without updating this string stops the restore. The 0.5 second delay postpones
                // the move back.
                Invoke("ResetSiblingIndex", 0.5f);
                
            }
            else
            {
                // Taking the context's index puts this component at that position among its
                // siblings, which changes its draw order relative to them.
                this.transform.SetSiblingIndex(context.transform.GetSiblingIndex());
            }
        }
    }

    public void ValidateDailyRewardButtonVisibility()
    {
        // Visible only while the DAILY_REWARD_CLAIMED option reads false.
        m_Buttons[BUTTON_DAILY_REWARD].gameObject.SetActive(!Options.GetInstance().GetBool(Option.DAILY_REWARD_CLAIMED));
    }

    private void ResetSiblingIndex()
    {
        this.transform.SetSiblingIndex(m_StartSiblingIndex);
    }

    /// <summary>
    /// Tries the inventory, market and main-menu hints in that order and stops at the first whose
    /// ValidateActive returns true. That arrow points at the button's parent RectTransform, with a
    /// fixed float per button, and is moved to this component's sibling index.
    /// </summary>
    public void ValidateHint(bool visible = true)
    {
        if (visible)
        {
			UIMarketAdapter adapter = GameManager.GetInstance().Market.UI_ADAPTER;

            // The inventory and market hints are skipped while their own menu is already active.
            // Each hint passes the tutorial check for the quest tied to it.
            if (!adapter.InventoryMenu.IsActive && m_HintArrow.ValidateActive(HintTag.INVENTORY_MENU, Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_SHELF), this.m_Buttons[BUTTON_INVENTORY_MENU].transform.parent.TryGetRectTransform(), -45f))
            {
                m_HintArrow.transform.SetSiblingIndex(this.transform.GetSiblingIndex());
            }
            else if (!adapter.MarketMenu.IsActive && m_HintArrow.ValidateActive(HintTag.MARKET_MENU, Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_SLOT_MACHINE), this.m_Buttons[BUTTON_MARKET_MENU].transform.parent.TryGetRectTransform(), 45f))
            {
                m_HintArrow.transform.SetSiblingIndex(this.transform.GetSiblingIndex());
            }
            else if (m_HintArrow.ValidateActive(HintTag.MAIN_MENU, Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_MARKET_UPGRADE), this.m_Buttons[BUTTON_MAIN_MENU].transform.parent.TryGetRectTransform(), -135f))
            {
                m_HintArrow.transform.SetSiblingIndex(this.transform.GetSiblingIndex());
            }
        }
        else
        {
            // Only arrows whose latest tag is one of the three menu hints are turned off, so
            // arrows shown for other hints are left alone.
            if (m_HintArrow.IsActive && (m_HintArrow.LatestTag == HintTag.INVENTORY_MENU || m_HintArrow.LatestTag == HintTag.MARKET_MENU || m_HintArrow.LatestTag == HintTag.MAIN_MENU))
            {
                m_HintArrow.IsActive = false;
            }
        }
    }
}
