/*
 * Wraps a leaderboard header's buttons: button 0 flips the sort order between the player's own
 * position and the top players, and buttons 1 and 2 pick the global or local region. The
 * constructor fills the title label with the market level, clears and rewires each button's click
 * listeners, and sets the starting order without raising a callback. OnOrderClick and
 * OnRegionSwitchClick store the new state, update the visuals, then pass the state to the
 * callbacks given to the constructor so the owner can reload. Which button is which depends only
 * on GetComponentsInChildren order, so the hierarchy's child order fixes the mapping.
 */
using System;
using System.Linq;
using UnityEngine.UI;

public class UILeaderboardHeader
{
    public const int REGION_GLOBAL = 1;
    public const int REGION_LOCAL = 2;

    public const int ORDER_PLAYER = 0;
    public const int ORDER_TOP_PLAYERS = 1;

    /// <summary>
    /// Index of the order button in m_Buttons; the region buttons use the fixed indices 1 (global)
    /// and 2 (local).
    /// </summary>
    public const int BUTTON_ORDER = 0;

    public UnityEngine.Transform Transform
    {
        get;
        set;
    }

    public int OrderState { get; private set; }
    /// <summary>
    /// RegionState starts at 0, which matches neither region constant, so the first
    /// OnRegionSwitchClick for either region always gets past the same-state check.
    /// </summary>
    public int RegionState { get; private set; }

    private readonly Button[] m_Buttons;

    private readonly Action<int> m_OnOrderStateChangedListener;
    private readonly Action<int> m_OnRegionStateChangedListener;

    public UILeaderboardHeader(UnityEngine.Transform root, Action<int> onOrderStateChanged, Action<int> onRegionStateChanged)
    {
        this.Transform = root;
        this.m_OnOrderStateChangedListener = onOrderStateChanged;
        this.m_OnRegionStateChangedListener = onRegionStateChanged;

        // Takes the first Text, inactive ones included, whose parent is named Label, and sets it
        // to the localized leaderboard label, a space, then the market level.
        this.Transform.GetComponentsInChildren<Text>(true).First(t => t.transform.parent.name.Equals("Label")).text = string.Format("{0} {1}", LanguageManager.GetInstance().GetString("ui_main_menu_leaderboard_label"), GameManager.GetInstance().Market.Level);

        this.m_Buttons = root.GetComponentsInChildren<Button>(true);
        // Listeners are cleared before wiring, so building a header again over the same hierarchy
        // does not stack click handlers.
        this.m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());

        // Order
        this.m_Buttons[BUTTON_ORDER].onClick.AddListener(() => { OnOrderClick(this.OrderState == ORDER_PLAYER ? ORDER_TOP_PLAYERS : ORDER_PLAYER); });

        // Local region label
        this.m_Buttons[2].GetComponentInChildren<LocalizedText>(true).Key = "ui_country_" + LanguageManager.GetInstance().CountryCode.ToString().ToLower();

        // Region
        this.m_Buttons[1].onClick.AddListener(() => { OnRegionSwitchClick(REGION_GLOBAL); });
        // Each region button passes a fixed region, so clicking the already selected one returns
        // early and triggers no reload.
        this.m_Buttons[2].onClick.AddListener(() => { OnRegionSwitchClick(REGION_LOCAL); });

        // Assigned directly rather than through OnOrderClick, so no callback fires and the order
        // indicators keep their authored visibility until the first click.
        OrderState = ORDER_PLAYER;
    }

    /// <summary>
    /// Has no same-state check, so every call notifies the listener; the order button passes the
    /// opposite state, e.g. 0 becomes 1.
    /// </summary>
    public void OnOrderClick(int state)
    {
        OrderState = state;

        // Children 1 and 2 of the order button's parent are the two order indicators; for the two
        // defined states exactly one of them is shown.
        this.m_Buttons[BUTTON_ORDER].transform.parent.GetChild(1).gameObject.SetActive(state == ORDER_PLAYER);
        this.m_Buttons[BUTTON_ORDER].transform.parent.GetChild(2).gameObject.SetActive(state == ORDER_TOP_PLAYERS);

        if (this.m_OnOrderStateChangedListener != null)
            this.m_OnOrderStateChangedListener(state);
    }

    /// <summary>
    /// forceUpdate reapplies the visuals and notifies the listener even when the state is
    /// unchanged.
    /// </summary>
    public void OnRegionSwitchClick(int state, bool forceUpdate = false)
    {
        if (this.RegionState == state && !forceUpdate)
            return;

        RegionState = state;

        Action<Text, float> setAlpha = (text, alpha) => text.color = new UnityEngine.Color(text.color.r, text.color.g, text.color.b, alpha);

        // The selected region gets full-alpha text and a white background; the other gets 0.75
        // alpha and the primary_light color from ResourceManager.
        setAlpha(this.m_Buttons[1].GetComponentInChildren<Text>(true), state == REGION_GLOBAL ? 1f : 0.75f);
        setAlpha(this.m_Buttons[2].GetComponentInChildren<Text>(true), state == REGION_LOCAL ? 1f : 0.75f);
        this.m_Buttons[1].GetComponent<Image>().color = state == REGION_GLOBAL ? UnityEngine.Color.white : ResourceManager.GetInstance().GetColor("primary_light");
        this.m_Buttons[2].GetComponent<Image>().color = state == REGION_LOCAL ? UnityEngine.Color.white : ResourceManager.GetInstance().GetColor("primary_light");

        if (this.m_OnRegionStateChangedListener != null)
            this.m_OnRegionStateChangedListener(state);
    }
}
