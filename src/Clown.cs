/*
 * Drives a clown actor that walks the market, plays pranks at shelves or stands as decor, and
 * finally leaves. The Actor state machine calls GetAction to choose OnIdle, OnMove, OnWait or
 * OnInteraction, and each handler returns the delay before the next tick. OnIdle rolls a target.
 * OnMove detects arrival and switches to WAITING for a shelf or INTERACTING for decor.
 * OnInteraction then schedules a delayed shelf prank via Invoke, or enables the trigger collider
 * for decor, and returns to IDLE. m_ClownState, CurrentShelf, m_IsClickable and FoundExit are
 * shared by these handlers, player clicks and external calls such as OnCarnevalEventEnd.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Unity adds both components if missing; the BoxCollider serves as the decor trigger area, and a
/// Rigidbody on one side of a contact is needed for OnTriggerEnter to fire.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class Clown : Actor
{

    private BoxCollider m_TriggerCollider;
    private Rigidbody m_RigidBody;


    private const float CLOWN_SPEED = 1.5f;
    /// <summary>
    /// Seconds returned from OnWait and OnInteraction as the delay before the next state tick; the
    /// decor case adds 3 more.
    /// </summary>
    private const float CLOWN_INTERACTION_DURATION = 1.5f;
    /// <summary>
    /// Seconds between the start of the grab and the scheduled shelf prank.
    /// </summary>
    private const float INTERACTION_DELAY = 0.5f;
    /// <summary>
    /// Width and depth of the decor trigger box, in local units.
    /// </summary>
    private const int TRIGGER_COLLIDER_SIZE = 3;
    private const string ANIM_DECOR = "Decor";

    public delegate void OnClownLeavesMarketListener(Clown clown);
    /// <summary>
    /// Raised only from DetermineNextStep when a click roll sends the clown out; OnCarnevalEventEnd
    /// sends it out without raising this event.
    /// </summary>
    public event OnClownLeavesMarketListener OnClownLeaveMarketEvent;

    private Shelf m_CurrentShelf;
    /// <summary>
    /// Percent thresholds stored on the ClownEntity and compared with integer rolls; values below
    /// MarketExitChance mean exit, and values from there up to DanceChance mean a shelf prank.
    /// </summary>
    private int MarketExitChance { get => ((ClownEntity)Entity).MarketExitChance; set => ((ClownEntity)Entity).MarketExitChance = value; }
    private int DanceChance { get => ((ClownEntity)Entity).DanceChance; set => ((ClownEntity)Entity).DanceChance = value; }
    /// <summary>
    /// Set once the clown heads for the exit; it blocks a second exit roll and makes OnIdle and
    /// OnClick keep the clown leaving.
    /// </summary>
    public bool FoundExit;

    /// <summary>
    /// LOCO marks a clown walking out; OnMove leaves CurrentState unchanged on arrival in this
    /// state.
    /// </summary>
    public enum ClownState : int
    {
        LOCO,
        SHELF_ACTION, 
        DECOR
    }


    public BoxCollider TriggerCollider
    {
        // Lazily fetched, adding a BoxCollider only if none exists yet.
        get { return m_TriggerCollider ?? (m_TriggerCollider = gameObject.GetOrAddComponent<BoxCollider>()); }
    }

    public Rigidbody RBody
    {
        get { return m_RigidBody ?? (m_RigidBody = GetComponent<Rigidbody>()); }
    }

    private Shelf CurrentShelf
    {
        // When no shelf is set, a random non-null shelf is picked; LINQ First throws if the list
        // holds no non-null shelf.
        get { return m_CurrentShelf ?? (m_CurrentShelf = ShelfList.Shuffle().First(s => s != null)); }
        set => m_CurrentShelf = value;
    }

    private List<Shelf> m_ShelfList;
    private List<Shelf> ShelfList
    {
        get => m_ShelfList ?? (m_ShelfList = Singleton<ElementManager>.Instance.GetElements<Shelf>().ToList());
    }
    /// <summary>
    /// True only from arrival in OnMove until the next click, so one stop allows at most one
    /// DetermineNextStep.
    /// </summary>
    private bool m_IsClickable;

    private ClownState m_ClownState;

    /// <summary>
    /// Clowns can never be selected, whatever the level.
    /// </summary>
    public override bool IsSelectionEnabled(int level)
    {
        return false;
    }

    public override void Init(ActorEntity entity, string clownName, Vector3 position)
    {
        base.Init(entity, clownName, position);

        InitTriggerCollier();

        // Float Random.Range gives each clown a speed anywhere from 1.35 to 1.65.
        Navigator.Agent.speed = Random.Range(1.35f, 1.65f);
        m_ShelfList = Singleton<ElementManager>.Instance.GetElements<Shelf>().ToList();
        // Navigation starts paused with a shelf prank as the first target; OnIdle is where
        // Navigator.Resume is called.
        Navigator.Pause();
        m_ClownState = ClownState.SHELF_ACTION;
        CurrentShelf = m_ShelfList.Shuffle().First(s => s != null);

        SetDestination(CurrentShelf);
        transform.SetLayer(0);
    }

    /// <summary>
    /// Sets up a 3x1x3 trigger box offset by half a unit and leaves it disabled until the decor
    /// interaction. The kinematic, gravity-free body lets trigger events fire without physics
    /// moving the clown.
    /// </summary>
    public void InitTriggerCollier() {
        gameObject.SetLayer(Layers.IGNORE_RAYCAST);
        TriggerCollider.size = new Vector3(TRIGGER_COLLIDER_SIZE, 1, TRIGGER_COLLIDER_SIZE);
        TriggerCollider.center = new Vector3(0.5f, 0.5f, 0.5f);
        TriggerCollider.isTrigger = true;
        TriggerCollider.enabled = false;
        RBody.isKinematic = true;
        RBody.useGravity = false;
    }

    public override void OnClick()
    {
        // Decor clowns ignore clicks entirely, sound included.
        if (m_ClownState == ClownState.DECOR)
        {
            return;
        }

        HideIndicator();
        Debug.Log("On Clown click");
        if (CurrentState == State.MOVING) {
            TriggerTapAnimation();
        }

        // Integer Random.Range excludes 5, so the roll is 0..4: 3 or 4 play VO_01, 2 plays VO_02,
        // and 0 or 1 play VO_03.
        int random = Random.Range(0, 5);
        SoundTag clownSound = random > 2 ? SoundTag.FX_CLOWN_VO_01 : random > 1 ? SoundTag.FX_CLOWN_VO_02: SoundTag.FX_CLOWN_VO_03;
        Singleton<SoundManager>.Instance.Play(clownSound);

        // Sound and tap animation still play for these rejected clicks, but each click uses up
        // clickability until the next arrival.
        if (!m_IsClickable || CurrentIntent == Intent.LEAVE_MARKET || FoundExit || CurrentState == State.MOVING)
        {
            m_IsClickable = false;
            return;
        }
        
        m_IsClickable = false;

        // DetermineNextStep is invoked by name after one update interval.
        Invoke("DetermineNextStep", DEFAULT_UPDATE_INTERVAL);
    }
    

    public override Action GetAction(State state)
    {
        // The interactable is cleared on every state lookup; unknown states fall back to OnIdle.
        CurrentInteractable = null;

        switch (state)
        {
            case State.WAITING:
                return OnWait;
            case State.IDLE:
                return OnIdle;
            case State.MOVING:
                return OnMove;
            case State.INTERACTING:
                return OnInteraction;
            default:
                return OnIdle;
        }
    }

    public override float OnIdle()
    {
        // The decor trigger is live only from the decor interaction until this next idle tick.
        TriggerCollider.enabled = false;

        if (CurrentIntent == Intent.LEAVE_MARKET || FoundExit)
        {
            SetDestination(Singleton<ActorManager>.Instance.PositionExit);
            CurrentIntent = Intent.LEAVE_MARKET;
            CurrentState = State.MOVING;
            return DEFAULT_UPDATE_INTERVAL;
        }

        SetAnimationValue(ANIM_DECOR, false);

        // The roll starts at MarketExitChance, so it never lands in the exit band. For example,
        // MarketExitChance 10 and DanceChance 60 give 90 possible values; 50 of them (10..59) pick
        // a shelf prank and the rest pick decor.
        int rand = Random.Range(MarketExitChance, 100);
        m_ClownState = rand < DanceChance ? ClownState.SHELF_ACTION : ClownState.DECOR;
        switch (m_ClownState)
        {
            case ClownState.SHELF_ACTION:
                CurrentShelf = m_ShelfList.Shuffle().First(s => s != null);
                SetDestination(CurrentShelf);
                break;

            case ClownState.DECOR:
                Vector2 targetPosition;
                // A random free map position is converted to a Vector3 with z 0 and passed through
                // SwitchYZ before it becomes the walk target.
                Singleton<ElementManager>.Instance.Map.GetRandomFreePosition(out targetPosition);
                SetDestination(((Vector3)targetPosition).SwitchYZ());
                break;
        }

        SetRandomExpression();

        // Resuming here lets a navigator paused by Init or TriggerGrab move to the new target.
        Navigator.Resume(true);
        return DEFAULT_UPDATE_INTERVAL;
    }

    /// <summary>
    /// Runs from a click via Invoke. With MarketExitChance 10 and DanceChance 60, rolls 0..9 leave,
    /// 10..59 choose a shelf prank and 60..99 choose decor. Unlike OnIdle, both non-exit outcomes
    /// walk to a random shelf. If FoundExit is already set, a low roll lands in DECOR.
    /// </summary>
    private void DetermineNextStep() {
        int rand = Random.Range(0, 100);

        //Clown leaves market
        if (rand < MarketExitChance && !FoundExit)
        {
            SetDestination(Singleton<ActorManager>.Instance.PositionExit);

            CurrentIntent = Intent.LEAVE_MARKET;
            m_ClownState = ClownState.LOCO;
            // Listeners are notified before FoundExit is set.
            if (OnClownLeaveMarketEvent != null)
            {
                OnClownLeaveMarketEvent(this);
            }

            FoundExit = true;
        }
        //Clown dances  around the shelves
        else 
        {
            if(rand >= MarketExitChance && rand < DanceChance)
            {
                m_ClownState = ClownState.SHELF_ACTION;
            } else
            {
                m_ClownState = ClownState.DECOR;
            }

            CurrentShelf = m_ShelfList.Shuffle().First(s => s != null);

            SetDestination(CurrentShelf);
        }

    }

    /// <summary>
    /// Clown is moving to its destination.
    /// </summary>
    public override float OnMove()
    {
        Navigator.IsUpdateEnabled = true;
        // Animation speed is 0.95 plus 5% of the navigator's relative speed, giving 1.0 at
        // relative speed 1.
        SetAnimationValue(ANIM_VALUE_SPEED, 0.95f + Navigator.RelativeSpeed * 0.05f);

        if (IsDestinationInRange(DEFAULT_UPDATE_INTERVAL))
        {
            // A leaving clown within 2 units of the exit is removed and does nothing else; farther
            // away it falls through and stops as at any other target.
            if(CurrentIntent == Intent.LEAVE_MARKET && Vector3.Distance(transform.position, Singleton<ActorManager>.Instance.PositionExit) < 2f )
            {
                Singleton<ActorManager>.Instance.DeleteActor(this);
                return DEFAULT_UPDATE_INTERVAL;
            }
           
            Navigator.IsUpdateEnabled = false;

            switch (m_ClownState) {
                case ClownState.SHELF_ACTION:
                    CurrentState = State.WAITING;
                    break;
                case ClownState.DECOR:
                    CurrentState = State.INTERACTING;
                    break;
            }
            
            SetAnimationValue(ANIM_VALUE_SPEED, 0f);
            // Clicks are accepted only after arrival; OnClick clears this flag again.
            m_IsClickable = true;
        }
        return DEFAULT_UPDATE_INTERVAL;
    }

    public override float OnWait()
    {
        Debug.Log("On Wait");
        // Shows a NEW indicator, whose click reaches OnClick through OnIndicatorClick. The clown
        // then turns toward the shelf centre, and 1.5 s pass before the OnInteraction tick.
        SetIndicator(IndicatorTag.NEW, null, true, 3);
        LookInDirection((CurrentShelf.GetCenter() - transform.position), true);
        CurrentState = State.INTERACTING;
        return CLOWN_INTERACTION_DURATION;
    }

    public override float OnInteraction()
    {
        //Clown grabs for items
        TriggerGrab(CLOWN_INTERACTION_DURATION);

        // Same 0..4 voice roll as in OnClick.
        int random = Random.Range(0, 5);
        SoundTag clownSound = random > 2 ? SoundTag.FX_CLOWN_VO_01 : random > 1 ? SoundTag.FX_CLOWN_VO_02 : SoundTag.FX_CLOWN_VO_03;
        Singleton<SoundManager>.Instance.Play(clownSound);

        //Clown changes the shelves or turns them
        if (CurrentShelf != null)
        {
            switch (m_ClownState)
            {
                case ClownState.SHELF_ACTION:
                    Singleton<EffectManager>.Instance.CreateEffect(EffectTag.CLOWNS, null, CurrentShelf.transform.position + Vector3.up * .5f, Vector3.up, CurrentShelf.transform, 2.0f);
                    // 66 of the 100 values (0..65) choose a stock prank, and the other 34 turn the
                    // shelf.
                    if (Random.Range(0, 100) < 66)
                    {
                        // A shelf that has stock and is not healthy is emptied into rubbish; an
                        // empty or healthy shelf is gag-filled instead.
                        if (CurrentShelf.Amount > 0 && !CurrentShelf.IsHealthy)
                        {
                            // Pranks run by method name after INTERACTION_DELAY and act on
                            // CurrentShelf as it is at that moment.
                            Invoke("ClearShelf", INTERACTION_DELAY);
                        }
                        else
                        {
                            Invoke("GagFillShelf", INTERACTION_DELAY);
                        }
                    }
                    else
                    {
                        Invoke("TurnShelf", INTERACTION_DELAY);
                    }

                    break;

                case ClownState.DECOR:
                    // Enabling the trigger lets passing customers reach OnTriggerEnter. The
                    // returned 4.5 s (1.5 + 3) hold the decor pose until the next idle tick, where
                    // OnIdle disables the trigger again.
                    TriggerCollider.enabled = true;
                    SetAnimationValue(ANIM_DECOR, true, true, 3);
                    CurrentState = State.IDLE;
                    return CLOWN_INTERACTION_DURATION + 3;
                default:
                    break;
            }
        }

        // Shelf pranks and a null shelf both end here, returning to idle after 1.5 s.
        CurrentState = State.IDLE;
        return CLOWN_INTERACTION_DURATION;
    }

    private void ClearShelf()
    {
        Debug.Log("Clearing Shelf");
        // The shelf is emptied before rubbish is spawned at the clown.
        CurrentShelf.Amount = 0;

        SpawnRubbish();
    }

    /// <summary>
    /// Shelf gets prod_01(empty) or prods that obviously do not belong there
    /// </summary>
    private void GagFillShelf()
    {
        Debug.Log("Gag-Fill Shelf");
        // A shelf already holding PROD_01 cannot be gag-filled further, so it is turned instead.
        if (CurrentShelf.Product.Index == (int)ProductTypeTag.PROD_01)
        {
            TurnShelf();
        } else
        {
            CurrentShelf.ChangeProduct((int)ProductTypeTag.PROD_01, true, false);
        }
    }

    // Shelf gets turned
    private void TurnShelf()
    {
        if (CurrentShelf == null)
        {
            return;
        }

        Debug.Log("Turning Shelf");

        Vector2 unusedResult;
        // The map flips the shelf and the out position is discarded; the shelf is then invalidated
        // and bounced.
        Singleton<ElementManager>.Instance.Map.FlipElement(CurrentShelf, out unusedResult, false);
        CurrentShelf.Invalidate();

        CurrentShelf.Bounce();
    }

    /// <summary>
    /// On Collider enters
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerEnter(Collider other)
    {


        var customer = other.GetComponent<Customer>();

        // Only customers count, and only while the clown is in decor state.
        if (customer == null || m_ClownState != ClownState.DECOR)
        {
            return;
        }

        Debug.Log("Customer entered Clown collider");

        // Each customer entry increments the decor quest counter once and lets the customer react
        // to the clown's transform.
        Singleton<AchievableManager>.Instance.Increment(AchievableTag.QUEST_DECOR_PASSED);
        customer.OnDekorColliderEntered(transform);
    }

    private void SpawnRubbish()
    {
        // Enum.GetValues returns an array of the enum type, so the cast succeeds; non-droppable
        // tags are filtered out before a random one is spawned at this clown.
        RubbishTag[] rubbishTags = System.Enum.GetValues(typeof(RubbishTag)) as RubbishTag[];
        if (rubbishTags == null)
        {
            return;
        }
        var filtered = rubbishTags.Where(x => x.IsDropable());

        Singleton<ElementManager>.Instance.CreateRubbish(this, filtered.Random());
    }

    public void OnCarnevalEventEnd()
    {
        // A clown that is already leaving keeps its course; otherwise it is sent out at once,
        // without raising OnClownLeaveMarketEvent.
        if(FoundExit)
        {
            return;
        }
        m_ClownState = ClownState.LOCO;
        SetDestination(Singleton<ActorManager>.Instance.PositionExit);

        CurrentIntent = Intent.LEAVE_MARKET;
        CurrentState = State.MOVING;
        FoundExit = true;
    }

    public override void OnTaregtUnreachable()
    {
        base.OnTaregtUnreachable();

        // A leaving clown that cannot reach the exit is deleted outright; other intents get only
        // the base handling.
        switch (CurrentIntent)
        {
            case Intent.LEAVE_MARKET:
                Singleton<ActorManager>.Instance.DeleteActor(this);
                break;
            default:
                break;
        }

    }

    #region ANIMATION CALLBACKS


    protected override void TriggerGrab(float duration = CLOWN_INTERACTION_DURATION)
    {
        // Pausing holds the clown in place during the grab animation; OnIdle resumes navigation.
        Navigator.Pause();
        SetAnimationTrigger(ANIM_TRIGGER_GRAB);
    }
    #endregion

    public override void OnIndicatorClick(IndicatorTag indicatorTag, string subTag = null)
    {
        base.OnIndicatorClick(indicatorTag, subTag);
        // Clicking the clown's indicator acts like clicking the clown, after the base handling.
        OnClick();
    }

    /// <summary>
    /// Set a random facial expression
    /// </summary>
    private void SetRandomExpression()
    {
        // The integer range 0..2 gives each expression a one-in-three chance.
        switch (Random.Range(0, 3))
        {
            case 0:
                m_Avatar.SetExpression(ActorAvatar.FaceExpression.SAD);
                break;
            case 1:
                m_Avatar.SetExpression(ActorAvatar.FaceExpression.NEUTRAL);
                break;
            case 2:
                m_Avatar.SetExpression(ActorAvatar.FaceExpression.HAPPY);
                break;
        }
    }

}
