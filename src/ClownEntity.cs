using System;
using UnityEngine;

// NOTE: Chances in percent that a carnival clown leaves the market or dances.
[Serializable]
public class ClownEntity : ActorEntity
{
    [SerializeField]
    private int m_MarketExitChance;

    [SerializeField]
    private int m_DanceChance;

    public int MarketExitChance
    {
        get { return m_MarketExitChance; }
        set { m_MarketExitChance = value; }
    }

    public int DanceChance
    {
        get { return m_DanceChance; }
        set { m_DanceChance = value; }
    }
}
