using System;
using UnityEngine;

// NOTE: A member of staff: the market level hired for and the job chosen in the staff menu.
[Serializable]
public class StaffEntity : ActorEntity
{
    [SerializeField]
    private int m_MarketLevel = 1;

    [SerializeField]
    private Intent m_JobConstraint;

    public int MarketLevel
    {
        get { return m_MarketLevel; }
        set { m_MarketLevel = value; }
    }

    public Intent JobConstraint
    {
        get { return m_JobConstraint; }
        set { m_JobConstraint = value; }
    }
}
