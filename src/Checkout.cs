/*
 * Runs a checkout that collects customer payments into a stored amount, shows a three-level
 * cash-up indicator based on how full that amount is, and moves the money to the player's cash
 * when the indicator is clicked. Customers line up in two queues. Queue1 grows from the access
 * point while the next slot stays inside the market bounds, and later arrivals go into Queue2,
 * which turns off from Queue1's last customer. When someone leaves Queue1, Queue2's head moves up
 * into it. Only Queue1's head is served, and only while the checkout is not full and is staffed or
 * the market is at level 1. Binding or unbinding staff toggles the opened sprite and notifies the
 * actor manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Checkout : Element
{
    /// <summary>
    /// Cash-up is offered only once saturation is above 0.1% of capacity.
    /// </summary>
    public const float CASH_UP_SATURATION_MINIMUM = 0.001f;
    /// <summary>
    /// At 80% saturation or more, the cash-up indicator switches to level 2.
    /// </summary>
    public const float CASH_UP_SATURATION_FULL = 0.8f;
    public const int NOTIFY_CUSOMERS_ABOVE = 3;

    /// <summary>
    /// Creates a CheckoutEntity on first access when none is set. Because of the 'as' cast, an
    /// entity of another type reads as null.
    /// </summary>
    public CheckoutEntity Entity
    {
        get
        {
            if (m_Entity == null)
            {
                m_Entity = new CheckoutEntity();
            }
            return m_Entity as CheckoutEntity;
        }
        set
        {
            m_Entity = value;
        }
    }
    /// <summary>
    /// Every assignment runs OnAmountChanged, even one that leaves the value unchanged, so the
    /// indicator, sounds and customer notification are always re-evaluated.
    /// </summary>
    public int Amount
    {
        get { return Entity.Amount; }
        set
        {
            Entity.Amount = value;
            OnAmountChanged(Entity.Amount);
        }
    }
    public int Capacity
    {
        get { return Entity.Capacity; }
        set
        {
            Entity.Capacity = value;
            OnCapacityChanged();
        }
    }
    /// <summary>
    /// The setter converts a fraction back into money. For example, with Capacity 500, a value of
    /// 0.5 gives Amount 250, and a value of 1.2 is clamped to 500.
    /// </summary>
    public float Saturation
    {
        get { return (float)Amount / (float)Capacity; }
        set { Amount = (int)Mathf.Clamp(value * Capacity, 0f, Capacity); }
    }
    /// <summary>
    /// Serves as the divisor for checkout duration, so higher market or element levels process
    /// shopping lists faster.
    /// </summary>
    public float Speed { get { return MarketLevel + Level; } }
    public bool IsFull { get { return Saturation >= 1.0f; } }
    public bool IsStaffed { get { return IsBound; } }

    public AudioSource CheckoutSound { get; set; }


    /// <summary>
    /// The ambient clip is attached to a positional source on this element. The final call shows
    /// the right indicator for an amount that was loaded with the entity.
    /// </summary>
    public override void Init(ElementEntity entity, string elementName, Vector3 position)
    {
        base.Init(entity, elementName, position);
        CheckoutSound = Singleton<SoundManager>.GetInstance().Create3DSource(transform, SoundGroup.FX, 1, 5, 0.75f, 1);
        CheckoutSound.clip = Singleton<SoundManager>.GetInstance().GetClip(SoundTag.AMBIENT_CHECKOUT_ATMO);

        OnAmountChanged(Amount);
    }

    /// <summary>
    /// Invoke with a zero delay defers the sprite update to Unity's invoke cycle instead of running
    /// it within this call.
    /// </summary>
    public override void OnPostInvalidate()
    {
        base.OnPostInvalidate();

        Invoke("UpdateOpenedState", 0);
        UpdateAccessPointInfoPointer();
    }
    public override void OnDeletion()
    {
        base.OnDeletion();

        UnBoundActor(true);
    }
    /// <summary>
    /// Amount is saved before the base handler and written back afterwards, so the money stored
    /// before the level change is kept and the indicator is refreshed through the setter.
    /// </summary>
    public override void OnLevelChanged(int level)
    {
        int amount = Amount;

        base.OnLevelChanged(level);

        Amount = amount;

        Invoke("UpdateOpenedState", 0);
    }
    public override bool IsSelectionEnabled(int level)
    {
        return Clickable;
    }
    public override void OnClick()
    {
        base.OnClick();
    }
    public override void OnMove(Vector3 fromPosition, Vector3 toPosition)
    {
        base.OnMove(fromPosition, toPosition);
    }
    public override bool IsSellable()
    {
        return false;
    }
    /// <summary>
    /// Staff may always interact. For a customer who is not at the head, an empty Queue1 is
    /// refilled from Queue2's head and the call returns false for now; otherwise the customer is
    /// registered in a queue through GetWaitingIndex. Only Queue1's head gets true, and only under
    /// the capacity and staffing rules.
    /// </summary>
    public override bool CanInteract(Actor actor, int queue = 0)
    {
        if (actor is Staff)
        {
            return true;
        }
        int index = Queue1.IndexOf(actor);
        bool isNext = index == 0;
        if (!isNext && Queue1.Count <= 0 && Queue2.Count > 0)
        {
            Actor actorToReplaceEmptyQ1 = Queue2.FirstOrDefault();
            if (actorToReplaceEmptyQ1 != null)
            {
                Queue2.Remove(actorToReplaceEmptyQ1);
                Queue1.Add(actorToReplaceEmptyQ1);
                return false;
            }
        }

        if (!isNext)
        {
            GetWaitingIndex(actor);
        }

        return !IsFull && ((IsStaffed || Singleton<GameManager>.GetInstance().Market.Level == 1) && isNext);
    }
    /// <summary>
    /// Staff with CASH_UP become the bound actor. A customer with CHECKOUT pays for the whole list,
    /// and the duration is at least one second longer than the list amount divided by Speed. For
    /// example, a list amount of 12 and a Speed of 3 give 5 seconds, unless the intent's own
    /// duration is longer. Sound and the staff reaction happen only when staffed.
    /// </summary>
    public override bool OnInteraction(Actor actor, Intent intent, out float duration)
    {
        base.OnInteraction(actor, intent, out duration);

        if (actor is Staff && intent == Intent.CASH_UP)
        {
            BoundActor(actor);

            duration = Intent.CASH_UP.GetDuration();

            return true;
        }

        if (actor is Customer && intent == Intent.CHECKOUT)
        {
            Customer customer = actor as Customer;

            DoPurchase(customer);

            duration = Mathf.Max(Intent.CHECKOUT.GetDuration(), (customer.ShoppingList.Amount / Speed) + 1);

            if (IsStaffed)
            {
                CheckoutSound.Play();

                Staff staff = GetBoundActor() as Staff;
                if (staff != null)
                {
                    staff.OnCashUp();
                }
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// Stops the checkout sound and notifies waiting customers. The sprite update is deferred as in
    /// OnPostInvalidate.
    /// </summary>
    public override void OnUnBoundActor(Actor actor)
    {
        base.OnUnBoundActor(actor);

        NotifyCustomersCashUp(this, true);
        CheckoutSound.Stop();

        Invoke("UpdateOpenedState", 0);
    }
    public override void OnBoundActor(Actor actor)
    {
        base.OnBoundActor(actor);

        Singleton<ElementManager>.GetInstance().NotifyCheckoutChanged(this);

        UpdateOpenedState();
    }
    public override void OnIndicatorClick(IndicatorTag tag, string subTag = null)
    {
        base.OnIndicatorClick(tag, subTag);

        if (tag == IndicatorTag.CASH_UP)
        {
            CashUp();
        }
    }
    /// <summary>
    /// Indicator level 3 means full, 2 means at least 80%, and 1 means anything lower that still
    /// allows a cash-up. For example, with capacity 1000 an amount of 850 gives level 2. Customers
    /// are notified only once the checkout is full.
    /// </summary>
    private void OnAmountChanged(float amount)
    {
        if (IsCashUpPossible())
        {
            int level = IsFull ? 3 : Saturation >= CASH_UP_SATURATION_FULL ? 2 : 1;
            SetIndicator(IndicatorTag.CASH_UP, level.ToString(), true);
        }
        else if(IsIndicatorActive)
        {
            HideIndicator();
        }

        if (IsFull)
        {
            // The camera centres on this checkout only when the MARKET_6 help step validates.
            if (Help.GetInstance().Validate(this, HelpTag.MARKET_6))
            {
                UI.GetInstance().CameraController.CenterCamera(this, CameraController.ZoomFocus);
            }

            Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_MONEY_FULL, false, 1.0f);
        }

        UpdateSaturationInfo();

        if (!IsFull)
        {
            return;
        }

        NotifyCustomersCashUp(this);
    }
    private void OnCapacityChanged()
    {
        UpdateSaturationInfo();
    }
    /// <summary>
    /// Trophy counters are tied to specific product group and index pairs. The quest counter
    /// receives the product group as its parameter. Impulse purchases count 1 per list item,
    /// whatever its amount.
    /// </summary>
    private void OnPurchase(Customer customer, ProductEntity product, int amount, bool isImpulsiveBuyingProduct = false)
    {
        if (product.Type == ProductGroup.FRUITS_AND_VEGETABLES && product.Index == 3)
        {
            Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TROPHY_SELL_BANANAS, amount);
        }
        else if (product.Type == ProductGroup.BACKERY && product.Index == 1)
        {
            Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TROPHY_SELL_BREAD, amount);
        }
        else if (product.Type == ProductGroup.FROZEN)
        {
            Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TROPHY_SELL_FROZEN_PRODUCTS, amount);
        }

        Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_SELL_PRODUCT_GROUP, amount, false, (int)product.Type);

        if (isImpulsiveBuyingProduct)
        {
            Singleton<StatisticsManager>.GetInstance().AddImpulsivePurchase(customer.AgeGroup, product, 1);
        }
        Singleton<StatisticsManager>.GetInstance().AddProductPurchase(customer.AgeGroup, product, amount);
    }
    /// <summary>
    /// Staff wait at the staff access point. A customer keeps the base position when Queue1 is
    /// empty or the position lies within the market size minus a 0.5 margin (&amp;&amp; binds
    /// tighter than ||). Otherwise the customer is placed along Queue2's direction, starting from
    /// Queue1's last member. The slot is the customer's Queue2 index, or Queue2.Count when not yet
    /// queued, and the spacing is QueueOffset plus 0.2 per market level.
    /// </summary>
    public override Vector3 GetWaitingPosition(Actor actor, int queue = 0)
    {
        QueueDirection = GetQueueDirection();

        if (actor is Staff)
        {
            return GetAccessPoint(actor);
        }

        Vector3 position = base.GetWaitingPosition(actor);
        var marketLevel = Singleton<GameManager>.GetInstance().Market.Level;
        var marketSize = Singleton<GameManager>.GetInstance().Market.Size;

        if (Queue1.Count <= 0 || position.x <= marketSize.x - 0.5f && position.z <= marketSize.y - 0.5f)
        {
            return position;
        }

        int index = Queue2.IndexOf(actor);
        QueueDirection = GetQueueDirection(actor);
        int amount = index >= 0 ? index : Queue2.Count;
        float distance = QueueOffset + (0.2f * marketLevel);
        Vector3 offset = IsFlipped ? new Vector3(0, 0, -0.5f) : new Vector3(-0.5f, 0, 0);

        return Queue1.Last().transform.position + offset + (QueueDirection * amount * distance);
    }
    /// <summary>
    /// With no actor or a Queue1 member, the direction runs along +z, or +x when flipped. For
    /// Queue2 members it turns to -x, or -z when flipped, so the second queue bends perpendicular
    /// to the first.
    /// </summary>
    public Vector3 GetQueueDirection(Actor actor = null)
    {
        if (actor == null)
        {
            return IsFlipped ? new Vector3(1, 0, 0) : new Vector3(0, 0, 1);
        }
        else if (Queue1.Contains(actor))
        {
            return IsFlipped ? new Vector3(1, 0, 0) : new Vector3(0, 0, 1);
        }
        else
        {
            return (IsFlipped ? new Vector3(0, 0, -1) : new Vector3(-1, 0, 0));
        }
    }
    /// <summary>
    /// Staff use the back side with a level-based offset, and the caller's back and offset
    /// arguments are ignored. Customers get a forward shift at market level 3 and above, which is
    /// added to the caller's offsets.
    /// </summary>
    public override Vector3 GetAccessPoint(Actor actor, bool back = false, float offsetX = 0, float offsetY = 0)
    {
        Vector2 offset = Vector2.zero;

        if (actor is Staff)
        {
            offset = GetAccessPointOffset(MarketLevel);
            return base.GetAccessPoint(actor, true, offset.x, offset.y);
        }

        if (MarketLevel == 3)
        {
            offset = new Vector2(0, -1);
        }
        if (MarketLevel >= 4)
        {
            offset = new Vector2(0, -0.75f);
        }

        return base.GetAccessPoint(actor, back, offsetX + offset.x, offsetY + offset.y);
    }
    public bool IsCashUpPossible()
    {
        return Saturation > CASH_UP_SATURATION_MINIMUM;
    }
    /// <summary>
    /// Setting Amount to 0 goes through the setter, which hides the indicator because saturation
    /// then falls below the minimum.
    /// </summary>
    public void CashUp()
    {
        if (!IsCashUpPossible())
        {
            return;
        }

        CashManager.GetInstance().DoTransaction(Currency.MONEY, Amount, false);

        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_COLLECT_MONEY, false, 1.0f);

        Amount = 0;

        Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_CASH_UP);
        Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_CASH_UP);
    }
    /// <summary>
    /// Both notification methods forward to ActorManager.OnCheckoutStaffed.
    /// </summary>
    public void NotifyCustomersCashUp(Checkout checkout, bool notifyAll = false)
    {
        Singleton<ActorManager>.GetInstance().OnCheckoutStaffed();
    }
    public void NotifyCustomersCheckoutStaffed(Checkout checkout)
    {
        Singleton<ActorManager>.GetInstance().OnCheckoutStaffed();
    }
    /// <summary>
    /// Each item costs its retail price times its amount, rounded up. For example, 1.2 × 3 = 3.6
    /// gives 4. The total is added in a single assignment, so OnAmountChanged runs once per
    /// customer.
    /// </summary>
    private void DoPurchase(Customer customer)
    {
        int price = 0;
        foreach (ShoppingList.Item item in customer.ShoppingList.Items)
        {
            ProductEntity product = Singleton<EntityLoader>.GetInstance().TryGetProduct(item.Product);

            OnPurchase(customer, product, item.Amount, item.IsImpulsBuyingItem);

            int sum = Mathf.CeilToInt(product.RetailPrice * item.Amount);
            price += sum;
        }

        Amount += price;

        if (customer.ShoppingList.IsComplete)
        {
            Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_SHOPPING_LIST);
        }
    }
    /// <summary>
    /// Only in debug builds, shows text such as "250 / 500 (50%)".
    /// </summary>
    private void UpdateSaturationInfo()
    {
        if (!GameManager.DEBUG_BUILD)
        {
            return;
        }

        SetInfoText(string.Format("{0} / {1} ({2:0}%)", Amount, Capacity, Saturation * 100.0f));
    }
    /// <summary>
    /// Staff offsets by market level: level 3 shifts one unit back, levels 4 and 5 shift
    /// diagonally, and all other levels use no offset.
    /// </summary>
    private Vector2 GetAccessPointOffset(int marketLevel)
    {
        switch (marketLevel)
        {
            case 3:
                return new Vector2(0f, -1f);
            case 4:
            case 5:
                return new Vector2(-0.5f, -0.75f);
            default:
                return Vector2.zero;
        }
    }
    private void UpdateOpenedState()
    {
        SetOpenedState(IsStaffed);
    }
    /// <summary>
    /// Only at market level 4 or above, and only when the first part has at least three sprites,
    /// sprite 1 shows the open state and sprite 2 the closed state.
    /// </summary>
    private void SetOpenedState(bool opened)
    {
        if (MarketLevel >= 4 && Parts[0].Sprites.Count > 2)
        {
            Parts[0].Sprites[1].enabled = opened;
            Parts[0].Sprites[2].enabled = !opened;
        }
    }
    private void UpdateAccessPointInfoPointer()
    {
        if (!GameManager.DEBUG_BUILD)
        {
            return;
        }

        UpdateInfoPointer(new Vector3[]{GetAccessPoint(null), GetAccessPoint(null, true)}, new Color[]{Color.magenta, Color.blue});
    }
    /// <summary>
    /// Customers face the bound staff member while the checkout is staffed. Otherwise a fixed
    /// direction is used, depending on orientation.
    /// </summary>
    public override Vector3 GetLookAtPosition(bool isStaff = false)
    {
        if (!isStaff && IsStaffed)
        {
            return m_BoundActor.transform.position;
        }

        return IsFlipped ? Actor.DIRECTION_WEST : Actor.DIRECTION_NORTH;
    }
    /// <summary>
    /// Removing from Queue1 promotes Queue2's head to the end of Queue1, so the overflow queue only
    /// holds customers while Queue1 is occupied.
    /// </summary>
    public override void RemoveActor(Actor actor)
    {
        if (actor != null && Queue2.Contains(actor))
        {
            Queue2.Remove(actor);
        }
        else if (actor != null && Queue1.Contains(actor))
        {
            Queue1.Remove(actor);
            Actor firstActorQueueTwo = Queue2.FirstOrDefault();

            if (firstActorQueueTwo == null)
            {
                return;
            }

            Queue2.Remove(firstActorQueueTwo);
            Queue1.Add(firstActorQueueTwo);
        }
    }
    /// <summary>
    /// An actor already queued gets its zero-based index in whichever queue holds it, so the index
    /// alone does not tell which queue that is. A new actor joins Queue1 when the slot after the
    /// current Queue1 members, measured from the access point, stays inside the market margin;
    /// otherwise it joins Queue2.
    /// </summary>
    public override int GetWaitingIndex(Actor actor, int queue = 0)
    {
        QueueDirection = GetQueueDirection();
        int queueIndex = Queue1.IndexOf(actor);
        int queueIndexTwo = Queue2.IndexOf(actor);

        if (queueIndex >= 0)
        {
            return queueIndex;
        }
        else if (queueIndexTwo >= 0)
        {
            return queueIndexTwo;
        }

        Vector3 accessPoint = GetAccessPoint(actor);
        int amount = Queue1.Count;

        float distance = QueueOffset + (0.2f * Singleton<GameManager>.GetInstance().Market.Level);
        Vector3 positionEstimateForQueue = accessPoint + (QueueDirection * amount * distance);
        if (positionEstimateForQueue.x <= Singleton<GameManager>.GetInstance().Market.Size.x-0.5f &&
            positionEstimateForQueue.z <= Singleton<GameManager>.GetInstance().Market.Size.y-0.5f)
        {
            RemoveEmptyActors(GetQueueIndex(Queue1));
            Queue1.Add(actor);
            return Queue1.Count - 1;
        }

        RemoveEmptyActors(GetQueueIndex(Queue2));
        Queue2.Add(actor);
        return Queue2.Count - 1;
    }
}
