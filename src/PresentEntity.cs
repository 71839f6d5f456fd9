/*
 * Serializable catalogue data for one present. Rewards lists the currencies it can pay out, with a
 * separate amount field for money, LP, happiness and premium, plus a RewardDefault value. Every
 * property is a plain get and set over a serialized field, so Unity and code edit the same
 * storage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// NOTE: A present size: the currencies it may hold and the amount given per kind of currency.
[Serializable]
public class PresentEntity : Entity
{
    [SerializeField]
    private List<Currency> m_Rewards = new List<Currency>();

    [SerializeField]
    private int m_RewardAmountMoney;

    [SerializeField]
    private int m_RewardAmountLP;

    [SerializeField]
    private int m_RewardAmountHappiness;

    [SerializeField]
    private int m_RewardAmountPremium;

    [SerializeField]
    private int m_RewardDefault;

    public List<Currency> Rewards
    {
        get { return m_Rewards; }
        set { m_Rewards = value; }
    }

    public int RewardAmountMoney
    {
        get { return m_RewardAmountMoney; }
        set { m_RewardAmountMoney = value; }
    }

    public int RewardAmountLP
    {
        get { return m_RewardAmountLP; }
        set { m_RewardAmountLP = value; }
    }

    public int RewardAmountHappiness
    {
        get { return m_RewardAmountHappiness; }
        set { m_RewardAmountHappiness = value; }
    }

    public int RewardAmountPremium
    {
        get { return m_RewardAmountPremium; }
        set { m_RewardAmountPremium = value; }
    }

    public int RewardDefault
    {
        get { return m_RewardDefault; }
        set { m_RewardDefault = value; }
    }
}
