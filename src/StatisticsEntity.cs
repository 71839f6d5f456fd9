/*
 * Holds the saved statistics as two flat lists that Unity serializes: day records with one array
 * slot per age group, and purchase records each keyed by age group, product group and product
 * index. Both list getters create a list if it is null, so a deserialized object without one still
 * yields an empty list that callers can add to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// NOTE: The saved statistics: per game day the customers who left and the sum of their happiness, per age group;
// per age group and product the amounts bought and bought on impulse.
[Serializable]
public class StatisticsEntity
{
    public const int AGE_GROUPS = 3;

    [Serializable]
    public class Day
    {
        [SerializeField]
        private int m_Index;

        [SerializeField]
        private int[] m_Customers = new int[AGE_GROUPS];

        /// <summary>
        /// A running sum, not an average: divide by the matching Customers slot for the mean, e.g.
        /// 2.4 over 3 customers gives 0.8.
        /// </summary>
        [SerializeField]
        private float[] m_Happiness = new float[AGE_GROUPS];

        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }

        public int[] Customers
        {
            // Returns the stored array itself, so increments made by callers change the saved
            // counts in place.
            get { return m_Customers; }
        }

        public float[] Happiness
        {
            get { return m_Happiness; }
        }
    }

    [Serializable]
    public class Purchase
    {
        [SerializeField]
        private int m_AgeGroup;

        [SerializeField]
        private ProductGroup m_Type;

        /// <summary>
        /// Product index within its group; AgeGroup, Type and Index together pick out one record.
        /// </summary>
        [SerializeField]
        private int m_Index;

        [SerializeField]
        private int m_Amount;

        [SerializeField]
        private int m_ImpulsiveAmount;

        public int AgeGroup
        {
            get { return m_AgeGroup; }
            set { m_AgeGroup = value; }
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

        public int Amount
        {
            get { return m_Amount; }
            set { m_Amount = value; }
        }

        public int ImpulsiveAmount
        {
            get { return m_ImpulsiveAmount; }
            set { m_ImpulsiveAmount = value; }
        }
    }

    [SerializeField]
    private List<Day> m_Days = new List<Day>();

    [SerializeField]
    private List<Purchase> m_Purchases = new List<Purchase>();

    public List<Day> Days
    {
        get { return m_Days ?? (m_Days = new List<Day>()); }
    }

    public List<Purchase> Purchases
    {
        get { return m_Purchases ?? (m_Purchases = new List<Purchase>()); }
    }
}
