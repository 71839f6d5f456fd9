/*
 * Serves game entity definitions loaded from scriptable assets. Each list property loads its list
 * through ResourceManager on first access, keeps it in a private field and then runs
 * OnEntitiesLoaded, which asks SpriteLoader for sprite layers when the list's type is an
 * ElementEntity type. The TryGet methods read these properties, so a lookup can set off the first
 * load. Each one picks the first entry that matches an ID or a set of attributes and passes it
 * through Entity.Clone before returning. TryGetElement sends a bare ID to the right typed lookup
 * by asking IDFactory for its entity type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reached as a Singleton&lt;EntityLoader&gt;, so the cached lists live on that one instance and
/// each loads once for it.
/// </summary>
public class EntityLoader : Singleton<EntityLoader>
{
    /// <summary>
    /// Each field caches one loaded list; null means the list has not been loaded yet.
    /// </summary>
    private List<ProductEntity> m_Products;
    private List<ShelfEntity> m_Shelfs;
    private List<CheckoutEntity> m_Checkouts;
    private List<BakingStationEntity> m_BakingStations;
    private List<CartStationEntity> m_CartStations;
    private List<CartEntity> m_Carts;
    private List<ParkingEntity> m_Parkings;
    private List<SupplierEntity> m_Suppliers;
    private List<CompactorEntity> m_Compactors;
    private List<StaffRoomEntity> m_StaffRooms;
    private List<AdvertisementEntity> m_Advertisements;
    private List<RubbishEntity> m_Rubbish;
    private List<DecorEntity> m_Decors;
    private List<CustomerEntity> m_Customers;
    private List<StaffEntity> m_Staff;
    private List<PugEntity> m_Pugs;
    private List<ClownEntity> m_Clowns;
    private List<MarketEntity> m_Markets;
    private List<BoosterEntity> m_Booster;

    /// <summary>
    /// Loads from Scriptables/Products on first access; later calls return that same list object,
    /// so any change a caller makes to it is seen by all later callers.
    /// </summary>
    public List<ProductEntity> Products
    {
        get
        {
            if (m_Products == null)
            {
                m_Products = ResourceManager.GetInstance().GetScriptable<ProductListScriptable>("Scriptables/Products").Data.Items;
                // Runs only when the field was null; if Items itself is null, the field stays null
                // and the next access loads again.
                OnEntitiesLoaded(m_Products);
            }
            return m_Products;
        }
    }

    /// <summary>
    /// Reads Scriptables/Shelves, although the property and field are spelled Shelfs.
    /// </summary>
    public List<ShelfEntity> Shelfs
    {
        get
        {
            if (m_Shelfs == null)
            {
                m_Shelfs = ResourceManager.GetInstance().GetScriptable<ShelfListScriptable>("Scriptables/Shelves").Data.Items;
                OnEntitiesLoaded(m_Shelfs);
            }
            return m_Shelfs;
        }
    }

    public List<CheckoutEntity> Checkouts
    {
        get
        {
            if (m_Checkouts == null)
            {
                m_Checkouts = ResourceManager.GetInstance().GetScriptable<CheckoutListScriptable>("Scriptables/Checkouts").Data.Items;
                OnEntitiesLoaded(m_Checkouts);
            }
            return m_Checkouts;
        }
    }

    public List<BakingStationEntity> BakingStations
    {
        get
        {
            if (m_BakingStations == null)
            {
                m_BakingStations = ResourceManager.GetInstance().GetScriptable<BakingStationListScriptable>("Scriptables/BakingStations").Data.Items;
                OnEntitiesLoaded(m_BakingStations);
            }
            return m_BakingStations;
        }
    }

    public List<CartStationEntity> CartStations
    {
        get
        {
            if (m_CartStations == null)
            {
                m_CartStations = ResourceManager.GetInstance().GetScriptable<CartStationListScriptable>("Scriptables/CartStations").Data.Items;
                OnEntitiesLoaded(m_CartStations);
            }
            return m_CartStations;
        }
    }

    public List<CartEntity> Carts
    {
        get
        {
            if (m_Carts == null)
            {
                m_Carts = ResourceManager.GetInstance().GetScriptable<CartListScriptable>("Scriptables/Carts").Data.Items;
                OnEntitiesLoaded(m_Carts);
            }
            return m_Carts;
        }
    }

    public List<ParkingEntity> Parkings
    {
        get
        {
            if (m_Parkings == null)
            {
                m_Parkings = ResourceManager.GetInstance().GetScriptable<ParkingListScriptable>("Scriptables/Parkings").Data.Items;
                OnEntitiesLoaded(m_Parkings);
            }
            return m_Parkings;
        }
    }

    public List<SupplierEntity> Suppliers
    {
        get
        {
            if (m_Suppliers == null)
            {
                // Both supplier lookups go through this getter, so whichever runs first sets off
                // the load.
                m_Suppliers = ResourceManager.GetInstance().GetScriptable<SupplierListScriptable>("Scriptables/Suppliers").Data.Items;
                OnEntitiesLoaded(m_Suppliers);
            }
            return m_Suppliers;
        }
    }

    public List<CompactorEntity> Compactors
    {
        get
        {
            if (m_Compactors == null)
            {
                m_Compactors = ResourceManager.GetInstance().GetScriptable<CompactorListScriptable>("Scriptables/Compactors").Data.Items;
                OnEntitiesLoaded(m_Compactors);
            }
            return m_Compactors;
        }
    }

    public List<StaffRoomEntity> StaffRooms
    {
        get
        {
            if (m_StaffRooms == null)
            {
                m_StaffRooms = ResourceManager.GetInstance().GetScriptable<StaffRoomListScriptable>("Scriptables/StaffRooms").Data.Items;
                OnEntitiesLoaded(m_StaffRooms);
            }
            return m_StaffRooms;
        }
    }

    public List<AdvertisementEntity> Advertisements
    {
        get
        {
            if (m_Advertisements == null)
            {
                m_Advertisements = ResourceManager.GetInstance().GetScriptable<AdvertisementListScriptable>("Scriptables/Advertisements").Data.Items;
                OnEntitiesLoaded(m_Advertisements);
            }
            return m_Advertisements;
        }
    }

    public List<RubbishEntity> Rubbish
    {
        get
        {
            if (m_Rubbish == null)
            {
                m_Rubbish = ResourceManager.GetInstance().GetScriptable<RubbishListScriptable>("Scriptables/Rubbish").Data.Items;
                OnEntitiesLoaded(m_Rubbish);
            }
            return m_Rubbish;
        }
    }

    public List<DecorEntity> Decors
    {
        get
        {
            if (m_Decors == null)
            {
                m_Decors = ResourceManager.GetInstance().GetScriptable<DecorListScriptable>("Scriptables/Decors").Data.Items;
                OnEntitiesLoaded(m_Decors);
            }
            return m_Decors;
        }
    }

    public List<CustomerEntity> Customers
    {
        get
        {
            if (m_Customers == null)
            {
                m_Customers = ResourceManager.GetInstance().GetScriptable<CustomerListScriptable>("Scriptables/Customers").Data.Items;
                OnEntitiesLoaded(m_Customers);
            }
            return m_Customers;
        }
    }

    /// <summary>
    /// Loads from Scriptables/Staffs, while the property and field are named Staff.
    /// </summary>
    public List<StaffEntity> Staff
    {
        get
        {
            if (m_Staff == null)
            {
                m_Staff = ResourceManager.GetInstance().GetScriptable<StaffListScriptable>("Scriptables/Staffs").Data.Items;
                OnEntitiesLoaded(m_Staff);
            }
            return m_Staff;
        }
    }

    public List<PugEntity> Pugs
    {
        get
        {
            if (m_Pugs == null)
            {
                m_Pugs = ResourceManager.GetInstance().GetScriptable<PugListScriptable>("Scriptables/Pugs").Data.Items;
                OnEntitiesLoaded(m_Pugs);
            }
            return m_Pugs;
        }
    }

    public List<ClownEntity> Clowns
    {
        get
        {
            if (m_Clowns == null)
            {
                m_Clowns = ResourceManager.GetInstance().GetScriptable<ClownListScriptable>("Scriptables/Clowns").Data.Items;
                OnEntitiesLoaded(m_Clowns);
            }
            return m_Clowns;
        }
    }

    public List<MarketEntity> Markets
    {
        get
        {
            if (m_Markets == null)
            {
                m_Markets = ResourceManager.GetInstance().GetScriptable<MarketListScriptable>("Scriptables/Markets").Data.Items;
                OnEntitiesLoaded(m_Markets);
            }
            return m_Markets;
        }
    }

    /// <summary>
    /// Loads from Scriptables/Booster; TryGetBooster is the only method in this class that reads
    /// it.
    /// </summary>
    public List<BoosterEntity> Booster
    {
        get
        {
            if (m_Booster == null)
            {
                m_Booster = ResourceManager.GetInstance().GetScriptable<BoosterListScriptable>("Scriptables/Booster").Data.Items;
                OnEntitiesLoaded(m_Booster);
            }
            return m_Booster;
        }
    }

    /// <summary>
    /// Matches on ID, and when several entries share an ID the earliest in list order wins. When
    /// nothing matches, FirstOrDefault gives null and that null is passed to Entity.Clone.
    /// </summary>
    public ProductEntity TryGetProduct(string id)
    {
        return Entity.Clone<ProductEntity>(Products.FirstOrDefault(p => p.ID == id));
    }

    /// <summary>
    /// Both ProductGroup and Index must match, so an index alone does not pick out a product.
    /// </summary>
    public ProductEntity TryGetProduct(ProductGroup type, int index)
    {
        return Entity.Clone<ProductEntity>(Products.FirstOrDefault(p => p.Type == type && p.Index == index));
    }

    public ProductEntity TryGetProduct(Product product)
    {
        // Only the Product's Type and Index take part in the match.
        return TryGetProduct(product.Type, product.Index);
    }

    public ElementEntity TryGetElement(string id)
    {
        Type type = IDFactory.GetType(id);
        // IDFactory works out the type from the ID alone, and the chosen typed lookup then matches
        // the full ID again; eight types are routed this way.
        if (type == typeof(ShelfEntity))
        {
            return TryGetShelf(id);
        }
        if (type == typeof(CheckoutEntity))
        {
            return TryGetCheckout(id);
        }
        if (type == typeof(BakingStationEntity))
        {
            return TryGetBakingStation(id);
        }
        if (type == typeof(ParkingEntity))
        {
            return TryGetParking(id);
        }
        if (type == typeof(SupplierEntity))
        {
            return TryGetSupplier(id);
        }
        if (type == typeof(StaffRoomEntity))
        {
            return TryGetStaffRoom(id);
        }
        if (type == typeof(CartStationEntity))
        {
            return TryGetCartStation(id);
        }
        if (type == typeof(DecorEntity))
        {
            return TryGetDecor(id);
        }
        // Any type not handled above, including a null type, yields null without a lookup.
        return null;
    }

    public ShelfEntity TryGetShelf(string id)
    {
        return Entity.Clone<ShelfEntity>(Shelfs.FirstOrDefault(s => s.ID == id));
    }

    public ShelfEntity TryGetShelf(ProductGroup type, int marketLevel, int level)
    {
        // All three keys must match: product group, MarketLevel and Level.
        return Entity.Clone<ShelfEntity>(Shelfs.FirstOrDefault(s => s.Type == type && s.MarketLevel == marketLevel && s.Level == level));
    }

    public CheckoutEntity TryGetCheckout(string id)
    {
        return Entity.Clone<CheckoutEntity>(Checkouts.FirstOrDefault(s => s.ID == id));
    }

    public CheckoutEntity TryGetCheckout(int marketLevel, int level)
    {
        // If several checkouts share the same MarketLevel and Level, the first in list order wins.
        return Entity.Clone<CheckoutEntity>(Checkouts.FirstOrDefault(s => s.MarketLevel == marketLevel && s.Level == level));
    }

    public BakingStationEntity TryGetBakingStation(string id)
    {
        return Entity.Clone<BakingStationEntity>(BakingStations.FirstOrDefault(s => s.ID == id));
    }

    public BakingStationEntity TryGetBakingStation(int marketLevel)
    {
        // Always looks for Level 1 within the given market level; no other level can be reached
        // through this overload.
        return Entity.Clone<BakingStationEntity>(BakingStations.FirstOrDefault(s => s.MarketLevel == marketLevel && s.Level == 1));
    }

    public CartStationEntity TryGetCartStation(string id)
    {
        return Entity.Clone<CartStationEntity>(CartStations.FirstOrDefault(s => s.ID == id));
    }

    public CartStationEntity TryGetCartStation(int marketLevel, int level)
    {
        return Entity.Clone<CartStationEntity>(CartStations.FirstOrDefault(s => s.MarketLevel == marketLevel && s.Level == level));
    }

    public CartEntity TryGetCart(string id)
    {
        // Carts can be looked up only by ID in this class, and TryGetElement does not route to
        // them.
        return Entity.Clone<CartEntity>(Carts.FirstOrDefault(s => s.ID == id));
    }

    public ParkingEntity TryGetParking(string id)
    {
        return Entity.Clone<ParkingEntity>(Parkings.FirstOrDefault(s => s.ID == id));
    }

    public ParkingEntity TryGetParking(int marketLevel, int level)
    {
        return Entity.Clone<ParkingEntity>(Parkings.FirstOrDefault(s => s.MarketLevel == marketLevel && s.Level == level));
    }

    public SupplierEntity TryGetSupplier(string id)
    {
        return Entity.Clone<SupplierEntity>(Suppliers.FirstOrDefault(s => s.ID == id));
    }

    public SupplierEntity TryGetSupplier(int marketLevel, int level)
    {
        return Entity.Clone<SupplierEntity>(Suppliers.FirstOrDefault(s => s.MarketLevel == marketLevel && s.Level == level));
    }

    public CompactorEntity TryGetCompactor(string id)
    {
        return Entity.Clone<CompactorEntity>(Compactors.FirstOrDefault(s => s.ID == id));
    }

    public CompactorEntity TryGetCompactor(int marketLevel, int level)
    {
        return Entity.Clone<CompactorEntity>(Compactors.FirstOrDefault(s => s.MarketLevel == marketLevel && s.Level == level));
    }

    public StaffRoomEntity TryGetStaffRoom(string id)
    {
        return Entity.Clone<StaffRoomEntity>(StaffRooms.FirstOrDefault(s => s.ID == id));
    }

    public StaffRoomEntity TryGetStaffRoom(int marketLevel, int level)
    {
        return Entity.Clone<StaffRoomEntity>(StaffRooms.FirstOrDefault(s => s.MarketLevel == marketLevel && s.Level == level));
    }

    public AdvertisementEntity TryGetAdvertisement(string id)
    {
        return Entity.Clone<AdvertisementEntity>(Advertisements.FirstOrDefault(s => s.ID == id));
    }

    public AdvertisementEntity TryGetAdvertisement(int marketLevel, int level)
    {
        return Entity.Clone<AdvertisementEntity>(Advertisements.FirstOrDefault(s => s.MarketLevel == marketLevel && s.Level == level));
    }

    public RubbishEntity TryGetRubbish(string id)
    {
        return Entity.Clone<RubbishEntity>(Rubbish.FirstOrDefault(s => s.ID == id));
    }

    public RubbishEntity TryGetRubbish(RubbishTag type)
    {
        // Returns the first rubbish entry of the given type, whatever its ID.
        return Entity.Clone<RubbishEntity>(Rubbish.FirstOrDefault(s => s.Type == type));
    }

    public DecorEntity TryGetDecor(string id)
    {
        return Entity.Clone<DecorEntity>(Decors.FirstOrDefault(d => d.ID == id));
    }

    public DecorEntity TryGetDecor(AchievableTag tag)
    {
        // Finds the first decor whose Condition equals the given achievement tag.
        return Entity.Clone<DecorEntity>(Decors.FirstOrDefault(d => d.Condition == tag));
    }

    public CustomerEntity TryGetCustomer(CustomerGroup type, bool isMale)
    {
        // Customer definitions are keyed by group and IsMale, so a group that lacks one variant
        // gives no match for that variant.
        return Entity.Clone<CustomerEntity>(Customers.FirstOrDefault(c => c.Type == type && c.IsMale == isMale));
    }

    public StaffEntity TryGetStaff(int marketLevel, bool isMale)
    {
        // Staff are matched by MarketLevel and IsMale rather than by ID.
        return Entity.Clone<StaffEntity>(Staff.FirstOrDefault(s => s.MarketLevel == marketLevel && s.IsMale == isMale));
    }

    public PugEntity TryGetPug(string id)
    {
        return Entity.Clone<PugEntity>(Pugs.FirstOrDefault(s => s.ID == id));
    }

    public MarketEntity TryGetMarket(int level)
    {
        // Markets are found by their Level alone.
        return Entity.Clone<MarketEntity>(Markets.FirstOrDefault(m => m.Level == level));
    }

    public BoosterEntity TryGetBooster(BoosterType type)
    {
        // Returns the first booster of the given type in list order.
        return Entity.Clone<BoosterEntity>(Booster.FirstOrDefault(m => m.Type == type));
    }

    /// <summary>
    /// The check uses the declared element type T, not each item's runtime type. For
    /// List&lt;ProductEntity&gt; it tests ProductEntity once, so either every entry or none goes to
    /// SpriteLoader.
    /// </summary>
    private void OnEntitiesLoaded<T>(List<T> entities) where T : Entity
    {
        if (typeof(T).IsTypeOrSubType(typeof(ElementEntity)))
        {
            // The result of TryGetSpriteLayers is not kept here. The call runs for each entity
            // before the property first returns its list, so layers are requested before any
            // lookup hands out an element.
            entities.ForEach(e => Singleton<SpriteLoader>.GetInstance().TryGetSpriteLayers(e));
        }
    }
}
