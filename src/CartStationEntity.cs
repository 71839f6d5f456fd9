using System;
using UnityEngine;

// NOTE: Capacity is the number of carts the station holds.
[Serializable]
public class CartStationEntity : StructureEntity
{
    [SerializeField]
    private int m_Capacity = 1;

    public int Capacity
    {
        get { return m_Capacity; }
        set { m_Capacity = value; }
    }
}
