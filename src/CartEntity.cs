using System;
using UnityEngine;

// NOTE: A customer's cart for a market level and cart station level (IDFactory.GetCartId); Capacity is the
// number of products it holds beyond the customer's own.
[Serializable]
public class CartEntity : Entity
{
    [SerializeField]
    private int m_Capacity;

    public int Capacity
    {
        get { return m_Capacity; }
        set { m_Capacity = value; }
    }
}
