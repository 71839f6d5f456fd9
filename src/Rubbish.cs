/*
 * Init makes the object a fixed, non-selectable trigger box one unit wide on a kinematic
 * rigidbody, moved to the ignore-raycast layer. Trigger entries register each passing customer
 * once and notify it. CleanUp is reached by a deferred tap or by a cleaning staff interaction and
 * runs once. It disables the trigger, plays the effect, pays only for taps, raises OnCleanUpEvent
 * and deletes the object after half a second.
 */
using System.Collections.Generic;
using UnityEngine;

// NOTE: Rubbish on the market floor: customers walking over it get unhappy (trigger), a tap cleans it up and pays the
// entity's Price in its Currency, a staff member on the CLEAN_UP job cleans it up without pay (auto clean).
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class Rubbish : Element
{
    private const float DELETE_DELAY = 0.5f;

    public delegate void OnCleanUpListener(Rubbish rubbish, bool isAutoClean);

    public event OnCleanUpListener OnCleanUpEvent;

    /// <summary>
    /// Customers already notified; each one is told only once per rubbish.
    /// </summary>
    private readonly List<Customer> m_Customers = new List<Customer>();

    private BoxCollider m_TriggerCollider;
    private Actor m_Dropper;
    private bool m_IsCleanedUp;

    public new RubbishEntity Entity
    {
        get { return (RubbishEntity)(m_Entity ?? (m_Entity = new RubbishEntity())); }
        set { m_Entity = value; }
    }

    public RubbishTag Type
    {
        get { return Entity.Type; }
    }

    public BoxCollider TriggerCollider
    {
        get { return m_TriggerCollider ?? (m_TriggerCollider = gameObject.GetOrAddComponent<BoxCollider>()); }
    }

    public override void Init(ElementEntity entity, string name, Vector3 position)
    {
        base.Init(entity, name, position);

        Movable = false;
        Obstacle = Type.IsObstacle();

        gameObject.SetLayer(Layers.IGNORE_RAYCAST, false);
        TriggerCollider.size = Vector3.one;
        // Offset by half a unit, so the unit box spans from the pivot to one unit past it on each
        // axis; the clean-up effect uses the same offset.
        TriggerCollider.center = new Vector3(0.5f, 0.5f, 0.5f);
        TriggerCollider.isTrigger = true;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public override bool IsSelectionEnabled(int level)
    {
        return false;
    }

    public override bool IsMovementEnabled()
    {
        return false;
    }

    public override bool IsSellable()
    {
        return false;
    }

    public override bool UpgradeLevel()
    {
        return false;
    }

    public override bool UpgradeMarketLevel()
    {
        return false;
    }

    // NOTE: Cleaned up once the tap is handled (cleaning up deletes it, which unregisters its input handlers).
    public override void OnClick()
    {
        if (!IsInConstructionMode())
        {
            Invoke("CleanUpByTap", 0f);
        }
    }

    public override bool OnInteraction(Actor actor, Intent intent, out float duration)
    {
        // The base call sets duration, which is replaced only when a staff member cleans; the
        // method returns false for every other actor or intent.
        base.OnInteraction(actor, intent, out duration);

        // The m_IsCleanedUp check keeps a second staff member from cleaning rubbish that is
        // already cleaned.
        if (actor is Staff && intent == Intent.CLEAN_UP && !m_IsCleanedUp)
        {
            ((Staff)actor).OnCleanUp();
            duration = Intent.CLEAN_UP.GetDuration();
            CleanUp(true);
            return true;
        }

        return false;
    }

    public void ValidateHelp()
    {
        Help.GetInstance().Validate(this, HelpTag.MARKET_4);
    }

    // NOTE: The actor who dropped it does not trip over it.
    public void ActivateCollision(Actor actor)
    {
        m_Dropper = actor;
        TriggerCollider.enabled = true;
    }

    public void CleanUp(bool isAutoClean)
    {
        // Guards against a tap and a staff clean-up both running, which would pay out or raise the
        // event twice.
        if (m_IsCleanedUp)
        {
            return;
        }
        m_IsCleanedUp = true;
        // Disabling the trigger first stops customers from reacting during the deletion delay.
        TriggerCollider.enabled = false;

        Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.CLEAN_UP, transform.position + new Vector3(0.5f, 0.5f, 0.5f));

        if (!isAutoClean)
        {
            Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_COLLECT);

            // Only positive prices pay; free rubbish still plays the collect sound.
            if (Entity.Price > 0)
            {
                CashManager.GetInstance().DoTransaction(Entity.Currency, Entity.Price);
            }
        }

        if (OnCleanUpEvent != null)
        {
            OnCleanUpEvent(this, isAutoClean);
        }

        TryToDelete(DELETE_DELAY);
    }

    private void CleanUpByTap()
    {
        CleanUp(false);
    }

    public void OnTriggerEnter(Collider other)
    {
        Customer customer = other.GetComponent<Customer>();
        // Each customer reacts at most once, even if it enters the trigger again.
        if (customer == null || customer == m_Dropper || m_IsCleanedUp || m_Customers.Contains(customer))
        {
            return;
        }

        m_Customers.Add(customer);
        customer.OnRubbishColliderEntered(this);
    }
}
