using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: Keeps what the statistics tab shows: the customers per age group (all who left the market since it opened,
// and those in it now), their happiness per game day, and the products bought (on impulse) per age group.
// Saved with the game (SaveUtils, "statistics"); age groups are 0 young, 1 adult, 2 elder.
public class StatisticsManager : Singleton<StatisticsManager>, ISaveable<StatisticsEntity>
{
    public const int AGE_GROUPS = StatisticsEntity.AGE_GROUPS;
    public const int PERIOD_WEEK = 0;
    public const int PERIOD_MONTH = 1;
    public const int PERIOD_YEAR = 2;
    public const int WEEK_DAYS = 7;
    public const int YEAR_MONTHS = 12;

    private StatisticsEntity m_Entity = new StatisticsEntity();
    private bool m_IsLoaded;

    // NOTE: Reads the saved statistics once; reload reads them again.
    public void Load(bool reload)
    {
        if (m_IsLoaded && !reload)
        {
            return;
        }
        SaveUtils.Load(this, this, ResourceManager.FILE_NAME_STATISTICS, null, -1);
    }

    public void Save()
    {
        SaveUtils.Save(this, this, ResourceManager.FILE_NAME_STATISTICS);
    }

    public void Clear()
    {
        m_Entity = new StatisticsEntity();
        m_IsLoaded = true;
    }

    public StatisticsEntity GetEntity()
    {
        return m_Entity;
    }

    public void OnPreSave(StatisticsEntity entity)
    {
    }

    public void OnPostSave(StatisticsEntity entity)
    {
    }

    public void OnLoad(StatisticsEntity entity)
    {
        m_Entity = entity ?? new StatisticsEntity();
        m_IsLoaded = true;
    }

    // NOTE: A customer of the age group left the market on the game day with this happiness (0..1).
    public void AddHappinessValue(int ageGroup, float value, int day)
    {
        StatisticsEntity.Day entry = m_Entity.Days.Find(d => d.Index == day);
        if (entry == null)
        {
            entry = new StatisticsEntity.Day { Index = day };
            m_Entity.Days.Add(entry);
        }
        entry.Customers[ageGroup]++;
        entry.Happiness[ageGroup] += value;
    }

    public void AddProductPurchase(int ageGroup, ProductEntity product, int amount)
    {
        GetPurchase(ageGroup, product).Amount += amount;
    }

    public void AddImpulsivePurchase(int ageGroup, ProductEntity product, int amount)
    {
        GetPurchase(ageGroup, product).ImpulsiveAmount += amount;
    }

    public int[] GetTotalCustomerNumber()
    {
        int[] numbers = new int[AGE_GROUPS];
        m_Entity.Days.ForEach(d =>
        {
            for (int i = 0; i < AGE_GROUPS; i++)
            {
                numbers[i] += d.Customers[i];
            }
        });
        return numbers;
    }

    public int[] GetCurrentCustomerNumber()
    {
        int[] numbers = new int[AGE_GROUPS];
        Singleton<ActorManager>.GetInstance().Customers.ForEach(c => numbers[c.AgeGroup]++);
        return numbers;
    }

    // NOTE: The average happiness per age group, oldest first, ending today: the last 7 or 30 game days
    // (period 0, 1) or the last 12 months of 30 days (period 2); 0 where no customer left.
    public float[][] GetHappiness(int period)
    {
        bool months = period == PERIOD_YEAR;
        int count = months ? YEAR_MONTHS : (period == PERIOD_MONTH ? GameClock.MONTH_DAYS : WEEK_DAYS);
        int length = months ? GameClock.MONTH_DAYS : 1;
        int last = months ? GameClock.GetInstance().Months : GameClock.GetInstance().Days;
        float[][] values = new float[AGE_GROUPS][];
        for (int i = 0; i < AGE_GROUPS; i++)
        {
            values[i] = new float[count];
        }
        for (int j = 0; j < count; j++)
        {
            int from = (last - count + 1 + j) * length;
            List<StatisticsEntity.Day> days = m_Entity.Days.FindAll(d => d.Index >= from && d.Index < from + length);
            for (int i = 0; i < AGE_GROUPS; i++)
            {
                int customers = days.Sum(d => d.Customers[i]);
                values[i][j] = customers > 0 ? days.Sum(d => d.Happiness[i]) / customers : 0f;
            }
        }
        return values;
    }

    // NOTE: Amounts bought, indexed [age group][(int)product group - 1][product index - 1].
    public int[][][] GetProductPurchases()
    {
        return GetPurchases(false);
    }

    public int[][][] GetImpulsivePurchases()
    {
        return GetPurchases(true);
    }

    // NOTE: Every product of the catalogue, the most bought first, with its amounts bought; max > 0 takes the first max.
    public KeyValuePair<ProductGroup, int>[] GetMostPurchasedProducts(out int[] counts, int max = 0)
    {
        var products = Singleton<EntityLoader>.GetInstance().Products
            .Where(p => p.Type != ProductGroup.NONE)
            .Select(p => new KeyValuePair<ProductGroup, int>(p.Type, p.Index))
            .Distinct()
            .Select(p => new { Product = p, Count = m_Entity.Purchases.Where(e => e.Type == p.Key && e.Index == p.Value).Sum(e => e.Amount) })
            .OrderByDescending(p => p.Count)
            .ToList();
        if (max > 0)
        {
            products = products.Take(max).ToList();
        }
        counts = products.Select(p => p.Count).ToArray();
        return products.Select(p => p.Product).ToArray();
    }

    private StatisticsEntity.Purchase GetPurchase(int ageGroup, ProductEntity product)
    {
        StatisticsEntity.Purchase purchase = m_Entity.Purchases.Find(p => p.AgeGroup == ageGroup && p.Type == product.Type && p.Index == product.Index);
        if (purchase == null)
        {
            purchase = new StatisticsEntity.Purchase { AgeGroup = ageGroup, Type = product.Type, Index = product.Index };
            m_Entity.Purchases.Add(purchase);
        }
        return purchase;
    }

    private int[][][] GetPurchases(bool impulsive)
    {
        int groups = ((ProductGroup[])Enum.GetValues(typeof(ProductGroup))).Max(g => (int)g);
        int[] sizes = new int[groups];
        foreach (ProductEntity product in Singleton<EntityLoader>.GetInstance().Products.Where(p => p.Type != ProductGroup.NONE))
        {
            sizes[(int)product.Type - 1] = Mathf.Max(sizes[(int)product.Type - 1], product.Index);
        }
        m_Entity.Purchases.ForEach(p => sizes[(int)p.Type - 1] = Mathf.Max(sizes[(int)p.Type - 1], p.Index));

        int[][][] purchases = new int[AGE_GROUPS][][];
        for (int i = 0; i < AGE_GROUPS; i++)
        {
            purchases[i] = new int[groups][];
            for (int j = 0; j < groups; j++)
            {
                purchases[i][j] = new int[sizes[j]];
            }
        }
        m_Entity.Purchases.ForEach(p => purchases[p.AgeGroup][(int)p.Type - 1][p.Index - 1] += impulsive ? p.ImpulsiveAmount : p.Amount);
        return purchases;
    }
}
