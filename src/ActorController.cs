/*
 * Customers spawn from Update on a random timer of 4 to 10 seconds, but only while IsSpawnEnabled
 * is set and the actors are not paused. The customer cap grows with the market level. Every spawn
 * path takes entity data from the EntityLoader singleton and passes creation to ActorManager. That
 * manager's Market must already be set, because the level and the spawn positions come from it.
 * Pointer clicks and long presses come in through the InputEventHandler overrides and meet in one
 * Select method, told apart by selection level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/**
 * ActorManager's controller: brings actors onto the map (customers by time, group and count, staff,
 * clowns, pugs), pauses them all, and turns taps on actors into selections.
 */
public class ActorController : InputEventHandler
{
    private const float SPAWN_INTERVAL_MIN = 4f;
    private const float SPAWN_INTERVAL_MAX = 10f;
    private const int CUSTOMERS_BASE = 2;
    private const int CUSTOMERS_PER_LEVEL = 2;

    private float m_NextSpawnTime;
    private bool m_IsPaused;

    public bool IsSpawnEnabled { get; set; }

    /// <summary>
    /// Grows by two per market level: level 1 allows 4 customers and level 3 allows 8.
    /// </summary>
    private int MaxCustomers
    {
        get { return CUSTOMERS_BASE + CUSTOMERS_PER_LEVEL * Manager.Market.Level; }
    }

    private ActorManager Manager
    {
        get { return Singleton<ActorManager>.GetInstance(); }
    }

    /// <summary>
    /// m_NextSpawnTime starts at zero, so the first enabled frame spawns at once. It is not moved
    /// forward while spawning is off or paused, so a due spawn happens as soon as both checks
    /// clear.
    /// </summary>
    private void Update()
    {
        if (!IsSpawnEnabled || m_IsPaused || Time.time < m_NextSpawnTime)
        {
            return;
        }

        // The next time is set before the cap check, so a full market still waits a whole new
        // interval before it checks again.
        m_NextSpawnTime = Time.time + Random.Range(SPAWN_INTERVAL_MIN, SPAWN_INTERVAL_MAX);

        if (Manager.Customers.Count < MaxCustomers)
        {
            SpawnCustomer(1);
        }
    }

    #region Customers

    /// <summary>
    /// Candidates are customer types whose market level is at or below the current one. Each spawn
    /// draws one of them at random.
    /// </summary>
    public void SpawnCustomer(int count)
    {
        int level = Manager.Market.Level;
        SpawnCustomers(Singleton<EntityLoader>.GetInstance().Customers.Where(c => c.Type.GetMarketLevel() <= level).ToList(), count, false);
    }

    public void SpawnCustomer(CustomerGroup group, int count)
    {
        SpawnCustomers(Singleton<EntityLoader>.GetInstance().Customers.Where(c => c.Type == group).ToList(), count, false);
    }

    // Customers already shopping inside the market when it opens.
    public void WarmUpCustomers()
    {
        if (!IsSpawnEnabled)
        {
            return;
        }

        int level = Manager.Market.Level;
        // Fills the market to half its cap. At level 2 the cap is 6, so with 1 customer present 2
        // more are placed. A negative result makes the loop run zero times.
        int count = MaxCustomers / 2 - Manager.Customers.Count;
        SpawnCustomers(Singleton<EntityLoader>.GetInstance().Customers.Where(c => c.Type.GetMarketLevel() <= level).ToList(), count, true);
    }

    private void SpawnCustomers(List<CustomerEntity> candidates, int count, bool warmUp)
    {
        // An empty or null candidate list spawns nothing, whatever the count.
        if (candidates.NullOrEmpty())
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            CustomerEntity candidate = candidates.Random();
            CustomerEntity entity = Singleton<EntityLoader>.GetInstance().TryGetCustomer(candidate.Type, candidate.IsMale);
            // Warm-up customers start on a random free element position, run through SwitchYZ and
            // shifted half a unit on x and z. Other customers start at a random spawn point.
            Vector3 position = warmUp
                ? Singleton<ElementManager>.GetInstance().GetRandomFreePosition().SwitchYZ() + new Vector3(0.5f, 0f, 0.5f)
                : Manager.PositionSpawn;

            Manager.CreateCustomer(entity, position, warmUp);
        }
    }

    #endregion

    #region Staff, clowns and pugs

    public void SpawnStaff(int count)
    {
        int level = Manager.Market.Level;

        for (int i = 0; i < count; i++)
        {
            // The gender is chosen at random, with about an even chance of male or female.
            StaffEntity entity = Singleton<EntityLoader>.GetInstance().TryGetStaff(level, Random.value < 0.5f);
            Manager.CreateStaff(entity, Manager.GetStaffRoomPosition());
        }
    }

    // A staff member hired in the staff room; the upgrade level is the "l" attribute of the staff ID.
    public Staff SpawnStaff(ActorEntity entity, int upgradeLevel = 1)
    {
        StaffEntity staffEntity = entity as StaffEntity;
        if (staffEntity == null)
        {
            staffEntity = new StaffEntity();
            staffEntity.CopyFrom(entity);
        }

        // A StaffEntity passed in is changed in place. Any other ActorEntity is first copied into
        // a new StaffEntity.
        staffEntity.MarketLevel = Manager.Market.Level;
        staffEntity.ID = new IDFactory(staffEntity.ID).ReplaceAttribute("l", upgradeLevel).Build();

        return Manager.CreateStaff(staffEntity, Manager.GetStaffRoomPosition());
    }

    public List<Clown> SpawnClowns(int count)
    {
        List<ClownEntity> entities = Singleton<EntityLoader>.GetInstance().Clowns;
        List<Clown> clowns = new List<Clown>();

        // The loop stops early if there are no clown entities, and then returns an empty list.
        for (int i = 0; i < count && !entities.NullOrEmpty(); i++)
        {
            clowns.Add(Manager.CreateClown(Entity.Clone<ClownEntity>(entities.Random()), Manager.PositionSpawn));
        }

        return clowns;
    }

    public List<Pug> SpawnPugs(int count)
    {
        List<PugEntity> entities = Singleton<EntityLoader>.GetInstance().Pugs;
        List<Pug> pugs = new List<Pug>();

        for (int i = 0; i < count && !entities.NullOrEmpty(); i++)
        {
            // A random pug template is only used for its ID. The entity comes from TryGetPug.
            pugs.Add(Manager.CreatePug(Singleton<EntityLoader>.GetInstance().TryGetPug(entities.Random().ID), Manager.PositionSpawn));
        }

        return pugs;
    }

    #endregion

    #region Pause

    public void OnPauseActorsEvent(bool pause)
    {
        // The flag also stops Update from spawning until resumed.
        m_IsPaused = pause;

        foreach (Actor actor in Manager.Actors)
        {
            if (pause)
            {
                actor.OnPause();
            }
            else
            {
                actor.OnResume();
            }
        }
    }

    #endregion

    #region Input

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        Select(eventData, 0);
    }

    public override void OnPointerLongPress(PointerEventData eventData)
    {
        base.OnPointerLongPress(eventData);
        Select(eventData, 1);
    }

    /// <summary>
    /// Level 0 comes from a click and level 1 from a long press. Taps made during multi-touch or a
    /// drag are ignored.
    /// </summary>
    private void Select(PointerEventData eventData, int level)
    {
        if (Inputs.IsMultiTouch || eventData.dragging)
        {
            return;
        }

        Actor actor = TryGetEventObject<Actor>();
        if (actor == null)
        {
            return;
        }

        // Selection changes only if the actor allows this level, but a level-0 tap still calls
        // OnClick either way.
        if (actor.IsSelectionEnabled(level))
        {
            Singleton<Selector>.GetInstance().ChangeSelection(actor, level);
        }

        if (level == 0)
        {
            actor.OnClick();
        }
    }

    #endregion
}
