/*
 * A market object on the grid whose state lives in an ElementEntity: ID, level, market level, grid
 * position and flip. Its visuals come from child ElementParts, each a tile. Upgrades rebuild the
 * ID with a new "l" or "m" attribute and swap in the entity loaded under that ID, then Invalidate
 * runs a coroutine that matches the part count to Entity.Parts, refreshes sprites and colliders
 * and finishes with OnPostInvalidate. Construction mode lifts the parts, enables movement and
 * records where the element started, so exiting can detect a move. A bound Actor is released on
 * both sides when the element moves or flips.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(Animator))] //don't know why, but since version 5.2 it throws errors if changing the RenderMode.
public class Element : Interactable, ISelectable, IMoveable, ISellable, IConstructable, IElementMapable
{
    public const int LEVEL_MAX_DEFAULT = 2;

    public const int RENDER_MODE_ISO = 0;

    public const int RENDER_MODE_FLAT = 1;

    public const float LIFTING_SIZE_DEFAULT = 1f;

    /// <summary>
    /// Selling returns half the price, truncated: a price of 75 gives 37.
    /// </summary>
    private const float SALES_VALUE_FACTOR = 0.5f;

    protected const string ANIM_TRIGGER_BOUNCE = "Bounce";

    #region Properties

    public ElementEntity Entity
    {
        get
        {
            return (ElementEntity)(m_Entity ?? (m_Entity = new ElementEntity()));
        }
        set
        {
            m_Entity = value;
        }
    }

    public string ID
    {
        get
        {
            return Entity.ID;
        }
        set
        {
            Entity.ID = value;
        }
    }

	public int Height
    {
		get
        {
			return Entity.Height;
        }
		set
        {
			Entity.Height = value;
        }
    }

    public Vector3 Position
    {
        get
        {
            return Entity.Position;
        }
        set
        {
            Entity.Position = value;
            // The entity keeps the grid position, and the transform receives it through SwitchYZ.
            transform.position = ((Vector3)Entity.Position).SwitchYZ();
        }
    }

    public int MarketLevel
    {
        get
        {
            return Entity.MarketLevel;
        }
        private set
        {
            Entity.MarketLevel = value;
        }
    }

	public int Level
    {
        get
        {
            return Entity.Level;
        }
		set
        {
			int lvl = Entity.Level;

			// Assigning the current level does nothing; any other value is written to the current
			// entity first, then OnLevelChanged swaps in the entity for the new ID.
			if (lvl != value)
			{
				Entity.Level = value;

				OnLevelChanged(value);
			}
        }
    }
    
    public int LevelMax
    {
        get
        {
            return Entity.LevelMax;
        }
        set
        {
            Entity.LevelMax = value;
        }
    }

    public int GlobalUpgradeLevel
    {
        get
        {
            return Entity.GlobalUpgradeLevel;
        }
    }

	public bool IsFlipped
	{
		get
		{
			return Entity.IsFlipped;
		}
		private set
		{
			if (value != Entity.IsFlipped)
			{
				Entity.IsFlipped = value;
            }
		}
	}

    public bool HasMultiParts
    {
        get
        {
            return Entity.HasMultiParts;
        }
    }

    public float Price
    {
        get
        {
            return Entity.Price;
        }
    }

    public float UpgradePrice
    {
        get
        {
            return Entity.UpgradePrice;
        }
    }

	public Currency Currency
    {
        get
        {
			return Entity.Currency;
        }
    }

	public bool IsFullyUpgraded
	{
		get
		{
			return Entity.IsFullyUpgraded;
		}
	}
    
	private Canvas m_Canvas;
	
	public Canvas Canvas
    {
        get
        {
			return m_Canvas ?? (m_Canvas = GetComponentInChildren<Canvas>(true));
        }
    }

	private Animator m_Animator;

	public Animator Animator
	{
		get 
		{
			return m_Animator ?? (m_Animator = GetComponent<Animator>()); 
		}
	}

	private List<ElementPart> m_Parts;

    public List<ElementPart> Parts
    {
        get
        {
            return m_Parts ?? ( m_Parts = GetComponentsInChildren<ElementPart>(true).ToList());
        }
    }

	public ElementPart this[int index]
	{
		get
		{
			return Parts[index];
		}
		set
		{
			Parts[index] = value;
		}
	}

	public int Count
	{
		get
		{
			return Parts.Count;
		}
	}

    public int RenderMode
    {
        get
        {
            // Reads the first part only, and List indexing throws if there are no parts; the
            // setter writes to every part.
            return Parts[0].RenderMode;
        }
        set
        {
            Parts.ForEach(p => p.RenderMode = value);
        }
    }

    public bool Obstacle
    {
        get
        {
            return Parts[0].Obstacle.enabled;
        }
        set 
        {
			Parts.ForEach(p => p.Obstacle.enabled = value);
        }
    }

	private bool m_Clickable;

	public bool Clickable
	{
		get 
		{
			return m_Clickable;
		}
		set
		{
			m_Clickable = value;

			// Does the same as SetColliderEnabled but also records the flag that
			// IsSelectionEnabled returns.
			Parts.ForEach(p => p.Collider.enabled = value);
		}
	}

	public bool Movable { get; set; }

	public bool IsPendingConstruction { get; set; }

    private float m_LiftingSize = LIFTING_SIZE_DEFAULT;
    
	public float LiftingSize
    {
        get
        {
            return m_LiftingSize;
        }
        set
        {
            m_LiftingSize = value;
            
            Parts.ForEach(p => p.SetLiftingSize(value));
        }
    }

	public bool IsBound
	{
		get 
        {
            return m_BoundActor != null;
        }
	}

	private Transform m_InfoPointers;

	public Transform InfoPointers
	{
		get
        {
			if (m_InfoPointers == null)
			{
				// Created lazily as a child at local origin and starts inactive. Setting
				// InfoPointersEnabled calls back into this getter, which cannot recurse because
				// m_InfoPointers is already assigned.
				m_InfoPointers = new GameObject("InfoPointers").transform;
				m_InfoPointers.SetParent(transform);
				m_InfoPointers.localPosition = Vector3.zero;
				InfoPointersEnabled = false;
			}
				
			return m_InfoPointers;
        }
	}

	public bool InfoPointersEnabled
	{
		get
        {
			return InfoPointers.gameObject.activeInHierarchy;
        }
		set
        {
			InfoPointers.gameObject.SetActive(value);
        }
	}

	public bool HasTreasure
	{
		get 
		{
			// Searches the children, including inactive ones, on every call.
			return GetComponentInChildren<Treasure>(true) != null;
		}
	}

	#endregion

	#region Init

	public virtual void Init(ElementEntity entity, string name, Vector3 position)
    {
        // Order matters: the entity must be set by base.Init before Position writes into it, and
        // the construction start snapshot must follow Position.
        gameObject.SetLayer(Layers.ELEMENT, true);
        base.Init(entity as Entity);

        this.transform.name = name;
        Position = position;

        //set default values
        Clickable = true;
        Movable = true;

        m_ConstructionStartPosition = Position;
        m_ConstructionStartFlipped = IsFlipped;

        // Places the indicator half a unit above the element's height.
        SetIndicatorHeight(Height + 0.5f);

        Invalidate();

        if (GameManager.DEBUG_BUILD)
        {
            SetInfoText(name);
        }
    }

    #endregion

    #region Events

    public override void Invalidate()
    {
        base.Invalidate();

        // The coroutine can wait for fixed updates, so OnPostInvalidate and the sprite update may
        // run frames after this call returns.
        StartCoroutine(InvalidateRoutine());
    }

    public override void OnPostInvalidate()
    {
        base.OnPostInvalidate();

        // Places the canvas at the local center of the parts, shifted by a fixed offset.
        Canvas.transform.localPosition = GetLocalCenter().SwitchYZ() + new Vector3(-0.5f, 0.33f, -0.5f);
    }

    public virtual void OnDeletion()
    {
    }

    /// <summary>
    /// The base ignores the level and allows selection whenever the element is clickable.
    /// </summary>
    public virtual bool IsSelectionEnabled(int level)
    {
        return Clickable;
    }

    public bool IsSelectionEnabled()
    {
        return IsSelectionEnabled(0);
    }

    public virtual void OnSelected(Selector selector)
    {
    }

	public virtual void OnDeselected()
	{
	}

    public virtual void OnClick()
    {
        //used for elements without click events caused by menu.

        if (!IsInConstructionMode() && !HasMultiParts)
        {
            Bounce();
        }
    }

	public virtual bool IsMovementEnabled()
	{
		// Moving is allowed only while in construction mode, even when Movable is true.
		return Movable && m_ConstructionMode;
	}

    public virtual void OnMove(Vector3 fromPosition, Vector3 toPosition)
    {
		Position = toPosition;

        // Forcing the release also clears the actor's side of the binding.
        UnBoundActor(true);
    }

	public virtual bool IsSellable()
	{
		return !IsPendingConstruction;
	}

    public virtual void OnLevelChanged(int level)
    {
        // Rebuilds the ID with the new "l" attribute, so an ID carrying l=1 becomes one carrying
        // l=2 when the level rises to 2. Invalidate and the effect run whether or not an entity
        // exists under that ID.
        string id = new IDFactory(ID).ReplaceAttribute("l", level).Build();
      
        ReplaceEntity(id);

        Invalidate();

		PlayNewContentEffect();
    }

	public virtual void OnFlip()
	{
		// Does not change IsFlipped; it repositions the canvas and mirrors the parts to the
		// current flag.
		OnPostInvalidate();

		Parts.ForEach(p => p.SetFlipped(IsFlipped));

        UnBoundActor (true);
	}

    public virtual void OnPurchase()
    {
        // Charges Price in the element's Currency; the spend-money achievement grows by the same
        // amount.
        CashManager.GetInstance().DoTransaction(Currency, Price, true);

        #region Achievements

        Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_SPEND_MONEY, Price);

        #endregion
    }

    #region OnBound/OnUnBound

    public virtual void OnBoundActor(Actor actor)
    {
        
    }

    public virtual void OnUnBoundActor(Actor actor)
    {
       
    }

    #endregion

    #region OnEnter/Exit ConstructionMode

    public virtual void OnEnterConstructionMode()
    {
        Singleton<GameManager>.GetInstance().PassiveMode = true;

        m_ConstructionMode = true;

        // Records where the element stood and whether it was flipped, so OnExitConstructionMode
        // can tell whether it moved.
        m_ConstructionStartPosition = Position;
		m_ConstructionStartFlipped = IsFlipped;

        if(HasTreasure)
            Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_EVENT_TREASURE_DISCOVERY);

        Lift(true);
    }

    public virtual void OnExitConstructionMode()
    {
        Singleton<GameManager>.GetInstance().PassiveMode = false;

        m_ConstructionMode = false;

        Lift(false);

        // Compares grid x and y only. A newly placed element that is pending construction never
        // counts as moved.
        bool moved = (Vector2)Position != m_ConstructionStartPosition && !IsPendingConstruction;

        if (moved)
        {
            #region Achievements
            Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_MOVE_SHELVES, 1);
            #endregion
        }

        Bounce();
    }

    public virtual void OnEnterElementMenu()
    {
        Singleton<GameManager>.GetInstance().PassiveMode = true;
    }

    public virtual void OnExitElementMenu()
    {
        Singleton<GameManager>.GetInstance().PassiveMode = false;
    }

	#endregion

    #endregion

    public void SetAnimationTrigger(string key)
	{
		// Returns without setting the trigger when the Animator is not initialized.
		if (!Animator.isInitialized)
		{
			return;
		}
		Animator.SetTrigger(key);
	}

    public virtual Vector3 GetPosition()
    {
        return Position;
    }

    public override Vector3 GetCenter()
    {
        if (HasMultiParts)
        {
            // For multi-part elements, the center of the combined tile bounds is used instead of
            // the base center.
            return GetPartBounds().center.SwitchYZ();
        }

        return base.GetCenter();
    }

    public Vector3 GetLocalCenter()
    {
        if (HasMultiParts)
        {
            // The offset of the parts' center from the element's own position; a single-part
            // element has zero offset.
            return GetCenter().SwitchYZ() - transform.localPosition.SwitchYZ();
        }

        return Vector3.zero;
    }

    public void SetColliderEnabled(bool enabled)
    {
        Parts.ForEach(p => p.Collider.enabled = enabled);
    }

    public bool IsColliderEnabled()
    {
        return Parts[0].Collider.enabled;
    }

    public void SetNavMeshEnabled(bool enabled)
    {
        Parts.ForEach(p => p.Obstacle.enabled = enabled);
    }

    public bool IsNavMeshEnabled()
    {
        return Parts[0].Obstacle.enabled;
    }

    public void SetColliderBounds(int height)
    {
        Parts.ForEach(p => p.SetColliderBounds(height));
    }

    public void SetColliderBounds(Vector3 size)
    {
        Parts.ForEach(p => p.SetColliderBounds(size));
    }

    public void SetColliderBounds(Vector3 center, Vector3 size)
    {
        Parts.ForEach(p => p.SetColliderBounds(center, size));
    }

    public virtual void TryToDelete(float delay = 0.0f)
    {
        Singleton<ElementManager>.GetInstance().TryDeleteElement(this, delay);
    }

    #region Access Point

    /// <summary>
    /// Gets this instance's access point.
    /// </summary>
    /// <returns>The access point.</returns>
    public override Vector3 GetAccessPoint(Actor actor, bool back = false, float offsetX = 0, float offsetY = 0)
    {
		Vector3 localCenter = GetLocalCenter();

        // The local center is truncated to whole tiles and added to the offsets, with x and y
        // swapped when the element is flipped.
        offsetX += IsFlipped ? (int)localCenter.y : (int)localCenter.x;
        offsetY += IsFlipped ? (int)localCenter.x : (int)localCenter.y;

        // Without extra offsets, on an unflipped element, the front point is Position + (-0.25,
        // 0.5), a quarter tile before the element, centred on it. The back point uses SCALE_MEDIUM
        // on the same axis, and flipping swaps the axes.
        Vector2 position = back ?
            (IsFlipped ? new Vector2(0.5f + offsetY, SCALE_MEDIUM + offsetX) : new Vector2(SCALE_MEDIUM + offsetX, 0.5f + offsetY)) :
            (IsFlipped ? new Vector2(0.5f + offsetY, -0.25f + offsetX) : new Vector2(-0.25f + offsetX, 0.5f + offsetY));

        return (Position + (Vector3)position).SwitchYZ();
    }

    #endregion

    public Bounds GetPartBounds()
    {
        // Starts with the unit tile at Position and adds both corners of every part tile. At
        // Position (2,3) with part (1,0), the bounds run from (2,3) to (4,4) with center (3, 3.5).
        Bounds bounds = new Bounds((Vector2)Position + new Vector2(0.5f,0.5f), Vector2.one);

        foreach (Vector2 part in Entity.FlipDependendParts)
        {
            bounds.Encapsulate(new Vector2(Position.x + part.x, Position.y + part.y));
            bounds.Encapsulate(new Vector2(Position.x + part.x + 1, Position.y + part.y + 1));
        }

        return bounds;
    }

    public virtual int GetSalesValue()
    {
        return (int) (Price * SALES_VALUE_FACTOR);
    }

    public Actor GetBoundActor()
    {
        return m_BoundActor;
    }

    public void BoundActor(Actor actor)
    {
        if (m_BoundActor == actor)
        {
            return;
        }

        // The field is set before the callbacks, so a call back into BoundActor with the same
        // actor returns at once.
        m_BoundActor = actor;

        OnBoundActor(actor);

        actor.BoundElement(this);
    }

    public void UnBoundActor(bool forceUnBoundElement = false)
    {
        if (!IsBound)
        {
            return;
        }

        OnUnBoundActor(m_BoundActor);

        if (forceUnBoundElement)
        {
            // Passes false to the actor, which gives it a way to tell that this element is already
            // handling the release.
            m_BoundActor.UnBoundElement(false);
        }

        m_BoundActor = null;
    }

    public virtual bool IsInConstructionMode()
    {
        return m_ConstructionMode;
    }

    public virtual Vector2 GetConstructionStartPosition()
    {
        return m_ConstructionStartPosition;
    }

	public virtual bool GetConstructionStartFlipped()
	{
		return m_ConstructionStartFlipped;
	}

	public virtual bool UpgradeLevel()
    {
		if (IsFullyUpgraded)
		{
			return false;
		}

        // Level++ goes through the Level setter, which swaps the entity and invalidates.
        Level++;

		return true;
    }

    /// <summary>
    /// Downgrade the Level by 1 and returns wether it was possible or not 
    /// </summary>
    public virtual bool DowngradeLevel()
    {
        // Level 1 is the floor; a call at level 1 or below leaves everything unchanged.
        if (Level <= 1)
            return false;

        Level--;

        return true;
    }

    public virtual bool UpgradeMarketLevel()
    {
        if (MarketLevel >= GameManager.MARKET_LEVEL_MAXIMUM)
            return false;

        // Moving up a market level resets the level to 1: an ID with m=2 and l=3 becomes one with
        // m=3 and l=1. The upgrade fails when no entity exists under that ID.
        string id = new IDFactory(ID).ReplaceAttribute("m", MarketLevel + 1).ReplaceAttribute("l", 1).Build();

        if (!ReplaceEntity(id))
            return false;

        Invalidate();

        return true;
    }

    private bool ReplaceEntity(string newId)
    {
        // The indicator is hidden even when the lookup then fails.
        HideIndicator();

		ElementEntity newEntity = ReplaceEntity(Entity, newId);
		
		if (newEntity != null)
		{
            // The loaded entity brings its own stats, but grid position and flip are carried over
            // from the current one.
            newEntity.Position = Entity.Position;
            newEntity.IsFlipped = Entity.IsFlipped;

            Entity = newEntity;
            
			return true;
		}

		return false;
    }

    protected virtual ElementEntity ReplaceEntity(ElementEntity origin, string newId)
    {
        // A subclass hook; the base ignores origin and only looks up newId.
        return Singleton<EntityLoader>.GetInstance().TryGetElement(newId);
    }

    public void Lift(bool up)
	{
		Parts.ForEach(p => p.Lift(up));
	}

	public void UpdateInfoPointer(Vector3[] positions, Color[] colors)
	{
        if (!GameManager.DEBUG_BUILD)
        {
            return;
        }

		// Pairs positions and colors up to the shorter array's length.
		int count = Mathf.Min (positions.Length, colors.Length);

		for (int i = 0; i < count; i++)
        {
			// Pointers are keyed by color, so a repeated color moves the existing pointer instead
			// of creating a new one.
			Transform pointer = InfoPointers.Find("InfoPointer_" + colors[i].ToHex()) ?? CreateInfoPointer(positions[i], colors[i]);
            pointer.position = positions[i];
		}
	}

	private Transform CreateInfoPointer(Vector3 position, Color color)
	{
		GameObject pointer = GameObject.Instantiate (ResourceManager.GetInstance().GetPrefab("Prefabs/InfoPointer"));
		pointer.name = "InfoPointer_" + color.ToHex();
		pointer.transform.SetParent (InfoPointers);
		pointer.transform.position = position;
		pointer.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

		// Renderer.material gives this pointer its own material copy, so colors do not leak
		// between pointers.
		pointer.GetComponent<Renderer>().material.color = color;

		return pointer.transform;
	}

    public void Bounce()
    {
        SetAnimationTrigger(ANIM_TRIGGER_BOUNCE);
    }

    public void BounceDelayed(float delay)
    {
        // Invoke uses the string "Bounce" as the name of the Bounce method, so the constant and
        // the method name must stay identical.
        Invoke(ANIM_TRIGGER_BOUNCE, delay);
    }

	public void PlayNewContentEffect()
	{
		// Created at the element's position one unit up, without a parent, unlike the effects that
		// Effectable caches.
		Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.NEW_CONTENT_ELEMENT, transform.position + new Vector3(0f, 1f, 0f));
        Bounce ();
	}

	#region Attributes

	private bool m_ConstructionMode;

    private Vector2 m_ConstructionStartPosition;

    private bool m_ConstructionStartFlipped;

	protected Actor m_BoundActor;

	#endregion

    #region Private Methods

    private IEnumerator InvalidateRoutine()
    {
       
        List<SpriteLayers> spriteLayers = new List<SpriteLayers>();
		
		//attach/detach parts
		if (Entity.HasMultiParts)
		{
			// Takes the text before the first underscore of part 0's name, so "Shelf_1" gives
			// "Shelf". Part 0 must exist.
			string namePrefix = this[0].name;
			namePrefix = namePrefix.Contains("_") ? namePrefix.Split('_')[0] : namePrefix;

            //remove parts
            while (Count > Entity.Parts.Count)
			{
				ElementPart part = this[Count - 1];
				Parts.Remove(part);
				
				DestroyImmediate(part.gameObject);

                yield return new WaitForFixedUpdate();
            }
            
			for (int i = 0; i < Entity.Parts.Count; i++)
            {
                //instantiate clone, if not enough parts are available
                if (i > 0 && i >= Count)
                {
                    GameObject clone = Instantiate(this[0].gameObject);
                    clone.transform.SetParent(this[0].transform.parent, false);

                    Parts.Add(clone.GetComponent<ElementPart>());

                    yield return new WaitForFixedUpdate();
                }

                // Names the parts prefix_1, prefix_2 and so on, and passes each part its tile
                // offset from the entity.
                this[i].Init((namePrefix + "_" + (i + 1)), (Vector2)Entity.Parts[i]);
            }
        }
       
        spriteLayers = Singleton<SpriteLoader>.GetInstance().TryGetSpriteLayers(Entity);

        for (int i = 0; i < Count; i++)
        {
            // SpriteLayers are matched to parts by index, so the loader must return at least Count
            // entries.
            this[i].UpdateSprites(spriteLayers[i], Entity.IsFlipped);
        }
        
		SetColliderBounds(Entity.Height);

		OnPostInvalidate();
    }
    #endregion

}
