using System;
using UnityEngine;

// NOTE: A quest: a tutorial step (its market level comes from its tag) or a quest of the Quests data, open from its
// market level on. Its reward is the quantity, or a present of its size.
[Serializable]
public class QuestEntity : AchievableEntity
{
    // NOTE: The present sizes as the quest tab names them.
    public static class QUEST_PRESENT_TYPE
    {
        public const PresentTag NONE = PresentTag.NONE;
    }

    [SerializeField]
    private int m_MarketLevel = 1;

    [SerializeField]
    private Currency m_Currency;

    [SerializeField]
    private int m_Reward;

    [SerializeField]
    private PresentTag m_PresentSize;

    public bool IsTutorial
    {
        get { return Tag.IsTutorial(); }
    }

    public int MarketLevel
    {
        get { return IsTutorial ? Tag.GetMarketLevel() : m_MarketLevel; }
    }

    public Currency Currency
    {
        get { return m_Currency; }
    }

    public int Reward
    {
        get { return m_Reward; }
    }

    public Quantity Quantity
    {
        get { return new Quantity(m_Currency, m_Reward); }
    }

    public PresentTag PresentSize
    {
        get { return m_PresentSize; }
    }
}
