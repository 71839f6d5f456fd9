using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Layout item in of the scroll view containing an Entity. It can be "dragged" out
/// of the inventory popup to place the victual / structure in the scene.
/// </summary>
public class UIInventoryItem : UIComponent, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void OnItemEventListener(UIInventoryItem item, int position);
    public event OnItemEventListener OnItemClickEvent;
    public event OnItemEventListener OnItemUpgradeClickEvent;

    public Entity Entity { get; private set; }

    // NewEffect is only used for preview items with NEW flag (otherwise this flag is ignored)
    public Effect NewEffect {
        // Created on first access. CreateNewEffect stops it at once, so it stays idle until IsNew
        // is set.
        get { return m_NewEffect ?? (m_NewEffect = CreateNewEffect()); }
    }

    public const int BUTTOM_ITEM = 0;

    public const int TEXT_TITLE = 0;
    public const int TEXT_MESSAGE = 1;
    public const int TEXT_PRICE = 2;
    public const int TEXT_COUNTER = 3;

    public const int IMAGE_PREVIEW = 0;
    public const int IMAGE_CURRENCY = 1;
    public const int IMAGE_LOCK = 2;

    public const int TEXT_COLOR_NORMAL = 0;
    public const int TEXT_COLOR_INVALID = 1;

    // scroll rect of UIInventory is unreachable via OnDrag(PointerEventData eventData) --> therefore it is set from outside
    private ScrollRect m_ScrollRect;

    // preview of item to be dragged out of inventory
    private UIDragItem m_DragPreview;
    // width and height of drag preview to be scaled to
    private const float DRAG_PREVIEW_SIZE = 110f;
    // delta x value to start the UIInventoryItem drag (UIInventory scroll rect is being legged out otherwise)
    private const float DRAG_START_X_THRESHOLD = 25f;
    // delta danstnce value to handle vertical scrolling abort
    private const float DRAG_START_DISTANCE_THRESHOLD = 120f;

    // references to child nodes of UIInventoryItem
    private List<Button> m_Buttons;
    private List<Text> m_Texts;
    private List<Image> m_Images;
    private List<Image> m_Stars;
    private GameObject m_LayoutProducts;
    private List<GrayScaleImage> m_ProductImages;

    private UIUpgradeButton m_UpgradeButton;
    private UIConditionLabel m_ConditionLabel;

    // cached vales of location, scale and text color
    private Vector3 m_ImageDefaultPosition;
    private Vector3 m_ImageDefaultSize;
    private Color[] m_TextColors;

    private bool m_DragPreviewMode;
    private bool m_DragPreviewEnabled;

    // cached position of OnDrag event (needed to check for horizontal/vertical scroll proportions)
    private Vector2 m_BeginDragPosition;

    // overall index of the item inside the inventory
    private int m_Position;

    // flag whether to update content ONLY (on unlocking) or all data set (called on pause);
    private bool m_IsDirty;
    // flag whether the content is locked at the moment, foir campaign items after expiry time only
    private bool m_Locked;
    // flag if the item is visible, but not yet available (means "coming soon")
    private bool m_ComingSoon;

    // flag for new preview item thats being unlocked by cheat or upgrade, and yet to be revealed (.Noticed == false)
    private bool m_IsNew;
    public bool IsNew
    {
        get { return m_IsNew; }
        set
        {
            m_IsNew = value;
            // Runs on every assignment, not only on change. Invalidate assigns it on each pass.
            OnIsNewChanged(value);
        }
    }
    // effect transform to attach flags to); if not explicitly tagged in Unity, then its the button
    [SerializeField] private Transform m_EffectParentTransform;
    // mmainitang listener (.Noticed flag) to its visibility state
    private Effect m_NewEffect;


    public UIInventoryItem()
	{
	}

    private Text this[int index] {
        get { return m_Texts[index]; }
    }

    /// <summary>
    /// Does not call the componants during Awake Cycle - otherwise wonzt work with the instantiate param TRUE
    /// </summary>
    /// <param name="canvas">Name of the rootnode to which receives the instantiated prefabs</param>
    /// <param name="active">Initial visibility state</param>
    public override void Init(CanvasTag canvas, bool active = true)
    {
        // Takes the first Button found in the hierarchy as the item button, so hierarchy order
        // decides which button gets the click listener.
        Button[] buttons = GetComponentsInChildren<Button>(true);
        m_Buttons = new List<Button>();
        m_Buttons.Add(buttons[0]);

        // retrieve the component instances in bulk
        Image[] images = GetComponentsInChildren<Image>(true);

        m_Images = new List<Image>();
        // Add order must match IMAGE_PREVIEW, IMAGE_CURRENCY and IMAGE_LOCK. A child that isn't
        // found leaves a null entry at that index.
        m_Images.Add(images.FirstOrDefault(i => i.name.ToLower() == "element"));
        m_Images.Add(images.FirstOrDefault(i => i.name.ToLower() == "currency"));
        m_Images.Add(images.FirstOrDefault(i => i.name.ToLower() == "lock"));

        // Defaults are cached before any preview resize, so a tall preview can later be reset to
        // the normal frame.
        m_ImageDefaultPosition = m_Images[0].TryGetRectTransform().anchoredPosition;
        m_ImageDefaultSize = m_Images[0].TryGetRectTransform().sizeDelta;

        (m_Images[2] as GrayScaleImage).SetMode(false, 1, StencilComparison.Never);

        // Stars are ordered by name as strings, so visible stars fill in that order. Hiding by
        // index relies on it.
        m_Stars = images.Where(i => i.name.ToLower().StartsWith("star_")).OrderBy(i => i.name).ToList();

        m_LayoutProducts = GetComponentsInChildren<RectTransform>(true).FirstOrDefault(t => t.name.ToLower() == "products").gameObject;

        m_ProductImages = m_LayoutProducts.GetComponentsInChildren<GrayScaleImage>(true).ToList();

        Text[] texts = GetComponentsInChildren<Text>(true);

        m_Texts = new List<Text>();
        // Add order must match the TEXT_* constants. The counter text is found by its parent's
        // name, and that parent is what UpdateCounter shows or hides.
        m_Texts.Add(texts.FirstOrDefault(t => t.name.ToLower() == "title"));
        m_Texts.Add(texts.FirstOrDefault(t => t.name.ToLower() == "message"));
        m_Texts.Add(texts.FirstOrDefault(t => t.name.ToLower() == "price"));
        m_Texts.Add(texts.FirstOrDefault(t => t.transform.parent.name.ToLower() == "counter"));

        RectTransform buttonBottom = (RectTransform)m_Buttons[BUTTOM_ITEM].transform;
        buttonBottom.sizeDelta = new Vector2(buttonBottom.sizeDelta.x, 205);

        m_UpgradeButton = GetComponentInChildren<UIUpgradeButton>(true);
        m_ConditionLabel = GetComponentInChildren<UIConditionLabel>(true);
        // Indexed by TEXT_COLOR_NORMAL and TEXT_COLOR_INVALID.
        m_TextColors = new Color[] { Color.black, ResourceManager.GetInstance().GetColor("signal_negative") };

        base.Init(canvas, active);
    }

    /// <summary>
    /// Initialization of the m_ScrollRect member is needed since it cannot
    /// be gained within the OnDrag(PointerEventData eventData) event handling itself.
    /// </summary>
    /// <param name="scrollRect">Inherited from UIInventory parent scroll view.</param>
    public void Init(ScrollRect scrollRect, Entity entity, int position, bool active = true)
    {
        // Child references must exist before SetEntity, which uses the button and the upgrade
        // button.
        Init(CanvasTag.SCREEN, active);

        m_ScrollRect = scrollRect;

        SetEntity(entity, position);
    }

    public override void OnResume() {
        base.OnResume();
        Invalidate();
    }

    public override void OnPause() {
        base.OnPause();
        // Clears preview mode so a drag cut off by a pause routes back to the scroll rect next
        // time.
        m_DragPreviewMode = false;
    }

    public override void NotifyDataSetChanged() {
        base.NotifyDataSetChanged();
        UpdateOnDataSetChanged();
    }

    /// <summary>
    /// Top node must forward inherited events from IBeginDragHandler, IDragHandler, IEndDagHandler
    /// via OnBeginDrag, OnDrag, OnEndDrag
    /// </summary>
    /// <param name="eventData">Inherited event parameter container</param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        m_BeginDragPosition = eventData.position;

        // Always forwarded, so the scroll rect can keep scrolling if this drag never becomes a
        // preview.
        ExecuteEvents.beginDragHandler(m_ScrollRect, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Preview mode starts only on a mostly horizontal rightward move: x must grow by more than
        // 25 while staying within 120 of the start. For example, 30 right and 10 down is about
        // 31.6 away and starts it. Every other move goes to the scroll rect.
        if (!m_DragPreviewMode)
        {
            // PATCH: allow vertical scrol in any case (OnDrag overhead UIDragItem instantiation)
            if (m_DragPreviewEnabled && eventData.position.x - m_BeginDragPosition.x > DRAG_START_X_THRESHOLD && Vector2.Distance(eventData.position, m_BeginDragPosition) < DRAG_START_DISTANCE_THRESHOLD) {
                // Once preview mode is set, later moves go only to the preview until OnEndDrag or
                // OnPause clears the flag.
                OnDragPreviewStart(eventData);
            }
            else
            {
                ExecuteEvents.dragHandler(m_ScrollRect, eventData);
            }
        }
        else
        {
            OnDragPreview(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DragPreviewMode)
        {
            OnDragPreviewEnd(eventData);
        }
        else
        {
            ExecuteEvents.endDragHandler(m_ScrollRect, eventData);
        }
    }

    private void OnItemClick(int position)
    {
        if (OnItemClickEvent != null)
        {
            OnItemClickEvent(this, position);
        }
    }

    /// <summary>
    /// Internal UIInventoryItem upgrade button click event handler
    /// </summary>
    /// <param name="id">Currency id of hte clicker, otheruise -1</param>
    void OnUpgradeClickEvent(int id)
    {
        // The upgrade event is raised only when the upgrade button reports valid.
        if (m_UpgradeButton.IsValid())
        {
            if (OnItemUpgradeClickEvent != null)
            {
                OnItemUpgradeClickEvent(this, m_Position);
            }
            // wait a little for the animations / vfx of the currency bar
            Invoke("OnPostUpgrade", 0.1f);
        }
    }

    /// <summary>
    /// Invalidate item UI and play an upgrade fx after the currency has been spent
    /// </summary>
    void OnPostUpgrade()
    {
        // Reached only through Invoke by name, so renaming this method breaks the call without a
        // compile error.
        Invalidate();
        PlayUpgradeEffect();
    }

    public void OnDragPreviewStart(PointerEventData eventData)
    {
        // set preview mode
        m_DragPreviewMode = true;
        // show draggable contents on top
        m_DragPreview = UI.GetInstance().Hide<UIDragItem>(CanvasTag.SCREEN);
        // set drag item preview sprite
        m_DragPreview.SetSprite(this.m_Images[0].sprite, true, DRAG_PREVIEW_SIZE * (Entity is ElementEntity ? (Entity as ElementEntity).Height : 1));
        // display on top
        UI.GetInstance().SetOnTop<UIDragItem>();
        // set initial position
        m_DragPreview.Position = eventData.position;
        // show dragged preview immediately
        m_DragPreview.IsActive = true;
    }

    public void OnDragPreview(PointerEventData eventData)
    {
        // update position of dragged preview
        m_DragPreview.Position = eventData.position;
    }

    public void OnDragPreviewEnd(PointerEventData eventData)
    {
        // hide preview
        m_DragPreview.IsActive = false;
        // disable preview mode
        m_DragPreviewMode = false;

        // if left of scroll rect --> no drop and therefore ignore
        if (eventData.position.x > Screen.width * 0.33f)
        {
            // A drop counts only when released past a third of the screen width (x > 640 on a 1920
            // wide screen). Anything else just hides the preview and does nothing.
            if (Entity is ElementEntity) {
                Vector2 position;
                Singleton<ElementManager>.GetInstance().Controller.TryGetElementPositionFromEvent(eventData, out position);

                (Entity as ElementEntity).Position = position;
            } else if (Entity is BoosterEntity) {
                (Entity as BoosterEntity).DragActivation = true;
            }

            // Same click event as the button, but Position or DragActivation was set from the drop
            // first. The button handler resets them, which is how listeners can tell a drop from a
            // tap.
            PerformClick();
        }
    }

    public void OnIsNewChanged(bool isNew) {
        if (isNew) {
            NewEffect.Play();
        } else {
            NewEffect.Stop(true);
        }
    }

    public void SetEntity(Entity entity, int position) {
        Entity = entity;
        m_Position = position;

        // Items are re-bound by SetEntity, so old listeners are removed or clicks would fire once
        // per binding.
        m_Buttons[BUTTOM_ITEM].onClick.RemoveAllListeners();
        m_Buttons[BUTTOM_ITEM].onClick.AddListener(() => {
            
            // Position (-1, -1) and DragActivation false mark a plain tap, so no drop data is left
            // over from an earlier drag.
            if (Entity is ElementEntity) {
                (Entity as ElementEntity).Position = new Vector2(-1, -1);
            } else if (Entity is BoosterEntity) {
                (Entity as BoosterEntity).DragActivation = false;
            }
            OnItemClick(position);
        });

        m_UpgradeButton.Init(CanvasTag.SCREEN, entity);
        // Removing before adding keeps exactly one subscription across repeated SetEntity calls.
        m_UpgradeButton.OnClickEvent -= OnUpgradeClickEvent;
        m_UpgradeButton.OnClickEvent += OnUpgradeClickEvent;

        if (entity is ElementEntity) {
            m_Images[IMAGE_CURRENCY].sprite = Singleton<SpriteLoader>.GetInstance().TryGetSprite(string.Format("Textures/UI/ui_icon_pricing_{0}", (int)(entity as ElementEntity).Currency));
        } else if (entity is BoosterEntity) {
            m_Images[IMAGE_CURRENCY].sprite = Singleton<SpriteLoader>.GetInstance().TryGetSprite(string.Format("Textures/UI/ui_icon_pricing_{0}", (int)(entity as BoosterEntity).Price.Currency));
        }

        // Structures and boosters have composite prices, so the whole price row, two parents up
        // from the currency icon, is hidden.
        m_Images[IMAGE_CURRENCY].transform.parent.parent.gameObject.SetActive(!(entity is StructureEntity || entity is BoosterEntity)); // hide composite prices
        m_IsDirty = true;

        // Full refresh is deferred by 0.1 s through Invoke by name. m_IsDirty makes the next
        // Invalidate rebuild titles and previews.
        Invoke("Invalidate", 0.1f);
    }

    public void Invalidate()
    {
        if (Entity == null)
        {
            return;
        }

        // trigger .Noticed listener late here, to give the UIInventory hander a chance to update the item state (outline)
        m_IsDirty = true;
        // Unnoticed boosters are always NEW. Elements are NEW only once unlocked.
        IsNew = !Entity.Noticed && (Entity is BoosterEntity || (Entity is ElementEntity && !(Entity as ElementEntity).IsLocked()));

        // makes items marked NEW before unlocking can be marked as not NEW after unlocking
        if (!Entity.Noticed && Entity is ElementEntity && (Entity as ElementEntity).IsFullyUpgraded) {
            // A fully upgraded element is marked noticed. IsNew was already computed above, so
            // this shows on the next Invalidate.
            Entity.Noticed = true;
        }

        // m_Locked and m_ComingSoon must be set before UpdateLevel and the UpdateItem overloads
        // read them.
        UpdateLockedState(Entity);
        UpdateLevel(Entity);

        // Boosters have no upgrade button refresh, and locked items skip it.
        if (!(Entity is BoosterEntity) && !m_Locked)
        {
            m_UpgradeButton.Invalidate();
        }

        if (Entity is ShelfEntity)
        {
            UpdateItem(Entity as ShelfEntity);
        }
        else if (Entity is StructureEntity)
        {
            UpdateItem(Entity as StructureEntity);
        }
        else if (Entity is DecorEntity)
        {
            UpdateItem(Entity as DecorEntity);
        }
        else if (Entity is BoosterEntity)
        {
            UpdateItem(Entity as BoosterEntity);
        }
        this[TEXT_TITLE].text = this[TEXT_TITLE].text; // force refresh
    }

    public void PerformClick()
    {
        OnItemClick(m_Position);
    }

    /// <summary>
    /// Titles and previews are rebuilt only while dirty. Counter, price and lock state update on
    /// every call.
    /// </summary>
    private void UpdateItem(ShelfEntity entity)
    {
        if (m_IsDirty)
        {
            UpdatePreview(entity);
            UpdateProducts(entity);

            this[TEXT_TITLE].text = LanguageManager.GetInstance().GetString(string.Format("product_group_{0}", (int)entity.Type));
            this[TEXT_MESSAGE].enabled = false;

            m_IsDirty = false;
        }
        UpdateCounter(entity);
        UpdateOnDataSetChanged();
    }

    private void UpdateItem(StructureEntity entity)
    {
        if (m_IsDirty)
        {
            if (entity is CartStationEntity) {
                string id = new IDFactory().SetAttribute("name", "Cart").
                                            SetAttribute("m", entity.MarketLevel).
                                            SetAttribute("l", entity.Level).
                                            Build();
                UpdatePreview(Singleton<SpriteLoader>.GetInstance().TryGetSprite(string.Format("Textures/Carts/{0}", id)));
            }
            else if (entity is ParkingEntity)
            {
                string id = new IDFactory().SetAttribute("name", "ParkingPreview")
                    .SetAttribute("m", entity.MarketLevel).Build();
                UpdatePreview(Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/Elements/Parking/" + id));
            }
            else if (entity is CheckoutEntity) {
                // The dedicated checkout sprite is used from market level 4 up, or at market 3
                // only at level 2. Market 3 at level 1 falls back to the entity's layer sprite.
                if (entity.MarketLevel > 3 || (entity.MarketLevel == 3 && entity.Level == 2)) {
                    UpdatePreview(Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/Elements/Checkout/" + entity.ID));
                } else {
                    UpdatePreview(entity);
                }
            } else { 
                UpdatePreview(entity);
            }

            // Title and message keys come from the lower-cased "name" attribute of the ID.
            string strEnd = IDFactory.GetAttributeAsString(entity.ID, "name").ToLower();

            this[TEXT_TITLE].text = LanguageManager.GetInstance().GetString("ui_inventory_item_structure_title_" + strEnd);
            this[TEXT_MESSAGE].text = LanguageManager.GetInstance().GetString("ui_inventory_item_structure_message_" + strEnd);
            this[TEXT_MESSAGE].enabled = true;

            m_IsDirty = false;
        }

        UpdateCounter(entity);

        m_LayoutProducts.SetActive(false);
    }

    private void UpdateItem(DecorEntity entity)
    {
        if (m_IsDirty)
        {
            // no counter for decor entities as they are unique
            m_UpgradeButton.IsActive = false;
            m_LayoutProducts.SetActive(false);

            string id = new IDFactory(entity.ID).ReplaceAttribute("name", "DecorPreview").Build();
            // Height is passed so tall decor gets the stretched preview frame.
            UpdatePreview(Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/Elements/Decor/" + id), entity.Height);

            this[TEXT_TITLE].text = LanguageManager.GetInstance().GetString("ui_inventory_item_title_" + entity.ID.ToLower());
            this[TEXT_MESSAGE].text = LanguageManager.GetInstance().GetString("ui_inventory_item_message_" + entity.ID.ToLower());
            this[TEXT_MESSAGE].enabled = true;

            m_IsDirty = false;

        }
        UpdateCounter(entity);
        UpdateOnDataSetChanged();
    }

    private void UpdateItem(BoosterEntity entity)
    {
        if (m_IsDirty)
        {
            m_LayoutProducts.SetActive(false);

            UpdatePreview(entity);

            this[TEXT_TITLE].text = LanguageManager.GetInstance().GetString("ui_inventory_item_booster_title_" + (int)entity.Type);
            this[TEXT_MESSAGE].text = LanguageManager.GetInstance().GetString("ui_inventory_item_booster_message_" + (int)entity.Type);
            this[TEXT_MESSAGE].enabled = true;

            m_IsDirty = false;
        }
        UpdateOnDataSetChanged();
    }

    private void UpdateOnDataSetChanged()
    {
        UpdateLockedState(Entity);
        UpdateImageLockedState(m_Images[IMAGE_PREVIEW] as GrayScaleImage, m_Locked && !m_ComingSoon);

        if (Entity is ElementEntity) {
            ElementEntity item = Entity as ElementEntity;
            // Guards calls made before Init has collected the texts.
            if (m_Texts != null && m_Texts.Count > 0) {
                this[TEXT_PRICE].text = "" + item.Price;
                // Red when cash is below the price. Equal cash counts as affordable.
                this[TEXT_PRICE].color = CashManager.GetInstance().GetValue(item.Currency) >= item.Price ? m_TextColors[TEXT_COLOR_NORMAL] : m_TextColors[TEXT_COLOR_INVALID];
            }
        } else
        if (Entity is BoosterEntity) {
            BoosterEntity item = Entity as BoosterEntity;

            if (m_Texts != null && m_Texts.Count > 0) {
                this[TEXT_PRICE].text = "" + item.Price.Amount;
                this[TEXT_PRICE].color = CashManager.GetInstance().GetValue(item.Price.Currency) >= item.Price.Amount ? m_TextColors[TEXT_COLOR_NORMAL] : m_TextColors[TEXT_COLOR_INVALID];
            }
            UpdateCounter(item);
        }

        if (m_UpgradeButton != null && m_UpgradeButton.IsActive)
        {
            m_UpgradeButton.Invalidate();
        }
    }

    private void UpdatePreview(Sprite sprite, int height = 1)
    {
        m_Images[0].sprite = sprite;

        Vector3 imagePosition = m_ImageDefaultPosition;
        Vector3 imageSize = m_ImageDefaultSize;

        if (height > 1)
        {
            // Any height above 1 gets the same tall frame, width × 7.5, moved up by that new
            // height. A 100 wide preview becomes 750 high with y raised by 750.
            imageSize.Set(imageSize.x, imageSize.x * 7.5f, imageSize.z);
            imagePosition.Set(imagePosition.x, imagePosition.y + imageSize.y, imagePosition.z);
        }

        m_Images[IMAGE_PREVIEW].TryGetRectTransform().anchoredPosition = imagePosition;
        m_Images[IMAGE_PREVIEW].TryGetRectTransform().sizeDelta = imageSize;
        UpdateImageLockedState(m_Images[IMAGE_PREVIEW] as GrayScaleImage, m_Locked && !m_ComingSoon);
    }

    private void UpdatePreview(ElementEntity entity)
    {
        var layers = Singleton<SpriteLoader>.GetInstance().TryGetSpriteLayers(entity);
        var sprite = layers.NullOrEmpty() ? null : layers.FirstOrDefault(l => l != null).Values[0].Sprite;

        // Size and position are rebuilt only when the sprite name changes. Needs a sprite already
        // set on the preview image, since its name is read.
        if (sprite != null && m_Images[0].sprite.name != sprite.name)
        {
            m_Images[0].sprite = sprite;

            Vector3 imagePosition = m_ImageDefaultPosition;
            Vector3 imageSize = m_ImageDefaultSize;

            if (entity.Height > 1)
            {
                imageSize.Set(imageSize.x, imageSize.x * 7.5f, imageSize.z);
                imagePosition.Set(imagePosition.x, imagePosition.y + imageSize.y, imagePosition.z);
            }

            m_Images[IMAGE_PREVIEW].TryGetRectTransform().anchoredPosition = imagePosition;
            m_Images[IMAGE_PREVIEW].TryGetRectTransform().sizeDelta = imageSize;

        }
        UpdateImageLockedState(m_Images[0] as GrayScaleImage, m_Locked && !m_ComingSoon);
    }

    private void UpdatePreview(BoosterEntity entity)
    {
        // The type number is appended to a fixed prefix, so type 3 loads "ui_icon_currency_103".
        m_Images[0].sprite = Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_currency_10" + (int)entity.Type);
        // Boosters grey out whenever locked. The coming-soon exception applies to elements only.
        UpdateImageLockedState(m_Images[0] as GrayScaleImage, m_Locked);
    }

    private void UpdateLockedState(Entity entity)
    {
        // Coming soon means a locked element whose market level is not above the current market.
        // It gets the lock icon and stays in colour. Items locked behind a higher market level are
        // greyed instead.
        m_Locked = (entity is BoosterEntity && (entity as BoosterEntity).IsLocked()) || (entity is ElementEntity && (entity as ElementEntity).IsLocked());

        // is the item locked && "coming soon" (don't mix up with the campaign globe expired reason)
        m_ComingSoon = m_Locked
                    && entity is ElementEntity // booster have not any market level associations
                    && !((entity as ElementEntity).MarketLevel > Singleton<GameManager>.GetInstance().Market.Level);

        // boosters are availalbe to press asap (for upgrades), other entitis after unlocking of the entity
        // StructureEntity (Checkout, Cart, Parking) have no drag activation behaviour
        m_DragPreviewEnabled = (entity is BoosterEntity && !(entity as BoosterEntity).IsLocked())  ||
                                (entity is ElementEntity && !(entity as ElementEntity).IsLocked() && !(entity is StructureEntity));

        m_ConditionLabel.IsActive = false;

        if (m_Locked)
        {
            // Only decor carries an unlock condition, so other locked items show no condition
            // label.
            AchievableTag anyWay = entity is DecorEntity ? (entity as DecorEntity).Condition : AchievableTag.NONE;

            if (anyWay != AchievableTag.NONE)
            {
                m_ConditionLabel.SetCondition(anyWay);

                m_ConditionLabel.IsActive = true;
                m_ConditionLabel.gameObject.SetActive(true);
            }
        }

        if(m_Images[IMAGE_LOCK] != null)
        {
            m_Images[IMAGE_LOCK].gameObject.SetActive(m_ComingSoon);
        }
    }

    /// <summary>
    /// Update all level dependet item properties (shelves and structures only, decor has no levels, ignored)
    /// > Upgrade stars
    /// </summary>
    /// <param name="entity">The vicutal in the inventory at tne moment.</param>
    private void UpdateLevel(Entity entity) {
        
        if (entity is ElementEntity && !(entity is DecorEntity) && !(entity as ElementEntity).IsLocked())
        {
            int level = (entity as ElementEntity).GlobalUpgradeLevel;
            int starCount = m_Stars.Count;

            for (int i = 0; i < starCount; i++) {
                m_Stars[i].gameObject.SetActive(i < level);
            }

            // center the visible stars by padding the layout on both sides
            HorizontalLayoutGroup layout = m_Stars[0].transform.parent.GetComponent<HorizontalLayoutGroup>();
            // Stars are centred by padding both sides by half a star per hidden star. A 150 wide
            // layout with 5 stars at level 3 gives 30 per star and 30 padding each side.
            float starWidth = layout.TryGetRectTransform().sizeDelta.x / starCount;
            float padding = starWidth * 0.5f * (starCount - level);

            // Padding is compared as float but stored truncated to int, so a fractional value is
            // written again on every call.
            if (layout.padding.left != padding) {
                layout.padding.left = (int)padding;
            }
            if (layout.padding.right != padding) {
                layout.padding.right = (int)padding;
            }
        }
        else
        {
            m_Stars.ForEach(s => s.gameObject.SetActive(false));
        }
    }

    private void UpdateCounter(ElementEntity entity)
    {
        // retrieve the content count of the shelf or structure in the scene
        var elements = Singleton<ElementManager>.GetInstance().GetElements<Element>()
                      .Where(e => e.ID == entity.ID).ToArray();
        // Counts placed elements in the scene with the same ID.
        var count = elements.NullOrEmpty() ? 0 : elements.Length;

        m_Texts[TEXT_COUNTER].text = "X " + count;
        this[TEXT_COUNTER].transform.parent.gameObject.SetActive(count > 0 && !entity.IsLocked());

        // Upgrade is offered only for placed, unlocked, non-decor items, and not for shelves at
        // full upgrade.
        m_UpgradeButton.IsActive = !(entity is DecorEntity) && !entity.IsLocked() && !(entity is ShelfEntity && (entity as ShelfEntity).IsFullyUpgraded) && count > 0;
    }

    private void UpdateCounter(BoosterEntity entity)
    {
        int count = entity.Amount;
        this[TEXT_COUNTER].text = "X " + count;
        this[TEXT_COUNTER].transform.parent.gameObject.SetActive(count > 0);
    }

    private void UpdateProducts(ShelfEntity entity)
    {
        m_LayoutProducts.SetActive(true);

        // Locked shelves and campaign shelves show a single product slot. Others show every
        // product in the group.
        int productCount = m_Locked || entity.Type == ProductGroup.CAMPAIGN ? 1 : entity.GetProductCount(false);
        int unlockedProductCount = entity.GetProductCount(true);

        for (int i = 0, imax = m_ProductImages.Count; i < imax; ++i)
        {
            if (i < productCount)
            {
                // Campaign shelves take their product sprite from the current campaign index.
                // Other shelves use the 1-based slot number.
                m_ProductImages[i].sprite = Singleton<SpriteLoader>.GetInstance().TryGetProductUISprite(entity.Type, entity.Type == ProductGroup.CAMPAIGN ? Singleton<GameManager>.GetInstance().CampaignIndex : i + 1);
                m_ProductImages[i].enabled = true;
                // Slots at or past the unlocked count are greyed even on an unlocked shelf.
                UpdateImageLockedState(m_ProductImages[i], m_Locked || i >= unlockedProductCount);
            }
            else
            {
                m_ProductImages[i].enabled = false;
            }
        }
    }

    private void UpdateImageLockedState(GrayScaleImage image, bool locked)
    {
        image.SetMode(locked, 1, StencilComparison.Never);
    }

    Effect CreateNewEffect() {
        Effect newEffect = Singleton<EffectManager>.GetInstance()
            .CreateEffect(EffectTag.NEW_CONTENT_ITEM, Vector3.zero, m_EffectParentTransform);
        
        // Offset 20 below the anchor. Sibling index 1 sets where it draws among its siblings.
        newEffect.transform.localPosition = new Vector3(0, -20f, 0);
        newEffect.transform.SetSiblingIndex(1);

        newEffect.Stop(true);

        return newEffect;
    }

    public void PlayUpgradeEffect() {
        Effect newEffect = Singleton<EffectManager>.GetInstance()
            .CreateEffect(EffectTag.NEW_CONTENT_UPGRADE, Vector3.zero, m_Images[0].transform);

        newEffect.transform.localPosition = new Vector3(0, -20f, 0);
        // Created on the preview image, then moved to its parent at sibling index 3, so it draws
        // beside the image rather than as its child.
        newEffect.transform.SetParent(m_Images[0].transform.parent);

        newEffect.transform.SetSiblingIndex(3);

    }
}
