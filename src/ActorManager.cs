/*
 * Init must run first: it stores the market that positions and levels come from and attaches the
 * ActorController. Each Create method instantiates a named prefab under the "Actors" group and
 * initializes it. It then passes the actor to RegisterActor, which adds it to the list, attaches
 * the camera and controller input handlers and raises OnActorCreatedEvent. DeleteActor undoes
 * these steps in reverse and destroys the object. The cart methods and the Find queries read from
 * the ElementManager singleton and from the actor list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * Keeps the market's actors: creates and deletes them, gives them carts and bags, finds shelves,
 * checkouts and staff for them, and knows the way in and out of the market.
 */
public class ActorManager : Singleton<ActorManager>
{
    public delegate void OnActorListener(Actor actor);
    public delegate void OnCustomerListener(Customer customer);

    public event OnActorListener OnActorCreatedEvent;
    public event OnActorListener OnActorDeletedEvent;
    public event OnCustomerListener OnCustomerPurchaseCompletedEvent;

    private const string GROUP_NAME_ACTORS = "Actors";
    private const string PREFAB_SHOPPING_CART = ResourceManager.DIRECTORY_SHOPPINGCARTS + "/ShoppingCart";

    /// <summary>
    /// Actor is a Unity object, so a destroyed actor left here compares equal to null. The public
    /// lists below filter those out and return fresh copies.
    /// </summary>
    private readonly List<Actor> m_Actors = new List<Actor>();
    private Market m_Market;
    private int m_CreatedCount;

    public ActorController Controller { get; private set; }

    public Market Market
    {
        get { return m_Market; }
    }

    public List<Actor> Actors
    {
        get { return m_Actors.Where(a => a != null).ToList(); }
    }

    public List<Customer> Customers
    {
        get { return m_Actors.OfType<Customer>().Where(c => c != null).ToList(); }
    }

    public List<Staff> Staff
    {
        get { return m_Actors.OfType<Staff>().Where(s => s != null).ToList(); }
    }

    // Where actors come onto the map and where they leave it.
    public Vector3 PositionSpawn
    {
        get { return m_Market.Environment.RandomSpawnPoint.position; }
    }

    public Vector3 PositionExit
    {
        get { return m_Market.Environment.Exit.position; }
    }

    public Vector3 MarketEntrance
    {
        get { return m_Market.Environment.MarketEntrance.position; }
    }

    public Vector3 MarketExit
    {
        get { return m_Market.Environment.MarketExit.position; }
    }

    #region Init

    public void Init(Market market)
    {
        m_Market = market;
        m_Actors.Clear();

        // Replaces any earlier controller reference. The actor list is cleared, but m_CreatedCount
        // keeps counting.
        Controller = market.GetOrAddComponent<ActorController>();
    }

    public void InitActors(Market market)
    {
        if (market.Entity.Staff == null)
        {
            return;
        }

        // Iterates a snapshot of the staff list, so changes to it during creation do not break the
        // loop.
        foreach (StaffEntity entity in market.Entity.Staff.ToList())
        {
            CreateStaff(entity, GetStaffRoomPosition());
        }
    }

    #endregion

    #region Create and delete

    public Customer CreateCustomer(CustomerEntity entity, Vector3 position, bool warmUp = false)
    {
        Customer customer = InstantiateActor<Customer>("Customer", position);

        // Warm-up customers use a separate initializer, since they start inside the market rather
        // than at a spawn point.
        if (warmUp)
        {
            customer.InitializeForWarmUp(entity, null, position);
        }
        else
        {
            customer.Init(entity, null, position);
        }

        // Each customer forwards its purchase completion into the manager-wide event, passing
        // itself along.
        customer.OnPurchaseCompletedEvent.AddListener(() => OnCustomerPurchaseCompleted(customer));

        RegisterActor(customer);
        return customer;
    }

    public Staff CreateStaff(StaffEntity entity, Vector3 position)
    {
        Staff staff = InstantiateActor<Staff>("Staff", position);
        staff.Init(entity, null, position);

        RegisterActor(staff);
        return staff;
    }

    public Clown CreateClown(ClownEntity entity, Vector3 position)
    {
        Clown clown = InstantiateActor<Clown>("Clown", position);
        clown.Init(entity, null, position);

        RegisterActor(clown);
        return clown;
    }

    public Pug CreatePug(PugEntity entity, Vector3 position)
    {
        Pug pug = InstantiateActor<Pug>("Pug", position);
        pug.Init(entity, null, position);

        RegisterActor(pug);
        return pug;
    }

    public void RemoveCustomer(Customer customer)
    {
        // Null or unknown customers are ignored, so a second call is harmless.
        if (customer == null || !m_Actors.Contains(customer))
        {
            return;
        }

        customer.DisableCustomer();
        DeleteActor(customer);
    }

    public void DeleteActor(Actor actor)
    {
        if (actor == null || !m_Actors.Contains(actor))
        {
            return;
        }

        // The actor leaves the list first, so a nested call for the same actor returns at the
        // guard.
        m_Actors.Remove(actor);

        if (actor.IsBound)
        {
            actor.UnBoundElement();
        }

        if (actor.CurrentInteractable != null)
        {
            actor.CurrentInteractable.RemoveActor(actor);
        }

        actor.RemoveInputEventHandler(Controller);
        actor.RemoveInputEventHandler(UI.GetInstance().CameraController);

        // Listeners run before Destroy, while the actor's game object can still be read.
        if (OnActorDeletedEvent != null)
        {
            OnActorDeletedEvent(actor);
        }

        Destroy(actor.gameObject);
    }

    private T InstantiateActor<T>(string prefabName, Vector3 position) where T : Actor
    {
        GameObject prefab = ResourceManager.GetInstance().GetPrefab(ResourceManager.PREFAB_ACTORS + prefabName);
        GameObject instance = Instantiate(prefab, position, Quaternion.identity);

        // The counter gives unique names such as "Customer_3" across all actor kinds.
        instance.name = prefabName + "_" + (++m_CreatedCount);
        instance.transform.SetParent(m_Market.GetOrAddGroup(GROUP_NAME_ACTORS));

        return instance.GetComponent<T>();
    }

    private void RegisterActor(Actor actor)
    {
        m_Actors.Add(actor);

        // The handler order here is mirrored by the removals in DeleteActor.
        actor.AddInputEventHandler(UI.GetInstance().CameraController);
        actor.AddInputEventHandler(Controller);

        if (OnActorCreatedEvent != null)
        {
            OnActorCreatedEvent(actor);
        }
    }

    private void OnCustomerPurchaseCompleted(Customer customer)
    {
        if (OnCustomerPurchaseCompletedEvent != null)
        {
            OnCustomerPurchaseCompletedEvent(customer);
        }
    }

    public Vector3 GetStaffRoomPosition()
    {
        StaffRoom staffRoom = m_Market.Environment.StaffRoom;
        // Without a staff room, staff appear at the market entrance.
        return staffRoom != null ? staffRoom.GetAccessPoint(null) : MarketEntrance;
    }

    #endregion

    #region Carts

    public ShoppingCart SpawnShoppingCart(Customer customer, Vector3 position, int marketLevel)
    {
        // At market level 1 or below, every customer gets a bag. Higher up, children get
        // CART_CHILD and others CART, so a child at level 3 gets CART_CHILD.
        CartType type = marketLevel <= 1 ? CartType.BAG : customer.IsChild ? CartType.CART_CHILD : CartType.CART;
        return SpawnCart(customer, type, position, customer.FindShoppingCartMountPoints(marketLevel));
    }

    public ShoppingCart SpawnBag(Customer customer, Vector3 position)
    {
        // Bags always use the level-1 mount points.
        return SpawnCart(customer, CartType.BAG, position, customer.FindShoppingCartMountPoints(1));
    }

    public ShoppingCart SpawnLifter(Staff staff, Vector2 position)
    {
        // The lifter is placed at the staff member's position and uses mount points for its market
        // level.
        return SpawnCart(staff, CartType.LIFTER, staff.transform.position, staff.FindShoppingCartMountPoints(staff.MarketLevel));
    }

    // An actor has one cart: a new one replaces the old.
    private ShoppingCart SpawnCart(Actor actor, CartType type, Vector3 position, List<Transform> mountPoints)
    {
        if (actor.ShoppingCart != null)
        {
            // ClearCart is called on the existing cart before a new one is made.
            actor.ShoppingCart.ClearCart();
        }

        GameObject prefab = ResourceManager.GetInstance().GetPrefab(PREFAB_SHOPPING_CART);
        GameObject instance = Instantiate(prefab, position, Quaternion.identity);
        instance.name = prefab.name;

        // Without mount points the cart hangs on the actor itself. Local position zero then places
        // it exactly on that parent.
        Transform parent = mountPoints.NullOrEmpty() ? actor.transform : mountPoints[0];
        instance.transform.SetParent(parent, false);
        instance.transform.localPosition = Vector3.zero;

        ShoppingCart cart = instance.GetComponent<ShoppingCart>();
        cart.Init(type);
        return cart;
    }

    #endregion

    #region Find

    public Shelf FindShelf(Customer customer, Product product)
    {
        if (product == null)
        {
            return null;
        }

        // Only shelves holding an equal product are considered. False sorts before true, so
        // stocked shelves come first, then the nearest. Returns null if none match.
        return Singleton<ElementManager>.GetInstance().GetElements<Shelf>()
            .Where(s => s.Product != null && product.Equals(s.Product.Product))
            .OrderBy(s => s.IsEmpty)
            .ThenBy(s => Vector2.Distance(customer.Position, s.Position))
            .FirstOrDefault();
    }

    public Shelf FindClosestHealthyShelf(Vector3 position)
    {
        // The Vector3 is converted to Vector2, so only x and y count toward distance.
        return Singleton<ElementManager>.GetInstance().GetElements<Shelf>()
            .Where(s => s.IsHealthy && !s.IsEmpty)
            .OrderBy(s => Vector2.Distance(position, s.Position))
            .FirstOrDefault();
    }

    // Staffed checkouts that are not full.
    public List<Checkout> FindAvailableCheckouts()
    {
        return Singleton<ElementManager>.GetInstance().GetElements<Checkout>()
            .Where(c => c.IsStaffed && !c.IsFull)
            .ToList();
    }

    public Interactable FindCheckout(Customer customer)
    {
        // The sort keys, in order: open, then not full, then fewest actors, then nearest. A
        // staffed full checkout with 2 actors beats an unstaffed empty one at level 2, because
        // being open outranks being full.
        return Singleton<ElementManager>.GetInstance().GetElements<Checkout>()
            .OrderBy(c => IsOpen(c) ? 0 : 1)
            .ThenBy(c => c.IsFull ? 1 : 0)
            .ThenBy(c => c.ActorCount)
            .ThenBy(c => Vector2.Distance(customer.Position, c.Position))
            .FirstOrDefault();
    }

    public Staff FindStaff(Intent intent, Interactable target)
    {
        // Only idle, unbound staff who accept the intent qualify. With a null target every
        // distance is 0, so the first in list order is returned.
        return Staff
            .Where(s => !s.HasJob() && !s.IsBound && s.Accept(intent))
            .OrderBy(s => target != null ? Vector3.Distance(s.transform.position, target.transform.position) : 0f)
            .FirstOrDefault();
    }

    private bool IsOpen(Checkout checkout)
    {
        // At market level 1 any checkout counts as open, staffed or not.
        return checkout.IsStaffed || m_Market.Level == 1;
    }

    #endregion

    #region Notifications

    public void OnCheckoutStaffed()
    {
        // Every live customer is told, so each can choose its checkout again.
        Customers.ForEach(c => c.OnCheckoutStateChanged());
    }

    #endregion
}
