using System;
using UnityEngine;

// NOTE: An amount of a currency: a price, a reward, a cost.
[Serializable]
public class Quantity
{
    [SerializeField]
    private Currency m_Currency;

    [SerializeField]
    private int m_Amount;

    public Currency Currency
    {
        get { return m_Currency; }
    }

    public int Amount
    {
        get { return m_Amount; }
    }

    public Quantity(Currency currency, int amount)
    {
        m_Currency = currency;
        m_Amount = amount;
    }
}
