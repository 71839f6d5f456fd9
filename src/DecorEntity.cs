/*
 * A decoration is locked when the base element rule locks it, or when its trophy condition names a
 * trophy that is still pending.
 */
using System;
using UnityEngine;

// NOTE: Condition is the trophy that unlocks the decoration (NONE: the market level alone).
[Serializable]
public class DecorEntity : ElementEntity
{
    [SerializeField]
    private DecorType m_DecoType;

    [SerializeField]
    private AchievableTag m_Condition;

    public DecorType DecoType
    {
        get { return m_DecoType; }
        set { m_DecoType = value; }
    }

    public AchievableTag Condition
    {
        get { return m_Condition; }
        set { m_Condition = value; }
    }

    public override bool IsLocked()
    {
        if (base.IsLocked())
        {
            // The base lock wins before any trophy lookup is made.
            return true;
        }
        if (Condition == AchievableTag.NONE)
        {
            return false;
        }
        AchievableEntity trophy = Singleton<AchievableManager>.GetInstance().GetTrophy(Condition);
        // A trophy the manager does not return leaves the decoration unlocked.
        return trophy != null && trophy.IsPending;
    }
}
