using System;
using UnityEngine;

// NOTE: Amount is the cash in the register, Capacity the cash it holds.
[Serializable]
public class CheckoutEntity : StructureEntity
{
    [SerializeField]
    private int m_Amount;

    [SerializeField]
    private int m_Capacity = 1;

    public int Amount
    {
        get { return m_Amount; }
        set { m_Amount = value; }
    }

    public int Capacity
    {
        get { return m_Capacity; }
        set { m_Capacity = value; }
    }
}
