/*
 * Keeps the grid of placed market elements and everything done to them: building them from entity
 * data, moving, flipping, deleting, construction mode and spawning rubbish. Every typed Create
 * method funnels into the generic CreateElement<T, U>. That method copies the entity, finds a free
 * cell, instantiates the shared prefab under a per-name group, registers the element on the map
 * and runs OnElementCreated to hook up input handlers and forward shelf and rubbish events. Init
 * must run first so that Controller is set when new elements register it. InitElements sizes the
 * map to the market and rebuilds saved elements in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

public class ElementManager : Singleton<ElementManager> {
    /// <summary>
    /// Raised with the element and the new state whenever construction mode is switched on or off.
    /// </summary>
    public delegate void OnConstructionModeListener(Element element, bool enabled);

    public delegate void OnElementEventListener(Element element);

    private List<Checkout> m_Checkouts;
    /// <summary>
    /// Every placement, move, flip and deletion done here is checked against and recorded in this
    /// grid.
    /// </summary>
    private ElementMap m_Map;

    private GameObject m_ElementPrefab;
    private int m_ElementCounter;

    public event OnElementEventListener OnElementCreatedEvent;
    public event OnElementEventListener OnElementDeletedEvent;
    public event OnElementEventListener OnElementFlipEvent;
    public event Shelf.OnAddToCartListener OnAddToCartEvent;
    public event Rubbish.OnCleanUpListener OnRubbishCleanUpEvent;
    public event OnConstructionModeListener OnConstructionModeEvent;

    /// <summary>
    /// Created lazily with a size of Vector2.one if read before InitElements; InitElements then
    /// replaces it with a map of the market's size.
    /// </summary>
    public ElementMap Map =>
        m_Map ?? (m_Map = new ElementMap(Vector2.one));

    /// <summary>
    /// Loaded once on first use; every element type is built from this same prefab, and the typed
    /// component is added afterwards.
    /// </summary>
    public GameObject ElementPrefab =>
        m_ElementPrefab ?? (m_ElementPrefab = ResourceManager.GetInstance().GetPrefab("Prefabs/Element"));

    public ElementController Controller { get; private set; }
    /// <summary>
    /// These read through to the market environment on every access instead of being cached, so
    /// they follow whatever environment the market currently holds.
    /// </summary>
    public CartStation CartStation => Singleton<GameManager>.GetInstance().Market.Environment.CartStation;
    public Parking Parking => Singleton<GameManager>.GetInstance().Market.Environment.Parking;
    public Supplier Supplier => Singleton<GameManager>.GetInstance().Market.Environment.Supplier;
    public Compactor Compactor => Singleton<GameManager>.GetInstance().Market.Environment.Compactor;
    public StaffRoom StaffRoom => Singleton<GameManager>.GetInstance().Market.Environment.StaffRoom;
    public Advertisement Advertisement => Singleton<GameManager>.GetInstance().Market.Environment.Advertisement;

    /// <summary>
    /// Uses the first baking station found on the map; LINQ First() throws if there is none, so
    /// callers need one to exist.
    /// </summary>
    public BakingStation BakingStation => GetElements<BakingStation>().First();
    /// <summary>
    /// Set only by SetConstructionMode; it is one flag for the whole manager, not one per element.
    /// </summary>
    public bool ConstructionMode { get; private set; }

    // Public

    public void Init(Market market) {
        // Gives the market an ElementController, reusing an existing one; every created element
        // registers it as an input handler.
        Controller = market.GetOrAddComponent<ElementController>();
    }

    public void InitElements(Market market) {
        // Sizes the map to the market before the routine starts, so the routine's bounds and
        // free-cell checks use the market's size.
        m_Map = new ElementMap(market.Size);
        // Runs as a coroutine because reloading waits a fixed-update step, so elements may not
        // exist yet when this method returns.
        StartCoroutine(InitElementsRoutine(market));
    }

    public void OnElementCreated(Element element) {
        // Both the camera controller and the element controller receive the element's input
        // events; OnElementDeleted removes the same two.
        element.AddInputEventHandler(UI.GetInstance().CameraController);
        element.AddInputEventHandler(Controller);

        // Removing the handler before adding it keeps a single subscription even if this runs
        // twice for the same element, so each add-to-cart or clean-up is forwarded once.
        if (element is Shelf) {
            (element as Shelf).OnAddToCartEvent -= OnAddToCart;
            (element as Shelf).OnAddToCartEvent += OnAddToCart;
        } else if (element is Rubbish) {
            (element as Rubbish).OnCleanUpEvent -= OnRubbishCleanUp;
            (element as Rubbish).OnCleanUpEvent += OnRubbishCleanUp;
            (element as Rubbish).ValidateHelp();
        }

        // Invoke the Event
        if (OnElementCreatedEvent != null) {
            // Listeners see the element only after its input handlers and its shelf or rubbish
            // forwarding are in place.
            OnElementCreatedEvent(element);
        }
    }

    /// <summary>
    /// Undoes the input registration made in OnElementCreated before listeners are told about the
    /// deletion.
    /// </summary>
    public void OnElementDeleted(Element element) {
        element.RemoveInputEventHandler(UI.GetInstance().CameraController);
        element.RemoveInputEventHandler(Controller);

        // Runs before OnElementDeletedEvent, so listeners see an element that has already handled
        // its own deletion.
        element.OnDeletion();

        if (element is Rubbish) {
            (element as Rubbish).OnCleanUpEvent -= OnRubbishCleanUp;
        }

        // Invoke the Event
        if (OnElementDeletedEvent != null) {
            OnElementDeletedEvent(element);
        }
    }

    /// <summary>
    /// Relays a shelf's add-to-cart through this manager, so listeners need one subscription here
    /// rather than one per shelf.
    /// </summary>
    public void OnAddToCart(Shelf shelf) {
        if (OnAddToCartEvent != null) {
            OnAddToCartEvent(shelf);
        }
    }

    /// <summary>
    /// Relays a rubbish clean-up, together with whether it was automatic, to OnRubbishCleanUpEvent.
    /// </summary>
    public void OnRubbishCleanUp(Rubbish rubbish, bool isAutoClean) {
        if (OnRubbishCleanUpEvent != null) {
            OnRubbishCleanUpEvent(rubbish, isAutoClean);
        }
    }

    /// <summary>
    /// Filters the map's elements by runtime type, so subclasses of T match too, and builds a new
    /// array on each call.
    /// </summary>
    public T[] GetElements<T>() where T : Element {
        return Map.GetElements().OfType<T>().ToArray();
    }

    /// <summary>
    /// Builds the full array through GetElements before counting it.
    /// </summary>
    public int GetElementCount<T>() where T : Element {
        return GetElements<T>().Count();
    }

    /// <summary>
    /// Counts only the shelves whose product group equals type.
    /// </summary>
    public int GetShelfCount(ProductGroup type) {
        return GetElements<Shelf>().Count(s => s.Type == type);
    }

    /// <summary>
    /// Picks the typed creator from the entity's runtime type and places the element at
    /// entity.Position; an entity matching none of the listed types yields null.
    /// </summary>
    public Element CreateElement(ElementEntity entity, bool forceMapUpdate = true, Transform parent = null,
        bool allowReplacement = false) {
        Element element = null;
        if (entity is ShelfEntity) {
            element = CreatShelf((ShelfEntity) entity, entity.Position, forceMapUpdate, parent, allowReplacement);
        } else if (entity is RubbishEntity) {
            element = CreateRubbish((RubbishEntity) entity, entity.Position, forceMapUpdate, parent, allowReplacement);
        } else if (entity is  CheckoutEntity) {
            element = CreateCheckout((CheckoutEntity) entity, entity.Position, forceMapUpdate, parent,
                allowReplacement);
        } else if (entity is BakingStationEntity) {
            element = CreateBakingStation((BakingStationEntity) entity, entity.Position, forceMapUpdate, parent,
                allowReplacement);
        } else if (entity is ParkingEntity) {
            element = CreateParking((ParkingEntity) entity, entity.Position, forceMapUpdate, parent, allowReplacement);
        } else if (entity is SupplierEntity) {
            element = CreateSupplier((SupplierEntity) entity, entity.Position, forceMapUpdate, parent,
                allowReplacement);
        } else if (entity is CompactorEntity) {
            element = CreateCompactor((CompactorEntity) entity, entity.Position, forceMapUpdate, parent,
                allowReplacement);
        } else if (entity is StaffRoomEntity) {
            element = CreateStaffRoom((StaffRoomEntity) entity, entity.Position, forceMapUpdate, parent,
                allowReplacement);
        } else if (entity is CartStationEntity) {
            // Cart stations are created with allowOutsider false, so they go through the normal
            // free-cell search rather than the outsider path.
            element = CreateCartStation((CartStationEntity) entity, entity.Position, forceMapUpdate, parent,
                false);
        } else if (entity is DecorEntity) {
            element = CreateDecor((DecorEntity) entity, entity.Position, forceMapUpdate, parent, allowReplacement);
        }

        return element;
    }

    public T CreateElement<T, U>(Entity entity, Vector2 position, bool forceMapUpdate = true, Transform parent = null,
        bool allowOutsider = false, bool allowReplacement = false)
        where T : Element where U : ElementEntity, new() {
        // The float coordinates are cast to int, which truncates toward zero; for example (2.7,
        // 3.9) becomes cell (2, 3).
        return CreateElement<T, U>(entity, (int) position.x, (int) position.y, forceMapUpdate, parent, allowOutsider,
            allowReplacement);
    }

    /// <summary>
    /// Returns null, and instantiates nothing, when the cell is taken and no nearby free cell is
    /// found.
    /// </summary>
    public T CreateElement<T, U>(Entity entity, int x, int y, bool forceMapUpdate = true, Transform parent = null,
        bool allowOutsider = false, bool allowReplacement = false)
        where T : Element where U : ElementEntity, new() {
        T element = null;

        // The element is initialised with a new U filled by CopyFrom, not with the caller's entity
        // object itself.
        U newEntity = new U();
        newEntity.CopyFrom(entity);

        Vector2 position = new Vector2(x, y);

        // An element counts as an outsider only when the caller allows it and the cell lies off
        // the map; outsiders skip the free-cell check and are not written into the map.
        bool isOutsider = allowOutsider && !Map.IsWithinBounds(position);

        bool pendingPosition = !isOutsider && !Map.IsFree(newEntity, position);
        if (pendingPosition) {
            // If the search succeeds, position is replaced by the cell it found and creation goes
            // on there; if it fails, pendingPosition stays true and null is returned.
            bool needsNewPosition = Map.GetNearestFreePosition(newEntity, position, out position);
            pendingPosition = !needsNewPosition;
        }

        if (!pendingPosition) {
            // The name attribute of the entity ID names both the group and the object. With name
            // "X", the default parent is the group "Xs"; if that group already holds 2 children,
            // the new object (counted after SetParent) becomes "X_3".
            string name = new IDFactory(entity.ID).GetAttributeAsString("name");

            if (parent == null) {
                parent = Singleton<GameManager>.GetInstance().Market.GetOrAddGroup(name + "s");
            }

            // Instantiated at the origin; Init then receives the map position as a Vector3 whose z
            // is 0 from the cast.
            GameObject go = Instantiate(ElementPrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(parent.transform);

            // GetOrAddComponent adds T to the prefab copy, which is how one prefab serves every
            // element type.
            element = go.GetOrAddComponent<T>();
            element.Init(newEntity, name + "_" + parent.childCount, (Vector3) position);

            if (!isOutsider) {
                Map.SetElement(element, position, element, false);
            }

            // Callers that create many elements pass forceMapUpdate false and invalidate once
            // afterwards, as InitElementsRoutine does.
            if (!isOutsider && forceMapUpdate) {
                Map.Invalidate();
            }

            // Runs last, so listeners receive a fully initialised element that is already on the
            // map.
            OnElementCreated(element);
        }

        return element;
    }

    /// <summary>
    /// When the stored product name differs, swaps in the loader's product for the entity's type
    /// and index, copies the saved health onto it, and then creates the shelf; this changes the
    /// caller's entity.Product.
    /// </summary>
    public Shelf CreatShelf(ShelfEntity entity, int x, int y, bool forceMapUpdate = true, Transform parent = null,
        bool allowReplacement = false) {
        ProductEntity product =
            Singleton<EntityLoader>.GetInstance().TryGetProduct(entity.Type, entity.Product.Index);
        if (entity.Product.Name != null  && product != null  && product.Name != entity.Product.Name) {
            product.Health = entity.Product.Health;
            entity.Product = product;
        }

        return CreateElement<Shelf, ShelfEntity>(entity, x, y, forceMapUpdate, parent);
    }

    /// <summary>
    /// Same product reconciliation as the int overload, followed by placement from a Vector2.
    /// </summary>
    public Shelf CreatShelf(ShelfEntity entity, Vector2 position, bool forceMapUpdate = true, Transform parent = null,
        bool allowReplacement = false) {
        ProductEntity product =
            Singleton<EntityLoader>.GetInstance().TryGetProduct(entity.Type, entity.Product.Index);
        if (entity.Product.Name != null  && product != null   && product.Name != entity.Product.Name) {
            product.Health = entity.Product.Health;
            entity.Product = product;
        }

        return CreateElement<Shelf, ShelfEntity>(entity, position, forceMapUpdate, parent);
    }

    public Checkout CreateCheckout(CheckoutEntity entity, int x, int y, bool forceMapUpdate = true,
        Transform parent = null, bool allowReplacement = false) {
        return CreateElement<Checkout, CheckoutEntity>(entity, x, y, forceMapUpdate, parent);
    }

    public Checkout CreateCheckout(CheckoutEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowReplacement = false) {
        return CreateElement<Checkout, CheckoutEntity>(entity, position, forceMapUpdate, parent);
    }

    public BakingStation CreateBakingStation(BakingStationEntity entity, int x, int y, bool forceMapUpdate = true,
        Transform parent = null, bool allowReplacement = false) {
        return CreateElement<BakingStation, BakingStationEntity>(entity, x, y, forceMapUpdate, parent);
    }

    public BakingStation CreateBakingStation(BakingStationEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowReplacement = false) {
        return CreateElement<BakingStation, BakingStationEntity>(entity, position, forceMapUpdate, parent);
    }

    public CartStation CreateCartStation(CartStationEntity entity, int x, int y, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<CartStation, CartStationEntity>(entity, x, y, forceMapUpdate, parent, allowOutsider);
    }

    public CartStation CreateCartStation(CartStationEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<CartStation, CartStationEntity>(entity, position, forceMapUpdate, parent, allowOutsider);
    }

    public Parking CreateParking(ParkingEntity entity, int x, int y, bool forceMapUpdate = true, Transform parent = null,
        bool allowOutsider = false) {
        return CreateElement<Parking, ParkingEntity>(entity, x, y, forceMapUpdate, parent, allowOutsider);
    }

    public Parking CreateParking(ParkingEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<Parking, ParkingEntity>(entity, position, forceMapUpdate, parent, allowOutsider);
    }

    public Supplier CreateSupplier(SupplierEntity entity, int x, int y, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<Supplier, SupplierEntity>(entity, x, y, forceMapUpdate, parent, allowOutsider);
    }

    public Supplier CreateSupplier(SupplierEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<Supplier, SupplierEntity>(entity, position, forceMapUpdate, parent, allowOutsider);
    }

    public Compactor CreateCompactor(CompactorEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<Compactor, CompactorEntity>(entity, position, forceMapUpdate, parent, allowOutsider);
    }

    public StaffRoom CreateStaffRoom(StaffRoomEntity entity, int x, int y, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<StaffRoom, StaffRoomEntity>(entity, x, y, forceMapUpdate, parent, allowOutsider);
    }

    public StaffRoom CreateStaffRoom(StaffRoomEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<StaffRoom, StaffRoomEntity>(entity, position, forceMapUpdate, parent, allowOutsider);
    }

    public Advertisement CreateAdvertisement(AdvertisementEntity entity, int x, int y, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<Advertisement, AdvertisementEntity>(entity, x, y, forceMapUpdate, parent, allowOutsider);
    }

    public Advertisement CreateAdvertisement(AdvertisementEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowOutsider = false) {
        return CreateElement<Advertisement, AdvertisementEntity>(entity, position, forceMapUpdate, parent,
            allowOutsider);
    }

    public Rubbish CreateRubbish(RubbishEntity entity, int x, int y, bool forceMapUpdate = true,
        Transform parent = null, bool allowReplacement = false) {
        return CreateElement<Rubbish, RubbishEntity>(entity, x, y, forceMapUpdate, parent);
    }

    public Rubbish CreateRubbish(RubbishEntity entity, Vector2 position, bool forceMapUpdate = true,
        Transform parent = null, bool allowReplacement = false) {
        return CreateElement<Rubbish, RubbishEntity>(entity, position, forceMapUpdate, parent);
    }

    public Decor CreateDecor(DecorEntity entity, int x, int y, bool forceMapUpdate = true, Transform parent = null,
        bool allowReplacement = false) {
        return CreateDecor(entity, new Vector2(x, y), forceMapUpdate, parent);
    }

    public Decor CreateDecor(DecorEntity entity, Vector2 position, bool forceMapUpdate = true, Transform parent = null,
        bool allowReplacement = false) {
        // Bubble machines get the BubbleMachine component; every other decor type uses plain
        // Decor, both with allowOutsider false.
        if (entity.DecoType == DecorType.BUBBLE_MACHINE) {
            return CreateElement<BubbleMachine, DecorEntity>(entity, position, forceMapUpdate, parent,
                false);
        } else {
            return CreateElement<Decor, DecorEntity>(entity, position, forceMapUpdate, parent, false);
        }
    }

    public Vector2 GetPositionWithinBounds(int x, int y) {
        return Map.GetPositionWithinBounds(x, y);
    }

    public Vector2 GetPositionWithinBounds(Vector2 position) {
        return Map.GetPositionWithinBounds(position);
    }

    /// <summary>
    /// The map's success flag is not passed on; the caller gets whatever position the map wrote
    /// out.
    /// </summary>
    public Vector2 GetRandomFreePosition() {
        Vector2 position = Vector2.zero;
        Map.GetRandomFreePosition(out position);

        return position;
    }

    /// <summary>
    /// Searches with no entity, unlike placement, which passes the entity being placed.
    /// </summary>
    public Vector2 GetNearestFreePosition(Vector2 position) {
        Vector2 newPosition = Vector2.zero;
        Map.GetNearestFreePosition(null, position, out newPosition);

        return newPosition;
    }

    /// <summary>
    /// Only entities whose position lies outside the map are moved. With randomize, the free-cell
    /// search starts from a random point between 0 and Size on each axis instead of from the stored
    /// position.
    /// </summary>
    public void ValidatePositions(List<ElementEntity> elements, bool randomize = false) {
        Vector2 freePosition;
        foreach (ElementEntity element in elements) {
            if (!Map.IsWithinBounds(element.Position)) {
                Map.GetNearestFreePosition(element,
                    randomize
                        ? new Vector2(UnityEngine.Random.Range(0f, Map.Size.x), UnityEngine.Random.Range(0f, Map.Size.y))
                        : element.Position, out freePosition);
                // The search's result flag is not checked; the entity takes whatever position was
                // written out.
                element.Position = freePosition;
            }
        }
    }

    /// <summary>
    /// Actors are paused while construction mode is on and resumed when it is switched off, because
    /// the same flag is passed straight through.
    /// </summary>
    public void SetConstructionMode(Element element, bool enable, bool resetPosition = false) {
        Singleton<ActorManager>.GetInstance().Controller.OnPauseActorsEvent(enable);

        ConstructionMode = enable;
        if (enable) {
            Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_SHELF_MOVE_UP);
            element.OnEnterConstructionMode();
        } else {
            // With resetPosition, a cancelled edit restores first the position and then the flip
            // recorded when construction started, before OnExitConstructionMode runs. Each step
            // happens only if that value changed, and the map can refuse either.
            if (resetPosition) {
                if (element.Position != (Vector3) element.GetConstructionStartPosition()) {
                    TryMoveElement(element, element.GetConstructionStartPosition());
                }

                if (element.IsFlipped != element.GetConstructionStartFlipped()) {
                    TryRotateElement(element);
                }
            }

            element.OnExitConstructionMode();
        }

        // Raised after the element has entered or left construction mode, so listeners see its
        // final state.
        if (OnConstructionModeEvent != null) {
            OnConstructionModeEvent(element, enable);
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the map reports the target as not free for this
    /// element.
    /// </summary>
    public bool TryMoveElement(Element element, Vector2 position) {
        if (Map.IsFree(element, position)) {
            // Sound
            Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_BUILD);

            // Captured before MoveElement so that OnMove and the MoveEvent receive both the old
            // and the new position.
            Vector3 fromPosition = element.Position;
            Map.MoveElement(element, position);
            element.OnMove(fromPosition, position);

            // Goes through EventManager, which calls only the listeners registered for MoveEvent
            // itself.
            EventManager.GetInstance().Invoke(new MoveEvent(element, fromPosition, position));

            return true;
        }

        return false;
    }

    /// <summary>
    /// The map works out where the flipped element sits; the element is moved there and then
    /// flipped, and OnElementFlipEvent fires only if the map allowed the flip.
    /// </summary>
    public bool TryRotateElement(Element element) {
        Vector2 flippedPosition;

        Vector3 originalPosition = element.Position;
        bool canFlip = Map.FlipElement(element, out flippedPosition);
        if (canFlip) {
            element.OnMove(originalPosition, flippedPosition);
            element.OnFlip();

            if (OnElementFlipEvent != null) {
                OnElementFlipEvent(element);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing and returns false if the map refuses the deletion.
    /// </summary>
    public bool TryDeleteElement(Element element, float delay = 0f) {
        bool canDelete = Map.DeleteElement(element);
        if (canDelete) {
            // Leaving construction mode first resumes paused actors and raises
            // OnConstructionModeEvent before OnElementDeletedEvent.
            if (element.IsInConstructionMode()) {
                SetConstructionMode(element, false);
            }

            OnElementDeleted(element);

            // A delay of zero or less destroys the object at once. A positive delay leaves it in
            // the scene until then, although it is already off the map and deregistered.
            if (delay <= 0f) {
                DestroyImmediate(element.gameObject);
            } else {
                Destroy(element.gameObject, delay);
            }

            return true;
        }

        return false;
    }

    public bool TryConstructElement(ElementEntity entity) {
        // A position of (-1, -1) means no chosen spot, so the camera target's position is used
        // instead, with Y and Z swapped into map coordinates and rounded.
        Vector2 initialPosition = entity.Position == new Vector2(-1, -1)
            ? (Vector2) VectorExtensions.SwitchYZ(UI.GetInstance().CameraController.CameraTarget.position).Round()
            : entity.Position;
        // Clamped into the map first so that the free-cell search starts inside it.
        initialPosition = Map.GetPositionWithinBounds(initialPosition);

        Vector2 position;
        bool canConstruct = Map.GetNearestFreePosition(entity, initialPosition, out position);
        if (canConstruct) {
            int x = (int) position.x;
            int y = (int) position.y;

            Element element;
            // The creator is picked from the type the entity ID maps to, not from the entity's
            // runtime type as in CreateElement(ElementEntity).
            System.Type type = IDFactory.GetType(entity.ID);

            if (type == typeof(ShelfEntity)) {
                // Shelf
                ShelfEntity shelfEntity = (ShelfEntity) entity;
                // New shelves start at product index 0; this is set on the caller's entity before
                // the shelf is created.
                shelfEntity.Product.Index = 0;

                element = CreatShelf(shelfEntity, x, y);
            } else if (type == typeof(DecorEntity)) {
                element = CreateDecor((DecorEntity) entity, x, y);
            } else {
                // Any other type is built with the base Element component.
                element = CreateElement<Element, ElementEntity>(entity, x, y);
            }


            // Marks the element as not yet committed and selects it so the user can drag it into
            // place.
            if (element) {
                element.IsPendingConstruction = true;

                // Select element to allow the user to drag it
                Singleton<Selector>.GetInstance().ChangeSelection(element);
            }


            // Returns true once a free position was found, whether or not an element was returned.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks a random tag: only PILE when isPile is set, otherwise any tag except PILE.
    /// </summary>
    public bool CreateRubbish(Actor actor, bool isPile = false) {
        Array values = Enum.GetValues(typeof(RubbishTag));
        if (values == null) {
            return false;
        }

        var tags = (RubbishTag[]) values;
        tags = isPile
            ? tags.Where(t => t == RubbishTag.PILE).ToArray()
            : tags.Where(t => t != RubbishTag.PILE).ToArray();

        return CreateRubbish(actor, tags.Random());
    }

    public bool CreateRubbish(Actor actor, RubbishTag type) {
        // While a CleaningDay event is running, only MUD and FOOTPRINTS may appear; any other tag
        // returns false.
        if (Singleton<SpecialEventManager>.GetInstance().IsRunning
            && Singleton<SpecialEventManager>.GetInstance().CurrentEvent is CleaningDay
            // Always allow dirt and mud in CleaningDays
            && type != RubbishTag.MUD && type != RubbishTag.FOOTPRINTS) {
            return false;
        }

        Vector2 freePosition;
        // The rubbish goes on the free cell nearest the actor.
        if (!Map.GetNearestFreePosition(null, actor.Position, out freePosition)) {
            return false;
        }

        RubbishEntity entity = Singleton<EntityLoader>.GetInstance().TryGetRubbish(type);
        if (entity == null) {
            return false;
        }


        Rubbish rubbish = CreateRubbish(entity, freePosition);
        // The new rubbish gets its collision activated with the actor that caused it.
        rubbish.ActivateCollision(actor);

        return true;
    }

    /// <summary>
    /// Creates count pieces of random type at random free cells; -1 is the type code for random.
    /// </summary>
    public bool CreateRubbish(int count = 1) {
        return CreateRubbish(count, -1);
    }

    public bool CreateRubbish(int count, RubbishTag type) {
        return CreateRubbish(count, type, Vector2.zero);
    }

    public bool CreateRubbish(int count, RubbishTag type, Vector2 position) {
        return CreateRubbish(count, (int) type, position);
    }

    public bool CreateRubbish(int count, int type) {
        return CreateRubbish(count, type, Vector2.zero);
    }

    /// <summary>
    /// A type of -1 picks a random tag for each piece, drawn from all tags including PILE. A
    /// position of exactly Vector2.zero means a random free cell for each piece, so the origin
    /// itself cannot be targeted.
    /// </summary>
    public bool CreateRubbish(int count, int type, Vector2 position) {
        Array values = Enum.GetValues(typeof(RubbishTag));

        for (int i = 0; i < count; i++) {
            Vector2 freePosition;
            if (position == Vector2.zero ? Map.GetRandomFreePosition(out freePosition) : Map.GetNearestFreePosition(null, position, out freePosition)) {
                RubbishEntity entity = Singleton<EntityLoader>.GetInstance().TryGetRubbish(type == -1 ? ((RubbishTag[]) values).Random() : (RubbishTag) type);
                if (entity == null) {
                    return false;
                }

                Rubbish rubbish = CreateRubbish(entity, freePosition);
            } else {
                // Returns false only if the first piece finds no cell or an entity lookup fails.
                // Once one piece exists, running out of space just stops the loop: with count 3
                // and room for one piece, one is created and the method returns true.
                if (i == 0) {
                    return false;
                }

                break;
            }
        }

        return true;
    }

    /// <summary>
    /// Built from the checkouts on the map at first access and then reused; this getter does not
    /// add checkouts created afterwards.
    /// </summary>
    public List<Checkout> Checkouts =>
        m_Checkouts ?? (m_Checkouts = new List<Checkout>(GetElements<Checkout>()));

    /// <summary>
    /// Places a checkout for the market level at the free cell nearest (3, 3); the search's result
    /// flag is not checked.
    /// </summary>
    public void AddCheckout(int marketLevel, int level = 1) {
        Vector2 freePosition = Vector2.one * 3;
        CheckoutEntity entity = Singleton<EntityLoader>.GetInstance().TryGetCheckout(marketLevel, level);
        Map.GetNearestFreePosition(entity, freePosition, out freePosition);
        CreateCheckout(entity, freePosition);
    }

    /// <summary>
    /// Works like AddCheckout but searches from (5, 5) and marks the station flipped before the
    /// search.
    /// </summary>
    public void AddBakingStation(int marketLevel) {
        Vector2 freePosition = Vector2.one * 5;
        BakingStationEntity entity = Singleton<EntityLoader>.GetInstance().TryGetBakingStation(marketLevel);
        entity.IsFlipped = true;
        Map.GetNearestFreePosition(entity, freePosition, out freePosition);
        CreateBakingStation(entity, freePosition);
    }

    // Routine

    private IEnumerator InitElementsRoutine(Market market) {
        // A market with no saved elements counts as a first load and receives only a starting
        // checkout.
        bool isFirstLoad = true;

		if (market.Entity.Elements.NullOrEmpty()) {
			AddCheckout(market.Level);
		} else {
			isFirstLoad = false;

			// Delete Elements
			Map.GetElements().ToList().ForEach(e => TryDeleteElement(e, 0));
			// The map is cleared after every listed element has been deleted and destroyed.
			Map.Clear();

			// Waits one fixed-update step between tearing the old elements down and rebuilding.
			yield return new WaitForFixedUpdate();

			// Elements
			List<ElementEntity> elements = market.Entity.Elements;
			// Saved positions that fall outside the current map are moved to a free cell near a
			// random point.
			ValidatePositions(elements, true);

			// Each element skips the map update and passes allowReplacement; the single Invalidate
			// that follows covers them all.
			foreach (ElementEntity entity in elements) {
				// Create element
				CreateElement(entity, false, null, true);
			}

			Map.Invalidate();
		}
		
		// Runs on both paths after the elements exist, telling the market whether this was a first
		// load.
		market.OnElementsCreated(isFirstLoad);
    }

    /// <summary>
    /// Tells every other cached checkout about the changed one; the changed checkout itself is
    /// skipped by the Equals check.
    /// </summary>
    public void NotifyCheckoutChanged(Checkout checkout) {
        foreach (Checkout c in Checkouts) {
            if (c.Equals(checkout)) {
                continue;
            }

            c.NotifyCustomersCheckoutStaffed(checkout);
        }
    }
}
