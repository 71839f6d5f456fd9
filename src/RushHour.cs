// NOTE: A crowd comes in: extra customers arrive one after another; serve the target number of them (purchases
// completed at the checkouts) before the time is up.
public class RushHour : SpecialEvent
{
    private const int CUSTOMERS_PER_LEVEL = 4;
    private const int SPAWN_INTERVAL_SECONDS = 3;
    private const int REWARD_POINTS_PER_CUSTOMER = 5;

    private int m_Spawned;

    public override SpecialEventTag GetTag()
    {
        return SpecialEventTag.RUSH_HOUR;
    }

    public override void Init()
    {
        base.Init();

        // The target grows with market level: level 3 needs 4 * 3 = 12 served customers, and the
        // reward then pays 5 * 12 = 60 points.
        Count = CUSTOMERS_PER_LEVEL * MarketLevel;
    }

    public override void OnStart()
    {
        base.OnStart();

        m_Spawned = 0;
        // One customer spawns immediately; the rest follow from timer updates.
        SpawnCustomer();

        Singleton<ActorManager>.GetInstance().OnCustomerPurchaseCompletedEvent += OnCustomerPurchaseCompleted;
    }

    public override void OnEnd(bool success)
    {
        base.OnEnd(success);

        Singleton<ActorManager>.GetInstance().OnCustomerPurchaseCompletedEvent -= OnCustomerPurchaseCompleted;
    }

    public override void OnTimerUpdate(float time, float duration)
    {
        base.OnTimerUpdate(time, duration);

        // Spawns when the whole-second part of time is a multiple of 3, such as any time from 6.0
        // to 6.99; m_Spawned caps the total.
        if ((int)time % SPAWN_INTERVAL_SECONDS == 0)
        {
            SpawnCustomer();
        }
    }

    private void SpawnCustomer()
    {
        // The cap of Count includes the customer spawned at start.
        if (m_Spawned >= Count)
        {
            return;
        }

        m_Spawned++;
        Singleton<ActorManager>.GetInstance().Controller.SpawnCustomer(1);
    }

    private void OnCustomerPurchaseCompleted(Customer customer)
    {
        // Counts every completed purchase while subscribed, not only those of the customers
        // spawned here.
        Progress++;
    }

    public override Quantity[] GetReward()
    {
        return new Quantity[] { new Quantity(Currency.GARDEREN_POINTS, REWARD_POINTS_PER_CUSTOMER * Count) };
    }
}
