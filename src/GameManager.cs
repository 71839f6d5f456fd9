using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager> {

  private const bool USE_CODE_HUNTER = true;
  private const bool USE_CODE_HUNTER_MARKET = false;

  // NOTE: Add a fourth icon to the game currency menu
  public const int CODE_HUNTER_ICON_COUNT = 4;

  // NOTE: The index we use to call the first market from 'resources'.
  public const int MARKET_INDEX_DEFAULT = 0;

  // NOTE: The index that marks the first start of the game.
  public const int MARKET_INDEX_FIRST_START = -1;

  // NOTE: The maximum level for all areas of the market.
  public const int MARKET_LEVEL_MAXIMUM = 5;

  // NOTE: The default level for all areas of the market.
  public const int MARKET_LEVEL_DEFAULT = 1;

  // NOTE: The minimum level for the supplier/loading dock/shelf filling.
  public const int MARKET_LEVEL_SUPPLIER = 2;

  // NOTE: The minimum level for the compactor.
  public const int MARKET_LEVEL_COMPACTOR = 3;

  // NOTE: The minimum level for the staff room advantage.
  public const int MARKET_LEVEL_STAFF_ROOM = 2;

  // NOTE: The minimum level for the parking advantage.
  public const int MARKET_LEVEL_PARKING = 2;

  // NOTE: The minimum level for the cart station advantage.
  public const int MARKET_LEVEL_CART_STATION = 2;

  // NOTE: The minimum level for the advertisement area advantage.
  public const int MARKET_LEVEL_ADVERTISEMENT = 2;

  // NOTE: The minimum level for the sales area advantage.
  public const int MARKET_LEVEL_SHOPPING_ASSITS = 3;

  // NOTE: The minimum level for the baking station advantage.
  public const int MARKET_LEVEL_BAKING_STATION = 4;

  // NOTE: The minimum level for the moving camera (campaign).
  public const int MARKET_LEVEL_CAMPAIGN = 3;

  // NOTE: The seed money for the first market the user starts.
  public const int MARKET_SEED_MONEY = 200;

  // NOTE: The seed points for the first market the user starts.
  public const int MARKET_SEED_GARDEREN_POINTS = 0;

  // NOTE: The conversion rate of happiness to score.
  public const int SCORE_PER_HAPPINESS = 1;

  // NOTE: The conversion rate of shelf upgrade to score.
  public const int SCORE_PER_SHELF_UPGRADE = 0;

  // NOTE: The conversion rate of structure upgrade to score.
  public const int SCORE_PER_STRUCTURE_UPGRADE = 0;

  // NOTE: The conversion rate of market upgrade to score.
  public const int SCORE_PER_MARKET_UPGRADE = 0;

  // NOTE: The conversion rate of achievement to score.
  public const int SCORE_PER_ACHIEVEMENT = 0;

  // NOTE: The default happiness level - points 3 stars.
  public const float MARKTET_HAPPINESS_DEFAULT = 0.5f;

  // NOTE: The cooldown time for the barcode game.
  public const float BARCODE_GAME_COOLDOWN = 300.0f;

  // NOTE: The minimum market level for all special events (halloween/christmas/easter).
  public const int SPECIAL_EVENT_MARKET_LEVEL_MINIMUM = 2;

  // NOTE: The default auto save interval.
  public const float AUTO_SAVE_INTERVAL_DEFAULT = 300.0f;

  // NOTE: The default user score update interval.
  public const float USER_SCORE_INTERVAL = 1800.0f;

  // NOTE: Multi threading lock to ensure only one thread is running save and load tasks.
  private readonly object m_Lock = new object();

  public static bool DEBUG_BUILD = false;

  public static int LEGACY_SUPPLIER = 0;

  public static int[] CAMPAIGN_ORDER = {
    3, 1, 2, 4
  };

  public const int WEAK_PERFORMANCE_RAM_THRESHOLD = 1023;
  public const int WEAK_PERFORMANCE_CPU_THRESHOLD = 2000;

  private int m_CampaignIndex = -1;

  public System.Action<int> OnCampaignChangedEvent;

  private Market m_Market;
  public Market Market {
    get {
      // This uses Unity's overloaded null check, so a destroyed Market (for example after a scene
      // reload) is looked up again.
      if (!m_Market) {
        m_Market = FindObjectOfType<Market>();
      }
      return m_Market;
    }
  }

  public bool IsFirstStart {
    get;
    private set;
  }

  public bool PassiveMode {
    get {
      return m_PassiveMode;
    }
    set {
      // Listeners are only notified on an actual change, not on repeated assignments.
      if (value != m_PassiveMode) {
        m_PassiveMode = value;
        OnPassiveModeChanged(value);
      }
    }
  }

  public int CampaignIndex {
    get {
      return m_CampaignIndex;
    }
    set {
      // Setting the same value is ignored. A new value is persisted before listeners are told.
      if (m_CampaignIndex == value) {
        return;
      }
      m_CampaignIndex = value;
      Options.GetInstance().SetInt(Option.CAMPAIGN_INDEX, m_CampaignIndex);
      Logger.Log.JJA.PrintDebug("Campaign changed: " + m_CampaignIndex);
      if (OnCampaignChangedEvent != null) {
        OnCampaignChangedEvent(m_CampaignIndex);
      }
    }
  }

  public bool IsWeakPerformanceDevice {
    get {
      // Either test alone marks the device as weak. For example, 2048 MB of RAM at 1800 MHz counts
      // as weak because of the CPU.
      return SystemInfo.systemMemorySize < WEAK_PERFORMANCE_RAM_THRESHOLD
          || SystemInfo.processorFrequency < WEAK_PERFORMANCE_CPU_THRESHOLD;
    }
  }

  private bool m_PassiveMode;

  private int m_CurrentMarketIndex;

  public float AutoSaveInterval {
    get;
    private set;
  }

  public bool UseCodeHunter {
    get {
      // True only for the PT language and only while USE_CODE_HUNTER is set.
      return LanguageManager.GetInstance().Language == Language.PT && GameManager.USE_CODE_HUNTER;
    }
  }

  public bool UseCodeHunterMarket {
    get {
      return GameManager.USE_CODE_HUNTER_MARKET;
    }
  }

  public delegate void OnPassiveModeChangedListener(bool passiveMode);

  public event OnPassiveModeChangedListener OnPassiveModeChangedEvent;

  public override void OnCreate() {
    base.OnCreate();

    // The field is assigned directly, so restoring the index on startup neither re-persists it nor
    // raises OnCampaignChangedEvent.
    m_CampaignIndex = Options.GetInstance().GetInt(Option.CAMPAIGN_INDEX, 0);
    Singleton<StatisticsManager>.GetInstance().Load(false);

    AutoSaveInterval = Options.GetInstance().GetFloat(Option.AUTO_SAVE_INTERVAL, GameManager.AUTO_SAVE_INTERVAL_DEFAULT);

    RestoreCurrentMarket();
  }

  void OnApplicationQuit() {
    if (Singleton<SceneLoader>.GetInstance().IsActive) {// NOTE: We are capturing the quit event before once the SceneLoader is done.
      return;
    }

    Singleton<PlayerManager>.GetInstance().UpdatePlayerScore();

    Save();
  }

  // NOTE: OnApplicationPause and OnApplicationFocus may both fire for the same pause scenario,
  // so the state is tracked to avoid pausing the game twice.
  private bool m_IsPause;

  void OnApplicationPause(bool isPause) {
    OnPause(isPause);
  }

  void OnApplicationFocus(bool hasFocus) {
    OnPause(!hasFocus);
  }

  // NOTE: This pause method pauses the game by using the static Time.timeScale instead of Time.deltaTime value.
  // In any game paused situation, the game state will be saved to file.
  void OnPause(bool isPause) {
    if (m_IsPause == isPause) {
      return;
    }
    m_IsPause = isPause;

    // Scaled time is stopped on every pause, but the game is saved only when entering a pause that
    // is not caused by scene loading.
    if (isPause && !Singleton<SceneLoader>.GetInstance().IsActive) { // NOTE: We don't care for pauses regarding scene loading.
      Save();
    }

    Time.timeScale = isPause ? 0.0f : 1.0f;
  }

  public void OnPassiveModeChanged(bool passiveMode) {
    if (OnPassiveModeChangedEvent != null) {
      OnPassiveModeChangedEvent(passiveMode);
    }
  }

  /// <summary>
  /// The clock, cash, achievements, statistics and market index are committed before the market
  /// entity is written. The entity itself is only saved while the market scene is loaded; in any
  /// other scene onPostSave is invoked directly.
  /// </summary>
  public void Save(UnityAction onPostSave = null) {
    lock (m_Lock) {
      GameClock.GetInstance().Commit();
      CashManager.GetInstance().Commit();
      Singleton<AchievableManager>.GetInstance().Save();
      Singleton<StatisticsManager>.GetInstance().Save();

      CommitCurrentMarket(m_CurrentMarketIndex);

      if (Scenes.Current == Scene.MARKET) {
        SaveMarket(Market, m_CurrentMarketIndex, onPostSave);
      }
      else if (onPostSave != null) {
        onPostSave();
      }
    }
  }

  private bool SaveMarket(ISaveable<MarketEntity> saveable, int index, UnityAction onPostSave = null) {
    // Every early return invokes onPostSave itself, so callers waiting on the callback are still
    // notified when nothing is written.
    if (saveable == null) {
      if (onPostSave != null) {
        onPostSave();
      }
      return false;
    }

    // OnPreSave fills the entity before IsValid checks it, so these two steps must stay in this
    // order.
    saveable.OnPreSave(saveable.GetEntity());

    if (!saveable.GetEntity().IsValid()) {
      if (onPostSave != null) {
        onPostSave();
      }
      return false;
    }

    SaveUtils.Save<MarketEntity>(this, saveable, "market", null, index, onPostSave);

    return true;
  }

  public void LoadMarket() {
    RestoreCurrentMarket();
    Scenes.Load(Scene.MARKET, false, false);
  }

  public void LoadMarket(int index) {
    CommitCurrentMarket(index);
    Scenes.Load(Scene.MARKET, false, false);
  }

  public void LoadMarket(ISaveable<MarketEntity> saveable) {
    SaveUtils.Load<MarketEntity>(this, saveable, "market", null, m_CurrentMarketIndex);
  }

  public void CommitCurrentMarket(int index) {
    m_CurrentMarketIndex = index;
    Options.GetInstance().SetInt("KoK7VVZ9X6yc", index, Option.NONE);
  }

  public void RestoreCurrentMarket() {
    // A missing stored index returns MARKET_INDEX_FIRST_START (-1), which is how a first start is
    // detected. The index is only written back by CommitCurrentMarket, so IsFirstStart stays true
    // until the next Save or LoadMarket(int).
    m_CurrentMarketIndex = Options.GetInstance().GetInt("KoK7VVZ9X6yc", GameManager.MARKET_INDEX_FIRST_START);
    IsFirstStart = m_CurrentMarketIndex == GameManager.MARKET_INDEX_FIRST_START;

    if (!IsFirstStart) {
      return;
    }

    // The -1 marker must not be used as a save slot, so a first start is mapped to slot 0.
    m_CurrentMarketIndex = GameManager.MARKET_INDEX_DEFAULT;

    // NOTE: We also commit the game opening date on first start.
    Options.GetInstance().SetLong(Option.OPENING_DATE, System.DateTime.Now.Ticks);
  }

  public void StartGame(bool skipIntro = false) {
    // The flag defaults to true, so a fresh install shows the intro. Only the skipIntro path
    // clears it here.
    if (Options.GetInstance().GetBool("XG87zHNLJa", true)) {
      if (skipIntro) {
        Options.GetInstance().SetBool("XG87zHNLJa", false, Option.NONE);
        Scenes.Load(Scene.MARKET, true, true);
      }
      else {
        Scenes.Load(Scene.INTRO, true, true);
      }
    }
    else {
      Scenes.Load(Scene.MARKET, true, false);
    }
  }

  public void ResetGame(bool skipIntro = false) {
    StartCoroutine(ResetGameRoutine(skipIntro));
  }

  public int GetProductCount() {
    // Index 0 of ProductGroup is skipped, so the sum covers the remaining Length - 1 groups. With
    // five enum values, it adds the product counts of groups 1 to 4.
    return Enumerable
      .Range(1, ((ProductGroup[])Enum.GetValues(typeof(ProductGroup))).Length - 1)
      .Select(value => ((ProductGroup[])Enum.GetValues(typeof(ProductGroup)))[value].GetProductCount(-1, -1))
      .Sum();
  }

  public void SetAutoSaveInterval(float seconds) {
    // Values are clamped to 10..600 seconds and the clamped value is persisted. For example, 5
    // becomes 10 and 900 becomes 600.
    AutoSaveInterval = Mathf.Clamp(seconds, 10.0f, 600.0f);
    Options.GetInstance().SetFloat(Option.AUTO_SAVE_INTERVAL, AutoSaveInterval);
  }

  public void SetupNotifications() {
    NotificationManager.RequestAuthorization();

    NotificationManager.ClearAll();
    if (!Options.GetInstance().GetBool("4j06C448jI", true)) {
      return;
    }

    // Random.Range with int bounds excludes the upper bound, so keys push_reminder_0 to
    // push_reminder_4 are used. ClearAll runs first, so at most this one reminder stays scheduled,
    // and none if the player opted out.
    new Notification().SetId(1).SetTitle(Application.productName).SetMessage(LanguageManager.GetInstance().GetString("push_reminder_" + UnityEngine.Random.Range(0, 5))).SetDate(DateTime.Now.AddDays(2)).SetRepeat(false).Create();
  }

  /// <summary>
  /// The loader is shown first, so OnPause and OnApplicationQuit skip saving while the stores are
  /// wiped. Each store is cleared on its own physics step.
  /// </summary>
  private IEnumerator ResetGameRoutine(bool skipIntro) {
    Singleton<SceneLoader>.GetInstance().Show();

    Options.GetInstance().Clear();
    yield return new WaitForFixedUpdate();

    Help.GetInstance().Reset();
    yield return new WaitForFixedUpdate();

    CashManager.GetInstance().Clear();
    yield return new WaitForFixedUpdate();

    Singleton<AchievableManager>.GetInstance().Clear();
    yield return new WaitForFixedUpdate();

    Singleton<StatisticsManager>.GetInstance().Clear();
    yield return new WaitForFixedUpdate();

    SaveUtils.ClearAll();
    yield return new WaitForFixedUpdate();

    // Options have just been cleared, so this sees a first start again and records a new opening
    // date.
    RestoreCurrentMarket();
    yield return new WaitForFixedUpdate();

    StartGame(skipIntro);
  }

  private int m_DemoMarketLevel;
  private bool m_DemoMarketUpgradeElements;

  private bool m_IsPendingDemoMarket;

  public void SetDemoMarket(int marketLevel = GameManager.MARKET_LEVEL_DEFAULT, bool upgradeElements = false) {
    m_DemoMarketLevel = marketLevel;
    m_DemoMarketUpgradeElements = upgradeElements;

    m_IsPendingDemoMarket = true;
  }

  public void ValidateDemoMarket() {
    if (!m_IsPendingDemoMarket) {
      return;
    }

    // The pending flag is cleared once the target level is reached. The routine still runs on that
    // call and then takes the element-upgrade branch.
    if (Market.Level == m_DemoMarketLevel) {
      m_IsPendingDemoMarket = false;
    }

    StartCoroutine(DemoMarketRoutine());
  }

  private IEnumerator DemoMarketRoutine() {
    // The one-time demo setup (help, tutorial, daily reward, trophies, avatar) only runs at the
    // default market level.
    if (Market.Level == GameManager.MARKET_LEVEL_DEFAULT) {
      Singleton<CheatManager>.GetInstance().OnCheat(Cheat.HELP, "off");
      Singleton<CheatManager>.GetInstance().OnCheat(Cheat.TUTORIAL, "off");
      Options.GetInstance().SetLong(Option.DAILY_REWARD_LAST_CLAIM_DATE, DateTime.Today.GetTotalDays());
      Options.GetInstance().SetBool(Option.DAILY_REWARD_CLAIMED, true);
      Singleton<CheatManager>.GetInstance().OnCheat(Cheat.TROPHY, "all");
      Singleton<PlayerManager>.GetInstance().SetPlayerAvatarId(0);
    }

    yield return new WaitForSeconds(1.5f);

    Singleton<DialogManager>.GetInstance().Cancel();
    
    yield return new WaitForSeconds(0.5f);

    Singleton<CheatManager>.GetInstance().OnCheat(Cheat.DEMO, "market");

    yield return new WaitForSeconds(1.0f);

    Intent[] staffIntents = new Intent[] {
      Intent.CASH_UP,
      Intent.FILL_UP,
      Intent.CLEAN_UP,
      Intent.FILL_UP,
      Intent.CASH_UP,
      Intent.CLEAN_UP
    };

    Singleton<ActorManager>.GetInstance().Actors.ForEach(a => a.HideIndicator());

    // Staff member i receives staffIntents[i].
    for (int i = 0; i < Singleton<ActorManager>.GetInstance().Staff.Count; i++) {
      Singleton<ActorManager>.GetInstance().Staff[i].JobConstraint = staffIntents[i];
    }

    yield return new WaitForSeconds(1.0f);

    // Each run raises the market by one level. The staff upgrade is only cheated once the staff
    // room level is reached.
    if (Market.Level < m_DemoMarketLevel) {
      if (Market.Level >= GameManager.MARKET_LEVEL_STAFF_ROOM) {
        Singleton<CheatManager>.GetInstance().OnCheat(Cheat.UPGRADE, "staff");
      }
      Singleton<CheatManager>.GetInstance().OnCheat(Cheat.UPGRADE, "market");
    }
    else if (m_DemoMarketUpgradeElements) {
      Singleton<CheatManager>.GetInstance().OnCheat(Cheat.UPGRADE, "all");
      Singleton<CheatManager>.GetInstance().OnCheat(Cheat.CASH, "upgrade");
    }
  }

}
