using System;
using System.Collections.Generic;
using UnityEngine;

// NOTE: NewProducts are the products a supplier of this level brings (index 1 = a new product group).
[Serializable]
public class SupplierEntity : StructureEntity
{
    [SerializeField]
    private List<Product> m_NewProducts = new List<Product>();

    public List<Product> NewProducts
    {
        get { return m_NewProducts ?? (m_NewProducts = new List<Product>()); }
        set { m_NewProducts = value; }
    }

    public float Progress
    {
        get { return LevelMax > 0 ? (float)Level / LevelMax : 1f; }
    }
}
