/*
 * Lists per-product sales statistics as rows cloned from a template UIStatisticProductItem. Init
 * finds the template, clones it until there is one row per product counted by GameManager, and
 * fills the rows in order of most-purchased products. OnResume refills them. The purchase data is
 * indexed by age group, then product group minus one, then product index minus one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIStatisticsProductPanel : UIComponent
{
    private GameObject m_FirstProductItem;
    private readonly List<UIStatisticProductItem> m_ProductItems = new List<UIStatisticProductItem>();
    private readonly List<GameObject> m_Clones = new List<GameObject>();
    private bool m_IsInitialized;

    int m_Count;

    public Button ScrollButton { get; private set; }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        ScrollButton = GetComponent<Button>();

        // The template row is looked up only while no row is listed yet.
        if (m_ProductItems.Count < 1)
        {
            GetFirstItem();
        }
        
        // Stored so that SetItems can detect when the row count no longer matches the product
        // count.
        m_Count = Singleton<GameManager>.GetInstance().GetProductCount();

        SetList(m_Count);
        SetItems();

        var snapping = GetComponentInChildren<SnappingScrollbarConflict>();
        snapping.Init(GetComponentInParent<ScrollRect>(), GetComponentInParent<SnappingScrollbar>());

        base.Init(canvas, active);

        m_IsInitialized = true;
    }

    public override void OnResume()
    {
        if (m_IsInitialized)
        {
            SetItems();
        }

        base.OnResume();
    }

    private void SetItems()
    {
        int tmpCount = m_ProductItems.Count;

        // On a mismatch the clones are destroyed and only the template row stays in
        // m_ProductItems.
        if (tmpCount != m_Count)
            DestroyList();

        int[] saleCounter;
        
        var tmpList = StatisticsManager.GetInstance().GetProductPurchases();
        var tmpImpulsiveList = StatisticsManager.GetInstance().GetImpulsivePurchases();
        // Each entry pairs a product group (Key) with a 1-based product index (Value), in
        // most-purchased order.
        var tmpProductArray = StatisticsManager.GetInstance().GetMostPurchasedProducts(out saleCounter);

        try
		{
			for (int i = 0; i < m_Count; i++)
			{
				// Without impulsive data, every impulsive count is shown as 0.
				if (tmpImpulsiveList == null)
				{
					// Worked example: a Key whose int value is 2 and a Value of 3 read
					// tmpList[age][1][2] for each of the three age groups.
					m_ProductItems[i].SetProductStatistic(
						tmpProductArray[i].Key, tmpProductArray[i].Value,
						tmpList[0][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1],
						tmpList[1][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1],
						tmpList[2][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1],
						0, 0, 0);
				}
				else
				{
					m_ProductItems[i].SetProductStatistic(
						tmpProductArray[i].Key, tmpProductArray[i].Value,
						tmpList[0][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1],
						tmpList[1][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1],
						tmpList[2][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1],
						tmpImpulsiveList[0][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1],
						tmpImpulsiveList[1][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1],
						tmpImpulsiveList[2][(int)tmpProductArray[i].Key - 1][tmpProductArray[i].Value - 1]);
				}
			}
		}
		catch (System.IndexOutOfRangeException)
		{
			// Fail silently to prevent annoying error messages
		}
    }

    void SetList(int count)
    {
        // Starts at 1 because the template is row 0: a count of 5 adds clones named "Coloumn (1)"
        // to "Coloumn (4)", and a count of 1 or less adds none.
        for (int i = 1; i < count; i++)
        {
            var copy = Instantiate(m_FirstProductItem);
            copy.transform.SetParent(m_FirstProductItem.transform.parent);
            copy.transform.localScale = Vector3.one;
            copy.name = "Coloumn (" + i + ")";

            var script = copy.GetComponentInChildren<UIStatisticProductItem>();
            // Each clone is initialized at once so its cached Text, Image and Scrollbar references
            // exist before SetItems writes to it.
            script.Init(CanvasTag.SCREEN);
            m_ProductItems.Add(script);

            m_Clones.Add(copy);
        }
    }

    void DestroyList()
    {
        // The template is never in m_Clones, so it survives and GetFirstItem lists it again
        // afterwards.
        for (int i = 0; i < m_Clones.Count; i++)
        {
            Destroy(m_Clones[i]);
        }

        m_Clones.Clear();
        m_ProductItems.Clear();

        GetFirstItem();
    }

    void GetFirstItem()
    {
        // Follows a fixed chain of child indices down to the template row; changing the prefab
        // hierarchy breaks this lookup.
        m_FirstProductItem = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject;
        m_ProductItems.Add(m_FirstProductItem.GetComponentInChildren<UIStatisticProductItem>());
        m_ProductItems[ 0 ].Init(CanvasTag.SCREEN);
    }
}
