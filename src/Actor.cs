/*
 * Drives a market character as a state machine. Update does nothing before Init has run or while
 * paused; otherwise, once Time.time reaches the scheduled time, it runs the handler GetAction
 * picks for CurrentState and schedules the next call after the seconds that handler returns (at
 * least zero, or 0.25 when there is no handler). Setting CurrentState calls
 * UpdateNavigationPriority and setting CurrentIntent calls OnIntentChanged, each only on a real
 * change. Turns reported by the Navigator feed the animator's direction values. Binding, selection
 * and tap animations pause the Navigator; OnResume and the end of an animation resume it only
 * while the actor is moving and unbound.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * A person (or animal) moving through the market: a state machine of State x Intent whose handlers
 * (OnIdle, OnMove, OnWait, OnInteraction) return the time until they are called again.
 */
public abstract class Actor : Interactable, ISelectable
{
    // Nested, so that System.Action stays reachable everywhere else.
    public delegate float Action();

    /// <summary>
    /// Seconds until the next handler call when a handler returns it or none exists.
    /// </summary>
    public const float DEFAULT_UPDATE_INTERVAL = 0.25f;

    public static readonly Vector3 DIRECTION_NORTH = new Vector3(0f, 0f, 1f);
    public static readonly Vector3 DIRECTION_SOUTH = new Vector3(0f, 0f, -1f);
    public static readonly Vector3 DIRECTION_EAST = new Vector3(1f, 0f, 0f);
    public static readonly Vector3 DIRECTION_WEST = new Vector3(-1f, 0f, 0f);

    protected const string
        ANIM_VALUE_SPEED = "Speed",
        ANIM_VALUE_STATE = "State",
        ANIM_VALUE_BOUND = "Bound",
        ANIM_VALUE_DIRECTION_X = "DirectionX",
        ANIM_VALUE_DIRECTION_Z = "DirectionZ",
        ANIM_TRIGGER_TAP = "Tap",
        ANIM_TRIGGER_GRAB = "Grab",
        ANIM_TRIGGER_CLEAN_UP = "CleanUp",
        ANIM_TRIGGER_CASH_UP = "CashUp",
        ANIM_TRIGGER_FILL_UP = "FillUp",
        ANIM_STATE_TAP = "Tap",
        ANIM_STATE_GRAB = "Grab",
        ANIM_STATE_CLEAN_UP = "CleanUp",
        ANIM_STATE_FILL_UP = "FillUp";

    private const float ANIM_DURATION = 1f;
    /// <summary>
    /// How near, on the ground plane, the actor must be to its destination to count as arrived;
    /// IsDestinationInRange adds its range to it.
    /// </summary>
    private const float STOPPING_DISTANCE = 0.1f;
    /// <summary>
    /// A destination closer than this to the current one, on the ground plane, does not start a new
    /// path.
    /// </summary>
    private const float DESTINATION_TOLERANCE = 0.1f;

    protected ActorAvatar m_Avatar;
    protected bool m_IsGrabbing;

    private Navigator m_Navigator;
    private Animator m_Animator;
    private Element m_BoundElement;
    private State m_CurrentState;
    private Intent m_CurrentIntent;
    /// <summary>
    /// Time.time at which Update next runs the state handler.
    /// </summary>
    private float m_NextUpdateTime;
    /// <summary>
    /// Set last in Init and cleared in OnDestroy; Update does nothing while it is false.
    /// </summary>
    private bool m_IsInitialized;

    #region Properties

    public ActorEntity Entity
    {
        get { return m_Entity as ActorEntity; }
        set { m_Entity = value; }
    }

    public string ID
    {
        get { return Entity.ID; }
        set { Entity.ID = value; }
    }

    public string UDID { get; private set; }

    public string Name { get; private set; }

    public bool IsMale
    {
        get { return Entity != null && Entity.IsMale; }
    }

    public Navigator Navigator
    {
        get
        {
            // Looked up once and kept; Unity's null check makes it look up again if the cached
            // component was destroyed.
            if (m_Navigator == null)
            {
                m_Navigator = GetComponent<Navigator>();
            }
            return m_Navigator;
        }
    }

    protected Animator Animator
    {
        get
        {
            if (m_Animator == null)
            {
                // The search includes inactive children.
                m_Animator = GetComponentInChildren<Animator>(true);
            }
            return m_Animator;
        }
    }

    public State CurrentState
    {
        get { return m_CurrentState; }
        set
        {
            // Setting the same state again is ignored, so UpdateNavigationPriority runs only on a
            // real change.
            if (m_CurrentState == value)
            {
                return;
            }

            m_CurrentState = value;
            UpdateNavigationPriority(value);
        }
    }

    public Intent CurrentIntent
    {
        get { return m_CurrentIntent; }
        set
        {
            if (m_CurrentIntent == value)
            {
                return;
            }

            Intent oldIntent = m_CurrentIntent;
            m_CurrentIntent = value;
            OnIntentChanged(value, oldIntent);
        }
    }

    public Interactable CurrentInteractable { get; set; }

    public ShoppingCart ShoppingCart { get; set; }

    // The actor's place on the market map: x and z of the world.
    public Vector2 Position
    {
        get { return new Vector2(transform.position.x, transform.position.z); }
        // Keeps the current height; the Navigator's agent is warped to the new place only while
        // the Navigator is active.
        set
        {
            transform.position = new Vector3(value.x, transform.position.y, value.y);

            if (Navigator.IsActive)
            {
                Navigator.Agent.Warp(transform.position);
            }
        }
    }

    public int NavigationPriority
    {
        get { return Navigator.Agent.avoidancePriority; }
        set { Navigator.Agent.avoidancePriority = value; }
    }

    public bool IsPaused { get; private set; }

    public bool IsAnimationPending { get; set; }

    public bool IsBound
    {
        get { return m_BoundElement != null; }
    }

    #endregion

    #region Init

    public virtual void Init(ActorEntity entity, string actorName, Vector3 position)
    {
        base.Init(entity);

        m_Avatar = GetComponentInChildren<ActorAvatar>(true);

        // Removing before adding keeps a repeated Init from subscribing the handler twice.
        Navigator.OnDirectionChangedEvent -= OnDirectionChanged;
        Navigator.OnDirectionChangedEvent += OnDirectionChanged;
        Navigator.Init(position);

        // Each Init gives a new UDID; an empty or null name is replaced by CreateName, which gives
        // the class name unless overridden.
        UDID = System.Guid.NewGuid().ToString();
        Name = string.IsNullOrEmpty(actorName) ? CreateName() : actorName;

        IsPaused = false;
        IsAnimationPending = false;
        m_IsGrabbing = false;

        // The fields are set directly, bypassing the setters, so OnIntentChanged is not called
        // here and the priority update is made explicitly.
        m_CurrentIntent = Intent.NONE;
        m_CurrentState = State.IDLE;
        UpdateNavigationPriority(State.IDLE);

        // Scheduling at the current time makes the first Update run the idle handler at once.
        m_NextUpdateTime = Time.time;
        m_IsInitialized = true;
    }

    public virtual string CreateName()
    {
        return GetType().Name;
    }

    #endregion

    #region State machine

    private void Update()
    {
        if (!m_IsInitialized || IsPaused)
        {
            return;
        }

        // Checked every frame, before the interval wait, so an unreachable target is handled
        // without waiting for the next scheduled call.
        if (Navigator.TargetUnReachable && CurrentState == State.MOVING)
        {
            OnTaregtUnreachable();
        }

        if (Time.time < m_NextUpdateTime)
        {
            return;
        }

        Action action = GetAction(CurrentState);
        // A negative return counts as zero, so the handler runs again on the next frame.
        m_NextUpdateTime = Time.time + Mathf.Max(0f, action != null ? action() : DEFAULT_UPDATE_INTERVAL);
    }

    public virtual Action GetAction(State state)
    {
        switch (state)
        {
            case State.MOVING:
                return OnMove;
            case State.WAITING:
                return OnWait;
            case State.INTERACTING:
                return OnInteraction;
            default:
                return OnIdle;
        }
    }

    public virtual float OnIdle()
    {
        return DEFAULT_UPDATE_INTERVAL;
    }

    public virtual float OnMove()
    {
        // With range 0 the actor has arrived once within STOPPING_DISTANCE (0.1) of its
        // destination.
        if (IsDestinationInRange(0f))
        {
            CurrentState = State.IDLE;
        }
        return DEFAULT_UPDATE_INTERVAL;
    }

    public virtual float OnWait()
    {
        return DEFAULT_UPDATE_INTERVAL;
    }

    public virtual float OnInteraction()
    {
        // The default interaction ends at once, back to idle.
        CurrentState = State.IDLE;
        return DEFAULT_UPDATE_INTERVAL;
    }

    public virtual void OnIntentChanged(Intent newIntent, Intent oldIntent)
    {
    }

    public virtual void UpdateNavigationPriority(State state)
    {
    }

    public virtual void OnTaregtUnreachable()
    {
        // The base reaction only clears the flag, so the check in Update stops firing.
        Navigator.TargetUnReachable = false;
    }

    #endregion

    #region Destination

    public void SetDestination(Interactable target)
    {
        if (target == null)
        {
            return;
        }

        // The actor heads for the place the target gives it to wait, not for the target itself.
        SetDestination(target.GetWaitingPosition(this));
    }

    public void SetDestination(Vector3 destination)
    {
        Navigator.SetDestination(destination);

        // A paused actor gets the new path without moving; its state is still MOVING, so OnResume
        // later sets it walking.
        if (!IsPaused)
        {
            Navigator.Resume();
        }

        CurrentState = State.MOVING;
    }

    // Sets the destination anew if the target has moved; true while the actor is on its way there.
    public bool UpdateDestination(Interactable target)
    {
        return target != null && UpdateDestination(target.GetWaitingPosition(this));
    }

    public bool UpdateDestination(Vector3 destination)
    {
        Vector3 current = Navigator.GetDestination();

        // Compared on x and z only: a current destination (1, 0, 1) and a new (1.05, 3, 1) are
        // 0.05 apart, so nothing changes and false is returned.
        if (Vector2.Distance(new Vector2(destination.x, destination.z), new Vector2(current.x, current.z)) <= DESTINATION_TOLERANCE)
        {
            return false;
        }

        SetDestination(destination);
        return true;
    }

    public bool IsDestinationInRange(float range)
    {
        Vector3 destination = Navigator.GetDestination();
        // Example: range 0.5 accepts any distance up to 0.6.
        return Vector2.Distance(Position, new Vector2(destination.x, destination.z)) <= STOPPING_DISTANCE + range;
    }

    public bool IsDestinationReachableFromCurrentPos(Vector3 destination)
    {
        return Navigator.IsReachable(destination);
    }

    public override Vector3 GetAccessPoint(Actor actor, bool back = false, float offsetX = 0, float offsetY = 0)
    {
        // Another actor approaches this one at its own position; side and offsets are ignored.
        return transform.position;
    }

    #endregion

    #region Look direction

    public void LookInDirection(Vector3 direction, bool stop = false)
    {
        // With stop set the Navigator is paused first; the turn then reaches OnDirectionChanged
        // through the Navigator's event.
        if (stop)
        {
            Navigator.Pause();
        }

        Navigator.TriggerDirectionChanged(direction);
    }

    public void LookRight()
    {
        LookInDirection(DIRECTION_EAST);
    }

    public void LookLeft()
    {
        LookInDirection(DIRECTION_NORTH);
    }

    private void OnDirectionChanged(Vector3 direction)
    {
        // The animator receives the facing as two floats, x and z; DIRECTION_EAST gives 1 and 0.
        SetAnimationValue(ANIM_VALUE_DIRECTION_X, direction.x);
        SetAnimationValue(ANIM_VALUE_DIRECTION_Z, direction.z);
    }

    #endregion

    #region Animation

    public void SetAnimationValue(string key, bool value)
    {
        SetAnimationValue(key, value, false, 0);
    }

    // With reset, the value turns back after the given seconds.
    public void SetAnimationValue(string key, bool value, bool reset, int resetDelay)
    {
        if (Animator != null)
        {
            Animator.SetBool(key, value);
        }

        // Value true with reset and delay 2 sets the bool now and sets it back to false two
        // seconds later.
        if (reset)
        {
            StartCoroutine(ResetAnimationValueRoutine(key, !value, resetDelay));
        }
    }

    public void SetAnimationValue(string key, float value, bool skipIfPending = false)
    {
        // With skipIfPending the value is dropped while an animation marked pending is still
        // playing.
        if (Animator != null && !(skipIfPending && IsAnimationPending))
        {
            Animator.SetFloat(key, value);
        }
    }

    public void SetAnimationValue(string key, int value, bool skipIfPending = false)
    {
        if (Animator != null && !(skipIfPending && IsAnimationPending))
        {
            Animator.SetInteger(key, value);
        }
    }

    // With a state, the actor counts as busy (IsAnimationPending) until that animation is over.
    public void SetAnimationTrigger(string key, bool skipIfPending = false, string state = null)
    {
        if (skipIfPending && IsAnimationPending)
        {
            return;
        }

        if (Animator != null)
        {
            Animator.SetTrigger(key);
        }

        // Any given state marks the actor busy for ANIM_DURATION (one second), after which
        // WaitForAnimFinish clears the flag.
        if (state != null)
        {
            IsAnimationPending = true;
            StartCoroutine(WaitForAnimFinish());
        }
    }

    public void TriggerTapAnimation()
    {
        // A tap during a pending animation is ignored; otherwise the Navigator stays paused until
        // WaitForAnimFinish may resume it.
        if (IsAnimationPending)
        {
            return;
        }

        Navigator.Pause();
        SetAnimationTrigger(ANIM_TRIGGER_TAP, false, ANIM_STATE_TAP);
    }

    protected virtual void TriggerGrab(float duration = 1.5f)
    {
        // The base only raises the grabbing flag.
        m_IsGrabbing = true;
    }

    protected virtual IEnumerator WaitForAnimFinish()
    {
        yield return new WaitForSeconds(ANIM_DURATION);

        IsAnimationPending = false;

        // Walking resumes only when the actor is still moving, not paused and not bound.
        if (!IsPaused && !IsBound && CurrentState == State.MOVING)
        {
            Navigator.Resume();
        }
    }

    private IEnumerator ResetAnimationValueRoutine(string key, bool value, int delay)
    {
        yield return new WaitForSeconds(delay);

        if (Animator != null)
        {
            Animator.SetBool(key, value);
        }
    }

    #endregion

    #region Bound element

    public Element GetBoundElement()
    {
        return m_BoundElement;
    }

    public void BoundElement(Element element)
    {
        // Binding the same element again does nothing. The field is set before OnBoundElement,
        // which by default pauses the Navigator, and before the element is told.
        if (m_BoundElement == element)
        {
            return;
        }

        m_BoundElement = element;
        OnBoundElement(element);
        element.BoundActor(this);
    }

    public void UnBoundElement(bool unBoundActor = true)
    {
        if (!IsBound)
        {
            return;
        }

        // The field is cleared before any callback, so IsBound is already false inside them; with
        // unBoundActor false the element itself is not told.
        Element element = m_BoundElement;
        m_BoundElement = null;

        if (unBoundActor)
        {
            element.UnBoundActor();
        }

        OnUnBoundElement(element);
    }

    public virtual void OnBoundElement(Element element)
    {
        Navigator.Pause();
    }

    public virtual void OnUnBoundElement(Element element)
    {
    }

    #endregion

    #region Cart

    public virtual List<Transform> FindShoppingCartMountPoints(int marketLevel, int upgradeLevel = 1)
    {
        // Mounts under the actor, inactive ones too, whose Level equals upgradeLevel.
        return GetComponentsInChildren<ShoppingCartMount>(true)
            .Where(mount => mount.Level == upgradeLevel)
            .Select(mount => mount.transform)
            .ToList();
    }

    #endregion

    #region Selection and pause

    public virtual bool IsSelectionEnabled(int level)
    {
        return !IsPaused;
    }

    public virtual void OnSelected(Selector selector)
    {
        // Selecting an actor stops it walking; deselecting does not restart it.
        Navigator.Pause();
    }

    public virtual void OnDeselected()
    {
    }

    public virtual void OnClick()
    {
    }

    public virtual void OnPause(bool pauseNavigator = true)
    {
        // The avatar is hidden and the indicator paused; with pauseNavigator false the actor keeps
        // its current navigation.
        IsPaused = true;

        if (pauseNavigator)
        {
            Navigator.Pause();
        }

        if (m_Avatar != null)
        {
            m_Avatar.gameObject.SetActive(false);
        }

        PauseIndicator();
    }

    public virtual void OnResume(bool resumeNavigator = true)
    {
        IsPaused = false;

        if (m_Avatar != null)
        {
            m_Avatar.gameObject.SetActive(true);
        }

        ResumeIndicator();

        // Walking restarts only for a moving, unbound actor; an idle or bound one stays put.
        if (resumeNavigator && CurrentState == State.MOVING && !IsBound)
        {
            Navigator.Resume();
        }
    }

    #endregion

    public virtual void OnDestroy()
    {
        // Update stops at once; the cached field, not the property, is used, so no component
        // lookup happens during destruction.
        m_IsInitialized = false;

        if (m_Navigator != null)
        {
            m_Navigator.OnDirectionChangedEvent -= OnDirectionChanged;
        }
    }
}
