using System;
using UnityEngine;

// NOTE: A shelf of a product group: its product (index 0 = blank), the stock (Amount of Capacity).
[Serializable]
public class ShelfEntity : ElementEntity
{
    [SerializeField]
    private ProductGroup m_Type;

    [SerializeField]
    private ProductEntity m_Product = new ProductEntity();

    [SerializeField]
    private int m_Amount;

    [SerializeField]
    private int m_Capacity = 1;

    public ProductGroup Type
    {
        get { return m_Type; }
        set { m_Type = value; }
    }

    public ProductEntity Product
    {
        get { return m_Product; }
        set { m_Product = value; }
    }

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

    // NOTE: Products of the group up to this market level; unlocked only: also up to the supplier's level.
    public int GetProductCount(bool unlockedOnly)
    {
        return Type.GetProductCount(MarketLevel, unlockedOnly ? GetSupplierLevel() : -1);
    }

    // NOTE: The product chosen is the one on the shelf, and the shelf is not full.
    public bool IsFillUpPossible(int productIndex)
    {
        return Product != null && Product.Index == productIndex && Amount < Capacity;
    }

    // NOTE: A group new at this market level waits for the supplier level that brings it.
    public override bool IsLocked()
    {
        if (base.IsLocked())
        {
            return true;
        }
        Market market = Singleton<GameManager>.GetInstance().Market;
        return market != null && Type.GetMarketLevel() == market.Level && Type.GetSupplierLevel() > GetSupplierLevel();
    }

    private static int GetSupplierLevel()
    {
        Market market = Singleton<GameManager>.GetInstance().Market;
        Supplier supplier = market != null && market.Environment != null ? market.Environment.Supplier : null;
        return supplier != null ? supplier.Level : 0;
    }
}
