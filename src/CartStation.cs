using UnityEngine;

// NOTE: The cart station in front of the market: customers with a long shopping list queue up to grab a cart and bring
// it back when they leave. It holds the entity's Capacity of carts; fixed in place.
public class CartStation : Element
{
    private int m_TakenCarts;

    public new CartStationEntity Entity
    {
        get { return (CartStationEntity)(m_Entity ?? (m_Entity = new CartStationEntity())); }
        set { m_Entity = value; }
    }

    public int Capacity
    {
        get { return Entity.Capacity; }
    }

    public int Count
    {
        get { return Mathf.Max(0, Capacity - m_TakenCarts); }
    }

    public bool IsEmpty
    {
        get { return Count <= 0; }
    }

    public override void Init(ElementEntity entity, string name, Vector3 position)
    {
        base.Init(entity, name, position);

        Movable = false;
        QueueDirection = GetQueueDirection();
        UpdateInfo();
    }

    public override bool IsSelectionEnabled(int level)
    {
        return Clickable && level == 0;
    }

    public override bool IsMovementEnabled()
    {
        return false;
    }

    public override bool IsSellable()
    {
        return false;
    }

    public override void OnFlip()
    {
        base.OnFlip();

        QueueDirection = GetQueueDirection();
    }

    public override bool UpgradeLevel()
    {
        bool upgraded = base.UpgradeLevel();
        UpdateInfo();
        return upgraded;
    }

    public override bool OnInteraction(Actor actor, Intent intent, out float duration)
    {
        base.OnInteraction(actor, intent, out duration);

        if (intent == Intent.GRAB_CART)
        {
            duration = Intent.GRAB_CART.GetDuration();
            return GrabCart();
        }

        if (intent == Intent.RETURN_CART)
        {
            duration = Intent.RETURN_CART.GetDuration();
            ReturnCart();
            return true;
        }

        return false;
    }

    // NOTE: Away from the station, the way its queue grows.
    public Vector3 GetQueueDirection()
    {
        return IsFlipped ? new Vector3(-1, 0, 0) : new Vector3(0, 0, -1);
    }

    public bool GrabCart()
    {
        if (IsEmpty)
        {
            return false;
        }

        m_TakenCarts++;
        UpdateInfo();
        return true;
    }

    public void ReturnCart()
    {
        m_TakenCarts = Mathf.Max(0, m_TakenCarts - 1);
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        if (!GameManager.DEBUG_BUILD)
        {
            return;
        }

        SetInfoText(string.Format("{0} / {1}", Count, Capacity));
    }
}
