/*
 * Builds and wires up one market level's surroundings. Given the market, Init creates the parking,
 * supplier, compactor, staff room, advertisement and cart station elements through the shared
 * EntityLoader and ElementManager singletons, placing each at a per-level grid position. It then
 * prepares clickable toys, the tombola sign, seasonal decoration, the nav mesh and the roadside
 * vehicles. Child components are found lazily in the hierarchy and cached in the serialized
 * fields. The element properties stay null until Init runs, and they remain null at levels too low
 * for that element, so callers and the Upgrade methods check for null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Environment : MonoBehaviour
{
    [SerializeField]
    private NavPoints m_NavPoints;

    [SerializeField]
    private NavMeshBaker m_NavMeshBaker;

    [SerializeField]
    private GameObject[] m_SeasonalObjects;

    private MarketSign m_Sign;

    private VehicleController m_VehicleController;

    private GameObject m_TombolaSign;

    /// <summary>
    /// Falls back to the first NavMeshBaker among the children when none is assigned in the
    /// inspector, and caches it.
    /// </summary>
    private NavMeshBaker SurfaceParent =>
            m_NavMeshBaker ?? (m_NavMeshBaker = GetComponentInChildren<NavMeshBaker>());

    public NavPoints NavPoints => m_NavPoints ?? (m_NavPoints = GetComponentInChildren<NavPoints>());

    public MarketSign Sign => m_Sign ?? (m_Sign = GetComponentInChildren<MarketSign>());

    public Parking Parking { get; private set; }

    public Supplier Supplier { get; private set; }

    public Compactor Compactor { get; private set; }

    public StaffRoom StaffRoom { get; private set; }

    public Advertisement Advertisement { get; private set; }

    public CartStation CartStation { get; private set; }

    /// <summary>
    /// Adds a VehicleController to this object on first access. It is first touched at the end of
    /// InitVehicleController, so a level with no vehicle parents never gets one.
    /// </summary>
    private VehicleController VehicleController =>
            m_VehicleController ?? (m_VehicleController = transform.GetOrAddComponent<VehicleController>());

    public Transform Entrance => NavPoints.LevelEntrance;

    public Transform Exit => NavPoints.LevelExit;

    public Transform MarketEntrance => NavPoints.MarketEntrance;

    public Transform MarketExit => NavPoints.MarketExit;

    public Transform RandomSpawnPoint => NavPoints.RandomSpawnPoint;

    public List<Transform> SpawnPoints => NavPoints.SpawnPoints;

    /// <summary>
    /// Must run before the element properties are read. The nav mesh is baked only after every
    /// element is created and the seasonal objects are switched, and vehicles are set up last.
    /// </summary>
    public void Init(Market context)
    {
        if (Sign != null)
        {
            Sign.Init(context);
        }

        Parking           = CreateParking(context);
        Supplier          = CreateSupplier(context);
        Compactor         = CreateCompactor(context);
        StaffRoom         = CreateStaffRoom(context);
        Advertisement     = CreateAdvertisement(context);
        CartStation = CreateCartStation(context);

        InitEnvironmentToys();
        InitTombolaSign();
        InitSeason();
        SurfaceParent.BuildNavMesh();
        InitVehicleController();
    }

    public void OnGrassClick(GameObject grass)
    {
        // The effect is placed at the clicked object's position and parented to that object.
        Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.FLOWERS, grass.transform.position, grass.transform);
    }

    public void OnTreeClick(GameObject tree)
    {
        Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.LEAVES, tree.transform.position, tree.transform);
    }

    public void UpgradeParking()
    {
        if (Parking != null)
        {
            Parking.UpgradeLevel();
        }
    }

    /// <summary>
    /// With maxLevel, calls UpgradeLevel once per step from the current level up to LevelMax, so
    /// level 2 with LevelMax 5 gives three calls; otherwise it makes exactly one call.
    /// </summary>
    public void UpgradeSupplier(bool maxLevel = false)
    {
        if (Supplier != null)
        {
            var oldLevel = Supplier.Level;
            for (var i = oldLevel; i < (maxLevel ? Supplier.LevelMax : oldLevel + 1); i++)
            {
                Supplier.UpgradeLevel();
            }
        }
    }

    public void UpgradeStaffRoom()
    {
        if (StaffRoom != null)
        {
            StaffRoom.UpgradeLevel();
        }
    }

    public void UpgradeCartStation()
    {
        if (CartStation != null)
        {
            CartStation.UpgradeLevel();
        }
    }

    private Parking CreateParking(Market context)
    {
        // Market level 1 has no parking, and the property stays null.
        if (context.Level < 2)
        {
            return null;
        }

        // Grid position for level 2. Levels 3 to 5 override it, and any level above 5 keeps this
        // value; for example, level 4 places the parking at (-8, 7).
        var dims = new Vector2(-2, -2);
        if (context.Level == 3)
        {
            dims = new Vector2(-4, -1);
        }

        if (context.Level == 4)
        {
            dims = new Vector2(-8, 7);
        }

        if (context.Level == 5)
        {
            dims = new Vector2(20, 0);
        }

        // The first upgrade record must exist. Its "l" attribute holds the stored parking level,
        // which together with the market level selects the entity.
        var info    = context.GetUpgradeInfo(typeof(ParkingEntity));
        var level   = IDFactory.GetAttributeAsInt(info[0], "l");
        var entity  = Singleton<EntityLoader>.GetInstance().TryGetParking(context.Level, level);
        var parking = Singleton<ElementManager>.GetInstance().CreateParking(entity, dims, allowOutsider: true);
        // Hands the child named Parking to the new element through SetEnvironment.
        parking.SetEnvironment(transform.FindInChildren("Parking"));
        return parking;
    }

    private Supplier CreateSupplier(Market context)
    {
        if (context.Level < 2)
        {
            return null;
        }

        var dims = new Vector2(3, 11);
        if (context.Level == 3)
        {
            dims = new Vector2(1, 13);
        }

        if (context.Level == 4)
        {
            dims = new Vector2(1, 15);
        }

        if (context.Level == 5)
        {
            dims = new Vector2(20, 14);
        }

        var info     = context.GetUpgradeInfo(typeof(SupplierEntity));
        // The supplier entity is looked up from the first upgrade record itself rather than from a
        // parsed level.
        var entity   = Singleton<EntityLoader>.GetInstance().TryGetSupplier(info[0]);
        var supplier = Singleton<ElementManager>.GetInstance().CreateSupplier(entity, dims, allowOutsider: true);
        supplier.SetEnvironment(transform.FindInChildren("Supplier"));
        return supplier;
    }

    private Compactor CreateCompactor(Market context)
    {
        // The compactor appears only from market level 3; below that the property stays null.
        if (context.Level < 3)
        {
            return null;
        }

        var dims = new Vector2(6, 14);
        if (context.Level == 4)
        {
            dims = new Vector2(7, 16);
        }

        if (context.Level == 5)
        {
            dims = new Vector2(21, 17);
        }

        // Always loads the compactor entity at upgrade level 1 for this market level.
        var entity    = Singleton<EntityLoader>.GetInstance().TryGetCompactor(context.Level, 1);
        var compactor = Singleton<ElementManager>.GetInstance().CreateCompactor(entity, dims, allowOutsider: true);
        compactor.SetEnvironment(transform.FindInChildren("Compactor"));
        return compactor;
    }

    private StaffRoom CreateStaffRoom(Market context)
    {
        if (context.Level < 2)
        {
            return null;
        }

        var dims = new Vector2(-2, 5);
        if (context.Level == 3)
        {
            dims = new Vector2(8, -1);
        }

        if (context.Level == 4)
        {
            dims = new Vector2(-7, 11);
        }

        if (context.Level == 5)
        {
            dims = new Vector2(-4, 11);
        }

        var info     = context.GetUpgradeInfo(typeof(StaffRoomEntity));
        var entity   = Singleton<EntityLoader>.GetInstance().TryGetStaffRoom(info[0]);
        // Only the level 4 layout flips the staff room.
        entity.IsFlipped = context.Level == 4;
        var room = Singleton<ElementManager>.GetInstance().CreateStaffRoom(entity, dims, allowOutsider: true);
        // At level 2 no StaffRoom child is handed over.
        if (context.Level > 2)
        {
            room.SetEnvironment(transform.FindInChildren("StaffRoom"));
        }

        return room;
    }

    private Advertisement CreateAdvertisement(Market context)
    {
        if (context.Level < 2)
        {
            return null;
        }

        var dims = new Vector2(4, 9);
        if (context.Level == 3)
        {
            dims = new Vector2(8, 12);
        }

        if (context.Level == 4)
        {
            dims = new Vector2(14, 12);
        }

        if (context.Level == 5)
        {
            dims = new Vector2(9, 18);
        }

        // A fresh level-1 advertisement entity takes over the product group and index of the
        // market's current advertisement and then replaces it on the market entity. The market
        // therefore keeps its chosen product while the placed element uses this level's entity.
        var entity = Singleton<EntityLoader>.GetInstance().TryGetAdvertisement(context.Level, 1);
        entity.ProductGroup   = context.Entity.Advertisement.ProductGroup;
        entity.ProductIndex = context.Entity.Advertisement.ProductIndex;
        context.Entity.Advertisement = entity;
        var advertisement = Singleton<ElementManager>.GetInstance().CreateAdvertisement(context.Entity.Advertisement, dims, allowOutsider: true);
        // Lifts the board by 0.25 at level 2, 0.35 at level 3 and 0.45 at levels 4 and 5, and
        // moves it 0.18 toward negative z.
        advertisement.transform.position += new Vector3(0,
                                                context.Level == 2 ? 0.25f :
                                                context.Level == 3 ? 0.35f : 0.45f,
                                                -0.18f);
        return advertisement;
    }

    private CartStation CreateCartStation(Market context)
    {
        if (context.Level < 2)
        {
            return null;
        }

        var dims = new Vector2(2, -1);
        if (context.Level == 3)
        {
            dims = new Vector2(-2, 0);
        }

        if (context.Level == 4)
        {
            dims = new Vector2(-4, 0);
        }

        if (context.Level == 5)
        {
            dims = new Vector2(20, 8);
        }

        var info     = context.GetUpgradeInfo(typeof(CartStationEntity));
        // As with parking, the "l" attribute of the first upgrade record picks the cart station
        // level.
        var level    = IDFactory.GetAttributeAsInt(info[0], "l");
        var entity   = Singleton<EntityLoader>.GetInstance().TryGetCartStation(context.Level, level);
        var station  = Singleton<ElementManager>.GetInstance().CreateCartStation(entity, dims, allowOutsider: true);
        // Below level 5 the station is shifted by -0.5 on both x and z.
        if (context.Level < 5)
        {
            station.transform.position += new Vector3(-0.5f, 0, -0.5f);
        }

        return station;
    }

    private void InitEnvironmentToys()
    {
        // Includes inactive children, so toys hidden at start still get the layer and the
        // listener.
        var toys = GetComponentsInChildren<EnvironmentToy>(true);
        toys.ForEach(t => t.transform.SetLayer(Layers.ENVIRONMENT_TOY));
        // Only toys with this exact name get a click listener, which increments the matching
        // easter egg counter.
        toys.Where(t => t.name == "lukas_cart").ForEach(t => t.OnClickEvent.AddListener(() => EasterEggs.GetInstance().Increment(t, EasterEggTag.LUKAS_CART, true)));
    }

    private void InitTombolaSign()
    {
        var sprites = GetComponentsInChildren<SpriteRenderer>(true);
        // Searches inactive renderers too. m_TombolaSign stays null when no sprite has this exact
        // name, and SetTombolaSignEnabled then does nothing.
        var sprite  = sprites.FirstOrDefault(s => s.name.Equals("Tombola_Sign"));
        m_TombolaSign = sprite ? sprite.gameObject : null;
    }

    private void InitSeason()
    {
        var mgr = new SeasonManager();
        // Seasonal objects are applied only when a season is active.
        if (mgr.CurrentSeason != SeasonTag.NONE)
        {
            mgr.Apply(m_SeasonalObjects);
        }

        var season = mgr.CurrentSeason;
        switch (season)
        {
            // Winter also adds a snow effect on the screen canvas at anchored position (150, -15)
            // and shows every seasonal object named snowman in any letter case. It also sets the
            // camera background to the color resource keyed by the season's integer value. Other
            // seasons get no extra work here.
            case SeasonTag.WINTER:
            {
                var effect = Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.SNOW, Vector3.one, UI.GetInstance().CanvasScreen.transform);
                effect.transform.localScale = Vector3.one;
                effect.TryGetRectTransform().anchoredPosition = new Vector3(150, -15, 0);
                m_SeasonalObjects.Where(o => o.name.ToLower() == "snowman").ForEach(o => o.SetActive(true));
                UI.GetInstance().CameraController.SetBackgroundColor(ResourceManager.GetInstance().GetColor(string.Format("season_{0}_primary", (int)mgr.CurrentSeason)));
            }
                break;
        }
    }

    private void InitVehicleController()
    {
        // Collects every transform named vehicles in any letter case, inactive ones included.
        var parentTransfroms = GetComponentsInChildren<Transform>(true).Where(t => t.name.ToLower() == "vehicles").ToList();
        if (parentTransfroms.NullOrEmpty())
        {
            return;
        }

        List<Transform> origins     = new List<Transform>();
        List<Transform> desitinations = new List<Transform>();
        parentTransfroms.ForEach(g =>
        {
            // Each direct child is one vehicle slot: its first child is the origin and its second
            // the destination, with null where a child is missing. A slot with only one child has
            // no destination and becomes a parked vehicle. Both lists get one entry per slot,
            // which keeps them aligned by index.
            foreach (Transform t in g)
            {
                origins.Add(t.childCount > 0 ? t.GetChild(0) : null);
                desitinations.Add(t.childCount > 1 ? t.GetChild(1) : null);
            }
        });

        VehicleController.Init(origins, desitinations);
    }

    public void SetTombolaSignEnabled(bool enable)
    {
        if (m_TombolaSign)
        {
            m_TombolaSign.SetActive(enable);
        }
    }
}
