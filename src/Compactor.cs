using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Waste compactor: it fills through AddAmount and SetSaturation, drains while a staff member is
/// bound, and shows container sprites in proportion to its fill.
/// </summary>
public class Compactor : Element 
{
    public Action<int,int,bool> OnAmountChangedEvent;

    private const float PRODUCTION_INTERVAL_SECONDS = 20f;
    private const float ANIMATION_INTERVAL_SECONDS = 5f;
    private const float PRODUCTION_UNITS_PER_INTERVAL = 0.075f;
    
    private int m_Amount;
    private float m_LatestProductionTime;
    private float m_LatestAnimationTime;

    private Transform[] Container { get; set; }
    /// <summary>
    /// Is 0 before SetEnvironment. The amount must not change before then, because
    /// UpdateEnvironment enumerates Container.
    /// </summary>
    private int ContainerCount { get { return Container != null ? Container.Count() : 0; } }

    public CompactorEntity Entity
    {
        get => (CompactorEntity)m_Entity ?? (CompactorEntity)(m_Entity = new CompactorEntity()); 
        set => m_Entity = value;
    }

    public int Amount
    {
        get => m_Amount;
        // Every assignment goes through OnAmountChanged, which returns early when the value is
        // unchanged.
        private set
        {
            int oldValue = m_Amount;
            m_Amount = value;
            OnAmountChanged(oldValue, value);
        }
    }

    public int Capacity
    {
        get => Entity.Capacity;
    }

    public float Saturation
    {
        // Capped at 1, so any amount at or above capacity counts as full.
        get => Mathf.Min(1, Amount / (float)Capacity);
    }

    public bool IsEmpty
    {
        get => Amount == 0;
    }

    public bool IsFull
    {
        get => Saturation >= 1;
    }

    public bool IsStaffed
    {
        get => IsBound;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if (IsStaffed)
        {
            // Compacts every 20 seconds while staffed. Binding resets the timers, so the first
            // step comes 20 seconds after binding.
            if (Time.time - m_LatestProductionTime > PRODUCTION_INTERVAL_SECONDS)
            {
                m_LatestProductionTime = Time.time;
                DoProduction();
            }

            if (Time.time - m_LatestAnimationTime > ANIMATION_INTERVAL_SECONDS)
            {
                m_LatestAnimationTime = Time.time;
                (GetBoundActor() as Staff).OnBakeUp();
                if (UnityEngine.Random.value < 0.75f)
                {
                    // Stopping first ensures only one turnover routine runs at a time.
                    StopAllCoroutines();
                    StartCoroutine(StaffTurnOverRoutine());
                }
            }

        }
    }

    #region BASE METHODS 

    public override bool IsMovementEnabled()
    {
        return false;
    }

    public override bool IsSelectionEnabled(int level)
    {
        return false;
    }

    public override void OnPostInvalidate()
    {
        base.OnPostInvalidate();

        // show staff bind access position, debug purpose only 
        UpdateAccessPointInfoPointer();
    }

    public override void OnClick()
    {
        base.OnClick();
        
        ShowGameDialog();
    }

    public override void OnIndicatorClick(IndicatorTag indicatorTag, string subTag = null)
    {
        base.OnIndicatorClick(indicatorTag, subTag);

        if(indicatorTag == global::IndicatorTag.COMPACT_UP)
        {
            StartTetrisGame();
        }
    }

    public override bool OnInteraction(Actor actor, Intent intent, out float duration)
    {
        base.OnInteraction(actor, intent, out duration);

        if(actor is Staff && intent == Intent.COMPACT_UP)
        {
            BoundActor(actor);
            duration = Intent.COMPACT_UP.GetDuration();
            return true;
        }
        return false;
    }


    public override void OnBoundActor(Actor actor)
    {
        base.OnBoundActor(actor);
        
        // set the position of bounded staff
        actor.transform.position = GetBoundPosition();
        // Resetting both timers keeps a newly bound staff member from compacting or animating
        // immediately.
        m_LatestProductionTime = Time.time;
        m_LatestAnimationTime = Time.time;
    }

    public override void OnUnBoundActor(Actor actor)
    {
        base.OnUnBoundActor(actor);

        // Stops the turnover routine so it does not turn the staff member after unbinding.
        StopAllCoroutines();

        // Move Staff away!    
        actor.transform.position = GetAccessPoint(null);
    }

    #endregion

    public void OnAmountChanged(int oldValue,int newValue)
    {
        if (oldValue == newValue) {
			return;
		}

        if(IsFull) {
            SetIndicator(global::IndicatorTag.COMPACT_UP);
            // The sound plays only when the compactor becomes full from a lower amount.
            if(oldValue != Capacity) {
                Singleton<SoundManager>.Instance.Play(SoundTag.FX_WASTEPRESS_FULL);
            }
        } else {
            HideIndicator(global::IndicatorTag.COMPACT_UP);
        }

        if(OnAmountChangedEvent != null)
        {
            OnAmountChangedEvent(oldValue, newValue,IsFull);
        }

        UpdateEnvironment();

        // The effect shows only when the amount drops, such as after compacting.
        if(newValue  < oldValue)
        {
            Singleton<EffectManager>.Instance.CreateEffect(EffectTag.NEW_CONTENT_ELEMENT, transform.position + new Vector3(0, 1, 0));
        }

        UpdateSaturationInfo();
    }
    
    public override Vector3 GetAccessPoint(Actor actor, bool back = false, float offsetX = 0, float offsetY = 0)
    {
        Vector3 entranceOffset = GetEntranceOffset();
        return base.GetAccessPoint(actor, back, offsetX + entranceOffset.x, offsetY + entranceOffset.y);
    }

    /// <summary>
    /// Compacts part of the content while staff is bound.
    /// </summary>
    private void DoProduction()
    {
        // Removes 7.5% of capacity, truncated and never below zero. Capacity 100 removes 7 per
        // step, and any capacity below 14 removes nothing.
        Amount -= Mathf.Min(Amount, (int)(Capacity * PRODUCTION_UNITS_PER_INTERVAL));
    }

    public bool AddAmount(int value) 
    {
        int oldValue = Amount;
		Amount = Mathf.Min (Capacity, Amount + value);
		// The amount is clamped at capacity. The result is false when the addition overflowed,
		// even though the amount was still raised to capacity.
		return (oldValue + value) <= Capacity;
    }

    public void SetSaturation(float saturation) 
    {
		// The saturation is clamped to [0, 1] and then rounded. For example, 0.5 with capacity 25
		// gives 12.
		Amount = Mathf.RoundToInt(Mathf.Clamp(saturation, 0, 1) * Capacity);
	}

    public void SetEnvironment(Transform root)
    {
        // Container holds every SpriteRenderer under the "Elements" child, including inactive
        // ones.
        Container = root.FindInChildren("Elements")
                    .GetComponentsInChildren<SpriteRenderer>(true)
                    .Select(s => s.transform).ToArray();
        UpdateEnvironment();
    }

    /// <summary>
    /// Update which container to show and show blink effect
    /// </summary>
    private void UpdateEnvironment()
    {
        int oldIndex = Container.Count(c => c.gameObject.activeInHierarchy) - 1;
        // Shows the first index containers. With 4 containers, saturation 0.5 gives (4+1)*0.5 = 2
        // shown, and 0.8 or more shows all 4. Only the newly shown ones, those above oldIndex, get
        // the effect.
        int index = (int)((ContainerCount + 1) * Saturation);

        Container.ForEach((c, i) =>
        {
            c.gameObject.SetActive(i < index);

            if (i > oldIndex && i < index)
            {
                Singleton<EffectManager>.Instance.CreateEffect(EffectTag.NEW_CONTENT_ELEMENT, c.position + new Vector3(0, 1, 0));
            }
        });

        UpdateSaturationInfo();
    }

    private void ShowGameDialog()
    {
        Singleton<DialogManager>.Instance.CreateTetrisGameDialog(1, (dialog, id) =>
        {
            // Id 1 is the button that starts the game.
            if (id == 1)
            {
                StartTetrisGame();
            }
        }, true);
    }

    private void StartTetrisGame()
    {
        Singleton<GameManager>.Instance.Market.UI_ADAPTER.SetTetrisGameVisibility(true);
    }

    /// <summary>
    /// Entrance offset of the customers entry path relative to the position of the compactor.
    /// Positive offset points inside absolute east or absolute south directions of the compactor.
    /// Negative offset points outside with absolute west or north directions.
    /// 
    /// This method is for express intentional use only. Classic intents like 'INTERACT' should derive a valid offset from the navigator up to the data saved inside.
    /// The absolute position of the customer should not be adjusted external (e.g.: after navigation was processed successfully).      
    /// </summary>
    /// <returns></returns>
    private Vector3 GetEntranceOffset()
    {
        // Levels outside 1 to 5 get no offset.
        switch (MarketLevel)
        {
            case 1:
            case 2:
            case 3:
                return new Vector3(-1.25f, -2.25f);
            case 4:
                return new Vector3(-6.2f, -4.3f);
            case 5:
                return new Vector3(-3.6f, -2f);
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Get the Vector to a valid staff bind on a compactor automatically.
    /// 
    /// Entrance offset equals the fix point of the position of the compactor.
    /// The staff offset adds an absolute position for the specific bind access point.
    /// 
    /// Absolute(-1/-1) is the root. Any realtive access points on the compators in different market sizes must adjusted towards the absolute root of entrace offset.
    /// The access offsets differ in their locality on the tiles and have to be taken into calculation expicitly.
    /// </summary>   
    /// <returns> A valid compactor bind position according to the forcast compactor entrance position </returns>
    private Vector3 GetBoundPosition()
    {
        Vector3 entranceOffset = GetEntranceOffset();
        Vector3 staffOffset = Vector3.zero;
        switch (MarketLevel)
        {
            case 1:
            case 2:
            case 3:
                staffOffset = new Vector3(0.5f, -0.75f);
                break;
            case 4:
                staffOffset = new Vector3(0.3f, -0.8f);
                break;
            case 5:
                staffOffset = new Vector3(0.25f, -0.75f);
                break;
            default:
                break;
        }

        // The entrance offset is negated here and added back in GetAccessPoint, so only
        // staffOffset reaches the base call. At level 4: -(-6.2) + 0.3 = 6.5, then 6.5 - 6.2 =
        // 0.3.
        return GetAccessPoint(null,false, entranceOffset.x * -1 + staffOffset.x, entranceOffset.y * -1 + staffOffset.y);
    }

    #region DEBUG

    private void UpdateSaturationInfo()
    {
        if (!GameManager.DEBUG_BUILD)
        {
            return;
        }

        SetInfoText(String.Format("{0} / {1} ({2:0}%)", Amount, Capacity, Saturation * 100));
    }

    /// <summary>
    /// Update the access points of compactor for bind position and calculated offsets.
    /// Debug Only
    /// </summary>
    private void UpdateAccessPointInfoPointer()
    {
        if (!GameManager.DEBUG_BUILD)
        {
            return;
        }

        Vector3[] positions = new Vector3[] { GetAccessPoint(null), GetBoundPosition() };
        UpdateInfoPointer(positions, new Color[] { Color.magenta, Color.blue });
    }

    #endregion

    #region COROUTINES

    private IEnumerator StaffTurnOverRoutine()
    {
        Staff staff = GetBoundActor() as Staff;
        if (staff != null)
        {
            // Turns the staff member east or south at random, waits 3.5 seconds, then turns them
            // north if the compactor is flipped and west if not.
            staff.Navigator.TriggerDirectionChanged(IsFlipped ? (UnityEngine.Random.value < 0.5f ? Actor.DIRECTION_SOUTH : Actor.DIRECTION_EAST) : (UnityEngine.Random.value < 0.5f ? Actor.DIRECTION_EAST : Actor.DIRECTION_SOUTH));
            yield return new WaitForSeconds(Mathf.Max(1, 3.5f));
            staff.Navigator.TriggerDirectionChanged(IsFlipped ? Actor.DIRECTION_NORTH : Actor.DIRECTION_WEST);
        }
    }
    #endregion
}
