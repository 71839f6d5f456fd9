/*
 * Runs a staff worker as a state machine over IDLE, MOVING, WAITING and INTERACTING. OnIdle,
 * OnMove, OnWait and OnInteraction each do one step and return the delay until the next update. A
 * Job links the worker to a target Interactable: the worker walks to the target's waiting
 * position, switches to WAITING or INTERACTING once in range, and goes back to IDLE when the
 * target reports the job done. Setting JobConstraint checks the new role and may roll it back; an
 * accepted change drops the current job and unbinds any element. Binding to a checkout, baking
 * station or compactor turns, shifts or parks the worker, and unbinding undoes it.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Staff : Actor
{
    //Concepts
    private const int INACTIVITY_TIME_MIN = 30;
    private const int INACTIVITY_TIME_MAX = 120;

    /// <summary>
    /// The last accepted constraint. It is set in Init and after each accepted change, and restored
    /// when a CASH_UP change is rejected.
    /// </summary>
    private Intent m_LastJobConstraint; 
    private Job m_Job;
    /// <summary>
    /// Lets OnIdle start only one InactivityRoutine at a time. The routine clears this flag when it
    /// ends.
    /// </summary>
    private bool m_InactivityRoutineRunning;

    //Initialization
    public StaffEntity Entity
    {
        // Creates and stores a new StaffEntity when m_Entity is null or not a StaffEntity.
        get { return m_Entity as StaffEntity ?? (StaffEntity) (m_Entity = new StaffEntity()); }
        set { m_Entity = value; }
    }

    public int MarketLevel
    {
        get { return Entity.MarketLevel; }
        private set { Entity.MarketLevel = value; }
    }

    public Intent JobConstraint
    {
        get { return Entity.JobConstraint; }
        set
        {
            // Assigning the current value does nothing, so OnJobConstraintChanged runs only on a
            // real change. This also ends the rollback in OnJobConstraintChanged after one level.
            if (Entity.JobConstraint == value)
                return;

            Entity.JobConstraint = value;
            OnJobConstraintChanged(value);
        }
    }

    public override void Init(ActorEntity entity, string staffName, Vector3 position)
    {
        base.Init(entity, staffName, position);
        
        // The lifter spawns at the worker's position and stays hidden. FillUpRoutine shows it only
        // while a fill-up animation plays.
        ShoppingCart = Singleton<ActorManager>.GetInstance().SpawnLifter(this, Position);
        ShoppingCart.HideCart();
        
        CurrentState = State.IDLE;
        m_LastJobConstraint = JobConstraint;
    }

    public override System.Collections.Generic.List<Transform> FindShoppingCartMountPoints(int marketLevel, int upgradeLevel = 1)
    {
        // Returns the transforms of mounts whose Level is 2, including inactive children. The
        // marketLevel and upgradeLevel arguments do not affect the result.
        return GetComponentsInChildren<ShoppingCartMount>(true)
            .Where(x => x.Level == 2)
            .Select(s => s.transform).ToList();
    }


    public override void OnSelected(Selector selector)
    {
        base.OnSelected(selector);
        // While this is true, OnIdle does not send an unbound worker without a job to a random
        // position.
        IsAnimationPending = true;
    }

    public override void OnDeselected()
    {
        base.OnDeselected();
        IsAnimationPending = false;

        // Only an unbound worker resumes navigation. A bound worker stays at its element.
        if (!IsBound)
        {
            Navigator.Resume(true, true);
            Navigator.IsUpdateEnabled = true;
        }
        
        // The speed ranges from 0.95 to 1.0. For example, a RelativeSpeed of 1 gives 0.95 + 0.05 =
        // 1.0, and a RelativeSpeed of 0 gives 0.95.
        SetAnimationValue(ANIM_VALUE_SPEED, 0.95f + Navigator.RelativeSpeed * 0.05f);
    }

    //Idle
    public override float OnIdle()
    {
        if (!m_InactivityRoutineRunning)
            StartCoroutine(InactivityRoutine());

        if (IsBound)
        {
            //Do nothing.

        }
        else if (HasJob())
        {
            // A worker with a job heads to the spot the target chooses for this worker.
            SetDestination(m_Job.Target.GetWaitingPosition(this));
        }
        else if (!IsAnimationPending)
        {
            // Sends the worker to a random free position, after SwitchYZ and a shift of 0.5 on x
            // and z.
            SetDestination(Singleton<ElementManager>.GetInstance().GetRandomFreePosition().SwitchYZ() + new Vector3(0.5f, 0f, 0.5f));
        }

        return DEFAULT_UPDATE_INTERVAL;
    }

    //Move
    public override float OnMove()
    {
        if (HasJob())
        {
            // The state changes only when UpdateDestination returns false and the destination is
            // reached. The worker goes to INTERACTING if the target accepts it now, otherwise to
            // WAITING.
            if (!UpdateDestination(m_Job.Target))
            {
                if (IsDestinationInRange(0f))
                    CurrentState = m_Job.Target.CanInteract(this) ? State.INTERACTING : State.WAITING;
            }
        }
        else if (IsDestinationInRange(0f))
        {
            // Without a job, reaching the wander destination returns the worker to IDLE.
            CurrentState = State.IDLE;
        }

        return DEFAULT_UPDATE_INTERVAL;
    }

    //Waiting
    public override float OnWait()
    {
        if (HasJob())
        {
            // A true result from UpdateDestination sends the worker back to MOVING. Otherwise it
            // stays WAITING until it is in range and the target allows interaction.
            if (UpdateDestination(m_Job.Target))
            {
                CurrentState = State.MOVING;
            }
            else if (IsDestinationInRange(0f) && m_Job.Target.CanInteract(this))
            {
                CurrentState = State.INTERACTING;
            }
        }
        else
        {
            CurrentState = State.IDLE;
        }

        return DEFAULT_UPDATE_INTERVAL;
    }

    //Interaction
    public override float OnInteraction()
    {
        // With no job there is nothing to interact with, so the next update comes with no delay.
        if (!HasJob()) return 0f;

        // TriggerGrab does nothing unless CurrentInteractable is set, and GetAction sets it from
        // the job.
        TriggerGrab(1.5f);

        float delay;
        // The target decides whether the job is finished and how long to wait. If it returns
        // false, the job stays assigned and the state is not changed here.
        if (m_Job.Target.OnInteraction(this, m_Job.Intent, out delay))
        {
            switch (m_Job.Intent)
            {
                case Intent.CLEAN_UP:
                    Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_STAFF_RUBBISH);
                    break;
                case Intent.FILL_UP:
                    Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_STAFF_FILL);
                    break;
            }
            
            // The job is deactivated before being cleared, because SetJob only changes the job it
            // is given and leaves the previous one alone.
            m_Job.IsActive = false;
            SetJob(null);

            OnJobCompleted();
        }

        return delay;
    }

    public override void OnBoundElement(Element element)
    {
        base.OnBoundElement(element);
        SetAnimationValue(ANIM_VALUE_BOUND, 1f);

        if (element is Checkout)
        {
            // The worker faces south at an unflipped checkout and east at a flipped one.
            Navigator.TriggerDirectionChanged(!element.IsFlipped ? DIRECTION_SOUTH : DIRECTION_EAST);
        }
        else if (element is BakingStation)
        {
            Navigator.IsActive = false;

            // The offset is (1.125, -0.6), or (-0.6, 1.125) when flipped. OnUnBoundElement
            // subtracts the offset chosen by the element's IsFlipped at that moment.
            Position += element.IsFlipped ? new Vector2(-0.6f, 1.125f) : new Vector2(1.125f, -0.6f);
            Navigator.TriggerDirectionChanged(element.IsFlipped ? DIRECTION_SOUTH : DIRECTION_EAST);
        }
        else if (element is Compactor)
        {
            Navigator.IsActive = false;
        }
    }

    public override void OnUnBoundElement(Element element)
    {
        base.OnUnBoundElement(element);
        SetAnimationValue(ANIM_VALUE_BOUND, 0f);
            
        if (element is BakingStation)
        {
            Position -= element.IsFlipped ? new Vector2(-0.6f, 1.125f) : new Vector2(1.125f, -0.6f);
            Navigator.IsActive = true;
        }
        else if (element is Compactor)
        {
            Navigator.IsActive = true;
        }

        // Navigation resumes after any unbind, whatever the element type.
        Navigator.Resume(false, true);
    }

    private void OnJobCompleted()
    {
        CurrentState = State.IDLE;
    }

    private void OnJobCanceled()
    {
        CurrentState = State.IDLE;
    }

    /// <summary>
    /// For FILL_UP with no shelves, an error dialog is shown but the change is kept. For CASH_UP,
    /// the change is rejected when no checkout is unbound or when the unbound count equals the
    /// observer's CASH_UP job count. The rejection restores the old constraint through the setter,
    /// which runs this method again for that constraint.
    /// </summary>
    public void OnJobConstraintChanged(Intent jobConstraint)
    {
        //Validate
        if (jobConstraint == Intent.FILL_UP)
        {
            if (Singleton<ElementManager>.GetInstance().GetElements<Shelf>().Length == 0)
            {
                Singleton<DialogManager>.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_staff_no_shelf_title"), LanguageManager.GetInstance().GetString("dialog_staff_no_shelf_message"), 0, SoundTag.FX_UI_NOTIFICATION_ERROR, "Textures/UI/ui_icon_dialog_lukas_sad", null, true, true);
            }
        }
        else if (jobConstraint == Intent.CASH_UP)
        {
            int requiredStaff = Singleton<GameManager>.GetInstance().Market.Observer.GetJobCount(Intent.CASH_UP);
            int availableStaff = Singleton<ElementManager>.GetInstance().GetElements<Checkout>().Count(c => !c.IsBound);
            
            // For example, 2 unbound checkouts and 2 cash-up jobs cause a rejection, while 3
            // unbound checkouts and 1 job let the change through.
            if (availableStaff == 0 || availableStaff == requiredStaff)
            {
                Singleton<DialogManager>.GetInstance().CreateDualDialog(
                    LanguageManager.GetInstance().GetString("dialog_staff_no_checkout_title"),
                    LanguageManager.GetInstance().GetString("dialog_staff_no_checkout_message"),
                    0,
                    SoundTag.FX_UI_NOTIFICATION_ERROR,
                    "Textures/UI/ui_icon_dialog_lukas_sad",
                    null,
                    true, 
                    true);

                JobConstraint = m_LastJobConstraint;
                return;
            }


            // Hides the indicator on every staff member, not just this one.
            Singleton<ActorManager>.GetInstance().Staff.ForEach(staff => staff.HideIndicator());
            Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_STAFF_JOB);
        }

        // Every accepted change drops the current job and leaves any bound element, so the worker
        // starts its new role from IDLE.
        CancelJob();
        UnBoundElement();

        m_LastJobConstraint = jobConstraint;
        Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.STAFF, 
                                                          TrackingAction.CHANGEJOB,
                                                          TrackingLabel.JOBID,
                                                          CustomDimension.JOBID,
                                                          ((int)jobConstraint).ToString());
    }

    //Jobs
    public void OnFillUp()
    {
        StartCoroutine(FillUpRoutine());
    }

    public void OnCleanUp()
    {
        SetAnimationTrigger(ANIM_TRIGGER_CLEAN_UP , false, ANIM_STATE_CLEAN_UP);
        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_STAFF_CLEAN);
    }

    public void OnCashUp()
    {
        // Needs a bound element, because it reads that element's IsFlipped.
        Navigator.TriggerDirectionChanged(!GetBoundElement().IsFlipped ? DIRECTION_SOUTH : DIRECTION_EAST);
        SetAnimationTrigger(ANIM_TRIGGER_CASH_UP, true);
    }

    public void OnBakeUp()
    {
        // Each call picks one of the two triggers with equal chance.
        SetAnimationTrigger(UnityEngine.Random.value < 0.5f ? ANIM_TRIGGER_FILL_UP : ANIM_TRIGGER_CASH_UP, true);
    }

    protected override void TriggerGrab(float duration = 1.5f)
    {
        if (CurrentInteractable == null) return;

        base.TriggerGrab(duration);

        // Movement and animation speed are frozen here. WaitForEndOfGrab only clears m_IsGrabbing
        // after the duration; navigation updates are turned back on elsewhere, for example in
        // OnDeselected for an unbound worker.
        Navigator.IsUpdateEnabled = false;
        SetAnimationValue(ANIM_VALUE_SPEED, 0f);
        SetAnimationTrigger(ANIM_TRIGGER_GRAB, false, ANIM_STATE_GRAB);

        StartCoroutine(WaitForEndOfGrab(duration));
    }

    /// <summary>
    /// Checks the neighbouring cells in this order: +x, then +z, then -z. If none is free, it falls
    /// back to +x anyway.
    /// </summary>
    private Vector3 FindLifterLocation()
    {
        if (Singleton<ElementManager>.GetInstance().Map.IsFree(new Vector2(transform.position.x + 1, transform.position.z)))
        {
            return new Vector3(transform.position.x + 1, 0, transform.position.z);
        }
        
        if (Singleton<ElementManager>.GetInstance().Map.IsFree(new Vector2(transform.position.x, transform.position.z + 1)))
        {
            return new Vector3(transform.position.x, 0, transform.position.z + 1);
        }

        if (Singleton<ElementManager>.GetInstance().Map.IsFree(new Vector2(transform.position.x, transform.position.z - 1)))
        {
            return new Vector3(transform.position.x, 0, transform.position.z - 1);
        }

        return new Vector3(transform.position.x + 1, 0, transform.position.z);
    }

    public virtual bool UpgradeMarketLevel()
    {
        // Stops at GameManager.MARKET_LEVEL_MAXIMUM. Otherwise it raises the level and rewrites
        // the "m" attribute of ID to the new level.
        if (MarketLevel >= GameManager.MARKET_LEVEL_MAXIMUM) return false;

        MarketLevel++;
        ID = new IDFactory(ID).ReplaceAttribute("m", MarketLevel).Build();
        return true;
    }

    public Job GetJob()
    {
        return m_Job;
    }

    public void SetJob(Job job)
    {
        // A null job clears the assignment. The previous job keeps its IsActive value.
        m_Job = job;

        if (HasJob())
            m_Job.IsActive = true;
    }

    /// <summary>
    /// The worker is always put back to IDLE. The return value is true only if a job was actually
    /// removed.
    /// </summary>
    public bool CancelJob()
    {
        if (HasJob())
        {
            m_Job.IsActive = false;
            m_Job = null;
            OnJobCanceled();

            return true;
        }

        OnJobCanceled();
        return false;
    }

    public bool HasJob()
    {
        // Drops a job whose Target is null, which under Unity's overloaded equality also covers a
        // destroyed target. The dropped job's IsActive is left unchanged.
        if (m_Job != null && m_Job.Target == null)
            m_Job = null;

        return m_Job != null;
    }

    /// <summary>
    /// A worker accepts only the single intent that matches its current constraint.
    /// </summary>
    public bool Accept(Intent intent)
    {
        return intent == JobConstraint;
    }

    public class Job
    {
        public Job(int id, Intent intent, Staff actor, Interactable target)
        {
            ID = id;
            Intent = intent;
            Actor = actor;
            Target = target;
            IsActive = false;

            // Passing an actor assigns the job at once, and SetJob then marks it active.
            if (Actor != null)
                Actor.SetJob(this);
        }

        /// <summary>
        /// The copy does not register with the actor, so the actor keeps its own job reference.
        /// </summary>
        public Job(Job job)
        {
            ID = job.ID;
            Intent = job.Intent;
            Actor = job.Actor;
            Target = job.Target;
            IsActive = job.IsActive;
        }

        public int ID { get; private set; }
        public Intent Intent { get; private set; }
        public Staff Actor { get; private set; }
        public Interactable Target { get; private set; }
        /// <summary>
        /// Returns Vector3.zero when there is no target.
        /// </summary>
        public Vector3 Position { get { return Target != null ? Target.transform.position : Vector3.zero; } }
        public bool IsActive { get; set; }

        public T TryGetTargetObject<T>() where T : Interactable
        {
            return Target != null && IsTargetType(typeof(T)) ? (T)Target : null;
        }

        public bool IsTargetType(Type type)
        {
            // Target must be non-null. TryGetTargetObject checks for this before calling.
            return Target.GetType().IsTypeOrSubType(type);
        }

        public bool Validate()
        {
            // First requires the actor's current constraint to match this job's intent. The switch
            // below then adds a check for each intent. For example, a CASH_UP job whose worker is
            // now set to FILL_UP becomes inactive, and the actor is told to cancel its current
            // job.
            IsActive = Actor != null && Actor.JobConstraint == Intent;

            switch (Intent)
            {
                // CASH_UP and FILL_UP cast the target to Checkout or Shelf and also ask whether
                // the work is possible. Intents not listed here rely only on the constraint check.
                case Intent.CASH_UP: IsActive &= Target != null && (Target as Checkout).IsCashUpPossible(); break;
                case Intent.BAKE_UP: IsActive &= Target != null; break;
                case Intent.COMPACT_UP: IsActive &= Target != null; break;
                case Intent.CLEAN_UP: IsActive &= Target != null; break;
                case Intent.FILL_UP: IsActive &= Target != null && (Target as Shelf).IsFillUpPossible(); break;
            }

            if (!IsActive && Actor != null)
                Actor.CancelJob();

            return IsActive;
        }

        public override string ToString()
        {
            string str = "Job[";
            str += "id: " + ID + ", ";
            str += "intent: " + Intent + ", ";
            str += "Actor: " + Actor + ", ";
            str += "target: " + Target + "]";
            return str;
        }
    }

    //Utils
    private IEnumerator WaitForEndOfGrab(float duration = 1.5f)
    {
        yield return new WaitForSeconds(duration);
        m_IsGrabbing = false;
    }

    private IEnumerator InactivityRoutine()
    {
        m_InactivityRoutineRunning = true;

        // Random.Range with integers excludes its maximum, so the wait is 30 to 119 seconds. The
        // voice plays only if the worker is still IDLE at the end.
        yield return new WaitForSeconds(UnityEngine.Random.Range(INACTIVITY_TIME_MIN, INACTIVITY_TIME_MAX));

        if (CurrentState == State.IDLE)
        {
            Singleton<SoundManager>.GetInstance().Play(SoundTag.VOICE_STAFF_WAIT);
        }

        m_InactivityRoutineRunning = false;
    }

    private IEnumerator FillUpRoutine()
    {
        // Shows the cart and waits one physics step before choosing a free neighbouring cell and
        // turning toward it for the first fill-up animation.
        ShoppingCart.ShowCart();
        
        yield return new WaitForFixedUpdate();
        var loc = FindLifterLocation();
        
        LookInDirection(loc - transform.position, true);
        SetAnimationTrigger(ANIM_TRIGGER_FILL_UP, false, ANIM_STATE_FILL_UP);
        yield return new WaitForSeconds(1f);
        
        // If the interactable was cleared during the 1 second wait, the cart is hidden and the
        // second animation is skipped.
        if (CurrentInteractable == null)
        {
            ShoppingCart.HideCart();
            yield break;
        }
        
        LookInDirection(CurrentInteractable.GetLookAtPosition(true) - transform.position, false);
        SetAnimationTrigger(ANIM_TRIGGER_FILL_UP, false, ANIM_STATE_FILL_UP);
        yield return new WaitForSeconds(0.9f);

        ShoppingCart.HideCart();
    }

    public override void UpdateNavigationPriority(State state)
    {
        switch (state)
        {
            case State.INTERACTING: NavigationPriority = 99; break;
            // A moving worker gets a random priority from 91 to 96, since Range(0, 6) returns 0 to
            // 5. Every other state gets 99.
            case State.MOVING: NavigationPriority = 91 + UnityEngine.Random.Range(0, 6); break; 
            default: NavigationPriority = 99; break;
        }
    }

    //App Interface
    public override Action GetAction(State state)
    {
        // CurrentInteractable is refreshed from the job before each action is chosen. TriggerGrab,
        // FillUpRoutine and OnCashUp's animations depend on it.
        CurrentInteractable = m_Job != null ? m_Job.Target : null;
        return base.GetAction(state);
    }
}
