/*
 * Holds the persisted MarketEntity and coordinates loading, saving and upgrading of the market
 * scene. OnCreate starts a staged routine that asks GameManager to load the market. OnLoad then
 * chooses an entity, builds the level's environment prefab and ground grid, and has ElementManager
 * and ActorManager create elements and actors. A market-level upgrade runs DoUpgrade, then a save,
 * then the private Upgrade, which swaps in the next level's entity, sets IsPendingUpgrade and
 * reloads; OnElementsCreated later sees that flag and runs OnPostUpgrade. The public Upgrade
 * overload handles single element upgrades.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class Market : UIBehaviour<UIMarketAdapter>, ISaveable<MarketEntity> {
	public const string GROUP_NAME_ELEMENTS = "Elements";
	public const string GROUP_NAME_STRUCTURES = "Structures";
	public const string GROUP_NAME_SHELVES = "Shelves";
	public const string GROUP_NAME_ACTORS = "Actors";
	public const string GROUP_NAME_ENVIRONMENT = "Environment";

	/// <summary>
	/// Pixels per market tile in the grid texture, so a 10×8 market gets a 400×320 texture.
	/// </summary>
	private const int GRID_TILE_DENSITY = 40;
	/// <summary>
	/// Width in pixels of the border drawn around the whole grid texture.
	/// </summary>
	private const int GRID_STROKE_SIZE = 3;

	public delegate void OnMarketNameChangeListener(string name);

	private MarketEntity m_Entity;
	/// <summary>
	/// Not stored in the entity; OnLoad recomputes it from HappinessHistory.
	/// </summary>
	private float m_Happiness;

	/// <summary>
	/// Cache of child group transforms, searched by name in GetOrAddGroup.
	/// </summary>
	private readonly List<Transform> m_Groups = new List<Transform>();

	/// <summary>
	/// Ground instance created in InitGround; stays null until then, hence the null check in
	/// OnConstructionModeEvent.
	/// </summary>
	private Transform m_Grid;
	private MarketObserver m_Observer;

	public event OnMarketNameChangeListener OnMarketNameChangedEvent;

	public MarketEntity Entity {
		get {
			// Lazily creates an empty entity so properties never read null before OnLoad assigns
			// the real one.
			return m_Entity ?? (m_Entity = new MarketEntity());
		}

		set { m_Entity = value; }
	}

	public int Level {
		get { return Entity.Level; }
		set { Entity.Level = value; }
	}

	public string Name {
		get {
			// Writes the localized hint back into the entity, so an empty name is replaced by the
			// hint from then on.
			if (Entity.Name.NullOrEmpty()) {
				Entity.Name = LanguageManager.GetInstance().GetString("dialog_market_name_hint");
			}
			return Entity.Name;
		}
		set {
			Entity.Name = value;
			OnNameChanged(value);
		}
	}

	public bool IsPendingUpgrade {
		get {
			return Entity.IsPendingUpgrade;
		}
	}

	public SVector2 Size {
		get { return Entity.Size; }
		set { Entity.Size = value; }
	}

	public float Happiness {
		get {
			return m_Happiness;
		}
		set {
			m_Happiness = value;
			OnHappinessChanged(value);
		}
	}

	public List<float> HappinessHistory {
		get { return Entity.HappinessHistory; }
		set { Entity.HappinessHistory = value; }
	}

	public float WasteProgress {
		// Environment must already be set by CreateEnvironment; without a compactor this reads 0
		// and writes are ignored.
		get { return Environment.Compactor != null ? Environment.Compactor.Saturation : 0; }
		set {
			if (Environment.Compactor != null) {
				Environment.Compactor.SetSaturation(value);
			}
		}
	}

	public Color GridColor {
		get { return Entity.GridColor; }
	}

	public List<Quantity> UpgradePrice {
		get {
			return Entity.UpgradePrice;
		}
	}

	public MarketObserver Observer {
		// OnPostUpgrade uses m_Observer directly, so it relies on this property having run first,
		// as Init does.
		get { return m_Observer ?? (m_Observer = transform.GetOrAddComponent<MarketObserver>()); }
	}

	public Environment Environment { get; private set; }

	public override void Start() {
		Init();
		base.Start();
	}

	public override void OnCreate() {
		base.OnCreate();
		// Spreads startup over frames: achievables load, then the market, then the console
		// registration.
		StartCoroutine(InitRoutine());
	}

	private IEnumerator InitRoutine() {
		AchievableManager.GetInstance().Load(false);
		yield return null;
		GameManager.GetInstance().LoadMarket(this);
		yield return null;
		CheatManager.GetInstance().RegisterConsole();
	}

	public void OnDestroy() {
		// Undoes the subscription made in Init, but only while the manager instance still exists.
		if (ElementManager.GetInstance() != null) {
			ElementManager.GetInstance().OnConstructionModeEvent -= OnConstructionModeEvent;
		}
	}

	public void Init() {
		Observer.Init(this);
		ElementManager.GetInstance().Init(this);
		ElementManager.GetInstance().OnConstructionModeEvent += OnConstructionModeEvent;
		ActorManager.GetInstance().Init(this);
	}

	public MarketEntity GetEntity() {
		return Entity;
	}

	/// <summary>
	/// Copies live element, staff and advertisement state into the entity before it is written;
	/// waste progress goes to Options instead, where OnLoad reads it back.
	/// </summary>
	public void OnPreSave(MarketEntity entity) {
		entity.UpdateElements(ElementManager.GetInstance().Map);
		entity.UpdateStaff();
		if (Environment.Advertisement != null) {
			entity.Advertisement = Environment.Advertisement.Entity;
		}
		Options.GetInstance().SetFloat(Option.WASTE_PROGRESS, WasteProgress);
	}

	public void OnPostSave(MarketEntity entity) {

	}

	public void OnLoad(MarketEntity entity) {
		if (GameManager.DEBUG_BUILD) {
			UI.GetInstance().Show<UIDebug>(CanvasTag.SCREEN);
		}

		ProductGroupExtensions.Init();
		// Falls back to the level-1 market definition when there is no saved entity or its ID is
		// empty.
		Entity = entity != null && !entity.ID.NullOrEmpty() ? entity : Singleton<EntityLoader>.GetInstance().TryGetMarket(1);
		// Order matters: InitGround hooks input handlers on Environment children, and the
		// WasteProgress assignment below reads Environment.Compactor.
		CreateEnvironment();
		InitGround();
		ElementManager.GetInstance().InitElements(this);
		ActorManager.GetInstance().InitActors(this);

		// For a history of 0.5 and 0.7 this sets 0.6; the setter also pushes the value to the UI
		// and achievables.
		Happiness = HappinessHistory.NullOrEmpty() ? 0f : HappinessHistory.Average();
		WasteProgress = Options.GetInstance().GetFloat(Option.WASTE_PROGRESS);

		UI.GetInstance().Find<UIInventoryMenu>().Invalidate();
		UI.GetInstance().CameraController.OnMarketLoaded(Entity);

		GameManager.GetInstance().SetupNotifications();
		StartCoroutine(CrossfadeMusicRoutine());
		GameManager.GetInstance().ValidateDemoMarket();
	}

	/// <summary>
	/// Runs after elements exist; the flag is cleared before OnPostUpgrade so the post-upgrade work
	/// happens once.
	/// </summary>
	public void OnElementsCreated(bool isFirstLoad) {
		Observer.OnMarketLoaded(isFirstLoad);
		ActorManager.GetInstance().Controller.WarmUpCustomers();
		
		if (Entity.IsPendingUpgrade) {
			Entity.IsPendingUpgrade = false;
			OnPostUpgrade();
		}
	}

	/// <summary>
	/// Level rules: level 2 spawns one staff member, levels 3 and 4 add a checkout, and level 4
	/// also adds a baking station.
	/// </summary>
	private void OnPostUpgrade() {
		if (Level == 2) {
			ActorManager.GetInstance().Controller.SpawnStaff(1);
		}
		if (Level > 2 && Level < 5) {
			ElementManager.GetInstance().AddCheckout(Level, 1);
		}
		if (Level == 4) {
			ElementManager.GetInstance().AddBakingStation(Level);
		}
		if (Tutorial.GetInstance().IsActive) {
			AchievableManager.GetInstance().NextQuest();
		}

		// Targets Level minus one staff members; at level 3 with one staff member this is 3 - 1 -
		// 1 = 1 to spawn.
		var staffNeeded = Level - ActorManager.GetInstance().Staff.Count() - 1;
		if (Level > 1 && staffNeeded > 0) {
			ActorManager.GetInstance().Controller.SpawnStaff(staffNeeded);
		}

		WasteProgress = 0f;
		CashManager.GetInstance().DoTransaction(Currency.SCORE, 0 * (Level - 1));
		m_Observer.ShowUpgradeDialog();
	}

	private void OnNameChanged(string name) {
		if (OnMarketNameChangedEvent != null) {
			OnMarketNameChangedEvent(name);
		}
	}

	private void OnHappinessChanged(float happiness) {
		UI_ADAPTER.SetMarketHappiness(happiness);
		// Happiness is scaled by 100 and truncated, so 0.756 sends 75.
		AchievableManager.GetInstance().Increment(AchievableTag.TROPHY_TOTAL_HAPPINESS, (int)(happiness * 100), true);
		AchievableManager.GetInstance().Increment(AchievableTag.QUEST_TOTAL_HAPPINESS, (int)(happiness * 100), true);
	}

	private void OnConstructionModeEvent(Element element, bool enable) {
		if (m_Grid != null) {
			m_Grid.SetVisible(enable);
		}
	}

	public List<string> GetUpgradeInfo(Type type) {
		return Entity.GetUpgradeInfo(type);
	}

	public List<ProductGroup> GetProductGroups() {
		// Returns each enum value whose unlock level is at or below the current level.
		var productGroups = (ProductGroup[])Enum.GetValues(typeof(ProductGroup));
		return productGroups.Where(g => g.GetMarketLevel() <= Level).ToList();
	}

	private void InitGround() {
		var prefab = ResourceManager.GetInstance().GetPrefab("Prefabs/Ground");
		m_Grid = Instantiate(prefab).transform;
		m_Grid.name = prefab.name;
		m_Grid.parent = transform;
		// Scales the ground to Size in tiles and centers it so one corner sits at the origin; for
		// 10×8 the position is (5, 0, 4).
		m_Grid.localScale = new Vector3(Size.x, Size.y, 1);
		m_Grid.localPosition = new Vector3(Size.x * 0.5f, 0, Size.y * 0.5f);

		var renderer = m_Grid.GetComponent<MeshRenderer>();

		var blankColor = "#FFFFFF00".ToColor();
		var textureSize = new Vector2(Size.x * GRID_TILE_DENSITY, Size.y * GRID_TILE_DENSITY);
		// Pixels per tile, equal to GRID_TILE_DENSITY, so interior lines fall every 40 pixels.
		var textureShift = (int)(textureSize.x / Size.x);

		var texture = new Texture2D((int)textureSize.x, (int)textureSize.y, TextureFormat.ARGB32, false);
		for (var x = 0; x < textureSize.x; x++) {
			for (var y = 0; y < textureSize.y; y++) {
				// Pixels in the border band take the grid color, then pixels on tile boundaries,
				// and all others the blank color.
				if (x < GRID_STROKE_SIZE || x > textureSize.x - GRID_STROKE_SIZE || y < GRID_STROKE_SIZE || y > textureSize.y - GRID_STROKE_SIZE) {
					texture.SetPixel(x, y, GridColor);
				} else if (x % textureShift == 0 || y % textureShift == 0) {
					texture.SetPixel(x, y, GridColor);
				} else {
					texture.SetPixel(x, y, blankColor);
				}
			}
		}
		// Apply uploads the SetPixel changes to the GPU; without it the texture would not show
		// them.
		texture.Apply();
		renderer.material.mainTexture = texture;
		// Hidden until construction mode turns it on through OnConstructionModeEvent.
		m_Grid.SetVisible(false);

		// Includes inactive children, and only objects on these layers get taps routed to the
		// element controller and the camera.
		var inputEventObjects = Environment.GetComponentsInChildren<InputEventBehaviour>(true)
			.Where(b => b.gameObject.layer == Layers.GROUND || b.gameObject.layer == Layers.PARKING || b.gameObject.layer == Layers.SUPPLIER || b.gameObject.layer == Layers.COMPACTOR || b.gameObject.layer == Layers.ENVIRONMENT_TOY || b.gameObject.layer == Layers.STAFF_ROOM);
		inputEventObjects.ForEach(delegate(InputEventBehaviour b) {
			b.AddInputEventHandler(ElementManager.GetInstance().Controller);
			b.AddInputEventHandler(UI.GetInstance().CameraController);
		});
	}

	/// <summary>
	/// Returns the first group with this name, or creates one parented under the market and caches
	/// it.
	/// </summary>
	public Transform GetOrAddGroup(string name) {
		var group = m_Groups.FirstOrDefault(g => g.name == name);
		if (group == null) {
			group = new GameObject(name).transform;
			group.SetParent(transform);
			m_Groups.Add(group);
		}
		return group;
	}

	private void CreateEnvironment() {
		// Builds the prefab name from the group name, the current level and a fixed t of 1, so
		// each level loads its own environment.
		var groupName = new IDFactory()
			.SetAttribute("name", GROUP_NAME_ENVIRONMENT)
			.SetAttribute("m", Level)
			.SetAttribute("t", 1)
			.Build();

		var environment = ResourceManager.GetInstance().GetPrefab("Prefabs/Environments/" + groupName);
		// Placed one unit further along x and z than the prefab's own position.
		var instance = Instantiate(environment, environment.transform.position + new Vector3(1, 0, 1), Quaternion.identity);
		instance.name = groupName;
		instance.transform.SetParent(GetOrAddGroup(GROUP_NAME_ENVIRONMENT));
		UI.GetInstance().CameraController.SetBackgroundColor(ResourceManager.GetInstance().GetColor("market_ground_level_" + Level));

		Environment = instance.GetOrAddComponent<Environment>();
		Environment.Init(this);
	}

	/// <summary>
	/// Ready only below the maximum level, with every structure and product-group upgrade done
	/// (amount equal to total) and every price currency affordable; 3 of 4 structures gives false.
	/// </summary>
	public bool UpgradeReady() {
		int total;
		var amount = Entity.GetStructureUpgradeNumbers(out total);
		int productTotal;
		var productAmount = Entity.GetProductGroupUpgradeNumbers(out productTotal);
		var limitCheckReady = Level < GameManager.MARKET_LEVEL_MAXIMUM && amount == total && productAmount == productTotal;
		var priceReady = UpgradePrice.All(price => price.Amount <= CashManager.GetInstance().GetValue(price.Currency));

		return limitCheckReady && priceReady;
	}

	/// <summary>
	/// Returns false at the maximum level; otherwise saves first and then calls Upgrade by name 0.1
	/// s after the save callback, so renaming Upgrade breaks the Invoke string.
	/// </summary>
	public bool DoUpgrade() {
		if (Level == GameManager.MARKET_LEVEL_MAXIMUM) {
			return false;
		}

		Scenes.ShowLoader();
		if (Level == 1) {
			AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_MARKET_UPGRADE, 1);
		}
		if (Level == 1) {
			AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_MARKET_UPGRADE, 1);
		}
		
		SpecialEventManager.GetInstance ().CancelEvent ();
		SpecialEventManager.GetInstance ().LatestEventEndTime = Time.time;

        PlayerManager.GetInstance().UpdatePlayerScore();

		GameManager.GetInstance().Save(() => Invoke("Upgrade", 0.1f));
		return true;
	}

	private bool Upgrade() {
		// Cloned before the swap so the name, noticed IDs and happiness history can carry over to
		// the next level's entity.
		var oldEntity = global::Entity.Clone<MarketEntity>(Entity);
		Entity = Singleton<EntityLoader>.GetInstance().TryGetMarket(Level + 1);

		Entity.IsPendingUpgrade = true;
		Entity.Name = oldEntity.Name;
		Entity.NoticedIds = oldEntity.NoticedIds;
		Entity.HappinessHistory = oldEntity.HappinessHistory;

		// Half the size growth, truncated: going from 10×8 to 14×12 gives (2, 2), and a growth of
		// 3 gives 1.5, then 1.
		var offset = Vector2.Scale((Vector2)Entity.Size - (Vector2)oldEntity.Size, new Vector2(0.5f, 0.5f));
		offset = new Vector2((int)offset.x, (int)offset.y);

		var allElements = ElementManager.GetInstance().GetElements<Element>().ToList();
		allElements.ForEach(e => {
			// Level already reads the new entity here, so every element below it is raised.
			if (e.MarketLevel < Level) {
				e.UpgradeMarketLevel();
			}
		});
		allElements.ForEach(e => {
			// Only non-structure elements are shifted; structures keep their positions.
			if (!(e.Entity is StructureEntity)) {
				e.Entity.Position += offset;
			}
		});

		// At level 5 every shelf is upgraded, and upgrade info is recorded for each product group
		// except the first enum value.
		if (Entity.Level == 5) {
			ElementManager.GetInstance().GetElements<Shelf>().ForEach(s => s.UpgradeLevel());
			var productGroups = (ProductGroup[])Enum.GetValues(typeof(ProductGroup));
			productGroups.Skip(1).ForEach(t => Entity.UpdateUpgradeInfo(Singleton<EntityLoader>.GetInstance().TryGetShelf(t, 5, 1), false, true));
		}

		// New-level shelves of product groups found in both the old and new entity are marked as
		// noticed.
		var intersectProductGroups = GetIntersectProductGroups(oldEntity, Entity);
		Singleton<EntityLoader>.GetInstance().Shelfs
			.Where(s => s.MarketLevel == Level && intersectProductGroups.Contains(s.Type))
			.ToList()
			.ForEach(e => Entity.SetNoticed(e, true));

		ActorManager.GetInstance().Staff.ForEach(s => {
			if (s.MarketLevel < Level) {
				s.UpgradeMarketLevel();
			}
		});
		// The IsPendingUpgrade flag set above is what OnElementsCreated checks after the next
		// load.
		GameManager.GetInstance().LoadMarket();
		return true;
	}

	/// <summary>
	/// Returns false for null or fully upgraded entities. Otherwise it records the upgrade, charges
	/// the costs and upgrades every live element whose entity type matches by IsTypeOrSubType,
	/// limited to the same product group for shelves. After that it runs sound, achievement and
	/// tracking steps for the entity's type.
	/// </summary>
	public bool Upgrade(ElementEntity entity, bool applyOnEntity = false) {
		if (entity == null || entity.IsFullyUpgraded) {
			return false;
		}

		Entity.UpdateUpgradeInfo(entity, applyOnEntity);

		CashManager.GetInstance().DoTransaction(entity.UpgradeCosts, true);
		AchievableManager.GetInstance().Increment(AchievableTag.QUEST_SPEND_MONEY, entity.UpgradePrice);

		var elements = Singleton<ElementManager>.GetInstance().GetElements<Element>().Where(e => e.Entity.GetType().IsTypeOrSubType(entity.GetType())).ToList();
		if (entity is ShelfEntity) {
			elements = elements.Where(e => (e.Entity as ShelfEntity).Type == (entity as ShelfEntity).Type).ToList();
		}
		elements.ForEach(e => e.UpgradeLevel());

		if (entity is ShelfEntity) {
			SoundManager.GetInstance().Play(SoundTag.FX_UPGRADE_SHELF);
			AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_SHELF_UPGRADE, 1);

			if ((entity as ShelfEntity).Type == ProductGroup.FRUITS_AND_VEGETABLES) {
				AchievableManager.GetInstance().Increment(AchievableTag.TROPHY_UPGRADE_FRUITS_AND_VEGGIES, 1);
			}
		} else if (entity is CheckoutEntity) {
			SoundManager.GetInstance().Play(SoundTag.FX_UPGRADE_CHECKOUT);
			AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_CHECKOUT_UPGRADE, 1);

			Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.MARKET, TrackingAction.UPGRADE, TrackingLabel.CHECKOUTLEVEL, CustomDimension.CHECKOUTLEVEL, (entity as StructureEntity).GlobalUpgradeLevel.ToString());
		} else if (entity is CartStationEntity) {
			Environment.UpgradeCartStation();
			ActorManager.GetInstance().Customers.ForEach(c => c.OnCartStationUpgraded());
			SoundManager.GetInstance().Play(SoundTag.FX_UPGRADE_CARTSTATION);

			Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.MARKET, TrackingAction.UPGRADE, TrackingLabel.CARTSTATIONLEVEL, CustomDimension.CARTSTATIONLEVEL, (entity as StructureEntity).GlobalUpgradeLevel.ToString());
		} else if (entity is ParkingEntity) {
			Environment.UpgradeParking();
			SoundManager.GetInstance().Play(SoundTag.FX_UPGRADE_PARKING);

			Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.MARKET, TrackingAction.UPGRADE, TrackingLabel.PARKINGLOTLEVEL, CustomDimension.PARKINGLOTLEVEL, (entity as StructureEntity).GlobalUpgradeLevel.ToString());
		} else if (entity is StaffRoomEntity) {
			Environment.UpgradeStaffRoom();
			SoundManager.GetInstance().Play(SoundTag.FX_UPGRADE_SHELF);
		} else if (entity is SupplierEntity) {
			Environment.UpgradeSupplier(false);

			Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.MARKET, TrackingAction.UPGRADE, TrackingLabel.SUPPLIERLEVEL, CustomDimension.SUPPLIERLEVEL, (entity as SupplierEntity).GlobalUpgradeLevel.ToString());
		}

		// The observer is notified last, after all type-specific effects.
		Observer.OnElementUpgraded(entity);
		return true;
	}

	private ProductGroup[] GetIntersectProductGroups(MarketEntity market1, MarketEntity market2) {
		// LINQ Intersect is set-based, so a group listed twice appears once.
		return market1.ProductGroups.Intersect(market2.ProductGroups).ToArray();
	}

	private IEnumerator CrossfadeMusicRoutine() {
		// Waits one second before starting the music; the ambient track starts only at level 1 and
		// only if it is not already playing.
		yield return new WaitForSeconds(1.0f);

		if (!SoundManager.GetInstance().IsPlaying(SoundTag.MUSIC_MARKET)) {
			SoundManager.GetInstance().PlayCrossFade(SoundTag.MUSIC_MARKET, true);
		}

		if (GameManager.GetInstance().Market.Level == 1 && !SoundManager.GetInstance().IsPlaying(SoundTag.AMBIENT_MARKET)) {
			SoundManager.GetInstance().PlayTransition(SoundTag.AMBIENT_MARKET, true);
		}
	}
}
