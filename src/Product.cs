/*
 * Identifies a product kind by group and index, with a string ID such as "Product_t3_i2" for group
 * 3, index 2, and a numeric hash that gives back the group.
 */
using System;
using UnityEngine;

// NOTE: A product kind (group and index) with value equality; its hash code is 100 * group + index.
[Serializable]
public class Product
{
    private const int HASH_GROUP_FACTOR = 100;

    [SerializeField]
    private ProductGroup m_Type;

    [SerializeField]
    private int m_Index;

    public Product()
    {
    }

    public Product(ProductGroup type, int index)
    {
        m_Type = type;
        m_Index = index;
    }

    /// <summary>
    /// Copy constructor; a null product throws NullReferenceException.
    /// </summary>
    public Product(Product product) : this(product.Type, product.Index)
    {
    }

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

    public string ID
    {
        get { return GetID(Type, Index); }
    }

    public static string GetID(ProductGroup type, int index)
    {
        return string.Format("Product_t{0}_i{1}", (int)type, index);
    }

    public static int GetHashCode(ProductGroup type, int index)
    {
        // Group 5 with index 7 gives 507; the hash stays unique only while the index stays within
        // 0 to 99.
        return (int)type * HASH_GROUP_FACTOR + index;
    }

    public static ProductGroup GetType(int hashCode)
    {
        // Recovers the group by integer division, 507 / 100 = 5; the index part is dropped.
        return (ProductGroup)(hashCode / HASH_GROUP_FACTOR);
    }

    public override int GetHashCode()
    {
        return GetHashCode(Type, Index);
    }

    public override bool Equals(object obj)
    {
        Product product = obj as Product;
        // Equality matches GetHashCode: same group and same index.
        return product != null && product.Type == Type && product.Index == Index;
    }

    public override string ToString()
    {
        return ID;
    }
}
