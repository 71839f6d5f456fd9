/*
 * Drives the visuals and physics of one part of an element: stacked sprite layers, a box collider,
 * a NavMeshObstacle and a drop shadow, all found lazily among its children. UpdateSprites stores
 * the layers and then runs a coroutine. The coroutine resizes and fills the sprite list one fixed
 * update at a time and ends by calling SetFlipped, which places sprites and the part itself. The
 * render mode decides the sprite rotation, and the lift coroutine raises or lowers the sprite
 * parent while toggling the shadow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ElementPart : MonoBehaviour
{
	//------------------------------------------------------------------------------------------

	private const float SPRITE_LAYER_DISTANCE			=   0.02f;
	private const float DROP_SHADOW_DISTANCE			=   0.2f;
	private const float LIFTING_DURATION_PER_UNIT		=   0.075f;

	//------------------------------------------------------------------------------------------

	private BoxCollider m_Collider;
	private UnityEngine.AI.NavMeshObstacle m_Obstacle;
	private List<SpriteRenderer> m_Sprites;
	private Renderer m_DropShadow;

	private int m_RenderMode;
	private SpriteLayers m_SpriteLayers;
	private Vector2 m_Position;
	private Vector2 m_FlippedPosition;
	private bool m_Flipped;

	private float m_LiftingSize							=   1;

	//------------------------------------------------------------------------------------------

	#region get / set

	public BoxCollider Collider							=>  m_Collider			?? ( m_Collider = GetComponentInChildren<BoxCollider>(true) );
	public UnityEngine.AI.NavMeshObstacle Obstacle		=>  m_Obstacle			?? ( m_Obstacle = GetComponentInChildren<UnityEngine.AI.NavMeshObstacle>(true) );
	/// <summary>
	/// The first SpriteRenderer found is skipped. The cached list is later shrunk and grown in
	/// place by UpdateSpritesRoutine.
	/// </summary>
	public List<SpriteRenderer> Sprites					=>  m_Sprites			?? ( m_Sprites  = GetComponentsInChildren<SpriteRenderer>(true).Skip(1).ToList() );
	public Transform SpritesParent						=>	Sprites.NullOrEmpty() ? transform : Sprites[0].transform.parent;
	/// <summary>
	/// The first Renderer among the children, in hierarchy order.
	/// </summary>
	public Renderer DropShadow							=>  m_DropShadow		?? ( m_DropShadow = GetComponentsInChildren<Renderer>(true)[0] );

	public SpriteRenderer this[int index]
	{
		get { return Sprites[index]; }
		set { Sprites[index] = value; }
	}

	public int RenderMode
	{
		get { return m_RenderMode; }
		set { OnRenderModeChanged(m_RenderMode = value); }
	}

	public int Count
	{
		get { return Sprites.Count; }
	}

	#endregion

	//------------------------------------------------------------------------------------------
	#region public

	public void Init(string name, Vector2 position)
	{ 
		this.name = name;
		
		m_Position = position;
		// The mirrored position is computed once here, and SetFlipped switches between the two.
		m_FlippedPosition = m_Position.Invert();

		SetPosition(m_Position);
	}

	public void OnRenderModeChanged(int mode)
	{
		// Iso mode tilts the sprites by 35/45 degrees. Flat mode lays them 90 degrees about x,
		// 0.01 up, and always sets flipX.
		SpritesParent.localPosition = mode == Element.RENDER_MODE_ISO ? Vector3.zero : new Vector3(0, 0.01f, 0);
		SpritesParent.localRotation = Quaternion.Euler(mode == Element.RENDER_MODE_ISO ? new Vector3(35, 45, 0) : new Vector3(90, 0, 0));
    
		if(m_SpriteLayers != null)
		{
			for(int i = 0; i < Count; i++)
			{
				this[i].flipX =	mode == Element.RENDER_MODE_FLAT || m_Flipped;
			}
		}
	}

	public void SetPosition(Vector2 position)
	{
		transform.localPosition = ((Vector3)position).SwitchYZ();
	}

	public void SetLiftingSize(float liftingSize)
	{
		m_LiftingSize = liftingSize;
	}

	public void UpdateSprites(SpriteLayers spriteLayers, bool flipped)
	{
		m_SpriteLayers = spriteLayers;
		StartCoroutine(UpdateSpritesRoutine(spriteLayers, flipped));
	}

	public void SetFlipped(bool flipped)
	{
		m_Flipped = flipped;
		
		if(m_SpriteLayers != null)
		{
			for(int i = 0; i < Count; i++)
			{
				this[i].flipX = m_RenderMode == Element.RENDER_MODE_FLAT || flipped;
				this[i].transform.localPosition = GetSpritePosition(m_SpriteLayers, i, flipped);
			}
		}

		SetPosition(flipped ? m_FlippedPosition : m_Position);
	}

	public void SetColliderBounds(int height)
	{
		// The box bottom stays at local y 0: a height above 1 gives size 1.5 and center 0.75,
		// otherwise 0.5 and 0.25.
		SetColliderBounds(new Vector3(0.5f, height > 1 ? 0.75f : 0.25f, 0.5f), new Vector3(1, height > 1 ? 1.5f : 0.5f, 1));
	}

	public void SetColliderBounds(Vector3 size)
	{
		// The center is half the size, so (1, 2, 1) gives center (0.5, 1, 0.5) and the box spans
		// from the origin to size.
		SetColliderBounds(new Vector3(size.x * 0.5f, size.y * 0.5f, size.z * 0.5f), size);
	}

	public void SetColliderBounds(Vector3 center, Vector3 size)
	{
		Collider.center = center;
		Collider.size = size;
	}

	public void Lift(bool up)
	{
		StartCoroutine(LiftRoutine(up));
	}

	#endregion

	//------------------------------------------------------------------------------------------
	#region private

	private Vector3 GetSpritePosition(SpriteLayers spriteLayers, int index, bool flipped)
	{
		// Each layer sits 0.02 further along negative local z than the one before, so index 3 gets
		// z -0.06. Flipping mirrors only x.
		Vector3 position = (Vector3)spriteLayers.Values[index].Offset + new Vector3(0, 0, index * -SPRITE_LAYER_DISTANCE);
		
		return flipped ? Vector3.Scale(position, new Vector3(-1, 1, 1)) : position;
	}

	private IEnumerator UpdateSpritesRoutine(SpriteLayers spriteLayers, bool flipped)
	{
		if(spriteLayers == null)
		{
			Sprites.ForEach(s => s.enabled = false);
			Collider.enabled = false;
			Obstacle.enabled = false;
            SetFlipped(flipped);
            yield break;
		}
		else 
		{
			// Only the first sprite's enabled state decides whether everything is switched back
			// on.
			if(!this[0].enabled)
			{
				Sprites.ForEach(s => s.enabled = true);
				Collider.enabled = true;
				Obstacle.enabled = true;
			}
		}

		// Surplus renderers are destroyed from the end, one per fixed update.
		while(Count > spriteLayers.Count)
		{
			SpriteRenderer lastSprite = this[Count - 1];
			Sprites.Remove(lastSprite);
			DestroyImmediate(lastSprite.gameObject);
			yield return new WaitForFixedUpdate();
		}

		for(int i = 0; i < spriteLayers.Count; i++)
		{
			// Index 0 serves as the template and is never created here. Clones join its parent and
			// keep their local transform.
			if(i > 0 && i >= Count)
			{
				GameObject clone = Instantiate(this[0].gameObject);
				clone.transform.SetParent(this[0].transform.parent, false);
				Sprites.Add(clone.GetComponent<SpriteRenderer>());
				yield return new WaitForFixedUpdate();
			}
			SpriteLayer spriteLayer			= spriteLayers.Values[i];
			this[i].sprite					= spriteLayer.Sprite;
			this[i].name					= this[i].sprite.name;
			this[i].transform.localPosition = GetSpritePosition(spriteLayers, i, flipped);
		}
		// Applies flipX, the final sprite positions and the part position once all layers are in
		// place.
		SetFlipped(flipped);
	}

	private IEnumerator LiftRoutine(bool up)
	{
		if(up)
		{
			DropShadow.enabled = true;
		}

		// With a lifting size of 2, the sprites move 0.4 over 0.15 seconds, upward or back down.
		// The move is relative to the current position, so a completed lower undoes a completed
		// lift.
		float offset = DROP_SHADOW_DISTANCE * (up ? m_LiftingSize : -m_LiftingSize);
		Vector3 posStart = SpritesParent.localPosition;
		Vector3 posEnd = posStart + new Vector3(0, offset, 0);

		float t = 0;
		float tNormalized = 0;
		float duration = Mathf.Abs(m_LiftingSize) * LIFTING_DURATION_PER_UNIT;

		while(t < duration)
		{
			t += Time.fixedDeltaTime;
			tNormalized = t / duration;
			// The square root makes the motion fast at first and slow at the end. The last step
			// may push tNormalized past 1, where Lerp clamps to posEnd. A lifting size of 0 skips
			// the loop.
			SpritesParent.localPosition = Vector3.Lerp(posStart, posEnd, Mathf.Sqrt(tNormalized));	
			yield return new WaitForFixedUpdate();
		}

		if(!up)
		{
			DropShadow.enabled = false;
		}
	}

	#endregion
}
