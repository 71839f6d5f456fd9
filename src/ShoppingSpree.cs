using System.Linq;

// NOTE: A product event: every new customer wants extra of one product on sale in the market (Customer asks
// SpecialEventManager.GetEventProduct); sell the target number of it (units paid at the checkouts) before the time is up.
public class ShoppingSpree : SpecialEvent
{
    private const int PRODUCTS_PER_LEVEL = 5;
    private const int REWARD_POINTS_PER_PRODUCT = 2;

    private ProductEntity m_Product;

    public override SpecialEventTag GetTag()
    {
        return SpecialEventTag.SHOPPING_SPREE;
    }

    public override void Init()
    {
        base.Init();

        Shelf shelf = Singleton<ElementManager>.GetInstance().GetElements<Shelf>()
            .Where(s => s.Product != null && !s.IsEmpty && s.Product.Index != (int)ProductTypeTag.PROD_01)
            .Random();
        m_Product = shelf != null ? Entity.Clone<ProductEntity>(shelf.Product) : null;

        Count = PRODUCTS_PER_LEVEL * MarketLevel;
    }

    public override void OnStart()
    {
        base.OnStart();

        Singleton<ActorManager>.GetInstance().OnCustomerPurchaseCompletedEvent += OnCustomerPurchaseCompleted;
    }

    public override void OnEnd(bool success)
    {
        base.OnEnd(success);

        Singleton<ActorManager>.GetInstance().OnCustomerPurchaseCompletedEvent -= OnCustomerPurchaseCompleted;
    }

    public override ProductEntity GetEventProduct()
    {
        return m_Product;
    }

    // A customer leaving in a rage (not yet on the way out) pays nothing.
    private void OnCustomerPurchaseCompleted(Customer customer)
    {
        if (m_Product == null || customer.ShoppingList == null || customer.CurrentIntent != Intent.LEAVE_MARKET)
        {
            return;
        }

        Progress += customer.ShoppingList.Items.Where(i => i.Product.Equals(m_Product.Product)).Sum(i => i.Amount);
    }

    public override Quantity[] GetReward()
    {
        return new Quantity[] { new Quantity(Currency.GARDEREN_POINTS, REWARD_POINTS_PER_PRODUCT * Count) };
    }
}
