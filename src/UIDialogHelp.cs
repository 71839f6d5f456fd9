/*
 * Fills a help bubble from a HelpEntity's text keys and sprites, then places the bubble, its
 * pointer arrow and an avatar on screen. The canvas Init caches the child hierarchy and picks a
 * screen mode from the camera aspect. The entity Init, called after it, fills the content and
 * starts a coroutine that grows the dialog by the content height and then positions everything.
 * The mode indexes the per-aspect x arrays.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogHelp : UIDialog
{
	public const int BUTTON_DIALOG = 1;
	public const int BUTTON_CLOSE = 2;

	public const int TEXT_MAIN = 0;

	public const int IMAGE_MAIN = 0;
	
	public const float POINTER_OFFSET = 9f;

	public HelpEntity Entity
	{
		get;
		private set;
	}
	
	public HelpTag Tag
	{
		get
		{
			return Entity.Item; 
		}
	}

	public bool HasFollower
	{
		get
		{
			return Entity.HasFollower;
		}
	}

	private RectTransform m_AvatarGroup;
	private RectTransform m_DialogGroup;
	private RectTransform m_ContentGroup;
	private RectTransform m_Pointer;
	private Image[] m_Images;
	private RectTransform[] m_Specifications;
	private Lukas m_Lukas;
	private Vector2 m_ScreenSize;

	private int m_ScreenMode;
	
	public override void Init(CanvasTag canvas, bool active = true)
	{
		base.Init(canvas, active);
		
		// Expects child 1 to be the avatar group and child 2 the dialog, whose last child is the
		// content and whose first child's second child is the pointer.
		m_AvatarGroup = CanvasGroup.transform.GetChild(1).TryGetRectTransform();
		m_DialogGroup = CanvasGroup.transform.GetChild(2).TryGetRectTransform();
		m_ContentGroup = m_DialogGroup.GetChild(m_DialogGroup.childCount - 1).TryGetRectTransform();
		m_Pointer = m_DialogGroup.GetChild(0).GetChild(1).TryGetRectTransform();
		
		m_Buttons = GetComponentsInChildren<Button>().ToList();
		m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());
		// The second and third buttons both report id 0.
		m_Buttons[1].onClick.AddListener(() => OnButtonClick(0));
		m_Buttons[2].onClick.AddListener(() => OnButtonClick(0));
		m_Buttons[2].SetStateColors(ColorSetPrimary);
		
		m_Images = m_ContentGroup.GetComponentsInChildren<Image>(true);
		m_Texts = m_ContentGroup.GetComponentsInChildren<LocalizedText>(true);
		// Content children 0 and 1 hold the main text and image; each child from index 2 is a
		// specification row whose text and image sit at index i+1.
		m_Specifications = new RectTransform[m_ContentGroup.childCount - 2];
		for (int i = 0; i < m_ContentGroup.childCount - 2; i++)
		{
			m_Specifications[i] = m_ContentGroup.GetChild(2 + i).TryGetRectTransform();
		}
		
		m_Lukas = m_AvatarGroup.GetComponentInChildren<Lukas>(true);
		
		Rect rect = Content.GetComponent<RectTransform>().rect;
		m_ScreenSize = new Vector2(rect.width, rect.height);

		// About 4:3 gives mode 0, 16:10 mode 1 and 16:9 mode 2; other aspects leave the mode at 0.
		float aspect = Camera.main.aspect;
		if(aspect >= 1.3f && aspect < 1.55f) m_ScreenMode = 0;
		if(aspect >= 1.55f && aspect < 1.65f) m_ScreenMode = 1;
		if(aspect >= 1.65f && aspect < 1.8f) m_ScreenMode = 2;
	}

	public virtual void Init(HelpEntity entity, DialogManager.OnDialogClickListener listener, bool cancelable = true)
	{
		Init(listener, cancelable, false, false);
		Entity = entity;

		m_Texts[TEXT_MAIN].Key = Entity.TextKeys[0];
		
		if (Entity.Sprites.Length > 0)
		{
			m_Images[IMAGE_MAIN].sprite = Entity.Sprites[0];
		}
		m_Images[IMAGE_MAIN].gameObject.SetActive(Entity.Sprites.Length > 0 && Entity.Sprites[0] != null);
		
		bool active;
		for (int i = 0, count = m_Specifications.Length; i < count; i++)
		{
			// Row i shows when the entity has more than i+1 texts or sprites: 3 keys and 1 sprite
			// show rows 0 and 1 with keys 1 and 2 and no images.
			active = i < Mathf.Max(Entity.TextKeys.Length, Entity.Sprites.Length) - 1;
			m_Specifications[i].gameObject.SetActive(active);

			if (active)
			{
				if (Entity.TextKeys.Length > i + 1)
				{
					m_Texts[i + 1].Key = Entity.TextKeys[i + 1];
				}

				if (Entity.Sprites.Length > i + 1)
				{
					m_Images[i + 1].sprite = Entity.Sprites[i + 1];
					m_Images[i + 1].gameObject.SetActive(true);
				}
				else
				{
					m_Images[i + 1].gameObject.SetActive(false);
				}
			}
		}
		
		StartCoroutine(RefreshLayoutRoutine());
	}
	
	public override void OnVisibilityChanged(bool visible)
	{
		base.OnVisibilityChanged(visible);

		if (!Entity.HasFollower)
		{
			m_Lukas.gameObject.SetActive(false);
		}
	}
	
	private void UpdatePosition()
	{
		if (Entity.ScreenPositionXArray.Length <= 0)
		{
			return;
		}

		// Maps 0..1 screen fractions to center-relative positions, with y flipped: width 1280 at
		// 0.25 gives -320; height 720 at 0.25 gives 180, plus 100 for a 200-high dialog with
		// SnapPosition 1.
		float x = m_ScreenSize.x * Entity.ScreenPositionXArray[m_ScreenMode] - m_ScreenSize.x * 0.5f;
		float y = -(m_ScreenSize.y * Entity.ScreenPositionY - m_ScreenSize.y * 0.5f) + m_DialogGroup.sizeDelta.y * (Entity.SnapPosition - 0.5f);
		m_DialogGroup.anchoredPosition = new Vector2(x, y);

		// The pointer anchors on the edge it points to, at PointerPosition along it (from the top
		// on side edges), sits POINTER_OFFSET inward and is mirrored or rotated to face out: EAST
		// at 0.3 anchors at (1, 0.7) with offset (-9, 0).
		bool h = Entity.PointerDirection == IsoDirection.WEST || Entity.PointerDirection == IsoDirection.EAST;
		float p = h ? 1f - Entity.PointerPosition : Entity.PointerPosition;
		m_Pointer.anchorMin = new Vector2(h ? Entity.PointerDirection == IsoDirection.WEST ? 0 : 1 : p, h ? p : Entity.PointerDirection == IsoDirection.NORTH ? 1 : 0);
		m_Pointer.anchorMax = new Vector2(h ? Entity.PointerDirection == IsoDirection.WEST ? 0 : 1 : p, h ? p : Entity.PointerDirection == IsoDirection.NORTH ? 1 : 0);
		m_Pointer.localScale = new Vector3(Entity.PointerDirection == IsoDirection.WEST ? -1 : 1, (Entity.PointerDirection == IsoDirection.SOUTH ? -1 : 1) * (Entity.PointerPosition > 0.5f ? -1 : 1), 1f);
		m_Pointer.localRotation = Quaternion.Euler(0f, 0f, h ? 0 : Entity.PointerDirection == IsoDirection.NORTH ? 90 : -90);
		m_Pointer.anchoredPosition = new Vector2(h ? POINTER_OFFSET * (Entity.PointerDirection == IsoDirection.EAST ? -1 : 1) : 0f, h ? 0f : POINTER_OFFSET * (Entity.PointerDirection == IsoDirection.NORTH ? -1 : 1));

		if (!Entity.DontShowLukas)
		{
			m_AvatarGroup.localPosition = new Vector3(m_ScreenSize.x * LukasPositionExtention.GetRelativePosition(Entity.LukasPosition)[m_ScreenMode] - m_ScreenSize.x * 0.5f, m_AvatarGroup.localPosition.y, m_AvatarGroup.localPosition.z);
			if (!m_Lukas.gameObject.activeInHierarchy)
			{
				m_Lukas.gameObject.SetActive(true);
			}

			m_Lukas.Init("Tips");
		}
		else
		{
			m_Lukas.gameObject.SetActive(false);
		}
	}

	private IEnumerator RefreshLayoutRoutine()
	{
		// Runs one fixed update after Init; the height is added before UpdatePosition because its
		// snap offset uses it.
		yield return new WaitForFixedUpdate();
        m_DialogGroup.sizeDelta = new Vector2(m_DialogGroup.sizeDelta.x, m_DialogGroup.sizeDelta.y + m_ContentGroup.sizeDelta.y);

		UpdatePosition();
    }
}
