/*
 * Keeps a shelf's state in its ShelfEntity and its freshness on the ProductEntity. The Amount
 * setter clamps to 0..Capacity, and each set refreshes the FILL_UP indicator and debug info,
 * raising OnAmountChangedEvent only when the value really changes. Staff fill up through
 * OnInteraction, which pays via CashManager. Customers take stock through GRAB_PRODUCT or through
 * AddToCart, and both feed Customer.UpdateShoppingList. ChangeProduct swaps the product and drops
 * the stock before an optional FillUp, which restores full health and stock.
 */
using System.Linq;
using UnityEngine;

// NOTE: A shelf of one product group holding one product: its stock (Amount of Capacity, kept in the entity), the
// product's freshness (Health, lost by Degeneration at every UpdateHealth), filling up (the missing units at the
// purchase price, or a baking package for bakery shelves from market level 4; by the player or a staff member),
// changing the product, selling (half the retail price) or donating (Garderen points) the stock, customers taking
// products, and the player adding them to an assisted customer's cart (ADD_TO_CART indicator).
public class Shelf : Element
{
    public const int HEALTH_STATE_FRESH = 1;
    public const int HEALTH_STATE_AGING = 2;
    public const int HEALTH_STATE_SPOILED = 3;

    /// <summary>
    /// Health of 0.5 or more is fresh, 0.2 up to 0.5 is aging, and below 0.2 is spoiled.
    /// </summary>
    private const float HEALTH_AGING = 0.5f;
    private const float HEALTH_SPOILED = 0.2f;
    /// <summary>
    /// Example: 7 units at a retail price of 3 are worth ceil(7 × 3 × 0.5) = 11.
    /// </summary>
    private const float STOCK_VALUE_FACTOR = 0.5f;
    /// <summary>
    /// Example: 7 units give ceil(0.7) = 1 point and 25 units give ceil(2.5) = 3; any stock gives
    /// at least 1.
    /// </summary>
    private const float DONATION_POINTS_PER_UNIT = 0.1f;
    private const int PACKAGE_FILL_UP_PRICE = 1;

    public delegate void OnAddToCartListener(Shelf shelf);

    public delegate void OnFillUpListener(Shelf shelf);

    public delegate void OnAmountChangedListener(Shelf shelf, float oldValue, float newValue);

    public event OnAddToCartListener OnAddToCartEvent;

    public event OnFillUpListener OnFillUpEvent;

    public event OnAmountChangedListener OnAmountChangedEvent;

    public new ShelfEntity Entity
    {
        // Creates an empty ShelfEntity on first access, so the properties below never see a null
        // entity.
        get { return (ShelfEntity)(m_Entity ?? (m_Entity = new ShelfEntity())); }
        set { m_Entity = value; }
    }

    public ProductGroup Type
    {
        get { return Entity.Type; }
    }

    public ProductEntity Product
    {
        get { return Entity.Product; }
    }

    public int Capacity
    {
        get { return Entity.Capacity; }
    }

    public int Amount
    {
        get { return Entity.Amount; }
        set
        {
            int oldValue = Entity.Amount;
            // Example: with Capacity 10, setting 14 stores 10 and setting -3 stores 0.
            Entity.Amount = Mathf.Clamp(value, 0, Capacity);
            OnAmountChanged(oldValue, Entity.Amount);
        }
    }

    public float Saturation
    {
        // A Capacity of 0 gives 0 instead of dividing by zero.
        get { return Capacity > 0 ? (float)Amount / Capacity : 0f; }
        // Example: 0.33 with Capacity 10 gives 3.3, which rounds to 3.
        set { Amount = Mathf.RoundToInt(Mathf.Clamp(value, 0f, 1f) * Capacity); }
    }

    public float Health
    {
        // Without a product Health reads 0, but IsSpoiled excludes blank shelves.
        get { return Product != null ? Product.Health : 0f; }
        set
        {
            if (Product != null)
            {
                Product.Health = Mathf.Clamp(value, 0f, 1f);
                // A health change can cross into spoiled, which turns FILL_UP on.
                UpdateIndicator();
                UpdateInfo();
            }
        }
    }

    public float Degeneration
    {
        get { return Product != null ? Product.Degeneration : 0f; }
        set
        {
            if (Product != null)
            {
                Product.Degeneration = value;
            }
        }
    }

    public int HealthState
    {
        // Example: 0.6 is fresh, 0.3 is aging and 0.1 is spoiled.
        get { return Health >= HEALTH_AGING ? HEALTH_STATE_FRESH : Health >= HEALTH_SPOILED ? HEALTH_STATE_AGING : HEALTH_STATE_SPOILED; }
    }

    public bool IsHealthy
    {
        get { return HealthState != HEALTH_STATE_SPOILED; }
    }

    public bool IsSpoiled
    {
        get { return !IsBlank && HealthState == HEALTH_STATE_SPOILED; }
    }

    public bool IsBlank
    {
        get { return Product == null || Product.Index <= 0; }
    }

    public bool IsEmpty
    {
        get { return IsBlank || Amount <= 0; }
    }

    public bool IsFull
    {
        // A Capacity of 0 always counts as full.
        get { return Amount >= Capacity; }
    }

    public override void Init(ElementEntity entity, string name, Vector3 position)
    {
        base.Init(entity, name, position);

        // Builds the indicator and info from the loaded stock and health once base Init has set
        // the entity.
        UpdateIndicator();
        UpdateInfo();
    }

    public override void OnIndicatorClick(IndicatorTag indicatorTag, string subTag = null)
    {
        base.OnIndicatorClick(indicatorTag, subTag);

        if (indicatorTag == IndicatorTag.ADD_TO_CART)
        {
            if (OnAddToCartEvent != null)
            {
                OnAddToCartEvent(this);
            }
        }
        else if (indicatorTag == IndicatorTag.FILL_UP || indicatorTag == IndicatorTag.NEW)
        {
            // FILL_UP and NEW clicks are passed on as a plain click on the shelf to the element
            // controller.
            Singleton<ElementManager>.GetInstance().Controller.PerformClick(this);
        }
    }

    public override bool OnInteraction(Actor actor, Intent intent, out float duration)
    {
        // The base call sets duration, which the handled intents below overwrite; other intents
        // return false with the base duration.
        base.OnInteraction(actor, intent, out duration);

        if (actor is Staff && intent == Intent.FILL_UP)
        {
            duration = Intent.FILL_UP.GetDuration();
            // Staff pay for the fill up, so it fails when CashManager does not validate the price.
            return FillUp(actor, true);
        }

        if (actor is Customer && intent == Intent.GRAB_PRODUCT)
        {
            Customer customer = (Customer)actor;
            ShoppingList.Item item = customer.CurrentItem;
            duration = Intent.GRAB_PRODUCT.GetDuration();

            // IsEmpty is tested first, so Product is not null when its Product is compared with
            // the customer's current item.
            if (IsEmpty || item == null || !item.Product.Equals(Product.Product))
            {
                return false;
            }

            // Example: a customer who wants 5 from a shelf holding 3 takes 3.
            int amount = Mathf.Min(customer.DesiredAmount, Amount);
            if (amount <= 0)
            {
                return false;
            }

            Amount -= amount;
            customer.UpdateShoppingList(item, amount);
            return true;
        }

        return false;
    }

    public bool IsFillUpPossible(bool checkCosts = false)
    {
        // A full shelf can only be filled up again when its stock is spoiled.
        if (IsBlank || (IsFull && !IsSpoiled))
        {
            return false;
        }

        return !checkCosts || CashManager.GetInstance().Validate(GetFillUpCurrency(), GetFillUpPrice(), true);
    }

    public bool FillUp(Actor actor = null, bool doTransaction = false)
    {
        if (!IsFillUpPossible(doTransaction))
        {
            return false;
        }

        if (doTransaction)
        {
            CashManager.GetInstance().DoTransaction(GetFillUpCurrency(), GetFillUpPrice(), true);
        }

        if (actor is Staff)
        {
            ((Staff)actor).OnFillUp();
        }

        // Health is set on the product directly, skipping the Health setter's refresh; the Amount
        // setter next refreshes the indicator with the new health, even when Amount was already at
        // Capacity.
        Product.Health = 1f;
        Amount = Capacity;
        Bounce();

        if (OnFillUpEvent != null)
        {
            OnFillUpEvent(this);
        }

        return true;
    }

    public bool ChangeProduct(int productIndex, bool fillUp, bool doTransaction)
    {
        ProductEntity product = Singleton<EntityLoader>.GetInstance().TryGetProduct(Type, productIndex);
        if (product == null)
        {
            // A missing product fails for a positive index; an index of 0 or below blanks the
            // current product by changing its index.
            if (productIndex > 0 || Product == null)
            {
                return false;
            }
            product = Product;
            product.Index = productIndex;
        }

        // The old stock is dropped even when the same product is chosen again.
        product.Health = 1f;
        Entity.Product = product;
        Amount = 0;

        if (fillUp)
        {
            // The result of FillUp is not checked, so the change returns true even when no fill up
            // happens.
            FillUp(null, doTransaction);
        }

        PlayNewContentEffect();
        return true;
    }

    public void UpdateHealth()
    {
        // Empty shelves and products without degeneration do not age.
        if (IsEmpty || Degeneration <= 0f)
        {
            return;
        }

        // Example: health 0.6 with degeneration 0.15 becomes 0.45, which is aging; the setter
        // stops it at 0.
        Health -= Degeneration;
    }

    public int GetFillUpValue(int productIndex)
    {
        bool isCurrent = Product != null && Product.Index == productIndex;
        ProductEntity product = isCurrent ? Product : Singleton<EntityLoader>.GetInstance().TryGetProduct(Type, productIndex);
        if (product == null)
        {
            return 0;
        }

        // Example: for the current unspoiled product with Capacity 10, Amount 4 and purchase price
        // 0.75, the cost is ceil(6 × 0.75) = 5; another product or spoiled stock is priced for all
        // 10.
        int missing = isCurrent && !IsSpoiled ? Capacity - Amount : Capacity;
        return Mathf.CeilToInt(missing * product.PurchasePrice);
    }

    public int GetPackageFillUpPrice()
    {
        return PACKAGE_FILL_UP_PRICE;
    }

    public int GetStockValue()
    {
        return IsEmpty ? 0 : Mathf.CeilToInt(Amount * Product.RetailPrice * STOCK_VALUE_FACTOR);
    }

    public int GetDonationValue()
    {
        return IsEmpty ? 0 : Mathf.Max(1, Mathf.CeilToInt(Amount * DONATION_POINTS_PER_UNIT));
    }

    public void Donate()
    {
        if (IsEmpty)
        {
            return;
        }

        int value = GetDonationValue();
        Amount = 0;
        CashManager.GetInstance().DoTransaction(Currency.GARDEREN_POINTS, value);
    }

    public void UpdateAddToCartIndicator(ShoppingList shoppingList)
    {
        // Only items that are neither complete nor failed count as wanted.
        bool wanted = shoppingList != null && !IsEmpty
            && shoppingList.Items.Any(i => !i.IsComplete() && !i.Failed && i.Product.Equals(Product.Product));

        if (wanted)
        {
            SetIndicator(IndicatorTag.ADD_TO_CART, null, true);
        }
        else if (HideIndicator(IndicatorTag.ADD_TO_CART))
        {
            UpdateIndicator();
        }
    }

    public void AddToCart(Customer customer)
    {
        if (customer == null || customer.ShoppingList == null || IsEmpty)
        {
            return;
        }

        ShoppingList.Item item = customer.ShoppingList.GetItem(Product.Type, Product.Index);
        if (item == null || item.IsComplete())
        {
            return;
        }

        // Example: demand 6 with 2 already taken, and a shelf holding 3, moves 3 units.
        int amount = Mathf.Min(item.Demand - item.Amount, Amount);
        if (amount <= 0)
        {
            return;
        }

        Amount -= amount;
        customer.UpdateShoppingList(item, amount);
        Bounce();
    }

    protected override ElementEntity ReplaceEntity(ElementEntity origin, string newId)
    {
        ShelfEntity entity = base.ReplaceEntity(origin, newId) as ShelfEntity;
        ShelfEntity shelf = origin as ShelfEntity;

        if (entity != null && shelf != null)
        {
            entity.Product = shelf.Product;
            // The replacement keeps the product and the stock, with the stock cut down to the new
            // Capacity.
            entity.Amount = Mathf.Min(shelf.Amount, entity.Capacity);
        }

        return entity;
    }

    private Currency GetFillUpCurrency()
    {
        // Currency and price make the same HasPackageCurrency check, so a package costs the fixed
        // package price in its own currency; otherwise GetFillUpValue is charged in money.
        return Type.HasPackageCurrency(this) ? Type.GetPackageCurrency(Product.Index) : Currency.MONEY;
    }

    private int GetFillUpPrice()
    {
        return Type.HasPackageCurrency(this) ? GetPackageFillUpPrice() : GetFillUpValue(Product.Index);
    }

    private void OnAmountChanged(int oldValue, int newValue)
    {
        UpdateIndicator();
        UpdateInfo();

        // The indicator and info refresh on every set, but listeners hear only of real changes.
        if (oldValue != newValue && OnAmountChangedEvent != null)
        {
            OnAmountChangedEvent(this, oldValue, newValue);
        }
    }

    // NOTE: FILL_UP while the shelf has a product but none left, or spoiled ones.
    private void UpdateIndicator()
    {
        if (!IsBlank && (IsEmpty || IsSpoiled))
        {
            // FILL_UP is set only while IsIndicatorActive is false, so an indicator already shown
            // is not replaced.
            if (!IsIndicatorActive)
            {
                SetIndicator(IndicatorTag.FILL_UP, null, true);
            }
        }
        else
        {
            HideIndicator(IndicatorTag.FILL_UP);
        }
    }

    private void UpdateInfo()
    {
        // The info text is written only in debug builds.
        if (!GameManager.DEBUG_BUILD)
        {
            return;
        }

        SetInfoText(string.Format("{0} {1}/{2} ({3:0}%)", Product != null ? Product.ID : "-", Amount, Capacity, Health * 100f));
    }
}
