using System;
using UnityEngine;

// NOTE: Capacity is the waste the compactor holds.
[Serializable]
public class CompactorEntity : ElementEntity
{
    [SerializeField]
    private int m_Capacity = 1;

    public int Capacity
    {
        get { return m_Capacity; }
        set { m_Capacity = value; }
    }
}
