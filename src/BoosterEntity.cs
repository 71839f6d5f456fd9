using System;
using UnityEngine;

// NOTE: A booster of the inventory; the boosters owned are counted in its Currency (100 + type) by the CashManager.
[Serializable]
public class BoosterEntity : Entity
{
    private const int CURRENCY_OFFSET = 100;

    [SerializeField]
    private BoosterType m_Type = BoosterType.CLEAN_UP;

    [SerializeField]
    private Quantity m_Price;

    public BoosterType Type
    {
        get { return m_Type; }
        set { m_Type = value; }
    }

    public Quantity Price
    {
        get { return m_Price; }
        set { m_Price = value; }
    }

    public Currency Currency
    {
        get { return (Currency)(CURRENCY_OFFSET + (int)Type); }
    }

    public int Amount
    {
        get { return CashManager.GetInstance().GetValue(Currency); }
    }

    // NOTE: Set when the booster is dropped onto the market instead of tapped (no confirmation dialog then).
    public bool DragActivation { get; set; }

    public bool DoTransaction(int amount)
    {
        return CashManager.GetInstance().DoTransaction(Currency, amount);
    }

    // NOTE: Locked while none is owned; buying one (the upgrade button) stays possible.
    public bool IsLocked()
    {
        return Amount <= 0;
    }
}
