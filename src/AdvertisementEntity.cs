/*
 * Stores the advertised product, starting at fruits and vegetables, index 1, which is also the
 * default Advertisement.Init falls back to.
 */
using System;
using UnityEngine;

// NOTE: The product the advertisement shows.
[Serializable]
public class AdvertisementEntity : ElementEntity
{
    [SerializeField]
    private ProductGroup m_ProductGroup = ProductGroup.FRUITS_AND_VEGETABLES;

    [SerializeField]
    private int m_ProductIndex = 1;

    public ProductGroup ProductGroup
    {
        get { return m_ProductGroup; }
        set { m_ProductGroup = value; }
    }

    public int ProductIndex
    {
        get { return m_ProductIndex; }
        set { m_ProductIndex = value; }
    }
}
