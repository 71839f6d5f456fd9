/*
 * Provides a debug overlay with a foldable panel that toggles info overlays on scene elements,
 * opens a console, forces market upgrades, starts a random special event and fires the demo-market
 * and reset cheats. Init finds its widgets by child index under CanvasGroup: child 0 holds the
 * fold-out button, and the children 2–7 of child 1 are the info toggle and the five buttons.
 * Because Init sets Collapsed to false and then calls OnVisibilityButtonClick, the panel always
 * starts collapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDebug : UIComponent
{
  public const int CURRENT_MAX_LEVEL = 5;
  public RawImage m_RenderImage;
  private Button m_FoldOutButton;
  private Toggle m_ToggleInfo;
  private Text m_TextInfo;
  private Button m_ButtonConsole;
  private Button m_ButtonUpgrade;
  private Button m_ButtonEvent;
  private Button m_ButtonDemoMarket;
  private Button m_ButtonResetGame;
  public List<GameObject> goList = new List<GameObject>();
  private UIConsole m_Console;
  private Transform m_GroupPanels;

  public bool Collapsed { get; private set; }

  public bool InfoEnabled { get; private set; }

  public override void Init(CanvasTag canvas, bool active = true)
  {
    base.Init(canvas, active);
    m_FoldOutButton = CanvasGroup.transform.GetChild(0).GetComponentInChildren<Button>();
    m_FoldOutButton.onClick.RemoveAllListeners();
    m_FoldOutButton.onClick.AddListener(OnVisibilityButtonClick);
    m_GroupPanels = CanvasGroup.transform.GetChild(1);
    m_ToggleInfo = m_GroupPanels.GetChild(2).GetComponentInChildren<Toggle>();
    m_TextInfo = m_ToggleInfo.GetComponentInChildren<Text>();
    m_ToggleInfo.onValueChanged.RemoveAllListeners();
    m_ToggleInfo.onValueChanged.AddListener(OnInfoValueChanged);
    m_ButtonConsole = m_GroupPanels.GetChild(3).GetComponent<Button>();
    m_ButtonConsole.onClick.RemoveAllListeners();
    m_ButtonConsole.onClick.AddListener(OnConsoleClick);
    m_ButtonEvent = m_GroupPanels.GetChild(4).GetComponent<Button>();
    m_ButtonEvent.onClick.RemoveAllListeners();
    m_ButtonEvent.onClick.AddListener(OnEventClicked);
    m_ButtonUpgrade = m_GroupPanels.GetChild(5).GetComponent<Button>();
    m_ButtonUpgrade.onClick.RemoveAllListeners();
    m_ButtonUpgrade.onClick.AddListener(OnUpgradeClicked);
    m_ButtonDemoMarket = m_GroupPanels.GetChild(6).GetComponent<Button>();
    m_ButtonDemoMarket.onClick.RemoveAllListeners();
    m_ButtonDemoMarket.onClick.AddListener(OnDemoMarketClicked);
    m_ButtonResetGame = m_GroupPanels.GetChild(7).GetComponent<Button>();
    m_ButtonResetGame.onClick.RemoveAllListeners();
    m_ButtonResetGame.onClick.AddListener(OnResetButtonClicked);
    Collapsed = false;
    InfoEnabled = false;
    OnVisibilityButtonClick();
  }

  public void OnVisibilityButtonClick()
  {
    // Each call flips the state. Collapsed sets the height to 30 and hides the panel group, while
    // expanded sets it to 100 and shows the group.
    Collapsed = !Collapsed;
    RectTransform rectTransform = transform as RectTransform;
    rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, Collapsed ? 30f : 100f);
    m_FoldOutButton.GetComponentInChildren<Text>().text = Collapsed ? "Show Console" : "Hide Console";
    m_GroupPanels.gameObject.SetActive(!Collapsed);
  }

  public void OnInfoValueChanged(bool enable)
  {
    InfoEnabled = enable;
    m_TextInfo.text = "Info: " + (enable ? "ON" : "OFF");
    // The flag goes to every Element and then separately to the cart station, supplier, compactor
    // and advertisement, each checked for null. The supplier and advertisement get only
    // IsInfoActive, not the info pointers.
    Singleton<ElementManager>.GetInstance().GetElements<Element>().ToList().ForEach(e =>
    {
      e.IsInfoActive = enable;
      e.InfoPointersEnabled = enable;
    });
    CartStation cartStation = Singleton<ElementManager>.GetInstance().CartStation;
    if (cartStation != null)
    {
      cartStation.IsInfoActive = enable;
      cartStation.InfoPointersEnabled = enable;
    }
    Supplier supplier = Singleton<ElementManager>.GetInstance().Supplier;
    if (supplier != null)
      supplier.IsInfoActive = enable;
    // The compactor is touched only from the market level at which it exists.
    if (GameManager.GetInstance().Market.Level >= GameManager.MARKET_LEVEL_COMPACTOR)
    {
      Compactor compactor = Singleton<ElementManager>.GetInstance().Compactor;
      if (compactor != null)
      {
        compactor.IsInfoActive = enable;
        compactor.InfoPointersEnabled = enable;
      }
    }
    Advertisement advertisement = Singleton<ElementManager>.GetInstance().Advertisement;
    if (advertisement == null)
      return;
    advertisement.IsInfoActive = enable;
  }

  private void OnConsoleClick()
  {
    // The console is created on the first click, and later clicks reactivate that same instance.
    if (m_Console == null)
      m_Console = UI.GetInstance().Show<UIConsole>(CanvasTag.SCREEN, false);
    else
      m_Console.IsActive = true;
  }

  private void OnUpgradeClicked()
  {
    // Upgrades stop at CURRENT_MAX_LEVEL: level 4 can still upgrade to 5, and clicks at level 5
    // are ignored.
    if (GameManager.GetInstance().Market.Level >= CURRENT_MAX_LEVEL)
      return;
    GameManager.GetInstance().Market.DoUpgrade();
  }

  private void OnEventClicked()
  {
    // Events need a market level above 1. The event is picked at random from all SpecialEventTag
    // values.
    if (GameManager.GetInstance().Market.Level <= 1)
      return;
    SpecialEventManager manager = Singleton<SpecialEventManager>.GetInstance();
    SpecialEventTag specialEvent = (Enum.GetValues(typeof (SpecialEventTag)) as SpecialEventTag[]).Random();
    manager.StartEvent(specialEvent);
  }

  private void OnDemoMarketClicked()
  {
    Singleton<CheatManager>.GetInstance().OnCheat(Cheat.DEMO, new string[] { "Market" });
  }

  private void OnResetButtonClicked()
  {
    Singleton<CheatManager>.GetInstance().OnCheat(Cheat.RELOAD, new string[] { "All" });
  }
}
