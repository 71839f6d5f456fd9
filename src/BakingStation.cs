/*
 * FixedUpdate drives three separate timers. Production and the staff animation run only while an
 * actor is bound, and the indicator check runs once a second whatever the state. Binding happens
 * only through OnInteraction with a Staff actor and the BAKE_UP intent. OnBoundActor then restarts
 * both staffed timers, so the first package arrives 30 seconds after a staff member arrives.
 * Deleting the station releases its bound actor.
 */
using UnityEngine;

// NOTE: The baking station (market level 4 on): the player pays GetBakingPrice to start the baking game for a bakery
// product; a staff member on the BAKE_UP job stays at it and bakes a package of the last chosen product now and then.
// BAKE_UP shows while nobody bakes and no bakery package is left.
public class BakingStation : Element
{
    private const int BAKING_PRICE_BASE = 50;
    private const int BAKING_PRICE_PER_PRODUCT = 25;
    private const float PRODUCTION_INTERVAL_SECONDS = 30f;
    private const float ANIMATION_INTERVAL_SECONDS = 5f;
    private const float INDICATOR_INTERVAL_SECONDS = 1f;

    /// <summary>
    /// Time.time values of the last production, animation and indicator check. Each is compared
    /// against its interval.
    /// </summary>
    private float m_LatestProductionTime;
    private float m_LatestAnimationTime;
    private float m_LatestIndicatorTime;

    public new BakingStationEntity Entity
    {
        get { return (BakingStationEntity)(m_Entity ?? (m_Entity = new BakingStationEntity())); }
        set { m_Entity = value; }
    }

    public bool IsStaffed
    {
        get { return IsBound; }
    }

    public int LastSelectedProductIndex { get; set; }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if (IsStaffed)
        {
            if (Time.time - m_LatestProductionTime > PRODUCTION_INTERVAL_SECONDS)
            {
                m_LatestProductionTime = Time.time;
                // LastSelectedProductIndex is offset by one for the package currency: index 0
                // produces package 1, matching the 1-based loop in HasPackages.
                CashManager.GetInstance().DoTransaction(ProductGroup.BACKERY.GetPackageCurrency(LastSelectedProductIndex + 1), 1);
            }

            if (Time.time - m_LatestAnimationTime > ANIMATION_INTERVAL_SECONDS)
            {
                m_LatestAnimationTime = Time.time;
                Staff staff = GetBoundActor() as Staff;
                if (staff != null)
                {
                    staff.OnBakeUp();
                }
            }
        }

        if (Time.time - m_LatestIndicatorTime > INDICATOR_INTERVAL_SECONDS)
        {
            m_LatestIndicatorTime = Time.time;
            UpdateIndicator();
        }
    }

    public int GetBakingPrice(int productIndex)
    {
        // The first product costs 50 and each later one adds 25, so index 3 costs 100. Index 0 or
        // below is priced like index 1.
        return BAKING_PRICE_BASE + BAKING_PRICE_PER_PRODUCT * (Mathf.Max(1, productIndex) - 1);
    }

    public override void OnDeletion()
    {
        base.OnDeletion();

        UnBoundActor(true);
    }

    public override bool OnInteraction(Actor actor, Intent intent, out float duration)
    {
        // Calling base sets the out duration, which covers the false path.
        base.OnInteraction(actor, intent, out duration);

        if (actor is Staff && intent == Intent.BAKE_UP)
        {
            BoundActor(actor);
            duration = Intent.BAKE_UP.GetDuration();
            return true;
        }

        return false;
    }

    public override void OnBoundActor(Actor actor)
    {
        base.OnBoundActor(actor);

        m_LatestProductionTime = Time.time;
        m_LatestAnimationTime = Time.time;
        HideIndicator(IndicatorTag.BAKE_UP);
    }

    public override void OnIndicatorClick(IndicatorTag indicatorTag, string subTag = null)
    {
        base.OnIndicatorClick(indicatorTag, subTag);

        // Tapping the BAKE_UP or NEW indicator acts like clicking the station itself.
        if (indicatorTag == IndicatorTag.BAKE_UP || indicatorTag == IndicatorTag.NEW)
        {
            Singleton<ElementManager>.GetInstance().Controller.PerformClick(this);
        }
    }

    private void UpdateIndicator()
    {
        // Needed only when unstaffed, out of construction mode and with no bakery package of any
        // product in stock.
        bool needed = !IsStaffed && !IsInConstructionMode() && !HasPackages();

        // Shown only if no indicator is active yet; otherwise an existing one is left in place.
        if (needed && !IsIndicatorActive)
        {
            SetIndicator(IndicatorTag.BAKE_UP, null, true);
        }
        else if (!needed)
        {
            HideIndicator(IndicatorTag.BAKE_UP);
        }
    }

    private static bool HasPackages()
    {
        // Product indices run from 1 to the group's product count.
        int count = ProductGroup.BACKERY.GetProductCount();
        for (int i = 1; i <= count; i++)
        {
            if (ProductGroup.BACKERY.GetPackageCount(i) > 0)
            {
                return true;
            }
        }
        return false;
    }
}
