/*
 * Runs the per-market game loop: it listens to the actor, cash, achievement, element and game
 * managers and turns their events into rewards, quest progress, tutorial hints and dialogs.
 * FixedUpdate cycles through four housekeeping tasks, one per elapsed second, so staff job
 * scheduling, shelf health, special events and auto-save each recur roughly every four seconds.
 * Staff work is kept in m_Jobs, which UpdateJobs prunes and refills through ScheduleJob. Dialog
 * flows are chained through click callbacks and name-based Invoke calls, sharing m_PendingQuest,
 * m_PendingDailyReward and m_CurrentAssistedCustomer between steps. Init must set Context before
 * any handler that reads it fires.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class MarketObserver : MonoBehaviour
{
    private const float UPDATE_INTERVAL = 1.0f;
    /// <summary>
    /// Compared against the int m_UpdateIndex in FixedUpdate, so the rotation covers indices 0 to
    /// 3.
    /// </summary>
    private const float UPDATE_INDEX_COUNT = 4.0f;

    /// <summary>
    /// A customer whose happiness is at or above this value earns one point when a purchase
    /// completes.
    /// </summary>
    private const float CUSTOMER_LIDLPOINT_THRESHOLD = 1.0f;
    /// <summary>
    /// Added to every customer's happiness by the HAPPINESS booster.
    /// </summary>
    private const float CUSTOMER_HAPPINESS_BOOST = 0.5f;

    /// <summary>
    /// Number of averaged samples kept in the market's happiness history, which Context.Happiness
    /// is the mean of.
    /// </summary>
    private const int HAPPINESS_HOSTORY_LENGHT = 20;

    private const int WASTE_AMOUNT_PER_FILL_UP = 1;
    /// <summary>
    /// Chance compared with UnityEngine.Random.value when the compactor is full; rubbish spawns
    /// when the roll is below it.
    /// </summary>
    private const float WASTE_RATE_PER_FILL_UP = 1.0f;

    /// <summary>
    /// Time.time at the end of OnMarketLoaded; UpdateSpecialEvents waits a full event interval
    /// after this before starting any event.
    /// </summary>
    private float m_MarketLoadedTime;

    /// <summary>
    /// Pre-incremented for every new job, so job ids start at 1 and increase by one per scheduled
    /// job.
    /// </summary>
    private int m_JobCounter;

    /// <summary>
    /// Jobs handed to staff; UpdateJobs replaces it with only the jobs that are still active and
    /// valid.
    /// </summary>
    private List<Staff.Job> m_Jobs = new List<Staff.Job>();

    /// <summary>
    /// Quest whose reward or new-quest dialog is pending; set before a delayed Invoke and read by
    /// the parameterless dialog methods, so a later assignment before the delay runs replaces it.
    /// </summary>
    private QuestEntity m_PendingQuest;
    private UIDialogDailyRewardItem m_PendingDailyReward;

    /// <summary>
    /// Customer whose shopping list the sticky list is showing; purchases from the list go into
    /// this customer's cart.
    /// </summary>
    private Customer m_CurrentAssistedCustomer;

    private float m_LatestUpdateTime;
    private float m_LatestAutoSaveTime;
    private float m_LatestUserScoreTime;

    /// <summary>
    /// Index of the housekeeping task that ran last; advanced before use, so after start the first
    /// task run is index 1.
    /// </summary>
    private int m_UpdateIndex;


    public Market Context { get; private set; }

    /// <summary>
    /// Resolved through Context on every access, so it is only usable after Init.
    /// </summary>
    private UIStickyShoppingList StickyShoppingList { get { return Context.UI_ADAPTER.MarketMain.StickyShoppingList; } }


    /// <summary>
    /// Handlers removed just before being added cannot end up attached twice if Start runs again;
    /// the others rely on Start running once.
    /// </summary>
    public void Start()
    {
        ActorManager.GetInstance().OnActorCreatedEvent += OnActorCreatedEvent;
        ActorManager.GetInstance().OnActorDeletedEvent += OnActorDeletedEvent;
        ActorManager.GetInstance().OnCustomerPurchaseCompletedEvent += OnCustomerPurchaseCompletedEvent;

        CashManager.GetInstance().OnValueChangedEvent -= OnValueChangedEvent;
        CashManager.GetInstance().OnValueChangedEvent += OnValueChangedEvent;

        AchievableManager.GetInstance().OnTrophyAchievedEvent += OnTrophyAchievedEvent;
        AchievableManager.GetInstance().OnQuestStartedEvent += OnQuestStartedEvent;
        AchievableManager.GetInstance().OnQuestAchievedEvent += OnQuestAchievedEvent;

        ElementManager.GetInstance().OnElementCreatedEvent -= OnElementCreated;
        ElementManager.GetInstance().OnElementCreatedEvent += OnElementCreated;

        ElementManager.GetInstance().Controller.OnObjectClickEvent -= OnObjectClickEvent;
        ElementManager.GetInstance().Controller.OnObjectClickEvent += OnObjectClickEvent;

        ElementManager.GetInstance().OnAddToCartEvent -= OnStickyShoopingListPurchase;
        ElementManager.GetInstance().OnAddToCartEvent += OnStickyShoopingListPurchase;

        GameManager.GetInstance().OnCampaignChangedEvent -= OnCampaignChanged;
        GameManager.GetInstance().OnCampaignChangedEvent += OnCampaignChanged;

        // All three timers start now, so the first auto-save and score update wait a full interval
        // from start.
        m_LatestUpdateTime = Time.time;
        m_LatestAutoSaveTime = Time.time;
        m_LatestUserScoreTime = Time.time;
    }

    /// <summary>
    /// Each manager is checked for null before unsubscribing, so teardown still finishes when an
    /// instance is absent.
    /// </summary>
    public void OnDestroy()
    {
        if (ActorManager.GetInstance() != null)
        {
            ActorManager.GetInstance().OnActorCreatedEvent -= OnActorCreatedEvent;
            ActorManager.GetInstance().OnActorDeletedEvent -= OnActorDeletedEvent;
            ActorManager.GetInstance().OnCustomerPurchaseCompletedEvent -= OnCustomerPurchaseCompletedEvent;
        }

        if (CashManager.GetInstance() != null)
            CashManager.GetInstance().OnValueChangedEvent -= OnValueChangedEvent;

        if (AchievableManager.GetInstance() != null)
        {
            AchievableManager.GetInstance().OnTrophyAchievedEvent -= OnTrophyAchievedEvent;
            AchievableManager.GetInstance().OnQuestStartedEvent -= OnQuestStartedEvent;
            AchievableManager.GetInstance().OnQuestAchievedEvent -= OnQuestAchievedEvent;
        }

        if (ElementManager.GetInstance() != null)
        {
            ElementManager.GetInstance().OnElementCreatedEvent -= OnElementCreated;
            ElementManager.GetInstance().Controller.OnObjectClickEvent -= OnObjectClickEvent;
            ElementManager.GetInstance().OnAddToCartEvent -= OnStickyShoopingListPurchase;
        }

        if (GameManager.GetInstance() != null)
            GameManager.GetInstance().OnCampaignChangedEvent -= OnCampaignChanged;
    }

    /// <summary>
    /// Runs only when more than UPDATE_INTERVAL has passed since the last run, and then only one of
    /// the four tasks, so each task runs once per four qualifying ticks.
    /// </summary>
    public void FixedUpdate()
    {
        if (Time.time - m_LatestUpdateTime > UPDATE_INTERVAL)
        {
            m_LatestUpdateTime = Time.time;
            // Wraps the index back to 0 after 3; for example 3 increments to 4, which reaches the
            // count and becomes 0, running UpdateJobs.
            m_UpdateIndex = ++m_UpdateIndex >= UPDATE_INDEX_COUNT ? 0 : m_UpdateIndex;

            switch (m_UpdateIndex)
            {
                case 0: UpdateJobs(); break;
                case 1: UpdateShelves(); break;
                case 2: UpdateSpecialEvents(); break;
                case 3: UpdateAutoSave(); break;
            }
        }
    }

    public void Init(Market context)
    {
        Context = context;
    }

    /// <summary>
    /// On a first load only the welcome dialog is shown; on later loads at most one of profile,
    /// daily reward or welcome back is chosen, checked in that order.
    /// </summary>
    public void OnMarketLoaded(bool isFirstLoad)
    {
        if (isFirstLoad)
        {
            // Hints stay off until ValidateNewQuestDialog re-enables them for the pending shelf
            // tutorial quest.
            UI.GetInstance().HintsEnabled = false;

            ShowWelcomeDialog();
        }
        else
        {
            ValidateDailyQuest();

            // Asks for a profile when no player id exists, unless the player just came back from
            // the barcode game scene.
            if (Scenes.Previous != Scene.BARCODEGAME && !PlayerManager.GetInstance().HasPlayerId())
            {
                ShowProfileDialog();
            }
            else if (!Context.Entity.IsPendingUpgrade && !Tutorial.GetInstance().IsActive && (!Options.GetInstance().GetBool(Option.DAILY_REWARD_CLAIMED) || Options.GetInstance().GetInt(Option.DAILY_REWARD_LAST_CLAIM_DATE, 1) < DateTime.Now.GetTotalDays()))
            {
                // Invoke finds the method by name, so renaming ShowDailyRewardDialog breaks this
                // delayed call.
                Invoke("ShowDailyRewardDialog", 1.0f);
            }
            else if (!Context.Entity.IsPendingUpgrade && Scenes.Previous != Scene.BARCODEGAME)
            {
                ShowWelcomeBackDialog();
            }
        }

        // Customers spawn only after the first load and once the shelf tutorial quest is no longer
        // pending; OnNewQuestDialogClick turns spawning on for the customer tutorial.
        ActorManager.GetInstance().Controller.IsSpawnEnabled = !isFirstLoad && !AchievableManager.GetInstance().GetTutorial(AchievableTag.TUTORIAL_QUEST_SHELF).IsPending;

        // Existing shelves are hooked here; shelves created later are hooked in OnElementCreated.
        // Removing first keeps each shelf attached once.
        ElementManager.GetInstance().GetElements<Shelf>().ForEach(s =>
        {
            s.OnFillUpEvent -= OnFillUpEvent;
            s.OnFillUpEvent += OnFillUpEvent;
        });

        GameManager.LEGACY_SUPPLIER = Options.GetInstance().GetInt(Option.LEGACY_SUPPLIER);

        // Only for markets at level 2 or 3, and only while no legacy supplier level has been
        // stored.
        if (GameManager.LEGACY_SUPPLIER == 0 && (Context.Level == 2 || Context.Level == 3))
        {
            Supplier supllier = ElementManager.GetInstance().Supplier;
            Shelf[] shelves = ElementManager.GetInstance().GetElements<Shelf>();

            // True when any shelf belonging to this market level needs a higher supplier level
            // than the current one, either for its group or for its current product.
            if (shelves.Any(s => s.Type.GetMarketLevel() == Context.Level && s.Type.GetSupplierLevel() > supllier.Level) ||
                shelves.Any(s => s.Type.GetMarketLevel() == Context.Level && s.Type.GetSupplierLevel(s.Product.Index) > supllier.Level))
            {
                // The level is stored in the option so the check is not repeated on later loads.
                GameManager.LEGACY_SUPPLIER = Context.Level;
                Options.GetInstance().SetInt(Option.LEGACY_SUPPLIER, Context.Level);

                // A level 1 supplier is upgraded straight away so the shelves found above can be
                // supplied.
                if (supllier.Level == 1)
                {
                    Context.Entity.UpdateUpgradeInfo(Context.Environment.Supplier.Entity);
                    Context.Environment.UpgradeSupplier(true);
                }
            }
        }

        if (Context.IsPendingUpgrade)
        {
            // Uses the previous level's market entity; Mathf.Max keeps the lookup at level 1 or
            // higher, so level 1 reads its own entry and level 3 reads level 2.
            MarketEntity prevMarketEntity = EntityLoader.GetInstance().TryGetMarket(Mathf.Max(1, Context.Level - 1));
            CashManager.GetInstance().DoTransaction(prevMarketEntity.UpgradePrice, true);
        }
        else
        {
            AchievableManager.GetInstance().ValidateTutorial();

            // Tutorial indicators are restored for whichever of these quests is current, since
            // indicator state is set again here on every load.
            if (Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_STAFF_JOB))
            {
                ActorManager.GetInstance().Staff.ForEach(s =>
                {
                    s.SetIndicator(IndicatorTag.NEW, null, true);
                });
            }
            else if (Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_BAKING_STATION))
            {
                ElementManager.GetInstance().BakingStation.SetIndicator(IndicatorTag.NEW, null, true);
            }
            else if (Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_BAKING_FILL_UP))
            {
                ElementManager.GetInstance().GetElements<Shelf>().First(s => s.Type == ProductGroup.BACKERY).SetIndicator(IndicatorTag.NEW, null, true);
            }
        }

        if (Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_SUPPLIER))
        {
            Context.Environment.Supplier.SetIndicator(IndicatorTag.NEW, null, true);
        }

        // Picks the campaign from the current month; for example March with four entries in
        // CAMPAIGN_ORDER gives (3 - 1) % 4 = 2.
        int campaignIndex = (DateTime.Now.Month - 1) % GameManager.CAMPAIGN_ORDER.Length;
        GameManager.GetInstance().CampaignIndex = GameManager.CAMPAIGN_ORDER[campaignIndex];

        m_MarketLoadedTime = Time.time;
    }

    private void OnActorCreatedEvent(Actor actor)
    {
        if (actor is Customer)
        {
            ((Customer)actor).OnHappinessChangeEvent += OnHappinessChanged;
        }
    }

    /// <summary>
    /// When an actor disappears, UI that still points to it is closed: the MARKET_2 help dialog
    /// focused on it and the sticky shopping list showing it.
    /// </summary>
    private void OnActorDeletedEvent(Actor actor)
    {
        if (DialogManager.GetInstance().IsDialogShown(DialogManager.DIALOG_TYPE_HELP) && DialogManager.GetInstance().GetDialog<UIDialogHelp>(DialogManager.DIALOG_TYPE_HELP).Tag == HelpTag.MARKET_2 && UI.GetInstance().CameraController.FocusedObject == actor)
        {
            DialogManager.GetInstance().Cancel(DialogManager.DIALOG_TYPE_HELP);
        }

        if (StickyShoppingList.IsActive && StickyShoppingList.GetCustomer() == actor)
        {
            // Passing null hides the list and clears m_CurrentAssistedCustomer.
            OnStickyShoppingListStateChanged(null);
        }
    }

    private void OnElementCreated(Element element)
    {
        if (element is Shelf)
        {
            ((Shelf)element).OnFillUpEvent += OnFillUpEvent;
        }
    }

    /// <summary>
    /// A supplier upgrade advances the supplier tutorial quest, and the supplier menu is hidden
    /// when Increment returns true.
    /// </summary>
    public void OnElementUpgraded(ElementEntity entity)
    {
        if (entity is SupplierEntity)
        {
            if (AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_SUPPLIER, 1.0f))
            {
                Context.UI_ADAPTER.SetSupplierMenuVisibility(false);
            }
        }

        CashManager.GetInstance().DoTransaction(Currency.SCORE, (entity is SupplierEntity ? 0 : 0) * Context.Level);
    }

    public void OnBoosterActivation(BoosterEntity entity)
    {
        OnBoosterActivation(entity.Type);
    }

    /// <summary>
    /// Each case only prepares the effect; it is applied when the success dialog invokes
    /// onComplete, so nothing changes if the dialog never completes. Unknown types still show the
    /// dialog with an empty action.
    /// </summary>
    public void OnBoosterActivation(BoosterType type)
    {
        Action onComplete;

        switch (type)
        {
            case BoosterType.CLEAN_UP:
            {
                SoundManager.GetInstance().Play(SoundTag.FX_BOOSTER_1);
                onComplete = delegate ()
                {
                    // Iterates a ToList copy, so the loop does not depend on CleanUp changing the
                    // manager's collection.
                    ElementManager.GetInstance().GetElements<Rubbish>().ToList().ForEach(r => r.CleanUp(false));
                };
            }
            break;

            case BoosterType.FILL_UP:
            {
                SoundManager.GetInstance().Play(SoundTag.FX_BOOSTER_2);
                onComplete = delegate ()
                {
                    ElementManager.GetInstance().GetElements<Shelf>().ToList().ForEach(s =>
                    {
                        s.Saturation = 1.0f;
                        s.Health = 1.0f;
                    });
                };
            }
            break;

            case BoosterType.HAPPINESS:
            {
                SoundManager.GetInstance().Play(SoundTag.FX_BOOSTER_3);
                onComplete = delegate ()
                {
                    GameManager.GetInstance().Market.Happiness = 1.0f;
                    // Refills the whole history with 1.0 so the averaging in OnHappinessChanged
                    // starts from full happiness instead of pulling the value back down.
                    GameManager.GetInstance().Market.HappinessHistory = Enumerable.Range(0, HAPPINESS_HOSTORY_LENGHT).Select(i => 1.0f).ToList();
                    ActorManager.GetInstance().Customers.ForEach(c => c.AddHappiness(CUSTOMER_HAPPINESS_BOOST));
                    EffectManager.GetInstance().CreateCurrencyEffect(Currency.HAPPINESS);
                };
            }
            break;

            default: { onComplete = delegate() { }; } break;
        }

        // Icon path and effect tag both come from the booster's integer value; the effect offset
        // is type - 1, so a type with value 2 selects ACTIVATE_BOOSTER_1 + 1.
        DialogManager.GetInstance().CreateSuccessDialog("Textures/UI/ui_icon_currency_10" + (int)type, EffectTag.ACTIVATE_BOOSTER_1 + (int)type - 1, onComplete, false);
    }

    /// <summary>
    /// Happiness at or above the points threshold pays one point; happiness at or above
    /// Customer.HAPPINESS_THRESHOLD_POSITIVE also advances the per-type and general happiness
    /// quests.
    /// </summary>
    private void OnCustomerPurchaseCompletedEvent(Customer customer)
    {
        if (customer.Happiness >= CUSTOMER_LIDLPOINT_THRESHOLD)
        {
            CashManager.GetInstance().DoTransaction(Currency.GARDEREN_POINTS, 1);
        }

        if (customer.Happiness < Customer.HAPPINESS_THRESHOLD_POSITIVE) return;

        // The customer type is passed as an int so only quests for that type are advanced.
        AchievableManager.GetInstance().Increment(AchievableTag.QUEST_SPECIFIC_CUSTOMER_HAPPINESS, 1.0f, false, (int)customer.Type);
        AchievableManager.GetInstance().Increment(AchievableTag.QUEST_CUSTOMER_HAPPINESS, 1.0f);
    }

    /// <summary>
    /// oldValue and newValue are totals, so newValue - oldValue is the change; effects and coin
    /// quest progress fire only on gains.
    /// </summary>
    private void OnValueChangedEvent(Currency currency, int newValue, int oldValue)
    {
        if (currency == Currency.MONEY)
        {
            Context.UI_ADAPTER.UpdateCreditBar(newValue);

            if (newValue - oldValue > 0)
            {
                EffectManager.GetInstance().CreateCurrencyEffect(Currency.COINS);
            }

            // The three credit trophies receive the new balance with the flag set, not the change.
            AchievableManager.GetInstance().Increment(AchievableTag.TROPHY_TOTAL_CREDIT_A, newValue, true);
            AchievableManager.GetInstance().Increment(AchievableTag.TROPHY_TOTAL_CREDIT_B, newValue, true);
            AchievableManager.GetInstance().Increment(AchievableTag.TROPHY_TOTAL_CREDIT_C, newValue, true);
        }
        else if (currency == Currency.GARDEREN_POINTS)
        {
            // The Unity object checks make a missing or destroyed menu skip the help; it only
            // shows when all three menus exist and none is open.
            if (Context.UI_ADAPTER.ElementMenu && !Context.UI_ADAPTER.ElementMenu.IsActive && Context.UI_ADAPTER.CustomerMenu && !Context.UI_ADAPTER.CustomerMenu.IsActive && Context.UI_ADAPTER.StaffMenu && !Context.UI_ADAPTER.StaffMenu.IsActive)
            {
                Help.GetInstance().Validate(this, HelpTag.MARKET_5, null, 0.5f);
            }

            Context.UI_ADAPTER.UpdateGarderenPointsBar(newValue);

            if (newValue - oldValue > 0)
            {
                EffectManager.GetInstance().CreateCurrencyEffect(Currency.GARDEREN_POINTS);
            }
        }
        else if (currency == Currency.COINS && newValue - oldValue > 0)
        {
            // Only the amount gained counts; for example coins going from 3 to 5 adds 2 to the
            // quest.
            AchievableManager.GetInstance().Increment(AchievableTag.QUEST_COLLECT_COINS, newValue - oldValue);
        }
    }

    /// <summary>
    /// Each fill-up adds WASTE_AMOUNT_PER_FILL_UP to the compactor; once it is full, each further
    /// fill-up may drop one box of rubbish at the shelf. Markets without a compactor skip this
    /// entirely.
    /// </summary>
    public void OnFillUpEvent(Shelf shelf)
    {
        if (Context.Environment.Compactor != null)
        {
            Context.Environment.Compactor.AddAmount(WASTE_AMOUNT_PER_FILL_UP);

            if (Context.Environment.Compactor.IsFull && UnityEngine.Random.value < WASTE_RATE_PER_FILL_UP)
            {
                ElementManager.GetInstance().CreateRubbish(1, RubbishTag.BOXES, shelf.Position);
            }
        }
    }

    /// <summary>
    /// Static, so it reads no state of this instance; it shows the trophy reward, books a zero
    /// score transaction and logs the trophy's ResId.
    /// </summary>
    public static void OnTrophyAchievedEvent(AchievableEntity trophy)
    {
        DialogManager.GetInstance().CreateRewardDialog(trophy);
        CashManager.GetInstance().DoTransaction(Currency.SCORE, 0);

        TrackingManager.GetInstance().LogEvent(TrackingCategory.ACHIEVEMENT, TrackingAction.DONE, TrackingLabel.ACHIEVEMENT, CustomDimension.ACHIEVEMENT, trophy.ResId.ToString());
    }

    private void OnQuestStartedEvent(QuestEntity quest, int type)
    {
        if (quest.Tag == AchievableTag.TUTORIAL_QUEST_SLOT_MACHINE)
        {
            CashManager.GetInstance().DoTransaction(Currency.COINS, 1);
        }
        else if (quest.Tag == AchievableTag.TUTORIAL_QUEST_SUPPLIER)
        {
            Selector.GetInstance().Clear();
        }
    }

    /// <summary>
    /// The market upgrade tutorial pays its reward directly and returns, so it shows no reward
    /// dialog and logs no tracking event.
    /// </summary>
    private void OnQuestAchievedEvent(QuestEntity quest, int type)
    {
        if (quest.Tag == AchievableTag.TUTORIAL_QUEST_MARKET_UPGRADE)
        {
            CashManager.GetInstance().DoTransaction(quest.Currency, quest.Reward);
            return;
        }
        else if (quest.Tag == AchievableTag.TUTORIAL_QUEST_SUPPLIER)
        {
            Context.Environment.Supplier.HideIndicator();
            Selector.GetInstance().Clear();
        }
        else if (quest.Tag == AchievableTag.TUTORIAL_QUEST_BAKING_STATION)
        {
            Selector.GetInstance().Clear();
        }

        // Tutorial and daily quests get a reward dialog after the default 0.5 second delay; the
        // daily log uses the manager's DailyQuest id, not the quest argument.
        if (type == AchievableManager.QUEST_TUTORIAL || type == AchievableManager.QUEST_DAILY)
        {
            m_PendingQuest = quest;

            ShowQuestRewardDialogDelayed();

            if (type == AchievableManager.QUEST_DAILY)
            {
                TrackingManager.GetInstance().LogEvent(TrackingCategory.QUEST, TrackingAction.DONE, TrackingLabel.DAILYID, CustomDimension.DAILYID, AchievableManager.GetInstance().DailyQuest.ResId.ToString());
            }
        }

        if (type == AchievableManager.QUEST_CURRENT)
        {
            TrackingManager.GetInstance().LogEvent(TrackingCategory.QUEST, TrackingAction.DONE, TrackingLabel.QUESTID, CustomDimension.QUESTID, AchievableManager.GetInstance().CurrentQuest.ResId.ToString());
        }
    }

    /// <summary>
    /// Each layer check is a separate if, so a click on one of these layers is forwarded to its
    /// environment element as if that element were clicked.
    /// </summary>
    private void OnObjectClickEvent(GameObject clickedObject, int layer)
    {
        if (layer == Layers.PARKING)
        {
            ElementManager.GetInstance().Controller.PerformClick(Context.Environment.Parking);
        }

        if (layer == Layers.SUPPLIER)
        {
            ElementManager.GetInstance().Controller.PerformClick(Context.Environment.Supplier);
        }

        if (layer == Layers.COMPACTOR)
        {
            ElementManager.GetInstance().Controller.PerformClick(Context.Environment.Compactor);
        }

        if (layer == Layers.STAFF_ROOM)
        {
            ElementManager.GetInstance().Controller.PerformClick(Context.Environment.StaffRoom);
        }
    }

    /// <summary>
    /// Null hides the list; any other customer replaces the one shown.
    /// </summary>
    public void OnStickyShoppingListStateChanged(Customer customer)
    {
        m_CurrentAssistedCustomer = customer;

        if (customer == null)
        {
            StickyShoppingList.Hide();
        }
        else
        {
            StickyShoppingList.SetCustomer(customer);
        }
    }

    /// <summary>
    /// Refreshes the add-to-cart indicator on every shelf against the given list.
    /// </summary>
    public void OnStickyShoppingListUpdate(ShoppingList shoppingList)
    {
        ElementManager.GetInstance().GetElements<Shelf>().ForEach(s => s.UpdateAddToCartIndicator(shoppingList));
    }

    /// <summary>
    /// Ignored while no customer is assisted; otherwise the shelf's item goes to that customer's
    /// cart, indicators and the list refresh, and the customer shows the assist emoticon for 2
    /// seconds.
    /// </summary>
    public void OnStickyShoopingListPurchase(Shelf shelf)
    {
        if (m_CurrentAssistedCustomer != null)
        {
            shelf.AddToCart(m_CurrentAssistedCustomer);
            OnStickyShoppingListUpdate(m_CurrentAssistedCustomer.ShoppingList);
            StickyShoppingList.Bubble();
            m_CurrentAssistedCustomer.SetIndicator(IndicatorTag.EMOTICON_SHOPPING_ASSIST, null, false, 2.0f);
        }
    }

    /// <summary>
    /// On success the camera centers on m_CurrentAssistedCustomer, so it must still be set; the
    /// reward is a score equal to the market level. The field is not cleared here.
    /// </summary>
    public void OnStickyShoopingListCompleted(bool success = true)
    {
        StickyShoppingList.Hide();

        if (success)
        {
            UI.GetInstance().CameraController.CenterCamera(m_CurrentAssistedCustomer, CameraController.ZoomFocus, true, false);
            m_CurrentAssistedCustomer.TriggerTapAnimation();
            CashManager.GetInstance().DoTransaction(Currency.SCORE, GameManager.GetInstance().Market.Level);
            EffectManager.GetInstance().CreateCurrencyEffect(Currency.HAPPINESS);

            Help.GetInstance().Validate(this, HelpTag.SHOPPING_ASSITS_3, null, 0.5f);
        }
    }

    /// <summary>
    /// Uses every customer who is done shopping, not only the one that changed. With the history
    /// all zeros and an average of 0.8, the new entry goes first, the list is cut back to 20, and
    /// Happiness becomes 0.8 / 20 = 0.04.
    /// </summary>
    private void OnHappinessChanged(Customer customer, float oldValue, float newValue)
    {
        List<Customer> customers = ActorManager.GetInstance().Customers.Where(c => c.IsDoneShopping).ToList();

        if (!customers.NullOrEmpty())
        {
            // A missing or empty history is started as 20 zeros so the average always spans the
            // full length.
            if (Context.HappinessHistory.NullOrEmpty()) Context.HappinessHistory = Enumerable.Range(0, HAPPINESS_HOSTORY_LENGHT).Select(i => 0.0f).ToList();

            float happinessSum = 0.0f;
            customers.ForEach(c => happinessSum += c.Happiness);

            float averageHappiness = happinessSum / customers.Count;

            Context.HappinessHistory.Insert(0, averageHappiness);
            Context.HappinessHistory = Context.HappinessHistory.Take(HAPPINESS_HOSTORY_LENGHT).ToList();
            Context.Happiness = Context.HappinessHistory.Average();
        }
    }

    /// <summary>
    /// Marks the reward claimed at once, then defers the present dialog through Invoke with zero
    /// delay; the parameterless overload uses the stored item.
    /// </summary>
    public void OnDailyRewardClaimed(UIDialogDailyRewardItem item)
    {
        m_PendingDailyReward = item;

        Options.GetInstance().SetBool(Option.DAILY_REWARD_CLAIMED, true);
        Context.UI_ADAPTER.MarketMain.ValidateDailyRewardButtonVisibility();

        Invoke("OnDailyRewardClaimed", 0.0f);
    }

    private void OnDailyRewardClaimed()
    {
        // Clearing the item after use means a second run shows nothing.
        if (m_PendingDailyReward == null) return;

        // The item's Size is cast straight to a PresentTag to pick the present.
        DialogManager.GetInstance().CreatePresentDialog((PresentTag)m_PendingDailyReward.Size, OnDailyRewardDialogClick);

        m_PendingDailyReward = null;
    }

    public void OnCampaignChanged(int index)
    {
        ElementManager.GetInstance().GetElements<Shelf>().Where(s => s.Type == ProductGroup.CAMPAIGN).ForEach(s => s.ChangeProduct(index, true, true));
    }

    private void ShowWelcomeDialog()
    {
        DialogManager.GetInstance().CreateLukasDialog
        (
            LanguageManager.GetInstance().GetString("dialog_welcome_title"),
            LanguageManager.GetInstance().GetString("dialog_welcome_message"),
            LanguageManager.GetInstance().GetString("dialog_welcome_button_ok"),
            SoundTag.FX_UI_OPEN,
            new DialogManager.OnDialogClickListener(OnWelcomeDialogClick),
            true
        );
    }

    /// <summary>
    /// Continues the first-start flow: welcome, then profile, then the first quest dialog.
    /// </summary>
    private void OnWelcomeDialogClick(UIDialog dialog, int id)
    {
        ShowProfileDialog(true);
    }

    private void ShowWelcomeBackDialog()
    {
        DialogManager.GetInstance().CreateLukasDialog
        (
            LanguageManager.GetInstance().GetString("dialog_welcome_back_title"),
            LanguageManager.GetInstance().GetString("dialog_welcome_back_message"),
            LanguageManager.GetInstance().GetString("dialog_welcome_back_button_ok"),
            SoundTag.FX_UI_OPEN,
            new DialogManager.OnDialogClickListener(OnWelcomeBackDialogClick),
            true
        );
    }

    /// <summary>
    /// Only button id 1 opens the daily quest view.
    /// </summary>
    private void OnWelcomeBackDialogClick(UIDialog dialog, int id)
    {
        if (id == 1)
        {
            ShowDailyQuest();
        }
    }

    private void ShowDailyQuest()
    {
        Context.UI_ADAPTER.OnMarketMainClick(0);
    }

    /// <summary>
    /// The claim date is stored when this dialog is shown, not when the reward is claimed, and a
    /// new day resets the claimed flag.
    /// </summary>
    public void ShowDailyRewardDialog()
    {
        long todayDate = DateTime.Today.GetTotalDays();
        long lastClaimDate = Options.GetInstance().GetLong(Option.DAILY_REWARD_LAST_CLAIM_DATE);
        Options.GetInstance().SetLong(Option.DAILY_REWARD_LAST_CLAIM_DATE, todayDate);

        if (todayDate > lastClaimDate)
        {
            Options.GetInstance().SetBool(Option.DAILY_REWARD_CLAIMED, false);
        }

        // A gap over one day resets the streak to 1; otherwise the gap is added. For example last
        // 100, today 101 and 3 stored days gives 4; the same day gives 3 again; a gap of 3 gives
        // 1.
        int dailyRewardDays = todayDate - lastClaimDate > 1 ? 1 : Options.GetInstance().GetInt(Option.DAILY_REWARD_DAYS, 1) + (int)(todayDate - lastClaimDate);
        Options.GetInstance().SetInt(Option.DAILY_REWARD_DAYS, dailyRewardDays);

        DialogManager.GetInstance().CreateDailyRewardDialog(dailyRewardDays, Options.GetInstance().GetBool(Option.DAILY_REWARD_CLAIMED), OnDailyRewardClaimed, OnDailyRewardDialogClick);

        Help.GetInstance().Validate(this, HelpTag.DAILY_REWARD_1, null, 0.5f);
    }

    private void OnDailyRewardDialogClick(UIDialog dialog, int id)
    {
        // Reacts to a daily reward dialog closed with an id below 1, or a present dialog with id
        // 1; the daily quest view opens only the first time, until ValidateDailyQuest clears the
        // noticed flag.
        if ((dialog is UIDialogDailyReward && id < 1) || (dialog is UIDialogPresent && id == 1))
        {
            if (!Options.GetInstance().GetBool(Option.DAILY_QUEST_NOTICED))
            {
                Options.GetInstance().SetBool(Option.DAILY_QUEST_NOTICED, true);

                Invoke("ShowDailyQuest", 0.5f);
            }
        }
    }

    /// <summary>
    /// Only the first-start profile dialog gets a click listener, which leads on to the first
    /// quest.
    /// </summary>
    private void ShowProfileDialog(bool isFirstStart = false)
    {
        if (!isFirstStart)
        {
            DialogManager.GetInstance().CreateProfileDialog();
        }
        else
        {
            DialogManager.GetInstance().CreateProfileDialog(OnProfileDialogClick);
        }
    }

    /// <summary>
    /// Shows the current quest 1.5 seconds later and focuses the camera on the market sign.
    /// </summary>
    private void OnProfileDialogClick(UIDialog dialog, int id)
    {
        m_PendingQuest = AchievableManager.GetInstance().CurrentQuest;
        ValidateNewQuestDialogDelayed(1.5f);

        UI.GetInstance().CameraController.FocusObject(Context.Environment.Sign);
    }

    public void ShowUpgradeDialog()
    {
        DialogManager.GetInstance().CreateMarketUpgradeDialog(Context, SoundTag.FX_UI_LEVEL_UP, OnUpgradeDialogClick);
    }

    /// <summary>
    /// At level 2 this starts a help chain: cart station, parking, advertisement, staff room,
    /// staff, then the new quest dialog. Each step shows its help and waits for the click, or calls
    /// the next handler directly with null and 0 when the help is not shown.
    /// </summary>
    public void OnUpgradeDialogClick(UIDialog dialog, int id)
    {
        if (Context.Level == 2 && Help.GetInstance().Validate(this, HelpTag.MARKET_7, new DialogManager.OnDialogClickListener(OnCartStationHelpDialogClick), 0.5f))
        {
            UI.GetInstance().CameraController.CenterCamera(Context.Environment.CartStation.Position.SwitchYZ(), CameraController.ZoomHalf);
        }
        else
        {
            ValidateNewQuestDialogDelayed(0.5f);
        }
    }

    private void OnCartStationHelpDialogClick(UIDialog dialog, int id)
    {
        if (Help.GetInstance().Validate(this, HelpTag.MARKET_8, new DialogManager.OnDialogClickListener(OnParkingHelpDialogClick), 0.5f))
        {
            // Fixed world point for the parking help; unlike the other steps it does not come from
            // an element position.
            UI.GetInstance().CameraController.CenterCamera(new Vector3(-2f, 0, -1f), CameraController.ZoomHalf);
        }
        else
        {
            OnParkingHelpDialogClick(null, 0);
        }
    }

    private void OnParkingHelpDialogClick(UIDialog dialog, int id)
    {
        if (Help.GetInstance().Validate(this, HelpTag.ADVERTISEMENT_1, new DialogManager.OnDialogClickListener(OnAdvertisementHelpDialogClick), 0.5f))
        {
            UI.GetInstance().CameraController.CenterCamera(Context.Environment.Advertisement.Position.SwitchYZ(), CameraController.ZoomHalf);
        }
        else
        {
            OnAdvertisementHelpDialogClick(null, 0);
        }
    }

    private void OnAdvertisementHelpDialogClick(UIDialog dialog, int id)
    {
        if (Help.GetInstance().Validate(this, HelpTag.STAFF_ROOM_1, new DialogManager.OnDialogClickListener(OnStaffRoomHelpDialogClick), 0.5f))
        {
            UI.GetInstance().CameraController.CenterCamera(Context.Environment.StaffRoom.Position.SwitchYZ(), CameraController.ZoomHalf);
        }
        else
        {
            OnStaffRoomHelpDialogClick(null, 0);
        }
    }

    private void OnStaffRoomHelpDialogClick(UIDialog dialog, int id)
    {
        if (Help.GetInstance().Validate(this, HelpTag.STAFF_1, new DialogManager.OnDialogClickListener(OnStaffHelpDialogClick), 0.5f))
        {
            // First throws when there are no staff members, so this step expects at least one.
            Staff staff = ActorManager.GetInstance().Staff.First();
            UI.GetInstance().CameraController.CenterCamera(staff, CameraController.ZoomHalf, true, true);
        }
        else
        {
            OnStaffHelpDialogClick(null, 0);
        }
    }

    private void OnStaffHelpDialogClick(UIDialog dialog, int id)
    {
        ValidateNewQuestDialogDelayed(0.5f);
    }

    /// <summary>
    /// Parameterless so Invoke can call it by name; it reads m_PendingQuest at the moment it runs.
    /// </summary>
    private void ShowQuestRewardDialog()
    {
        ShowQuestRewardDialog(m_PendingQuest);
    }

    private void ShowQuestRewardDialogDelayed(float delay = 0.5f)
    {
        if (delay > 0)
        {
            Invoke("ShowQuestRewardDialog", delay);
        }
        else
        {
            ShowQuestRewardDialog(m_PendingQuest);
        }
    }

    public void ShowQuestRewardDialogDelayed(QuestEntity quest, float delay = 0.5f)
    {
        m_PendingQuest = quest;
        ShowQuestRewardDialogDelayed(delay);
    }

    private void ShowQuestRewardDialog(QuestEntity quest)
    {
        DialogManager.GetInstance().CreateRewardDialog(quest, OnQuestRewardDialogClick);
    }

    /// <summary>
    /// m_PendingQuest must be non-null here, since its PresentSize is read without a check.
    /// </summary>
    private void ShowQuestPresentRewardDialog()
    {
        ShowQuestPresentRewardDialog(m_PendingQuest.PresentSize);
    }

    private void ShowQuestPresentRewardDialogDelayed(float delay = 0.5f)
    {
        if (delay > 0)
        {
            Invoke("ShowQuestPresentRewardDialog", delay);
        }
        else
        {
            ShowQuestPresentRewardDialog();
        }
    }

    public void ShowQuestPresentRewardDialogDelayed(QuestEntity quest, float delay = 0.5f)
    {
        m_PendingQuest = quest;
        ShowQuestPresentRewardDialogDelayed(delay);
    }

    private void ShowQuestPresentRewardDialog(PresentTag presentSize)
    {
        DialogManager.GetInstance().CreatePresentDialog(presentSize, OnQuestRewardDialogClick);
    }

    /// <summary>
    /// Moves to the next quest only when the pending quest is finished, is a tutorial quest and is
    /// still the current quest. When the tutorial is over at level 2 the completed dialog follows;
    /// otherwise the next tutorial quest dialog shows at once. The pending quest is cleared in
    /// every case.
    /// </summary>
    private void OnQuestRewardDialogClick(UIDialog dialog, int id)
    {
        if (m_PendingQuest != null)
        {
            if (!m_PendingQuest.IsPending && m_PendingQuest.IsTutorial && AchievableManager.GetInstance().CurrentQuest == m_PendingQuest)
            {
                AchievableManager.GetInstance().NextQuest();

                if (!Tutorial.GetInstance().IsActive)
                {
                    if (Context.Level == 2)
                    {
                        ShowTutorialCompletedDialog();
                    }

                    AchievableManager.GetInstance().ValidateDaily();
                }
                else
                {
                    ValidateNewQuestDialog();
                }
            }

            m_PendingQuest = null;
        }
    }

    private void OnNewQuestDialogClick(UIDialog dialog, int id)
    {
        // Expects a UIDialogQuest; any other dialog makes the as cast null and reading Quest
        // throws.
        QuestEntity quest = (dialog as UIDialogQuest).Quest;

        if (quest.Tag == AchievableTag.TUTORIAL_QUEST_CUSTOMER)
        {
            // The customer tutorial is where spawning, held off in OnMarketLoaded, is switched on.
            ActorManager.GetInstance().Controller.IsSpawnEnabled = true;
        }
        else if (quest.Tag == AchievableTag.TUTORIAL_QUEST_STAFF_JOB)
        {
            ActorManager.GetInstance().Staff.ForEach(s => s.SetIndicator(IndicatorTag.NEW, null, true));
        }
        else if (quest.Tag == AchievableTag.TUTORIAL_QUEST_SUPPLIER)
        {
            Supplier supplier = Context.Environment.Supplier;
            supplier.SetIndicator(IndicatorTag.NEW, null, true);
            UI.GetInstance().CameraController.CenterCamera(supplier, CameraController.ZoomHalf, true);

        }
        else if (quest.Tag == AchievableTag.TUTORIAL_QUEST_BAKING_STATION)
        {
            BakingStation bakingStation = ElementManager.GetInstance().BakingStation;
            bakingStation.SetIndicator(IndicatorTag.NEW, null, true);
            UI.GetInstance().CameraController.CenterCamera(bakingStation, CameraController.ZoomHalf, true);
        }
        else if (quest.Tag == AchievableTag.TUTORIAL_QUEST_BAKING_FILL_UP)
        {
            Shelf shelf = ElementManager.GetInstance().GetElements<Shelf>().FirstOrDefault(s => s != null && s.Type == ProductGroup.BACKERY);

            // No bakery shelf means no camera move or indicator.
            if (shelf == null) return;

            UI.GetInstance().CameraController.CenterCamera(shelf, CameraController.ZoomHalf, true);
            shelf.SetIndicator(IndicatorTag.NEW, null, true);
        }
    }

    private void ShowTutorialCompletedDialog()
    {
        DialogManager.GetInstance().CreateLukasDialog
        (
            LanguageManager.GetInstance().GetString("dialog_tutorial_completed_title"),
            LanguageManager.GetInstance().GetString("dialog_tutorial_completed_message"),
            LanguageManager.GetInstance().GetString("dialog_market_upgrade_button_ok"),
            SoundTag.FX_UI_LEVEL_UP,
            new DialogManager.OnDialogClickListener(OnTutorialCompletedDialogClick),
            true
        );
    }

    /// <summary>
    /// Offers the daily reward after the tutorial ends, but only while today's reward is unclaimed.
    /// </summary>
    private void OnTutorialCompletedDialogClick(UIDialog dialog, int id)
    {
        if (!Options.GetInstance().GetBool(Option.DAILY_REWARD_CLAIMED))
        {
            ShowDailyRewardDialog();
        }
    }

    /// <summary>
    /// A true result from ValidateDaily clears the noticed flag, so the next reward dialog click
    /// opens the daily quest once more.
    /// </summary>
    private void ValidateDailyQuest()
    {
        if (AchievableManager.GetInstance().ValidateDaily())
        {
            Options.GetInstance().SetBool(Option.DAILY_QUEST_NOTICED, false);
        }
    }

    /// <summary>
    /// Only tutorial quests get a dialog; hints come back on while the shelf tutorial quest is
    /// pending.
    /// </summary>
    private void ValidateNewQuestDialog()
    {
        QuestEntity quest = AchievableManager.GetInstance().CurrentQuest;

        if (quest.IsTutorial)
        {
            DialogManager.GetInstance().CreateQuestDialog(quest, OnNewQuestDialogClick);

            if (quest.Tag == AchievableTag.TUTORIAL_QUEST_SHELF && quest.IsPending)
            {
                UI.GetInstance().HintsEnabled = true;
            }
        }
    }

    /// <summary>
    /// A positive delay goes through Invoke by name; zero or less runs immediately.
    /// </summary>
    public void ValidateNewQuestDialogDelayed(float delay = 0)
    {
        if (delay > 0)
        {
            Invoke("ValidateNewQuestDialog", delay);
        }
        else
        {
            ValidateNewQuestDialog();
        }
    }

    /// <summary>
    /// Each call assigns at most one clean-up job and one fill-up job, but every uncovered
    /// checkout, baking station and compactor gets a job. Any exception only logs its stack trace,
    /// and jobs added before it stay in the list.
    /// </summary>
    private void UpdateJobs()
    {
        try
        {
            // Drops finished or no longer valid jobs before checking coverage, so their targets
            // can be scheduled again.
            m_Jobs = m_Jobs.Where(j => j.IsActive && j.Validate()).ToList();

            // Every checkout with neither staff nor a CASH_UP job is offered to staff; ScheduleJob
            // returns false when nobody is free, and the next round tries again.
            ElementManager.GetInstance().GetElements<Checkout>().Where(c =>
            {
                return !m_Jobs.Any(j => j.Intent == Intent.CASH_UP && j.Target == c) && !c.IsStaffed;

            }).ForEach(c =>
            {
                ScheduleJob(Intent.CASH_UP, c);
            });

            // The baking station is handled from level 4 and the compactor from level 3.
            if (Context.Level >= 4 && !ElementManager.GetInstance().BakingStation.IsStaffed)
            {
                if (!m_Jobs.Any(j => j.Intent == Intent.BAKE_UP && j.Target == ElementManager.GetInstance().BakingStation))
                {
                    ScheduleJob(Intent.BAKE_UP, ElementManager.GetInstance().BakingStation);
                }
            }

            if (Context.Level >= 3 && !ElementManager.GetInstance().Compactor.IsStaffed)
            {
                if (!m_Jobs.Any(j => j.Intent == Intent.COMPACT_UP && j.Target == ElementManager.GetInstance().Compactor))
                {
                    ScheduleJob(Intent.COMPACT_UP, ElementManager.GetInstance().Compactor);
                }
            }

            // Rubbish that already has a clean-up job is skipped.
            Rubbish[] cleanableRubbish = ElementManager.GetInstance().GetElements<Rubbish>().Where(r => !m_Jobs.Any(j => j.Intent == Intent.CLEAN_UP && j.Target == r)).ToArray();

            if (!cleanableRubbish.NullOrEmpty())
            {
                // Only idle staff restricted to CLEAN_UP are considered; FindNearestPair picks the
                // nearest reachable pair.
                Staff[] availableStaff = ActorManager.GetInstance().Staff.Where(s => !s.HasJob() && s.JobConstraint == Intent.CLEAN_UP).ToArray();

                if (!availableStaff.NullOrEmpty())
                {
                    Actor cleanableStaff;
                    Element nearestRubbish = FindNearestPair(cleanableRubbish, availableStaff, out cleanableStaff);
                    ScheduleJob(Intent.CLEAN_UP, nearestRubbish, cleanableStaff as Staff);
                }
            }

            // A shelf qualifies when it has no fill-up job and IsFillUpPossible(true) allows it.
            Shelf[] fillableShelves = ElementManager.GetInstance().GetElements<Shelf>().Where(s => !m_Jobs.Any(j => j.Intent == Intent.FILL_UP && j.Target == s) && s.IsFillUpPossible(true)).ToArray();

            if (!fillableShelves.NullOrEmpty())
            {
                Staff[] availableStaff = ActorManager.GetInstance().Staff.Where(s => !s.HasJob() && s.JobConstraint == Intent.FILL_UP).ToArray();

                if (!availableStaff.NullOrEmpty())
                {
                    Actor fillableStaff;
                    Element nearestShelf = FindNearestPair(fillableShelves, availableStaff, out fillableStaff);
                    ScheduleJob(Intent.FILL_UP, nearestShelf, fillableStaff as Staff);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// Iterates a ToList copy while each shelf updates its own health.
    /// </summary>
    private void UpdateShelves()
    {
        ElementManager.GetInstance().GetElements<Shelf>().ToList().ForEach(s => s.UpdateHealth());
    }

    private void UpdateSpecialEvents()
    {
        // An event starts only from level 2, when none is running, a full interval has passed
        // since load and since the last event ended, no dialog is open and passive mode is off.
        if (Context.Level >= 2 && !SpecialEventManager.GetInstance().IsRunning && Time.time - m_MarketLoadedTime > SpecialEventManager.GetInstance().IntervalSeconds && Time.time - SpecialEventManager.GetInstance().LatestEventEndTime > SpecialEventManager.GetInstance().IntervalSeconds && !DialogManager.GetInstance().IsDialogShown() && !GameManager.GetInstance().PassiveMode)
        {
            SpecialEventManager.GetInstance().StartEvent();
        }
    }

    /// <summary>
    /// Both checks run only in this rotation slot, so saves and score updates can land up to one
    /// rotation after their interval; the score updates every 30 * 60 = 1800 seconds.
    /// </summary>
    private void UpdateAutoSave()
    {
        if (Time.time - m_LatestAutoSaveTime > GameManager.GetInstance().AutoSaveInterval)
        {
            m_LatestAutoSaveTime = Time.time;

            GameManager.GetInstance().Save();
            Logger.Log.General.PrintDebug("AutoSave");
        }

        if (Time.time - m_LatestUserScoreTime > 30 * 60)
        {
            m_LatestUserScoreTime = Time.time;

            PlayerManager.GetInstance().UpdatePlayerScore();
            Logger.Log.General.PrintDebug("Update User Score");
        }
    }

    /// <summary>
    /// Returns null when no job has this intent and target.
    /// </summary>
    public Staff.Job FindJob(Intent intent, Interactable target)
    {
        return m_Jobs.FirstOrDefault(j => j.Intent == intent && j.Target == target);
    }

    /// <summary>
    /// Each element is paired with its nearest actor, then the reachable pair with the shortest
    /// distance wins. With rubbish A nearest S1 at 3 and rubbish B nearest S2 at 1, both reachable,
    /// B and S2 are returned. With no reachable pair a random element is chosen.
    /// </summary>
    public Element FindNearestPair(Element[] elements, Actor[] actors, out Actor actor)
    {
        Dictionary<Element, Actor> map = new Dictionary<Element, Actor>();

        // Throws when actors is empty or an element appears twice; several elements may map to the
        // same actor.
        elements.ForEach(i => map.Add(i, actors.OrderBy(a => Vector2.Distance(a.Position, i.Position)).First()));

        var reachableMap = map.Keys.Where(k => map[k].IsDestinationReachableFromCurrentPos(k.GetWaitingPosition(map[k]))).OrderBy(k => Vector2.Distance(k.Position, map[k].Position));

        Element key = reachableMap.Any() ? reachableMap.First() : map.Keys.Random();

        actor = map[key];

        return key;
    }

    public int GetJobCount(Intent intent)
    {
        return m_Jobs.Count(j => j.Intent == intent);
    }

    /// <summary>
    /// A given staff member is used only when idle and matching the intent; otherwise the manager
    /// looks for one. For FILL_UP an unreachable waiting position returns false, and a given staff
    /// member failing that check does not fall back to FindStaff.
    /// </summary>
    public bool ScheduleJob(Intent intent, Interactable target, Staff staff = null)
    {
        if (staff != null && !staff.HasJob() && staff.JobConstraint == intent)
        {
            if (intent == Intent.FILL_UP && !staff.IsDestinationReachableFromCurrentPos(target.GetWaitingPosition(staff))) return false;

            // Ids come from the pre-incremented counter, so the first job gets 1.
            m_Jobs.Add(new Staff.Job(++m_JobCounter, intent, staff, target));
            return true;
        }

        Staff idleStaff = ActorManager.GetInstance().FindStaff(intent, target);

        if (idleStaff == null) return false;
        if (intent == Intent.FILL_UP && !idleStaff.IsDestinationReachableFromCurrentPos(target.GetWaitingPosition(idleStaff))) return false;

        m_Jobs.Add(new Staff.Job(++m_JobCounter, intent, idleStaff, target));
        return true;
    }
}
