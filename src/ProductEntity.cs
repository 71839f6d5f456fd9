/*
 * Serializable catalogue record for one product. Its Product property builds a fresh Product key
 * from Type and Index on each read, so product comparisons rely on value equality rather than on
 * this entity.
 */
using System;
using UnityEngine;

// NOTE: A product of the catalogue (Scriptables/Products): group, index (1-based; 0 is a shelf's blank product),
// the market level that brings it, prices and freshness (Health 1 = fresh, lost by Degeneration).
[Serializable]
public class ProductEntity : Entity
{
    [SerializeField]
    private ProductGroup m_Type;

    [SerializeField]
    private int m_Index;

    /// <summary>
    /// New entries start at market level 1 and, below, with Health 1, unless the data sets other
    /// values.
    /// </summary>
    [SerializeField]
    private int m_Level = 1;

    [SerializeField]
    private string m_Name;

    [SerializeField]
    private float m_RetailPrice;

    [SerializeField]
    private float m_PurchasePrice;

    [SerializeField]
    private float m_Health = 1f;

    [SerializeField]
    private float m_Degeneration;

    public ProductGroup Type
    {
        get { return m_Type; }
        set { m_Type = value; }
    }

    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

    public int Level
    {
        get { return m_Level; }
        set { m_Level = value; }
    }

    public string Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    public float RetailPrice
    {
        get { return m_RetailPrice; }
        set { m_RetailPrice = value; }
    }

    public float PurchasePrice
    {
        get { return m_PurchasePrice; }
        set { m_PurchasePrice = value; }
    }

    public float Health
    {
        get { return m_Health; }
        set { m_Health = value; }
    }

    public float Degeneration
    {
        get { return m_Degeneration; }
        set { m_Degeneration = value; }
    }

    public Product Product
    {
        // Returns a new instance per call; compare with Equals, not ==, since Product does not
        // overload == and == compares references.
        get { return new Product(Type, Index); }
    }
}
