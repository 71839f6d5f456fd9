using System;
using UnityEngine;

// NOTE: A customer's cart for a market level and cart station level (IDFactory.GetCartId); Capacity is the
// number of products it holds beyond the customer's own.
[Serializable]
public class CartEntity : Entity
{
    [SerializeField]
    private CartType m_Type;

    [SerializeField]
    private int m_MarketLevel = 1;

    [SerializeField]
    private int m_Level = 1;

    [SerializeField]
    private int m_Capacity;

    public CartType Type
    {
        get { return m_Type; }
        set { m_Type = value; }
    }

    public int MarketLevel
    {
        get { return m_MarketLevel; }
        set { m_MarketLevel = value; }
    }

    public int Level
    {
        get { return m_Level; }
        set { m_Level = value; }
    }

    public int Capacity
    {
        get { return m_Capacity; }
        set { m_Capacity = value; }
    }
}
