/*
 * Keeps a customer's serializable list of items, each with a demand, an amount taken and a count
 * of checks. Next chooses the item to look for: the most recently updated item while it is still
 * open, else the open item checked the fewest times. Update adds taken units and records that item
 * as LatestItem. Complete items and those given up after too many checks are skipped.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class ShoppingList
{
    [Serializable]
    public class Item
    {
        /// <summary>
        /// An item still incomplete after two checks counts as failed.
        /// </summary>
        private const int TIMES_CHECKED_MAX = 2;

        [SerializeField]
        private Product m_Product;

        [SerializeField]
        private int
            m_Demand,
            m_Amount,
            m_TimesChecked;

        [SerializeField]
        private bool
            m_IsImpulsBuyingItem,
            m_Complete;

        public Item(Product product, int demand, bool isImpulsBuyingItem)
        {
            m_Product = product;
            m_Demand = demand;
            m_IsImpulsBuyingItem = isImpulsBuyingItem;
        }

        public Product Product
        {
            get { return m_Product; }
        }

        public int Demand
        {
            get { return m_Demand; }
            set { m_Demand = value; }
        }

        public int Amount
        {
            get { return m_Amount; }
            set { m_Amount = value; }
        }

        public bool IsImpulsBuyingItem
        {
            get { return m_IsImpulsBuyingItem; }
        }

        public int TimesChecked
        {
            get { return m_TimesChecked; }
            set { m_TimesChecked = value; }
        }

        public bool Complete
        {
            get { return m_Complete; }
            set { m_Complete = value; }
        }

        // An item the customer has looked for in vain too often is given up.
        public bool Failed
        {
            get { return !IsComplete() && m_TimesChecked >= TIMES_CHECKED_MAX; }
        }

        public bool IsComplete()
        {
            // Example: demand 3 with 3 taken is complete even when the Complete flag is false.
            return m_Complete || m_Amount >= m_Demand;
        }
    }

    [SerializeField]
    private Item[] m_Items;

    public ShoppingList(Item[] items)
    {
        // A null array becomes an empty one, so the LINQ members below never see null.
        m_Items = items ?? new Item[0];
    }

    public static Item[] Create(ShoppingList first, ShoppingList second)
    {
        // Null lists are skipped. The items are the same objects as in the source lists, so an
        // update through one list shows in the other.
        return new[] { first, second }
            .Where(list => list != null)
            .SelectMany(list => list.Items)
            .ToArray();
    }

    public Item[] Items
    {
        get { return m_Items; }
    }

    /// <summary>
    /// An auto-property without SerializeField, so Unity's serializer does not keep it.
    /// </summary>
    public Item LatestItem { get; set; }

    public int Count
    {
        get { return m_Items.Length; }
    }

    public int Demand
    {
        get { return m_Items.Sum(item => item.Demand); }
    }

    public int Amount
    {
        get { return m_Items.Sum(item => item.Amount); }
    }

    public bool IsComplete
    {
        get { return m_Items.All(item => item.IsComplete()); }
    }

    public bool IsEmpty
    {
        // Goes by units taken, not by item count: a list with items but nothing taken is empty.
        get { return Amount == 0; }
    }

    // The cart is emptied: every item loses what was taken.
    public void Clear()
    {
        foreach (Item item in m_Items)
        {
            item.Amount = 0;
            // TimesChecked is not reset, so a failed item stays failed after the cart is emptied.
            item.Complete = false;
        }
    }

    public Item Next()
    {
        // The Contains check keeps a LatestItem set from outside, or dropped from the list, from
        // being returned.
        if (LatestItem != null && m_Items.Contains(LatestItem) && !LatestItem.IsComplete() && !LatestItem.Failed)
        {
            return LatestItem;
        }

        return m_Items
            .Where(item => !item.IsComplete() && !item.Failed)
            .OrderBy(item => item.TimesChecked)
            .FirstOrDefault();
    }

    public int GetProductIndexInList(Item item)
    {
        return Array.IndexOf(m_Items, item);
    }

    public void Update(Item item, int amount)
    {
        // Items that are not in this list are ignored.
        if (item == null || !m_Items.Contains(item))
        {
            return;
        }

        item.Amount += amount;
        LatestItem = item;
    }

    public Item GetItem(ProductGroup type, int index)
    {
        // Returns the first item matching type and index, or null when none matches.
        return m_Items.FirstOrDefault(item => item.Product.Type == type && item.Product.Index == index);
    }

    public void Add(Item item)
    {
        // Builds a new array, so an Items array read earlier does not see the added item.
        m_Items = m_Items.Concat(new[] { item }).ToArray();
    }
}
