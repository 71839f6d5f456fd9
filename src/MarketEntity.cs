using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: A market level (Scriptables/Markets) and the saved state of the player's market. The upgrade info lists
// the id of the current level of each structure and of the shelf of each product group; the elements are kept
// in one list per kind (JsonUtility keeps no subtypes).
[Serializable]
public class MarketEntity : Entity
{
    /// <summary>
    /// IDs carry the level in this attribute.
    /// </summary>
    private const string ATTRIBUTE_LEVEL = "l";

    /// <summary>
    /// Only these kinds count in GetStructureUpgradeNumbers; a new structure kind must be added
    /// here to be counted.
    /// </summary>
    private static readonly Type[] STRUCTURE_TYPES = new Type[]
    {
        typeof(CheckoutEntity),
        typeof(CartStationEntity),
        typeof(ParkingEntity),
        typeof(SupplierEntity),
        typeof(StaffRoomEntity)
    };

    /// <summary>
    /// IsValid accepts levels 1 to 5 only.
    /// </summary>
    [SerializeField]
    private int m_Level = 1;

    [SerializeField]
    private string m_Name;

    [SerializeField]
    private bool m_IsPendingUpgrade;

    [SerializeField]
    private SVector2 m_Size = Vector2.one;

    [SerializeField]
    private Color m_GridColor = Color.white;

    [SerializeField]
    private List<Quantity> m_UpgradePrice = new List<Quantity>();

    [SerializeField]
    private List<string> m_UpgradeInfo = new List<string>();

    [SerializeField]
    private List<string> m_NoticedIds = new List<string>();

    [SerializeField]
    private List<float> m_HappinessHistory = new List<float>();

    [SerializeField]
    private AdvertisementEntity m_Advertisement = new AdvertisementEntity();

    [SerializeField]
    private List<CheckoutEntity> m_Checkouts = new List<CheckoutEntity>();

    [SerializeField]
    private List<BakingStationEntity> m_BakingStations = new List<BakingStationEntity>();

    [SerializeField]
    private List<ShelfEntity> m_Shelves = new List<ShelfEntity>();

    [SerializeField]
    private List<DecorEntity> m_Decors = new List<DecorEntity>();

    [SerializeField]
    private List<RubbishEntity> m_Rubbish = new List<RubbishEntity>();

    [SerializeField]
    private List<StaffEntity> m_Staff = new List<StaffEntity>();

    public int Level
    {
        get { return m_Level; }
        set { m_Level = value; }
    }

    public string Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    public bool IsPendingUpgrade
    {
        get { return m_IsPendingUpgrade; }
        set { m_IsPendingUpgrade = value; }
    }

    public SVector2 Size
    {
        get { return m_Size; }
        set { m_Size = value; }
    }

    public Color GridColor
    {
        get { return m_GridColor; }
        set { m_GridColor = value; }
    }

    public List<Quantity> UpgradePrice
    {
        // Lists and objects that load as null are replaced on first read; the same holds for the
        // getters below.
        get { return m_UpgradePrice ?? (m_UpgradePrice = new List<Quantity>()); }
        set { m_UpgradePrice = value; }
    }

    public List<string> NoticedIds
    {
        get { return m_NoticedIds ?? (m_NoticedIds = new List<string>()); }
        set { m_NoticedIds = value; }
    }

    public List<float> HappinessHistory
    {
        get { return m_HappinessHistory ?? (m_HappinessHistory = new List<float>()); }
        set { m_HappinessHistory = value; }
    }

    public AdvertisementEntity Advertisement
    {
        get { return m_Advertisement ?? (m_Advertisement = new AdvertisementEntity()); }
        set { m_Advertisement = value; }
    }

    public List<StaffEntity> Staff
    {
        get { return m_Staff ?? (m_Staff = new List<StaffEntity>()); }
        set { m_Staff = value; }
    }

    // NOTE: The elements placed in the market: checkouts and baking stations first, then shelves, decor, rubbish.
    public List<ElementEntity> Elements
    {
        get
        {
            List<ElementEntity> elements = new List<ElementEntity>();
            // A list that loads as null adds nothing.
            elements.AddRange(m_Checkouts ?? new List<CheckoutEntity>());
            elements.AddRange(m_BakingStations ?? new List<BakingStationEntity>());
            elements.AddRange(m_Shelves ?? new List<ShelfEntity>());
            elements.AddRange(m_Decors ?? new List<DecorEntity>());
            elements.AddRange(m_Rubbish ?? new List<RubbishEntity>());
            return elements;
        }
    }

    public IEnumerable<ProductGroup> ProductGroups
    {
        // Shelf IDs the loader cannot resolve are skipped; each group appears once.
        get { return GetShelfInfo().Select(s => s.Type).Distinct(); }
    }

    private List<string> UpgradeInfo
    {
        get { return m_UpgradeInfo ?? (m_UpgradeInfo = new List<string>()); }
    }

    private static EntityLoader Loader
    {
        get { return Singleton<EntityLoader>.GetInstance(); }
    }

    public bool IsValid()
    {
        return !string.IsNullOrEmpty(ID) && Level >= 1 && Level <= 5;
    }

    // NOTE: Keeps the entities of the elements on the map (the structures of the environment are not on it).
    public void UpdateElements(ElementMap map)
    {
        m_Checkouts = new List<CheckoutEntity>();
        m_BakingStations = new List<BakingStationEntity>();
        m_Shelves = new List<ShelfEntity>();
        m_Decors = new List<DecorEntity>();
        m_Rubbish = new List<RubbishEntity>();

        foreach (Element element in map.GetElements())
        {
            // An element bought but not yet placed is not saved.
            if (element.IsPendingConstruction)
            {
                continue;
            }
            ElementEntity entity = element.Entity;
            // Entities of any other kind are not kept.
            if (entity is CheckoutEntity)
            {
                m_Checkouts.Add((CheckoutEntity)entity);
            }
            else if (entity is BakingStationEntity)
            {
                m_BakingStations.Add((BakingStationEntity)entity);
            }
            else if (entity is ShelfEntity)
            {
                m_Shelves.Add((ShelfEntity)entity);
            }
            else if (entity is DecorEntity)
            {
                m_Decors.Add((DecorEntity)entity);
            }
            else if (entity is RubbishEntity)
            {
                m_Rubbish.Add((RubbishEntity)entity);
            }
        }
    }

    public void UpdateStaff()
    {
        // Replaces the saved staff with the actors now in the ActorManager.
        m_Staff = Singleton<ActorManager>.GetInstance().Staff.Select(s => s.Entity).ToList();
    }

    public List<string> GetUpgradeInfo(Type type)
    {
        // Filtered by the type read from each ID.
        return UpgradeInfo.Where(id => IDFactory.GetType(id) == type).ToList();
    }

    public int GetUpgradeLevel(Type type)
    {
        string id = GetUpgradeInfo(type).FirstOrDefault();
        // Level 1 when no info is kept for that kind.
        return id != null ? IDFactory.GetAttributeAsInt(id, ATTRIBUTE_LEVEL) : 1;
    }

    public int GetUpgradeLevel(ProductGroup type)
    {
        ShelfEntity shelf = GetShelfInfo().FirstOrDefault(s => s.Type == type);
        return shelf != null ? shelf.Level : 1;
    }

    // NOTE: -1 if the market has no such structure.
    public int GetGlobalStructureUpgradeLevel(Type type)
    {
        string id = GetUpgradeInfo(type).FirstOrDefault();
        ElementEntity entity = id != null ? Loader.TryGetElement(id) : null;
        return entity != null ? entity.GlobalUpgradeLevel : -1;
    }

    // NOTE: -1 if the market has no shelf of that group.
    public int GetGlobalProductGroupUpgradeLevel(ProductGroup type)
    {
        ShelfEntity shelf = GetShelfInfo().FirstOrDefault(s => s.Type == type);
        return shelf != null ? shelf.GlobalUpgradeLevel : -1;
    }

    // NOTE: How many of the market's structures are fully upgraded for this market level; total: how many it has.
    public int GetStructureUpgradeNumbers(out int total)
    {
        total = 0;
        int amount = 0;
        foreach (Type type in STRUCTURE_TYPES)
        {
            int level = GetGlobalStructureUpgradeLevel(type);
            if (level < 0)
            {
                continue;
            }
            total++;
            // Done once the global level reaches the market's: for a level 3 market, a structure
            // at 3 or more counts.
            if (level >= Level)
            {
                amount++;
            }
        }
        return amount;
    }

    // NOTE: How many of the market's product groups have fully upgraded shelves; total: how many groups it has.
    public int GetProductGroupUpgradeNumbers(out int total)
    {
        List<ShelfEntity> shelves = GetShelfInfo();
        total = shelves.Count;
        return shelves.Count(s => s.GlobalUpgradeLevel >= Level);
    }

    // NOTE: Records the next level (or the last one) of the entity's kind; applyOnEntity gives the entity itself that
    // level's ID and level (the inventory finds its item by it), while its upgrade costs stay those of the upgrade
    // being bought, which the market pays and counts after this.
    public void UpdateUpgradeInfo(ElementEntity entity, bool applyOnEntity = false, bool maxLevel = false)
    {
        if (entity == null)
        {
            return;
        }

        // Level 2 with LevelMax 3 gives 3; Level 3 stays 3, so it never passes LevelMax.
        int level = maxLevel ? entity.LevelMax : Mathf.Min(entity.Level + 1, entity.LevelMax);
        string id = new IDFactory(entity.ID).ReplaceAttribute(ATTRIBUTE_LEVEL, level).Build();

        // One entry per kind, and per product group for shelves, replaced in place.
        int index = FindUpgradeInfo(entity);
        if (index < 0)
        {
            UpgradeInfo.Add(id);
        }
        else
        {
            UpgradeInfo[index] = id;
        }

        if (applyOnEntity)
        {
            entity.ID = id;
            entity.Level = level;
        }
    }

    public bool IsNoticed(Entity entity)
    {
        return entity != null && NoticedIds.Contains(entity.ID);
    }

    public void SetNoticed(Entity entity, bool noticed)
    {
        if (entity == null)
        {
            return;
        }
        // An ID is kept only once.
        if (noticed && !NoticedIds.Contains(entity.ID))
        {
            NoticedIds.Add(entity.ID);
        }
        else if (!noticed)
        {
            NoticedIds.Remove(entity.ID);
        }
    }

    public void SetNoticed(Entity[] entities)
    {
        entities.ToList().ForEach(e => SetNoticed(e, true));
    }

    private List<ShelfEntity> GetShelfInfo()
    {
        // IDs the loader cannot resolve are dropped.
        return GetUpgradeInfo(typeof(ShelfEntity)).Select(id => Loader.TryGetShelf(id)).Where(s => s != null).ToList();
    }

    private int FindUpgradeInfo(ElementEntity entity)
    {
        Type type = entity.GetType();
        ShelfEntity shelf = entity as ShelfEntity;
        return UpgradeInfo.FindIndex(id =>
        {
            // The type must match exactly; a shelf must also match the product group.
            if (IDFactory.GetType(id) != type)
            {
                return false;
            }
            if (shelf == null)
            {
                return true;
            }
            ShelfEntity other = Loader.TryGetShelf(id);
            return other != null && other.Type == shelf.Type;
        });
    }
}
