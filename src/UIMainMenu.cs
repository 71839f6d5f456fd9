/*
 * Runs the main menu popup: a close button, a background overlay and seven toggles that switch
 * between tab screens created on first use. Init splits the first Button found off as the overlay,
 * wires each toggle to OnToggleValueChanged, and finds the parent that tabs are attached under.
 * OnResume refreshes the toggle badges and, once initialized, plays the open sound and animation
 * and opens the quest tab on the first show. SetCurrentTab is the single place that changes
 * m_CurrentTab: it creates the tab if needed, activates only that tab, focuses its toggle and
 * turns it on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIMainMenu : UIComponent
{
    private const string TAB_NAME_PREFIX = "Tab";

    /// <summary>
    /// Tab indices double as indices into m_Toggles and keys in m_Tabs; at least TAB_COUNT toggles
    /// must be found.
    /// </summary>
    public const int TAB_COUNT = 7;
    public const int TAB_QUESTS = 0;
    public const int TAB_MARKET = 1;
    public const int TAB_TROPHIES = 2;
    public const int TAB_HELP = 3;
    public const int TAB_STATISTICS = 4;
    public const int TAB_MORE = 5;
    public const int TAB_LEADERBOARD = 6;
    public enum ButtonId { CLOSE = 0 }

    private UnityEngine.UI.Button[] m_Buttons;
    private List<UIMainMenuToggle> m_Toggles;
    private UnityEngine.Transform m_TabParent;
    private UnityEngine.Animator m_BaseAnimator;
    private Dictionary<int, UIMainMenuTab> m_Tabs = new Dictionary<int, UIMainMenuTab>();
    /// <summary>
    /// -1 means no tab has been opened yet; OnResume opens the quest tab while it is -1.
    /// </summary>
    private int m_CurrentTab = -1;

    private bool m_Initialized;
    /// <summary>
    /// Stays false for one second after each OnResume, so overlay taps in that time are ignored.
    /// </summary>
    private bool m_OverlayClickEnabled;

    /// <summary>
    /// Throws for a tab not yet in m_Tabs, so callers check ContainsKey or create the tab first.
    /// </summary>
    private UIMainMenuTab this[int index]
    {
        get { return m_Tabs[index]; }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_BaseAnimator = Content.GetComponent<UnityEngine.Animator>();

        // buttons
        List<UnityEngine.UI.Button> buttons = GetComponentsInChildren<UnityEngine.UI.Button>().ToList();
        // The first Button in hierarchy order is the overlay; the rest form m_Buttons, where index
        // 0 is the close button and gets the primary colors while the others get secondary.
        UnityEngine.UI.Button overlay = buttons[0];
        m_Buttons = buttons.GetRange(1, buttons.Count - 1).ToArray();

        for (int i = 0; i < m_Buttons.Length; i++)
            m_Buttons[i].SetStateColors(i == 0 ? ColorSetPrimary : ColorSetSecondary);

        overlay.onClick.RemoveAllListeners();
        overlay.onClick.AddListener(OnOverlayCLick);

        // back / exit
        m_Buttons[0].onClick.RemoveAllListeners();
        m_Buttons[0].onClick.AddListener(() => OnClick(0));

        // toggles
        m_Toggles = GetComponentsInChildren<UIMainMenuToggle>().ToList();

        // Listeners are cleared first so running Init again does not register duplicate handlers.
        m_Toggles.ForEach((t) => t.Toggle.onValueChanged.RemoveAllListeners());

        // Each listener ignores the new bool and passes its fixed tab index; OnToggleValueChanged
        // checks isOn itself, so a toggle turning off only plays the tap sound.
        m_Toggles[TAB_QUESTS].Toggle.onValueChanged.AddListener((a) => OnToggleValueChanged(TAB_QUESTS));
        m_Toggles[TAB_MARKET].Toggle.onValueChanged.AddListener((a) => OnToggleValueChanged(TAB_MARKET));
        m_Toggles[TAB_TROPHIES].Toggle.onValueChanged.AddListener((a) => OnToggleValueChanged(TAB_TROPHIES));
        m_Toggles[TAB_HELP].Toggle.onValueChanged.AddListener((a) => OnToggleValueChanged(TAB_HELP));
        m_Toggles[TAB_STATISTICS].Toggle.onValueChanged.AddListener((a) => OnToggleValueChanged(TAB_STATISTICS));
        m_Toggles[TAB_MORE].Toggle.onValueChanged.AddListener((a) => OnToggleValueChanged(TAB_MORE));
        m_Toggles[TAB_LEADERBOARD].Toggle.onValueChanged.AddListener((a) => OnToggleValueChanged(TAB_LEADERBOARD));

        // Moves the leaderboard toggle to sibling slot 3, changing where it shows while its list
        // index stays TAB_LEADERBOARD.
        m_Toggles[TAB_LEADERBOARD].transform.SetSiblingIndex(3);

        for (int i = 0; i < UIMainMenu.TAB_COUNT; i++)
            m_Toggles[i].Init(i);

        // Tabs are parented under the first-child chain of the toggles' grandparent, so this path
        // depends on the exact prefab hierarchy.
        m_TabParent = m_Toggles[0].Toggle.transform.parent.parent.GetChild(0).GetChild(0).GetChild(0);

        base.Init(canvas, active);

        m_Initialized = true;
    }

    public override void OnResume()
    {
        base.OnResume();

        m_OverlayClickEnabled = false;

        // quest tab
        AchievableManager achievableManager = AchievableManager.GetInstance();
        // A quest counts as new when no tutorial is pending and the current quest exists and is
        // not pending; its help hint is validated only then.
        bool isNewQuest = !achievableManager.IsPendingTutorial && achievableManager.CurrentQuest != null && !achievableManager.CurrentQuest.IsPending;
        m_Toggles[TAB_QUESTS].IsNew = isNewQuest;
        if (!achievableManager.IsPendingTutorial && isNewQuest)
            Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_QUEST_1);

        // market tab
        m_Toggles[TAB_MARKET].SetTag(string.Empty + GameManager.GetInstance().Market.Level);

        // trophies tab
        IEnumerable<AchievableEntity> trophies = AchievableManager.GetInstance().Trophies.Where(t => !t.IsPending && !t.Noticed);
        // The badge shows when any trophy is neither pending nor noticed; OnTabChanged clears it
        // when the user leaves the trophies tab.
        m_Toggles[TAB_TROPHIES].IsNew = !trophies.NullOrEmpty();

        // Skips the sound, animation and default tab when OnResume runs before Init has finished.
        if (m_Initialized)
        {
            SoundManager.GetInstance().Play(SoundTag.FX_UI_OPEN);

            m_BaseAnimator.SetTrigger("PopUp");

            if (m_CurrentTab == -1)
                SetCurrentTab(TAB_QUESTS);
        }

        // Invoke calls the method by name after one second, so renaming SetOverlayClickEnabled
        // breaks this without a compile error.
        Invoke("SetOverlayClickEnabled", 1f);
    }

    private void OnTabChanged(int oldTab, int newTab)
    {
        if (oldTab == TAB_TROPHIES && m_Toggles[TAB_TROPHIES].IsNew)
            m_Toggles[TAB_TROPHIES].IsNew = false;
    }

    private void OnToggleValueChanged(int toggle)
    {
        SoundManager.GetInstance().Play(SoundTag.FX_UI_BUTTON_TAP);

        if (m_Toggles[toggle].Toggle.isOn)
            SetCurrentTab(toggle);
    }

    private void OnOverlayCLick()
    {
        if (m_OverlayClickEnabled)
            OnClick(0);
    }

    /// <summary>
    /// Returns false with no changes when tab is already current. A sub above 0 is forwarded to the
    /// tab's SetSub. Setting isOn at the end fires OnToggleValueChanged, which calls back in here
    /// and returns false because m_CurrentTab already equals tab.
    /// </summary>
    public bool SetCurrentTab(int tab, int sub = 0)
    {
        if (tab == m_CurrentTab)
            return false;

        // m_CurrentTab is updated before the tab is created and the toggle is turned on, so that
        // re-entrant call sees the new tab.
        int oldTab = m_CurrentTab;
        m_CurrentTab = tab;

        if (!m_Tabs.ContainsKey(tab))
            CreateTab(tab);

        // set tabs enabled
        for (int i = 0; i < UIMainMenu.TAB_COUNT; i++)
        {
            // Only tabs already created are shown or hidden; tabs never opened stay uncreated.
            if (m_Tabs.ContainsKey(i))
                this[i].IsActive = i == m_CurrentTab;

            m_Toggles[i].SetFocused(i == tab);
        }

        // set sub in case we did change the tab
        if (sub > 0)
            this[m_CurrentTab].SetSub(sub);

        if (!m_Toggles[tab].Toggle.isOn)
            m_Toggles[tab].Toggle.isOn = true;

        OnTabChanged(oldTab, tab);

        return true;
    }

    public void SetFirstTab()
    {
        SetCurrentTab(TAB_QUESTS);
    }

    public void CreateTab(int position)
    {
        // StartCoroutine runs the routine up to its first yield at once, so the tab is created and
        // registered in m_Tabs before this returns; SetCurrentTab relies on that.
        StartCoroutine(CreateTabRoutine(position));
    }

    private IEnumerator CreateTabRoutine(int index)
    {
        UIMainMenuTab tab = null;
        switch (index)
        {
            // Each tab is created inactive on the SCREEN canvas and named Tab plus index + 1, e.g.
            // TAB_HELP (3) gives Tab4.
            case TAB_QUESTS: tab = UI.GetInstance().Create<UIMainMenuTabQuests>(CanvasTag.SCREEN, false, TAB_NAME_PREFIX + (index + 1)); break;
            case TAB_MARKET: tab = UI.GetInstance().Create<UIMainMenuTabMarket>(CanvasTag.SCREEN, false, TAB_NAME_PREFIX + (index + 1)); break;
            case TAB_TROPHIES: tab = UI.GetInstance().Create<UIMainMenuTabTrophies>(CanvasTag.SCREEN, false, TAB_NAME_PREFIX + (index + 1)); break;
            case TAB_HELP: tab = UI.GetInstance().Create<UIMainMenuTabHelp>(CanvasTag.SCREEN, false, TAB_NAME_PREFIX + (index + 1)); break;
            case TAB_STATISTICS: tab = UI.GetInstance().Create<UIMainMenuTabStatistics>(CanvasTag.SCREEN, false, TAB_NAME_PREFIX + (index + 1)); break;
            case TAB_MORE: tab = UI.GetInstance().Create<UIMainMenuTabMore>(CanvasTag.SCREEN, false, TAB_NAME_PREFIX + (index + 1)); break;
            case TAB_LEADERBOARD: tab = UI.GetInstance().Create<UIMainMenuTabLeaderboard>(CanvasTag.SCREEN, false, TAB_NAME_PREFIX + (index + 1)); break;
        }
        tab.LinkedToogle = m_Toggles[index];
        // Passing false keeps the tab's local layout values rather than its world position.
        tab.transform.SetParent(m_TabParent, false);

        // Dictionary.Add throws on a duplicate index; SetCurrentTab only calls CreateTab when the
        // key is absent.
        m_Tabs.Add(index, tab);

        // All the work happens before this yield, so the wait only ends the coroutine one fixed
        // update later.
        yield return new UnityEngine.WaitForFixedUpdate();
    }

    private void SetOverlayClickEnabled()
    {
        m_OverlayClickEnabled = true;
    }
}
