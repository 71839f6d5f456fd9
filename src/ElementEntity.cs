using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: An element of the market grid: its cell, flip, parts (cell offsets, (0,0) first, for elements of more
// than one cell), levels and prices. Its id names its kind, market level and level (IDFactory).
[Serializable]
public class ElementEntity : Entity, IElementMapable
{
    [SerializeField]
    private Vector2 m_Position;

    [SerializeField]
    private bool m_IsFlipped;

    [SerializeField]
    private int m_Height = 1;

    [SerializeField]
    private int m_MarketLevel = 1;

    [SerializeField]
    private int m_Level = 1;

    [SerializeField]
    private int m_LevelMax = 1;

    [SerializeField]
    private Currency m_Currency;

    [SerializeField]
    private float m_Price;

    [SerializeField]
    private float m_UpgradePrice;

    [SerializeField]
    private List<Quantity> m_AdditionalUpgradeCosts = new List<Quantity>();

    [SerializeField]
    private List<SVector2> m_Parts = new List<SVector2>();

    public Vector2 Position
    {
        get { return m_Position; }
        set { m_Position = value; }
    }

    public bool IsFlipped
    {
        get { return m_IsFlipped; }
        set { m_IsFlipped = value; }
    }

    public int Height
    {
        get { return m_Height; }
        set { m_Height = value; }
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

    public int LevelMax
    {
        get { return m_LevelMax; }
        set { m_LevelMax = value; }
    }

    public bool IsFullyUpgraded
    {
        get { return Level >= LevelMax; }
    }

    // NOTE: Market levels completed by upgrades: each market level before this one, and this one once fully upgraded.
    public int GlobalUpgradeLevel
    {
        get { return MarketLevel - 1 + (IsFullyUpgraded ? 1 : 0); }
    }

    public Currency Currency
    {
        get { return m_Currency; }
        set { m_Currency = value; }
    }

    public float Price
    {
        get { return m_Price; }
        set { m_Price = value; }
    }

    // NOTE: Money to pay for the next level.
    public float UpgradePrice
    {
        get { return m_UpgradePrice; }
        set { m_UpgradePrice = value; }
    }

    public List<Quantity> AdditionalUpgradeCosts
    {
        get { return m_AdditionalUpgradeCosts ?? (m_AdditionalUpgradeCosts = new List<Quantity>()); }
        set { m_AdditionalUpgradeCosts = value; }
    }

    // NOTE: The upgrade price in money followed by the additional upgrade costs.
    public List<Quantity> UpgradeCosts
    {
        get
        {
            List<Quantity> costs = new List<Quantity>();
            if (UpgradePrice > 0)
            {
                costs.Add(new Quantity(Currency.MONEY, (int)UpgradePrice));
            }
            costs.AddRange(AdditionalUpgradeCosts);
            return costs;
        }
    }

    public List<SVector2> Parts
    {
        get { return m_Parts ?? (m_Parts = new List<SVector2>()); }
        set { m_Parts = value; }
    }

    public List<SVector2> FlippedParts
    {
        get { return Parts.Select(p => (SVector2)((Vector2)p).Invert()).ToList(); }
    }

    public List<SVector2> FlipDependendParts
    {
        get { return IsFlipped ? FlippedParts : Parts; }
    }

    public bool HasMultiParts
    {
        get { return Parts.Count > 1; }
    }

    // NOTE: Locked until the market reaches the element's market level.
    public virtual bool IsLocked()
    {
        Market market = Singleton<GameManager>.GetInstance().Market;
        return market != null && MarketLevel > market.Level;
    }
}
