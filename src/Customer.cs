/*
 * Runs one shopping customer from spawn to despawn. Init rolls a starting happiness and a time
 * budget, then after a one-second delay it sets the walking speed, builds a randomized shopping
 * list and decides whether a cart is needed. The base actor's state callbacks (OnIdle, OnMove,
 * OnWait, OnInteraction) branch on CurrentIntent, which moves through cart pickup, entering,
 * grabbing products, checkout, leaving the market, returning the cart and leaving the map.
 * Happiness is the shared state that most handlers adjust, weighted by the customer's preferences.
 * A timer coroutine and a happiness of zero can both end the visit early through OnRageQuit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class Customer : Actor
{
    /// <summary>
    /// Item count a customer can carry without a cart; a list whose total demand exceeds it needs a
    /// cart, and Capacity adds the cart's capacity on top of it.
    /// </summary>
    public const int
        CAPACITY_BASE = 5;

    /// <summary>
    /// Walking speed is 0.75 plus 0.25 per swiftness preference level, so level 2 walks at 1.25;
    /// age group 2 ignores this and walks at a fixed 0.5.
    /// </summary>
    public const float
        CUSTOMER_SPEED_BASE = 0.75f,
        CUSTOMER_SPEED_BONUS = 0.25f;

    /// <summary>
    /// LeaveMarket shows a positive emoticon and pays score above 0.9, and shows a negative one
    /// below 0.5; values in between show nothing.
    /// </summary>
    public const float
        HAPPINESS_THRESHOLD_POSITIVE = 0.9f,
        HAPPINESS_THRESHOLD_NEGATIVE = 0.5f;

    /// <summary>
    /// UPDATE_INTERVALL is the seconds between timer ticks, HAPPINESS_MIN/MAX bound the random
    /// starting happiness, and HAPPINESS_SHOPPINGLIST_BASE is split across the list to give the
    /// per-success gain.
    /// </summary>
    private const float
        UPDATE_INTERVALL = 5.0f,
        UPDATE_INTERVALL_DEBUG = 1.0f,
        CUSTOMER_BASE_DURATION = 180f,
        PREFERENCE_SWIFTNESS_FAIL_HALF = 0.10f,
        PREFERENCE_SWIFTNESS_FAIL_FULL = 0.25f,
        PREFERENCE_SWIFTNESS_SUCCESS = 0.10f,
        PREFERENCE_DEKO_SUCCESS = 0.05f,
        PREFERENCE_DEKO_FAIL = 0.05f,
        PREFERENCE_RUBBISH_SUCCESS = 0.10f,
        PREFERENCE_RUBBISH_FAIL = 0.0375f,
        HAPPINESS_MIN = 0.3f,
        HAPPINESS_MAX = 0.4f,
        HAPPINESS_SHOPPINGLIST_BASE = 0.5f,
        PREFERENCE_FRESCHNESS_BASE = 0.02f,
        EXPRESSION_SAD = 0.1f,
        EXPRESSION_NEUTRAL = 0.5f,
        IMPULSIVE_BUYING_RADIUS = 1.75f;

    /// <summary>
    /// At this many rubbish encounters the tidiness rating at checkout turns into FAIL; below it
    /// the PARTIAL gain scales by 1 - count/4.
    /// </summary>
    private const int RUBBISH_AMOUNT_FAIL = 4;

    /// <summary>
    /// Raised by the Happiness setter with the old and the clamped new value, even when the two are
    /// equal.
    /// </summary>
    public System.Action<Customer, float, float> OnHappinessChangeEvent;

    /// <summary>
    /// Filled lazily by ShoppingCartMountPoints and reset to null in WaitAndInitCustomer, so the
    /// next access scans the children again.
    /// </summary>
    private ShoppingCartMount[] m_ShoppingCartMountPoints;

    [SerializeField]
    private float
        m_Happiness;

    ActorAvatar.FaceExpression m_LastExpression;
    /// <summary>
    /// Grows by 0.0625 on every GetAction call and lowers the MOVING navigation priority from 90
    /// toward 0.
    /// </summary>
    float m_Lifetime;
    /// <summary>
    /// Set in WaitAndInitCustomer when the list's demand is above CAPACITY_BASE; ReturnCart,
    /// SetCartFillState and TurnCustomerRoutine treat the cart as real only while it is true.
    /// </summary>
    bool m_NeedsCart;

    public bool HasCart
    {
        // A bag counts as no cart, so a non-null ShoppingCart of type BAG still gives false.
        get { return ShoppingCart != null && ShoppingCart.Type != CartType.BAG; }
    }

    public ShoppingCartMount[] ShoppingCartMountPoints
    {
        // Scans the child objects on the first access and caches the array in the same expression.
        get { return m_ShoppingCartMountPoints ?? (m_ShoppingCartMountPoints = GetComponentsInChildren<ShoppingCartMount>().ToArray()); }
    }

    public CustomerEntity Entity
    {
        // Creates an empty CustomerEntity on first access when none was set; the cast requires any
        // assigned entity to be a CustomerEntity.
        get { return (CustomerEntity)(m_Entity ?? (m_Entity = new CustomerEntity())); }
        set { m_Entity = value; }
    }

    public float Happiness
    {
        get { return m_Happiness; }
        private set
        {
            float oldValue = m_Happiness;
            // Happiness is kept within [0, 1]; the change event fires after clamping.
            m_Happiness = Mathf.Clamp(value, 0f, 1f);
            OnHappinessChanged(oldValue, m_Happiness);
        }
    }

    public int DesiredAmount
    {
        // Normally this is the item's remaining demand. After a failed cart grab the customer buys
        // a reduced amount instead: 1 when the list's demand is above 5, otherwise the list's item
        // count divided by 5 (integer division) times the item's demand, with at least 1.
        get
        {
            if (CurrentItem == null)
                return 0;

            if (!m_CartGrabFailed)
                return CurrentItem.Demand - CurrentItem.Amount;

            //if the customer has given up on his cart, allot the number of desired products accordingly
            if (ShoppingList.Demand > CAPACITY_BASE)
                return 1;

            // Example: 3 items and an item demand of 2 give 3 / 5 = 0, then 0 * 2 = 0, so the
            // floor returns 1; 5 items and demand 2 give 1 * 2 = 2.
            int newDemand = ShoppingList.Count / CAPACITY_BASE * CurrentItem.Demand;
            return newDemand > 0 ? newDemand : 1;
        }
    }

    public CustomerGroup Type
    {
        get { return Entity.Type; }
        set { Entity.Type = value; }
    }

    /// <summary>
    /// Set by PayForProducts and OnRageQuit and reset in WaitAndInitCustomer; once it is true,
    /// ChangeHappiness(float) ignores all changes.
    /// </summary>
    public bool IsDoneShopping { get; private set; }

    public int AgeGroup
    {
        // Age group 0 marks a child (IsChild), which selects child carts; age group 2 gets the
        // fixed slow speed.
        get { return Type.GetAgeGroup(); }
    }

    public bool IsChild
    {
        get { return AgeGroup == 0; }
    }

    public List<PreferenceLevel> Preferences
    {
        get { return Entity.Preferences; }
        set { Entity.Preferences = value; }
    }

    public ShoppingList ShoppingList
    {
        get { return m_ShoppingList; }
    }

    public ShoppingList.Item CurrentItem { get; private set; }
    public ShoppingList.Item LastItem { get; private set; }
    public int CurrentItemIndex
    {
        get { return ShoppingList.GetProductIndexInList(CurrentItem); }
    }

    public int Demand
    {
        get { return m_ShoppingList.Demand; }
    }

    public int Amount
    {
        get { return m_ShoppingList.Amount; }
    }

    public bool IsWorkingOnShoppingList
    {
        // True only while there is an unfinished list and the customer is not fetching or
        // returning a cart, entering or leaving the market, or already done.
        get { return !IsDoneShopping && CurrentIntent != Intent.GRAB_CART && CurrentIntent != Intent.RETURN_CART && CurrentIntent != Intent.ENTER_MARKET && CurrentIntent != Intent.LEAVE_MARKET && !(ShoppingList == null || ShoppingList.IsComplete); }
    }

    public int Capacity
    {
        // m_Capacity is -1 until first read, and Init resets it to -1. On the first read it takes
        // the "l" attribute of the cart station's first upgrade entry as the cart level. It builds
        // a cart id from market level, cart level and child flag, and caches that cart's capacity.
        // The result is 5 plus the cached value, so a cart of capacity 10 gives 15.
        get {
            if (m_Capacity < 0) {
                IDFactory idFactory = new IDFactory ();
                string info = Singleton<GameManager>.GetInstance ().Market.GetUpgradeInfo (typeof(CartStationEntity)) [0];
                int cartLevel = IDFactory.GetAttributeAsInt (info, "l");
                m_Capacity = Singleton<EntityLoader>.GetInstance ().TryGetCart(idFactory.GetCartId (Singleton<GameManager>.GetInstance ().Market.Level, cartLevel, IsChild)).Capacity;
            }
            return CAPACITY_BASE + m_Capacity; 
        }
    }

    /// <summary>
    /// Invoked once per visit, by PayForProducts or OnRageQuit, each checking IsDoneShopping first.
    /// </summary>
    public UnityEvent OnPurchaseCompletedEvent = new UnityEvent ();

    /// <summary>
    /// Captured from ActorManager in WaitAndInitCustomer; the ENTER_MARKET intent walks here after
    /// the cart station.
    /// </summary>
    public Vector3 MarketEntrance { get; private set; }

    /// <summary>
    /// Overwritten in GenerateShoppingList with 0.5 / (item count + demand); 3 items with a demand
    /// of 6 give about 0.056 per success.
    /// </summary>
    [SerializeField]
    private float
        m_SatGainPerSuccess = 0.2f;

    /// <summary>
    /// SAT_LOSS_PER_FAILURE is subtracted by OnFailure, bypassing the leaving and done checks in
    /// ChangeHappiness(float).
    /// </summary>
    private const float
        SAT_LOSS_PER_FAILURE = 0.025f,
        INTERACTION_RANGE = 0.5f;

    /// <summary>
    /// m_Duration counts down by one interval per SwiftnessRoutine tick; m_DurationMax keeps the
    /// starting value for the halfway check and the swiftness rating.
    /// </summary>
    private float
        m_Duration,
        m_DurationMax;

    public int Duration
    {
        get { return Mathf.RoundToInt(m_Duration); }
    }

    public int DurationMax
    {
        get { return Mathf.RoundToInt(m_DurationMax); }
    }

    /// <summary>
    /// The coroutine is started and stopped by this name; in Unity, StopCoroutine with a string
    /// stops only routines started with the same string.
    /// </summary>
    const string SWIFTNESS_ROUTINE = "SwiftnessRoutine";

    private int
        m_Capacity = -1;

    /// <summary>
    /// Set when the cart station is empty or refuses a cart. It makes DesiredAmount use the reduced
    /// allotment and sends the customer to checkout once Amount reaches 5, or 6 with an impulsive
    /// buy.
    /// </summary>
    bool m_CartGrabFailed;
    /// <summary>
    /// Loop flag for SwiftnessRoutine; OnResume restarts the routine only when this is false.
    /// </summary>
    private bool m_CoroutineRunning = true;

    public bool IsRageQuitting;

    [SerializeField]
    private ShoppingList
        m_ShoppingList;

    /// <summary>
    /// Visit counters used for the tidiness and decoration ratings at checkout;
    /// m_DecorAmountSuccess is -1 until DecorAmountSuccess computes it.
    /// </summary>
    private int
        m_RubbishCount,
        m_DecorCount,
        m_DecorAmountSuccess = -1;

    private int DecorAmountSuccess {
        get {
            // Decor encounters needed for a full decoration rating: market level minus one, so
            // level 3 needs 2. At level 1 it is 0, so PayForProducts always rates SUCCESS and
            // never divides by it in the PARTIAL case.
            return m_DecorAmountSuccess < 0 ? m_DecorAmountSuccess = Singleton<GameManager>.GetInstance().Market.Level-1 : m_DecorAmountSuccess;
        }
    }
    public bool HasImpulsiveBuy
    {
        // TriggerImpulsiveBuy and OnDekorColliderEntered both return early while this is true, so
        // a list holds at most one impulsive item added this way.
        get { return m_ShoppingList != null && m_ShoppingList.Items.Any(item => item.IsImpulsBuyingItem); }
    }

    private bool m_Initialized;

    /// <summary>
    /// Set only by InitializeForWarmUp and invoked at the end of WaitAndInitCustomer.
    /// </summary>
    private UnityAction m_CustomerInitializedCallback;

    /// <summary>
    /// Removing before adding keeps OnCustomerInitialized registered only once when this is called
    /// again on a reused customer.
    /// </summary>
    public void InitializeForWarmUp (ActorEntity entity, string customerName, Vector3 position)
	{
        m_CustomerInitializedCallback -= OnCustomerInitialized;
        m_CustomerInitializedCallback += OnCustomerInitialized;
        Init (entity, customerName, position);
    }

    /// <summary>
    /// Warm-up path that skips walking to the cart station. If a cart is needed it spawns one
    /// directly and takes one from the station. It then sets the carrying animation, unregisters
    /// itself and overrides the GRAB_CART intent with GRAB_PRODUCT.
    /// </summary>
    void OnCustomerInitialized ()
    {
        var cartStation = Singleton<ElementManager>.GetInstance().CartStation;
        if (m_NeedsCart) {
            CreateCart (Singleton<GameManager>.GetInstance ().Market.Level);
            if (cartStation != null) {
                cartStation.GrabCart();
            }
        }
        int state = HasCart ? (int)ShoppingCart.Type : (int)CartType.BAG;
        SetAnimationValue (ANIM_VALUE_STATE, state, false);
        if (m_CustomerInitializedCallback != null) {
            m_CustomerInitializedCallback -= OnCustomerInitialized;
        }
        CurrentIntent = Intent.GRAB_PRODUCT;
        CurrentState = State.IDLE;
    }

	/// <summary>
	/// Resets every per-visit field so values from an earlier Init do not carry over; the heavier
	/// setup waits in WaitAndInitCustomer while m_Initialized (cleared elsewhere) blocks the state
	/// callbacks.
	/// </summary>
	public override void Init(ActorEntity entity, string customerName, Vector3 position)
    {
        base.Init(entity, customerName, position);
        Happiness = Random.Range(HAPPINESS_MIN, HAPPINESS_MAX);

        m_ShoppingList = null;
        m_CartGrabFailed = false;
        m_RubbishCount = m_DecorCount = 0;
        m_DecorAmountSuccess = m_Capacity = -1;

        IsRageQuitting = false;
        // Time budget = level * 180 / ((swiftness level + 1) * agent speed); level 2, swiftness 1
        // and speed 1 give 360 / 2 = 180 seconds. The speed used here is the agent's speed before
        // WaitAndInitCustomer sets the new one.
        m_DurationMax = m_Duration = Singleton<GameManager>.GetInstance().Market.Level * CUSTOMER_BASE_DURATION / (((int)Preferences[(int)CustomerPreferences.SWIFTNESS] + 1) * Navigator.Agent.speed);
        StartCoroutine(WaitAndInitCustomer(entity, position));
    }

    /// <summary>
    /// Runs one second after Init. It sets speed, builds the list, decides on the cart and intent,
    /// starts the timer, and only then sets m_Initialized.
    /// </summary>
    IEnumerator WaitAndInitCustomer(ActorEntity entity, Vector3 position)
    {
        yield return new WaitForSeconds(1f);

        // Age group 2 walks at 0.5; others walk at 0.75 + swiftness level * 0.25.
        Navigator.Agent.speed = AgeGroup == 2 ? 0.5f : CUSTOMER_SPEED_BASE + ((int)((CustomerEntity)entity).Preferences[(int)CustomerPreferences.SWIFTNESS]) * CUSTOMER_SPEED_BONUS;
        Product productEventEntity = null;

        // While a product event is active, its product is passed on so the list gets extra demand
        // for it.
        if(Singleton<SpecialEventManager>.GetInstance().IsProductEventActive)
        {
            productEventEntity = Singleton<SpecialEventManager>.GetInstance().GetEventProduct().Product;
        }
        GenerateShoppingList(productEventEntity);

        // Drops any real cart still attached from an earlier visit before the cart decision below.
        if (HasCart)
        {
            ShoppingCart.ClearCart();
            Destroy(ShoppingCart);
            ShoppingCart = null;
        }

        // A demand of 7 needs a cart; a demand of 5 does not.
        m_NeedsCart = ShoppingList.Demand > CAPACITY_BASE;

        // Goes to the cart station first only when a cart is needed, none is held, and no grab has
        // failed yet this visit.
        CurrentIntent = m_NeedsCart && !HasCart && !m_CartGrabFailed ?
            Intent.GRAB_CART : Intent.GRAB_PRODUCT;

        CurrentState = State.IDLE;

        UpdateExpression();

        MarketEntrance = Singleton<ActorManager>.GetInstance().MarketEntrance;
        StartCoroutine(SWIFTNESS_ROUTINE);

        m_ShoppingCartMountPoints = null;
        IsDoneShopping = false;
        // Set last so OnIdle, OnMove, OnWait and OnInteraction keep returning 0.25 until the list
        // and intent exist.
        m_Initialized = true;

        if (m_CustomerInitializedCallback != null) {
            m_CustomerInitializedCallback ();
        }
    }

    /// <summary>
    /// Ignored on inactive customers; hides the cart and its mount points and stops the timer,
    /// whose remaining m_Duration is kept for OnResume.
    /// </summary>
    public override void OnPause(bool pauseNavigator = true)
    {
        if (!isActiveAndEnabled)
            return;

        base.OnPause(pauseNavigator);

        if (ShoppingCart != null)
            ShoppingCart.HideCart();

        foreach (ShoppingCartMount point in ShoppingCartMountPoints.Where(point => point != null))
        {
            point.gameObject.SetActive(false);
        }

        // Clearing the flag lets OnResume see that the timer must be started again.
        m_CoroutineRunning = false;
        StopCoroutine(SWIFTNESS_ROUTINE);
    }

    public override void OnResume(bool resumeNavigator = true)
    {
        base.OnResume(resumeNavigator);

        // The timer is not restarted for customers that already finished or are rage quitting.
        if (!m_CoroutineRunning && !IsDoneShopping && !IsRageQuitting)
        {
            StartCoroutine(SWIFTNESS_ROUTINE);
        }

        if (ShoppingCart == null)
            return;

        int cartType = HasCart ? (int)ShoppingCart.Type : (int)CartType.BAG;

        ShoppingCart.ShowCart();
        ShoppingCartMountPoints.ForEach(point => point.gameObject.SetActive(true));

        SetAnimationValue(ANIM_VALUE_STATE, cartType, false);
    }

    /// <summary>
    /// Every 5 seconds (1 in debug builds) the budget drops by one interval. The halfway window
    /// spans one interval, so exactly one tick hits it: with a maximum of 180 and interval 5, the
    /// window is 87.5–92.5 and the tick at 90 applies the swiftness rating. At half the budget the
    /// remaining-to-maximum ratio is about 0.5, which is not above 0.7, so that rating is a loss.
    /// </summary>
    IEnumerator SwiftnessRoutine()
    {
        float intervall = GameManager.DEBUG_BUILD ? UPDATE_INTERVALL_DEBUG : UPDATE_INTERVALL;
        m_CoroutineRunning = true;

        while (m_CoroutineRunning)
        {
            yield return new WaitForSeconds(intervall);

            m_Duration -= intervall;

            if (m_Duration <= m_DurationMax * 0.5f + intervall * 0.5f && m_Duration >= m_DurationMax * 0.5f - intervall * 0.5f)
            {
                ChangeHappiness(CustomerPreferences.SWIFTNESS, PreferenceWeight.FAIL);
            }
            else if (m_Duration <= 0 && !IsRageQuitting)
            {
                ChangeHappiness(PREFERENCE_SWIFTNESS_FAIL_FULL * (int)Preferences[(int)CustomerPreferences.SWIFTNESS], -1f);
                OnRageQuit();
                m_CoroutineRunning = false;
            }
        }
    }

    /// <summary>
    /// After the base animation finishes, restores the cart or bag carrying animation state.
    /// </summary>
    protected override IEnumerator WaitForAnimFinish()
	{
        yield return base.WaitForAnimFinish();
        int state = HasCart ? (int)ShoppingCart.Type : (int)CartType.BAG;
        SetAnimationValue(ANIM_VALUE_STATE, state, false);
    }

	/// <summary>
	/// Entering LEAVE_MARKET records the current happiness in statistics under the age group and
	/// the current day.
	/// </summary>
	public override void OnIntentChanged(Intent newIntent , Intent oldIntent)
    {
        base.OnIntentChanged(newIntent, oldIntent);

        if (newIntent != Intent.LEAVE_MARKET)
            return;

        Singleton<StatisticsManager>.GetInstance().AddHappinessValue(AgeGroup, Happiness, GameClock.GetInstance().Days);
    }

    private void OnHappinessChanged(float oldValue, float newValue)
    {
        if (OnHappinessChangeEvent != null)
            OnHappinessChangeEvent(this, oldValue, newValue);
    }

    /// <summary>
    /// Only customers holding a cart or bag get rebuilt: a new cart at the market level, refilled
    /// to the current Amount, with the animation state updated at the end of the frame.
    /// </summary>
    public void OnCartStationUpgraded()
    {
        if (ShoppingCart == null)
            return;

        CreateCart(Singleton<GameManager>.GetInstance().Market.Level);

        ShoppingCart.SetFillState(ShoppingList.Amount, Singleton<GameManager>.GetInstance().Market.Level, Singleton<GameManager>.GetInstance().Market.Environment.CartStation.Level, IsChild);
        StartCoroutine(WaitAndUpdateCartContent());
    }

    IEnumerator WaitAndUpdateCartContent()
    {
        yield return new WaitForEndOfFrame();
        SetAnimationValue(ANIM_VALUE_STATE, (int)ShoppingCart.Type, false);
    }
	/// <summary>
	/// Picks a random name from the list for this customer group and gender, falling back to the
	/// base name when the list is null or empty.
	/// </summary>
	public override string CreateName()
	{
        string[] names = ResourceManager.GetInstance().GetNames(Type, IsMale);
        return names.NullOrEmpty() ? base.CreateName() : names.Random();
    }

    /// <summary>
    /// IDLE gets 99, WAITING 98, INTERACTING 0, and MOVING 90 - m_Lifetime clamped to [0, 90].
    /// After 30 lifetime units a moving customer has 60; after 1440 GetAction calls it reaches 0.
    /// </summary>
    public override void UpdateNavigationPriority(State state)
    {
        switch (state)
        {
            case State.IDLE:
                NavigationPriority = 99;
                break;

            case State.WAITING:
                NavigationPriority = 98;
                break;

            case State.MOVING:
                NavigationPriority = (int)Mathf.Clamp(90f - m_Lifetime, 0f, 90f);
                break;

            case State.INTERACTING:
                NavigationPriority = 0;
                break;

            default:
                break;
        }
    }

    public override Action GetAction(State state)
    {
        // CheckForHappinessLoss and the check below both call OnRageQuit at zero happiness; the
        // guard in OnRageQuit turns the second call into a no-op.
        CheckForHappinessLoss();
        if (Happiness <= 0f && CurrentIntent != Intent.LEAVE_MARKET)
        {
            OnRageQuit();
        }
        
        m_Lifetime += 0.0625f;
        return base.GetAction(state);
    }

    /// <summary>
    /// Pauses navigation. At a shelf with a needed, real cart it waits 0.125 s and, for cart types
    /// above 1, turns left or right depending on the shelf's flip. It then faces the look-at point,
    /// optionally plays the grab trigger, and after the duration restores the carrying state and
    /// clears m_IsGrabbing.
    /// </summary>
    IEnumerator TurnCustomerRoutine(bool canInteract, float duration = 1.5f)
	{
        Navigator.Pause();
        float waitingTime = 0f;

        var shelf = CurrentInteractable as Shelf;

        if (shelf != null && HasCart && m_NeedsCart && !m_CartGrabFailed) {
            waitingTime = 0.125f;
            if ((int)ShoppingCart.Type > 1) {
                if (shelf.IsFlipped)
                    LookRight ();
                else
                    LookLeft ();              
            }
        }

        yield return new WaitForSeconds(waitingTime);

        Navigator.TriggerDirectionChanged(CurrentInteractable.GetLookAtPosition());

        if (canInteract)
        {
            SetAnimationTrigger(ANIM_TRIGGER_GRAB);
        }

        yield return new WaitForSeconds(duration);

        int type = HasCart ? (int)ShoppingCart.Type : (int)CartType.BAG;
        SetAnimationValue(ANIM_VALUE_STATE, type, false);

        m_IsGrabbing = false;
    }

    /// <summary>
    /// Starts the action for the current intent: returns 2 after a failed shelf or checkout search,
    /// 0.5 otherwise, and 0.25 before initialization.
    /// </summary>
    public override float OnIdle()
	{
        if (!m_Initialized)
            return 0.25f;

        switch (CurrentIntent)
        {
            case Intent.ENTER_MARKET:
                SetDestination(MarketEntrance);
                break;

            case Intent.CHECKOUT:
                AccquireTarget();
                if (CurrentInteractable == null)
                    return 2f;
                break;

            case Intent.GRAB_PRODUCT:
                AccquireTarget();
                if (CurrentInteractable == null)
                    return 2f;
                break;

            case Intent.GRAB_CART:
            case Intent.RETURN_CART:
                FindCartStation();
                break;

            case Intent.LEAVE_MARKET:
                LeaveMarket();
                break;

            case Intent.LEAVE_MAP:
                LeaveMap();
                break;
        }

        return 0.5f;
    }

    /// <summary>
    /// The speed animation runs between 0.95 and 1.0 depending on the navigator's relative speed.
    /// </summary>
    public override float OnMove()
	{
		if (!m_Initialized)
            return 0.25f;

        SetAnimationValue(ANIM_VALUE_SPEED, .95f + Navigator.RelativeSpeed * 0.05f, false);

        switch (CurrentIntent)
        {
            case Intent.CHECKOUT:
                return (CheckoutReached() + 0.5f);

            case Intent.GRAB_PRODUCT:
            case Intent.GRAB_CART:
            case Intent.RETURN_CART:
                return (CheckTargetReached() + 0.25f);

		case Intent.LEAVE_MARKET:
			return TargetReachedLeaveMarket();

		case Intent.LEAVE_MAP:
			return TargetReachedLeaveMap();

            // This default covers ENTER_MARKET: reaching the entrance switches the customer to
            // grabbing products.
            default:
                if (IsDestinationInRange(0.0f))
                {
                    CurrentState = State.IDLE;
                    CurrentIntent = Intent.GRAB_PRODUCT;
                }
                break;
        }

        return 0.1f;
    }

    /// <summary>
    /// Queue-type intents re-check their target through Wait; any other intent drops back to IDLE.
    /// </summary>
    public override float OnWait()
	{
        if(!m_Initialized)
            return 0.25f;

        switch (CurrentIntent)
        {
            case Intent.GRAB_PRODUCT:
            case Intent.CHECKOUT:
            case Intent.GRAB_CART:
            case Intent.RETURN_CART:
                return Wait();

            default:
                CurrentState = State.IDLE;
                break;
        }

        return 0.25f;
    }

    /// <summary>
    /// LEAVE_MARKET interactions are routed to ReturnCart as well, which ends in LEAVE_MAP.
    /// </summary>
    public override float OnInteraction()
    {
        if(!m_Initialized)
            return 0.25f;

        switch (CurrentIntent)
        {
            case Intent.GRAB_PRODUCT:
                return TryGrabProduct();

            case Intent.CHECKOUT:
                return PayForProducts();

            case Intent.GRAB_CART:
                return TryGrabCart();

            case Intent.LEAVE_MARKET:
            case Intent.RETURN_CART:
                return ReturnCart();

            default:
                return 0.25f;
        }
    }

    /// <summary>
    /// Unlike ChangeHappiness(float), this applies even after checkout or while leaving, and does
    /// not update the face.
    /// </summary>
    public void AddHappiness(float amount)
    {
        Happiness = Mathf.Clamp(Happiness + amount, 0f, 1f);
    }

    /// <summary>
    /// Changes Happiness of customer on certain Indicator tags
    /// </summary>
    /// <param name="customerPreference">Customer preference <see cref="CustomerPreferences"/></param>
    /// <param name="weight">trigger weight <see cref="PreferenceWeight"/></param>
    /// <param name="amount">Amount.</param>
    public void ChangeHappiness(CustomerPreferences customerPreference, PreferenceWeight weight = PreferenceWeight.SUCCESS, float amount = 1f)
    {
        // Each branch scales a base constant by the preference's GetValue(). Emoticons appear only
        // for preference levels whose integer value is above 1.
        switch (customerPreference)
        {
            case CustomerPreferences.TIDINESS:
                switch (weight)
                {
                    case PreferenceWeight.SUCCESS:
                        ChangeHappiness(PREFERENCE_RUBBISH_SUCCESS * Preferences[(int)customerPreference].GetValue() * amount);
                        break;
                    case PreferenceWeight.PARTIAL:
                        // Example: 1 rubbish encounter gives (1 - 1/4) * 0.1 = 0.075 times the
                        // preference value.
                        ChangeHappiness((1 - m_RubbishCount / (float)RUBBISH_AMOUNT_FAIL) * PREFERENCE_RUBBISH_SUCCESS * Preferences[(int)customerPreference].GetValue() * amount);
                        break;
                    case PreferenceWeight.FAIL:
                        // A loss of 0.0375 per unit of the rubbish's weight (amount), times the
                        // preference value; piles use the DOUBLE case at 0.075.
                        ChangeHappiness(PREFERENCE_RUBBISH_FAIL * Preferences[(int)customerPreference].GetValue() * amount, -1f);
                        if ((int)Preferences[(int)customerPreference] > 1)
                            SetIndicator(IndicatorTag.EMOTICON_RUBBISH, null, false, 2f);
    break;
                    case PreferenceWeight.DOUBLE:
                        ChangeHappiness(.075f * Preferences[(int)customerPreference].GetValue() * amount, -1f);
                        if ((int)Preferences[(int)customerPreference] > 1)
                            SetIndicator(IndicatorTag.EMOTICON_RUBBISH, null, false, 2f);
                        break;
                }
                break;
            case CustomerPreferences.SWIFTNESS:
                // The weight argument is ignored here. With a maximum of 180, 140 seconds left
                // (ratio 0.78) gives 0.1 * value, while 100 left (ratio 0.56) takes the same
                // amount away.
                if (m_Duration / DurationMax > 0.7)
                    ChangeHappiness(PREFERENCE_SWIFTNESS_SUCCESS * Preferences[(int)customerPreference].GetValue());
                else
                    ChangeHappiness(PREFERENCE_SWIFTNESS_SUCCESS * Preferences[(int)customerPreference].GetValue(), -1f);
                break;
            case CustomerPreferences.DECORATION:
                switch(weight)
                {
                    case PreferenceWeight.SUCCESS:
                        ChangeHappiness(PREFERENCE_DEKO_SUCCESS * Preferences[(int)customerPreference].GetValue());
                        if ((int)Preferences[(int)customerPreference] > 1)
                            SetIndicator(IndicatorTag.EMOTICON_DECOR, null, false, 2f);
                        break;
                    case PreferenceWeight.PARTIAL:
                        // Scales the full bonus by the share of decor seen; 1 of 3 gives a third
                        // of 0.05 * value. PayForProducts picks PARTIAL only when 0 < count <
                        // needed.
                        ChangeHappiness((m_DecorCount / (float)DecorAmountSuccess) * PREFERENCE_DEKO_SUCCESS * Preferences[(int)customerPreference].GetValue());
                        if ((int)Preferences[(int)customerPreference] > 1)
                            SetIndicator(IndicatorTag.EMOTICON_DECOR, null, false, 2f);
                        break;
                    case PreferenceWeight.FAIL:
                        ChangeHappiness(PREFERENCE_DEKO_FAIL * Preferences[(int)customerPreference].GetValue(), -1f);
                        break;
                }
                break;

            case CustomerPreferences.FRESHNESS:
                // Requires CurrentInteractable to be a Shelf; amount is the number of items just
                // grabbed, so a grab of 0 changes nothing. Fresh stock gains and spoiled stock
                // loses, both scaled by preference. Aging stock costs a flat 0.02 per item, and
                // only for STRONG preferences.
                if (((Shelf)CurrentInteractable).HealthState == Shelf.HEALTH_STATE_FRESH)
                {
                    ChangeHappiness(PREFERENCE_FRESCHNESS_BASE * Preferences[(int)customerPreference].GetValue() * amount);
                    if ((int)Preferences[(int)customerPreference] > 1)
                        SetIndicator(IndicatorTag.EMOTICON_FRESH_PRODUCT, null, false, 2f);
                }
                else if (((Shelf)CurrentInteractable).HealthState == Shelf.HEALTH_STATE_AGING && Preferences[(int)customerPreference] == PreferenceLevel.STRONG)
                {
                    ChangeHappiness(PREFERENCE_FRESCHNESS_BASE * amount, -1f);
                }
                else if (((Shelf)CurrentInteractable).HealthState == Shelf.HEALTH_STATE_SPOILED)
                {
                    ChangeHappiness(PREFERENCE_FRESCHNESS_BASE * Preferences[(int)customerPreference].GetValue() * amount, -1f);
                    if ((int)Preferences[(int)customerPreference] > 1)
                        SetIndicator(IndicatorTag.EMOTICON_DISGUST, null, false, 2f);
                }
                break;
        }
    }

    /// <summary>
    /// Ignored once the customer is leaving or done, so every rating must be applied before
    /// PayForProducts changes the intent. Pass -1 as positive to subtract amount.
    /// </summary>
    void ChangeHappiness(float amount, float positive = 1.0f)
	{
        if (CurrentIntent == Intent.LEAVE_MARKET || IsDoneShopping)
            return;

        Happiness = Mathf.Clamp(Happiness + positive * amount, 0f, 1f);
        UpdateExpression();
    }

    /// <summary>
    /// The guard makes repeated calls harmless. It fires the purchase-completed event, marks the
    /// customer done and shows anger. With items still on the list it leaves the current queue or
    /// shelf, empties the list and cart, and drops rubbish. Then it heads for the exit.
    /// </summary>
    public void OnRageQuit()
    {
        if (IsDoneShopping || IsRageQuitting)
            return;

        Singleton<SoundManager>.GetInstance().Play(SoundTag.VOICE_CUSTOMER_ANGRY);

        if (!IsDoneShopping && OnPurchaseCompletedEvent != null)
            OnPurchaseCompletedEvent.Invoke();

        IsDoneShopping = true;

        ChangeHappiness(1f, -1f);
        SetIndicator (IndicatorTag.EMOTICON_NEGATIVE, null, false, 2f);
        if (!m_ShoppingList.IsEmpty)
        {
            if (CurrentInteractable != null)
            {
                CurrentInteractable.RemoveActor(this);
            }
            m_ShoppingList.Clear();
            if (ShoppingCart != null)
                ShoppingCart.SetFillState(0, Singleton<GameManager>.GetInstance().Market.Level);
            Singleton<ElementManager>.GetInstance().CreateRubbish(this, true);
        }

        CurrentIntent = Intent.LEAVE_MARKET;
        CurrentState = State.IDLE;
        IsRageQuitting = true;
    }

    void CheckForHappinessLoss()
    {
        if (Happiness > 0.0f)
            return;

        OnRageQuit();
    }

    /// <summary>
    /// The navigator's chosen destination must lie within 0.75 (the default tolerance reuses
    /// CUSTOMER_SPEED_BASE) of the target's waiting position; otherwise the target counts as
    /// unreachable.
    /// </summary>
    bool IsTargetRechable(float tolerance = CUSTOMER_SPEED_BASE)
    {
        if (CurrentInteractable == null)
            return false;

        float distance = Mathf.Abs(Vector3.Distance(Navigator.GetDestination(), CurrentInteractable.GetWaitingPosition(this)));
        return (distance <= tolerance);
    }

	/// <summary>
	/// With a reachable station the customer walks there. Otherwise it gives up on the step: a
	/// returning customer leaves the map, and a customer fetching a cart shops without one.
	/// </summary>
	void FindCartStation()
	{
		CurrentInteractable = Singleton<ElementManager>.GetInstance().CartStation;

        if (CurrentInteractable != null)
        {
			SetDestination(CurrentInteractable);

			if (!Navigator.TargetUnReachable)
			{
				SetAnimationValue(ANIM_VALUE_SPEED, .95f + Navigator.RelativeSpeed * 0.05f, false);
				return;
			}
        }
		CurrentState = State.IDLE;
        CurrentIntent = (CurrentIntent == Intent.RETURN_CART) ? Intent.LEAVE_MAP : Intent.GRAB_PRODUCT;
    }

    /// <summary>
    /// GRAB_PRODUCT searches for a shelf and every other intent searches for a checkout. An
    /// unreachable target marks the item as checked so the next search favours other items. No
    /// shelf at all costs happiness; with no unfinished items left, the customer checks out if
    /// holding anything and otherwise leaves.
    /// </summary>
    void AccquireTarget()
    {
        Interactable accquiredTarget;

        if (CurrentIntent == Intent.GRAB_PRODUCT)
        {
            accquiredTarget = FindClosestShelf();
        }
        else
        {
            accquiredTarget = Singleton<ActorManager>.GetInstance().FindCheckout(this);
        }

        CurrentInteractable = accquiredTarget;

        if (CurrentInteractable != null)
        {
            SetDestination(CurrentInteractable);

            if (IsTargetRechable())
            {
                Navigator.Resume();
            }
            else
            {
                MarkCurrentItemAsChecked();
                CurrentState = State.IDLE;
            }
        }
        else if (CurrentIntent == Intent.GRAB_PRODUCT)
        {
            OnFailure();
            if (CurrentItem != null)
            {
                SetIndicator(IndicatorTag.EMOTICON_PRODUCT, CurrentItem.Product.ID, false, 2f);
                // Raising TimesChecked pushes this item behind the others in FindClosestShelf's
                // least-checked filter.
                MarkCurrentItemAsChecked();
                CurrentState = State.IDLE;
            }
            else
            {
                CurrentIntent = Amount > 0 ? Intent.CHECKOUT : Intent.LEAVE_MARKET;
                CurrentState = State.IDLE;
            }
        }
        else
        {
            CurrentIntent = Intent.LEAVE_MARKET;
            CurrentState = State.IDLE;
        }
    }

    /// <summary>
    /// Called every move tick while heading for checkout. It keeps re-targeting the waiting spot
    /// while the queue shifts. On arrival it may hop to another checkout through
    /// OnCheckoutStateChanged, or else interacts or waits.
    /// </summary>
    float CheckoutReached()
    {
        if (Navigator.Agent.path == null)
        {
            // Only logged; the checks below still run.
            Debug.Log("emtpy path!");
        }

        if (CurrentInteractable == null)
        {
            OnFailure();
            CurrentIntent = Intent.LEAVE_MARKET;
            return 0.125f;
        }

        if (UpdateDestination(CurrentInteractable.GetWaitingPosition(this)))
        {
            return 0.125f;
        }

        if (CurrentInteractable is Checkout && IsDestinationInRange(0.0f))
        {
            if (!OnCheckoutStateChanged())
                CurrentState = CurrentInteractable.CanInteract(this) ? State.INTERACTING : State.WAITING;
        }

        return 0.125f;
    }

	/// <summary>
	/// Shared by shelves and the cart station: first reach the interactable, then its waiting
	/// position, then interact or queue.
	/// </summary>
	float CheckTargetReached()
	{
		if (Navigator.Agent.path == null)
        {
            Debug.Log("emtpy path!");
        }

        if (CurrentInteractable == null)
        {
            OnFailure();
            if (CurrentIntent == Intent.CHECKOUT)
            {
                CurrentIntent = Intent.LEAVE_MARKET;
            }

			return 0.125f;
        }

        // return if the agent is currently moving towards its destination
        if (UpdateDestination(CurrentInteractable))
        {
            return 0.125f;
        }

        // check if target (with offset) has been reached
		if (!IsDestinationInRange(0.0f))
		{
			return 0.125f;
		}

		// GetType() matches the exact Shelf type only. An empty shelf stops the customer, shows
		// the wanted product, costs happiness (marking the item checked) and idles for 2.
		if (CurrentInteractable.GetType() == typeof(Shelf) && ((Shelf)CurrentInteractable).IsEmpty)
		{
			SetAnimationValue(ANIM_VALUE_SPEED, 0f, false);
			Navigator.Pause();

			if (CurrentItem != null)
			{
				SetIndicator(IndicatorTag.EMOTICON_PRODUCT, CurrentItem.Product.ID, false, 2f);
			}
			OnFailure();
			CurrentState = State.IDLE;
			return 2f;
		}
        else if (CurrentInteractable.GetType() == typeof (CartStation) && ((CartStation) CurrentInteractable).IsEmpty && CurrentIntent == Intent.GRAB_CART)
        {
            SetIndicator(IndicatorTag.EMOTICON_CART, null, false, 2f);
            m_CartGrabFailed = true;
            CurrentIntent = Intent.GRAB_PRODUCT;
            CurrentState = State.IDLE;
        }
        else if (CurrentInteractable is Checkout)
        {
            // Checkouts are handled by CheckoutReached, so nothing happens here.
            return 0.125f;
        }
        else
        {
			if (UpdateDestination(CurrentInteractable.GetWaitingPosition(this)))
            {
                return 0.125f;
            }

			CurrentState = CurrentInteractable.CanInteract(this) ? State.INTERACTING : State.WAITING;
        }

        return 0.125f;
    }

    /// <summary>
    /// If a grab is already running, this only restores the carrying state; otherwise
    /// TurnCustomerRoutine clears m_IsGrabbing after the duration.
    /// </summary>
    protected override void TriggerGrab(float duration = 1.5f)
	{
        Navigator.Pause();
        SetAnimationValue(ANIM_VALUE_STATE, 0, false);

        if (m_IsGrabbing)
        {
            int state = HasCart ? (int)ShoppingCart.Type : (int)CartType.BAG;
            SetAnimationValue(ANIM_VALUE_STATE, state, false);
            return;
        }

        base.TriggerGrab(duration);
		StartCoroutine(TurnCustomerRoutine(true, duration));
	}

    void MarkCurrentItemAsChecked()
    {
        if ((CurrentItem == null) || CurrentItem.Failed)
            return;

        ++CurrentItem.TimesChecked;
    }

    /// <summary>
    /// A vanished target or an emptied shelf removes the customer from it and costs happiness; this
    /// branch leaves CurrentState unchanged. Otherwise the customer faces the queue, may hop to the
    /// least crowded staffed checkout, and moves or interacts when its turn comes.
    /// </summary>
    float Wait()
    {
        if (CurrentInteractable == null || (CurrentInteractable.GetType() == typeof(Shelf) && ((Shelf)CurrentInteractable).IsEmpty))
        {
            if (CurrentInteractable != null)
            {
                CurrentInteractable.RemoveActor(this);
            }
            OnFailure();
        }
        else
        {
            if (CurrentInteractable == null)
            {
                return 0.25f;
            }
            var checkout = CurrentInteractable as Checkout;
            var cartstation = CurrentInteractable as CartStation;
            if (checkout != null)
            {
                LookInDirection(-checkout.GetQueueDirection(this));

                // An unstaffed or full checkout sends the customer to the staffed, non-full
                // checkout with the fewest actors, if there is one.
                if (!checkout.IsStaffed || checkout.IsFull)
                {
                    var availableStaffedCheckouts = Singleton<ElementManager>.GetInstance().GetElements<Checkout>().Where(c => c.IsStaffed && !c.IsFull && c != CurrentInteractable).ToList();


                    if (availableStaffedCheckouts.Any())
                    {
                        CurrentInteractable.RemoveActor(this);
                        CurrentInteractable = availableStaffedCheckouts.OrderBy(c => c.ActorCount).First();
                        SetDestination(CurrentInteractable);
                    }
                }
            }
            else if (cartstation != null) {
                LookInDirection (cartstation.GetQueueDirection ());
            }
                else
                    LookInDirection(CurrentInteractable.GetCenter() - transform.position);
            
            // When UpdateDestination reports movement the customer walks; otherwise it interacts
            // once the target allows it, and keeps waiting until then.
            if (UpdateDestination(CurrentInteractable))
            {
                CurrentState = State.MOVING;
                if (cartstation != null) {
                    LookInDirection (cartstation.GetQueueDirection ());
                }
            }
            else if (CurrentInteractable.CanInteract(this))
            {
                CurrentState = State.INTERACTING;
            }
        }

        return 0.25f;
    }

    /// <summary>
    /// All ratings run before the intent changes to LEAVE_MARKET and IsDoneShopping is set, because
    /// ChangeHappiness(float) ignores later changes. Decor rates SUCCESS at or above the needed
    /// count, PARTIAL above 0, FAIL at 0. Tidiness rates SUCCESS at 0 rubbish, PARTIAL at 1–3, FAIL
    /// at 4 or more.
    /// </summary>
    float PayForProducts()
    {
        OnSuccess();
        ChangeHappiness(CustomerPreferences.DECORATION, m_DecorCount >= DecorAmountSuccess ? PreferenceWeight.SUCCESS : (m_DecorCount > 0 ? PreferenceWeight.PARTIAL : PreferenceWeight.FAIL));
        ChangeHappiness(CustomerPreferences.SWIFTNESS);
        ChangeHappiness(CustomerPreferences.TIDINESS, m_RubbishCount == 0 ? PreferenceWeight.SUCCESS : (m_RubbishCount < RUBBISH_AMOUNT_FAIL && m_RubbishCount > 0 ? PreferenceWeight.PARTIAL : PreferenceWeight.FAIL));
        float duration;
        CurrentInteractable.OnInteraction(this, CurrentIntent, out duration);
        TriggerGrab(duration);
        CurrentIntent = Intent.LEAVE_MARKET;
        CurrentState = State.IDLE;
        Navigator.Pause();
        if (!IsDoneShopping && OnPurchaseCompletedEvent != null)
            OnPurchaseCompletedEvent.Invoke();
        IsDoneShopping = true;
        return duration;
    }

    /// <summary>
    /// May drop rubbish first. A shelf holding a different product than the current item counts as
    /// a failure with a 2 second idle; otherwise it plays the grab and interacts with the shelf.
    /// </summary>
    float TryGrabProduct()
    {
        float duration;
        int amountBefore = Amount;
        RubbishCheck();

        var shelf = CurrentInteractable as Shelf;

        if (shelf && !shelf.Product.Product.Equals(CurrentItem.Product))
        {
            Navigator.TriggerDirectionChanged(CurrentInteractable.GetLookAtPosition());
            SetAnimationValue(ANIM_VALUE_SPEED, 0f, false);
            Navigator.Pause();

            if (CurrentItem != null)
            {
                SetIndicator(IndicatorTag.EMOTICON_PRODUCT, CurrentItem.Product.ID, false, 2f);
            }

            OnFailure();
            CurrentState = State.IDLE;
            return 2f;
        }

        TriggerGrab();

        if (CurrentInteractable.OnInteraction(this, CurrentIntent, out duration))
        {
            // A complete list adds one more success gain and goes to checkout. After a failed cart
            // grab, the customer checks out once Amount reaches 5, or 6 if an impulsive item is on
            // the list.
            if (m_ShoppingList.IsComplete)
            {
                ChangeHappiness(m_SatGainPerSuccess);
                CurrentIntent = Intent.CHECKOUT;
            }
            else if (m_CartGrabFailed)
            {
                if (Amount >= (HasImpulsiveBuy ? CAPACITY_BASE + 1 : CAPACITY_BASE))
                    CurrentIntent = Intent.CHECKOUT;
            }
        }
        else
            ChangeHappiness(m_SatGainPerSuccess, -1f);

        MarkCurrentItemAsChecked();

        CurrentState = State.IDLE;

        // Freshness is rated on the items gained by this grab; going from 2 to 3 passes 1.
        ChangeHappiness(CustomerPreferences.FRESHNESS, PreferenceWeight.SUCCESS, Amount - amountBefore);
        return duration;
    }

    /// <summary>
    /// Completion is judged against DesiredAmount before the list changes. With 2 desired, grabbing
    /// 2 completes the item and grabbing 1 leaves it open. The gain is the per-success amount times
    /// the number grabbed.
    /// </summary>
    public void UpdateShoppingList(ShoppingList.Item itemToGrab, int amount)
    {
        if (itemToGrab == null)
        {
            return;
        }

        itemToGrab.Complete = amount == DesiredAmount;
        ShoppingList.Update(itemToGrab, amount);

        SetCartFillState(Amount);
        ChangeHappiness(m_SatGainPerSuccess * amount);

        CurrentState = State.IDLE;
    }

    /// <summary>
    /// Looks the item up by product type and index and ignores products that are not on the list.
    /// </summary>
    public void UpdateShoppingList(Product product, int amount, bool isImpulsBuyingItem = false)
    {
        if (product == null)
            return;

        var item = ShoppingList.GetItem(product.Type, product.Index);

        if (item == null)
            return;

        UpdateShoppingList(item, amount);
    }

    /// <summary>
    /// Leaves the current target, walks to the market exit and stops the timer. Above 0.9 happiness
    /// it also pays score equal to the market level and plays a happiness effect; below 0.5 it
    /// shows anger.
    /// </summary>
    void LeaveMarket()
    {
        SetAnimationValue(ANIM_VALUE_SPEED, .95f + Navigator.RelativeSpeed * 0.05f, false);

        if (CurrentInteractable != null)
        {
            CurrentInteractable.RemoveActor(this);
        }

        SetDestination(Singleton<ActorManager>.GetInstance().MarketExit);
        StopCoroutine(SWIFTNESS_ROUTINE);

		if (Happiness > HAPPINESS_THRESHOLD_POSITIVE || Happiness < HAPPINESS_THRESHOLD_NEGATIVE)
		{
            var indicator = Happiness < HAPPINESS_THRESHOLD_NEGATIVE ? IndicatorTag.EMOTICON_NEGATIVE : IndicatorTag.EMOTICON_POSITIVE;
            SetIndicator(indicator, null, false, 4f);

            if (indicator == IndicatorTag.EMOTICON_POSITIVE)
            {
                CashManager.GetInstance().DoTransaction(Currency.SCORE, Singleton<GameManager>.GetInstance().Market.Level);
                Singleton<EffectManager>.GetInstance().CreateCurrencyEffect(Currency.HAPPINESS, 1f);
            }
		}

		CurrentState = State.MOVING;
    }

	/// <summary>
	/// A customer still holding a real cart hands it to the station before walking to the final
	/// exit.
	/// </summary>
	void LeaveMap()
	{
		if (CurrentInteractable != null)
		{
			CurrentInteractable.RemoveActor(this);
		}

        if (HasCart) {
            var cartStation = Singleton<GameManager>.GetInstance ().Market.Environment.CartStation;
            float duration;
            cartStation.OnInteraction (this, Intent.RETURN_CART, out duration);
        }

		SetDestination(Singleton<ActorManager>.GetInstance().PositionExit);
		SetAnimationValue(ANIM_VALUE_SPEED, .95f + Navigator.RelativeSpeed * 0.05f, false);
	}

	/// <summary>
	/// On arriving at the market exit, a customer holding a real cart goes to return it; any other
	/// customer leaves the map.
	/// </summary>
	float TargetReachedLeaveMarket()
	{
		// return if the agent is currently moving towards its destination
		if (UpdateDestination(Singleton<ActorManager>.GetInstance().MarketExit))
		{
			return 0.25f;
		}

		// check if target (with offset) has been reached
		if (!IsDestinationInRange(0.0f))
		{
			return 0.25f;
		}

        CurrentIntent = HasCart ? Intent.RETURN_CART : Intent.LEAVE_MAP;
		CurrentState = State.IDLE;
        return 0.25f;
	}

	/// <summary>
	/// The customer is removed only when no real cart remains; while one is held, each arrival
	/// check hands it to the station again instead.
	/// </summary>
	float TargetReachedLeaveMap()
	{
		// return if the agent is currently moving towards its destination
		if (UpdateDestination(Singleton<ActorManager>.GetInstance().PositionExit))
		{
			return 0.25f;
		}

		// check if target (with offset) has been reached
		if (!IsDestinationInRange(0.0f))
		{
			return 0.25f;
		}

		if (HasCart)
        {
            var cartStation = Singleton<ElementManager>.GetInstance().CartStation;
			float duration = 0f;
			cartStation.OnInteraction(this, Intent.RETURN_CART, out duration);
			return 0.25f;
        }

        Singleton<ActorManager>.GetInstance().RemoveCustomer(this);
        return 0.25f;
    }

    IEnumerator WaitAndDespawnActor()
    {
        yield return new WaitForSeconds(10f);
        Singleton<ActorManager>.GetInstance().RemoveCustomer(this);
    }

    /// <summary>
    /// CurrentItem starts as ShoppingList.Next() and is kept when no shelf is found, so
    /// AccquireTarget can name the missing product. Among unfinished, non-failed items only the
    /// least-checked ones compete. For example, with A and B checked 0 times and C once, only A and
    /// B do. The item whose shelf is nearest wins and becomes LatestItem; with no unfinished items,
    /// null is returned.
    /// </summary>
    Shelf FindClosestShelf()
    {
        CurrentItem = m_ShoppingList.Next();

        var itemQuery = from i in m_ShoppingList.Items where !i.IsComplete() && !i.Failed select i;
        var unfininishedItems = itemQuery.OrderBy(i => i.TimesChecked).ToList();

        if (unfininishedItems.Count > 0)
        {
            int minTimesChecked = unfininishedItems[0].TimesChecked;

            unfininishedItems = unfininishedItems.Where(i => i.TimesChecked <= minTimesChecked).ToList();
        }
        else
        {
            CurrentItem = null;
            return null;
        }

        Shelf closestShelf = null;
        // The first shelf found is always taken because closestShelf is still null; the 10000
        // start is never compared then.
        float closestDistance = 10000f;

        //search all elements in shopping list on the market to find an appropriate shelf
        foreach (ShoppingList.Item item in unfininishedItems) 
        {
            Shelf shelf = Singleton<ActorManager>.GetInstance().FindShelf(this, item.Product);
            if (shelf == null)
                continue;

            if (closestShelf != null && Vector3.Distance(shelf.Position, Position) >= closestDistance)
                continue;

            closestShelf = shelf;
            CurrentItem = item;
            m_ShoppingList.LatestItem = item;
            closestDistance = Vector3.Distance(shelf.Position, Position);
        }

        return closestShelf;
    }

    /// <summary>
    /// Uses the Happiness setter directly, so unlike ChangeHappiness(float) it also applies while
    /// leaving or after checkout.
    /// </summary>
    public void OnFailure()
    {
        Happiness -= SAT_LOSS_PER_FAILURE;
        MarkCurrentItemAsChecked();
    }

    public void OnSuccess()
    {
        Happiness += m_SatGainPerSuccess;
    }

    /// <summary>
    /// A tap plays its animation only when no grab is in progress.
    /// </summary>
    public override void OnSelected(Selector selector)
    {
        base.OnSelected(selector);

        if (!m_IsGrabbing)
            TriggerTapAnimation();
    }

    /// <summary>
    /// Ignored while inactive, paused or done. Piles use the DOUBLE penalty and other rubbish the
    /// single one, each weighted by the rubbish type; the face turns sad for 2 seconds.
    /// </summary>
    public void OnRubbishColliderEntered(Rubbish rubbish)
    {
        if (!gameObject.activeSelf)
            return;
        
        if (IsPaused || IsDoneShopping)
            return;

        ++m_RubbishCount;

        ChangeHappiness(CustomerPreferences.TIDINESS, rubbish.Type == RubbishTag.PILE ? PreferenceWeight.DOUBLE : PreferenceWeight.FAIL, rubbish.Type.RubbishWeight());
        StartCoroutine(ResetExpressionRoutine(ActorAvatar.FaceExpression.SAD));
    }

    /// <summary>
    /// Counts only while the customer is grabbing products. The impulsive-buy chance equals the
    /// current happiness, so 0.6 gives 60 percent. Half the time the shelf is the one holding the
    /// advertised product; otherwise it is the nearest healthy shelf, which must stand within 1.75
    /// of the decor.
    /// </summary>
    public void OnDekorColliderEntered(Transform decor)
    {
        if (!gameObject.activeSelf)
            return;

        if (CurrentIntent != Intent.GRAB_PRODUCT || IsPaused || IsDoneShopping)
            return;

        ChangeHappiness(CustomerPreferences.DECORATION);
        StartCoroutine(ResetExpressionRoutine(ActorAvatar.FaceExpression.HAPPY));

        ++m_DecorCount;
        if (HasImpulsiveBuy)
            return;

        float happinessRand = UnityEngine.Random.Range(0f, 1f);
        if (happinessRand >= Happiness)
            return;
        
        Shelf shelf;
        float advertismentRand = UnityEngine.Random.Range(0f, 1f);
        if (advertismentRand >= 0.5f)
        {
            Product advertisementProduct = Singleton<ElementManager>.GetInstance().Advertisement.Product;
            shelf = Singleton<ActorManager>.GetInstance().FindShelf(this, advertisementProduct);
        }
        else
        {
            shelf = Singleton<ActorManager>.GetInstance().FindClosestHealthyShelf(decor.transform.position.SwitchYZ());
            if (shelf == null || Vector3.Distance(decor.transform.position, shelf.transform.position) > IMPULSIVE_BUYING_RADIUS)
                return;
        }

        if (shelf == null)
            return;

        TriggerImpulsiveBuy(shelf);
    }

    /// <summary>
    /// Adds a demand-1 item flagged as impulsive and sends the customer straight to that shelf,
    /// replacing its current target. CurrentItem becomes the first list entry with the same product
    /// type and index.
    /// </summary>
    public void TriggerImpulsiveBuy(Shelf impulsiveBuyingShelf)
    {
        if (HasImpulsiveBuy || impulsiveBuyingShelf == null || ShoppingList == null)
            return;

        Product impulsiveBuyingProduct = new Product(impulsiveBuyingShelf.Product.Type, impulsiveBuyingShelf.Product.Index);
        ShoppingList.Item impulsiveBuyingItem = new ShoppingList.Item(impulsiveBuyingProduct, 1, true);

        ShoppingList.Add(impulsiveBuyingItem);
        SetIndicator(IndicatorTag.EMOTICON_IMPULSIVE_BUY, null, false, 2f);
        CurrentInteractable = impulsiveBuyingShelf;
        CurrentItem = ShoppingList.Items.First(i => i.Product.Type == impulsiveBuyingItem.Product.Type && i.Product.Index == impulsiveBuyingItem.Product.Index);
        CurrentIntent = Intent.GRAB_PRODUCT;
        SetDestination(impulsiveBuyingShelf);
    }

    /// <summary>
    /// Waits one physics step, saves the current face, shows the given one, and restores the saved
    /// face after 2 seconds.
    /// </summary>
    IEnumerator ResetExpressionRoutine(ActorAvatar.FaceExpression expression)
    {
        yield return new WaitForFixedUpdate();
        m_LastExpression = m_Avatar.GetCurrentExpression();
        m_Avatar.SetExpression(expression);
        yield return new WaitForSeconds(2f);
        m_Avatar.SetExpression(m_LastExpression);
    }

    List<Product> GetAllProductsForLevel(int marketLevel)
    {
        // Every product whose level is at or below the market level.
        List<ProductEntity> productQuery = Singleton<EntityLoader>.GetInstance().Products.Where(x => x.Level <= marketLevel).ToList();
        return productQuery.Select(productEntity => new Product(productEntity.Product)).ToList();
    }

    //this will return only the products which can actually be found in the market
    List<Product> GetProductsInMarket()
    {
        // Where is evaluated lazily inside the foreach, so the Contains check sees products added
        // in earlier iterations; this keeps the list free of duplicates as far as Product equality
        // allows. Products with index 0 are left out.
        List<Shelf> shelfQuery = Singleton<ElementManager>.GetInstance().GetElements<Shelf>().ToList();
        List<Product> availableProducts = new List<Product>();

        foreach (Shelf element in
            shelfQuery.Where(shelf => !availableProducts.Contains(shelf.Product.Product) && shelf.Product.Index > 0))
        {
            Product product = new Product(element.Product.Product);
            availableProducts.Add(product);
        }

        return availableProducts;
    }

    /// <summary>
    /// Keeps the products that also appear on the customer entity's wish list, excluding index 0; a
    /// product listed twice there appears twice in the result.
    /// </summary>
    List<Product> GetAllProductsForCustomer(List<Product> productList)
    {
        return (from product in productList
                from shoppingProduct in Entity.ShoppingList
                let a = new { product, shoppingProduct }
                where a.product.Equals(a.shoppingProduct) && a.product.Index > 0
                select a.product).ToList();
    }

    /// <summary>
    /// Builds the list from two parts. One part holds 1 or 2 wished products the market does not
    /// stock. The other holds wished products that are stocked, with an event product's demand
    /// added to it. The per-success happiness gain is then derived from the finished list.
    /// </summary>
    void GenerateShoppingList(Product bonusItem)
	{
        int marketLevel = Singleton<GameManager>.GetInstance().Market.Level;

        //get all the products of the current market level
        List<Product> allCustomerProducts = GetAllProductsForLevel(marketLevel);

        //get all the products that are available here 
        List<Product> availableProducts = GetProductsInMarket();
        // With no stocked products the stock is taken to be one fruit-and-vegetable product, so
        // the unstocked filter still works.
        if (availableProducts.Count == 0)
            availableProducts.Add(new Product(ProductGroup.FRUITS_AND_VEGETABLES, 1));

        //select those products of the market level that are on the customer's shopping list
        List<Product> list = GetAllProductsForCustomer(allCustomerProducts);

        //pick one or two wanted products that are not available in the market
        List<Product> weightedProductList = new List<Product>();
        list.Shuffle();
        // The integer Random.Range excludes its upper bound, so this gives 1 or 2.
        int remainingPicks = Random.Range(1, 3);

        while (list.Count > 0 && remainingPicks > 0)
        {
            Product product = list.FirstOrDefault();
            if (product != null && !weightedProductList.Contains(product) && !availableProducts.Contains(product))
            {
                weightedProductList.Add(product);
                remainingPicks--;
            }
            list.RemoveAt(0);
            list.Random();
        }

        int capacity = Capacity;

        //give the customer more available products if she can buy more after she got through those being weighted higher priorly
        if (weightedProductList.Count > 0 && availableProducts.Count > 0)
            capacity /= 2;

        var restList = GetAllProductsForCustomer(availableProducts);
        // Half of the stocked wished products, rounded up, go into the list: 5 become 3.
        int evenHalfIndex = Mathf.CeilToInt(0.5f * restList.Count);
        ShoppingList pureShoppingList = GenerateShoppingListPart(restList.Shuffle().ToList().Take(evenHalfIndex).ToList(), capacity);

        //Add product based on event
        if (bonusItem != null)
        {
            // GenerateShoppingListPart returns null for an empty product list, so an empty list is
            // created here to hold the bonus item.
            pureShoppingList = pureShoppingList ?? new ShoppingList(new ShoppingList.Item[0]);
            ShoppingList.Item itemInList = pureShoppingList.Items.FirstOrDefault(x => x.Product.Equals(bonusItem));
            // The event product's demand equals the market level, added to an existing entry or
            // given to a new one.
            int bonusItemDemand = Singleton<GameManager>.GetInstance().Market.Level;
            if (itemInList != null)
            {
                itemInList.Demand += bonusItemDemand;
            }
            else
            {
                ShoppingList.Item bonesItemFinally = new ShoppingList.Item(bonusItem, bonusItemDemand, false);
                pureShoppingList.Add(bonesItemFinally);
            }
        }

        var weightedProductListLocal = weightedProductList.Shuffle().ToList();
        var weightedShoppingList = GenerateShoppingListPart(weightedProductListLocal, capacity, weightedProductList.Count);
        //create a shoppinglist that consits of all the above lists
        m_ShoppingList = new ShoppingList(ShoppingList.Create(pureShoppingList, weightedShoppingList));
		// Example: 4 items with a demand of 8 give 0.5 / 12, about 0.042 per success.
		m_SatGainPerSuccess = HAPPINESS_SHOPPINGLIST_BASE / (m_ShoppingList.Count + m_ShoppingList.Demand);
    }

    /// <summary>
    /// Returns null for no products. Without an itemCount it picks between 1 and Count - 1 items;
    /// Unity's integer Random.Range returns 1 when Count is 1. Each item's demand is random from 1
    /// to ceil(maxDemand / itemCount). Example: a budget of 7 over 2 items allows 1 to 4 each,
    /// averaging 5 in total.
    /// </summary>
    ShoppingList GenerateShoppingListPart(List<Product> list, int maxDemand, int itemCount = 0)
    {
        if (list.NullOrEmpty())
            return null;

        if (itemCount == 0)
            itemCount = Random.Range(1, list.Count);
        //make sure the customer can buy on average no more than his original capacity
        int factor = Mathf.CeilToInt((maxDemand * 1.0f) / itemCount);
        return new ShoppingList(list.Shuffle().Take(itemCount).Select(p => new ShoppingList.Item(p, Random.Range(1, (factor + 1)), false)).ToArray());
    }

    /// <summary>
    /// More than 5 units from the station sends the customer back to fetching the cart. Otherwise
    /// it gets a cart, or is marked as shopping without one, and then walks to the market entrance.
    /// </summary>
    float TryGrabCart ()
    {
        float duration;
        CartStation cartStation = (CartStation)CurrentInteractable;

        if (Vector3.Distance(transform.position, cartStation.transform.position) > 5f) {
            CurrentState = State.IDLE;
            CurrentIntent = Intent.GRAB_CART;
            return 0.1f;
        }

        if (cartStation.OnInteraction (this, CurrentIntent, out duration)) {
            CreateCart (Singleton<GameManager>.GetInstance().Market.Level);

            TriggerGrab (duration);
        } else {
            m_CartGrabFailed = true;
            SetIndicator (IndicatorTag.EMOTICON_CART, null, false, 2f);
        }

        CurrentState = State.IDLE;
        CurrentIntent = Intent.ENTER_MARKET;

        return duration;
    }

    /// <summary>
    /// A cart goes back to the station only when it is a real, needed cart and the customer stands
    /// at the cart station. Every path pauses and freezes navigation, plays the grab and moves on
    /// to leaving the map with a 2 second wait.
    /// </summary>
    float ReturnCart ()
    {
        if (ShoppingCart != null && HasCart && m_NeedsCart && CurrentInteractable && CurrentInteractable.GetType() == typeof(CartStation))
        {
            float duration = 0.25f;
            ((CartStation)CurrentInteractable).OnInteraction(this, CurrentIntent, out duration);

            RemoveCart();
        }
        Navigator.Pause();
        Navigator.IsUpdateEnabled = false;
        TriggerGrab();
        CurrentIntent = Intent.LEAVE_MAP;
        CurrentState = State.IDLE;
        return 2f;
    }

    /// <summary>
    /// Does nothing on inactive objects. Forced removal discards the cart. Otherwise a customer
    /// still holding products gets a bag at its position, and one holding none is left with no
    /// container.
    /// </summary>
    void RemoveCart(bool forceRemove = false)
    {
        if (!gameObject.activeSelf)
            return;
        
        if (forceRemove && ShoppingCart != null) {
            ShoppingCart.ClearCart ();
            Destroy (ShoppingCart);
            ShoppingCart = null;
            return;
        }

        // if there are remaining products in the cart, spawn next to customer
        if (Amount > 0)
        {
            ShoppingCart = Singleton<ActorManager>.GetInstance().SpawnBag(this, Position);
            ShoppingCart.SetFillState(1, 1);
        }
        else
        {
            if (ShoppingCart != null)
                ShoppingCart.ClearCart();

            ShoppingCart = null;
        }
    }

    /// <summary>
    /// A cart is only spawned when FindShoppingCartMountPoints returns at least one point; the cart
    /// is parented to the customer.
    /// </summary>
    void CreateCart(int marketLevel)
    {
        if (!gameObject.activeSelf)
            return;
        
        List<Transform> freeMountPoint = FindShoppingCartMountPoints(marketLevel);
        if (freeMountPoint == null || freeMountPoint.Count <= 0)
            return;

        ShoppingCart = Singleton<ActorManager>.GetInstance().SpawnShoppingCart(this, Position, marketLevel);
        ShoppingCart.transform.SetParent(transform, false);
    }

    /// <summary>
    /// A customer without any container gets a level-1 one first. The market level sets the cart
    /// look only for a real, needed cart after a successful grab; otherwise level 1 is used. The
    /// cart station's level, or 1 without a station, is passed as well.
    /// </summary>
    public void SetCartFillState(int amount)
    {
        if (!HasCart && ShoppingCart == null) {
            CreateCart (1);
        }
        Market market = Singleton<GameManager>.GetInstance ().Market;
        int level = Singleton<ElementManager>.GetInstance ().CartStation != null ? Singleton<ElementManager>.GetInstance ().CartStation.Level : 1;

        if (ShoppingCart != null) {
			ShoppingCart.SetFillState(amount, m_NeedsCart && HasCart && !m_CartGrabFailed ? market.Level : 1, level, IsChild);
        }
    }

    /// <summary>
    /// Clearing the flag ends the timer loop at its next tick.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        m_CoroutineRunning = false;
        StopCoroutine(SwiftnessRoutine());
    }

    /// <summary>
    /// Happiness at or below 0.1 shows sad, at or below 0.5 neutral, above that happy; 0.35 shows
    /// neutral.
    /// </summary>
    void UpdateExpression()
    {
        if(!gameObject.activeSelf)
            return;


        if (Happiness <= EXPRESSION_SAD)
        {
            m_Avatar.SetExpression(ActorAvatar.FaceExpression.SAD);
        }
        else if (Happiness <= EXPRESSION_NEUTRAL)
        {
            m_Avatar.SetExpression(ActorAvatar.FaceExpression.NEUTRAL);
        }
        else
        {
            m_Avatar.SetExpression(ActorAvatar.FaceExpression.HAPPY);
        }
    }

	/// <summary>
	/// Stops and marks the customer unreachable, then resolves by intent. Leaving the map returns
	/// and discards the cart and despawns. Checkout turns into leaving, returning a cart hands it
	/// in, and entering turns into a cart return. Cart and product grabs keep their intent. Every
	/// case costs one failure penalty.
	/// </summary>
	public override void OnTaregtUnreachable()
	{
        if(!gameObject.activeSelf)
            return;

        base.OnTaregtUnreachable();

        var cartStation = Singleton<GameManager>.GetInstance ().Market.Environment.CartStation;

		Navigator.Pause();
		SetAnimationValue(ANIM_VALUE_SPEED, 0f, false);

		CurrentState = State.UNREACHABLE;

		switch (CurrentIntent)
		{
			case Intent.LEAVE_MAP:
                float duration;
                if (HasCart)
                {
                    if (cartStation != null)
                    {
                        cartStation.OnInteraction(this, Intent.RETURN_CART, out duration);
                    }
                    RemoveCart(true);

                }
                Singleton<ActorManager>.GetInstance().RemoveCustomer(this);
                StopCoroutine(SWIFTNESS_ROUTINE);
                break;

            case Intent.CHECKOUT:
                CurrentIntent = Intent.LEAVE_MARKET;
                break;
			case Intent.RETURN_CART:
            if (cartStation != null)
            {
                cartStation.OnInteraction(this, Intent.RETURN_CART, out duration);
            }
            if (HasCart)
					RemoveCart();
           		break;
			case Intent.ENTER_MARKET:
				CurrentIntent = Intent.RETURN_CART;
				break;
			case Intent.GRAB_CART:
				break;
			case Intent.GRAB_PRODUCT:
				break;
		}

		OnFailure();
	}

    // Called when an already seated customer needs to switch to a checkout closer to the center of the market if her checkout became wider due to an upgrade
    public bool OnCheckoutStateChanged()
    {
        if (!gameObject.activeSelf)
            return false;
        
        // Only customers heading to or queuing at a checkout are moved.
        if (CurrentIntent != Intent.CHECKOUT || (CurrentState != State.WAITING && CurrentState != State.MOVING))
            return false;

        var oldCheckout = CurrentInteractable;
        var availableCheckouts = Singleton<ActorManager>.GetInstance().FindAvailableCheckouts();

        if (availableCheckouts == null || availableCheckouts.Count <= 0)
            return false;

        // IndexOf gives -1 for a customer not in Queue1, which also passes the under-2 test.
        int customerIndex = oldCheckout.Queue1.IndexOf(this);

        // The first two places at a staffed checkout stay put.
        if (customerIndex < 2 && ((Checkout)CurrentInteractable).IsStaffed)
            return false;

        List<Checkout> availableStaffedCheckouts =
            availableCheckouts.Where(c => c != CurrentInteractable).ToList();

        // Falls back to any available checkout, the current one included, when no other one is
        // available.
        Checkout randomCheckout = availableCheckouts.Shuffle().First();

        if (availableStaffedCheckouts.Count > 0)
            randomCheckout = availableStaffedCheckouts.Shuffle().First();

        if (randomCheckout == null)
            return false;

        oldCheckout.RemoveActor(this);
        CurrentInteractable = randomCheckout;
        SetDestination(CurrentInteractable);
        return true;
    }

    /// <summary>
    /// Detaches from every decor element, stops the timer, discards the cart and clears
    /// m_Initialized so the state callbacks idle until the next Init completes.
    /// </summary>
    public void DisableCustomer()
    {
        Singleton<ElementManager>.GetInstance().GetElements<Decor>().ForEach(d => d.RemoveCustomer(this) );
        m_CoroutineRunning = false;
        StopCoroutine(SWIFTNESS_ROUTINE);
        RemoveCart(true);
        m_Initialized = false;
    }

    /// <summary>
    /// With a 10 percent chance per grab, drops a random rubbish type that can be dropped.
    /// </summary>
    void RubbishCheck()
    {
        float rand = UnityEngine.Random.Range(0f, 1f);
        if (rand >= RUBBISH_CHANCE)
            return;

        RubbishTag[] values = System.Enum.GetValues(typeof(RubbishTag)) as RubbishTag[];
        if (values == null)
            return;

        var droppables = values.Where(v => v.IsDropable());
        Singleton<ElementManager>.GetInstance().CreateRubbish(this, droppables.Random());
    }

    /// <summary>
    /// Probability from 0 to 1 checked once in each RubbishCheck.
    /// </summary>
    public const float RUBBISH_CHANCE = 0.1f;
}
