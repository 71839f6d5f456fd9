/*
 * Shows one customer's shopping list in a floating panel that Animator triggers move in and out.
 * SetCustomer binds a customer, sizes the list, toggles the "more" button and starts a
 * once-per-second Invalidate that reports progress or completion to the market observer; Clear
 * stops that repeat and reports null. Show and Hide fire a trigger only while no animation is
 * flagged, and OnShown and OnHidden, called when an animation ends, clear the flag and set
 * IsActive. Init must run first, since it gathers the child components and wires the three
 * buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class UIStickyShoppingList : MonoBehaviour
{
	/// <summary>
	/// Items sit three to a row; this drives the row count, the list height and whether the more
	/// button appears.
	/// </summary>
	private const int SHOPPING_LIST_COLUMN_COUNT = 3;
	private const float SHOPPING_LIST_ITEM_SCALE = 0.8f;
	private const float SHOPPING_LIST_ITEM_HEIGHT = 110f;
	private const float SHOPPING_LIST_HEIGHT_EXTENDED = 400f;
	private const float SHOPPING_LIST_HEIGHT_COLLAPSED = 280f;

	private const float UPDATE_INTERVALL_SECONDS = 1f;

	/// <summary>
	/// These are positions in the Button array in hierarchy order.
	/// </summary>
	private const int BUTTON_BACKGROUND = 0;
	private const int BUTTON_CANCEL = 1;
	private const int BUTTON_MORE = 2;

	private const string ANIM_TRIGGER_SHOW = "Show";
	private const string ANIM_TRIGGER_HIDE = "Hide";
	private const string ANIM_TRIGGER_BUBBLE = "Bubble";


	public bool IsActive { get; private set; }

	private Animator m_Animator;
	private Text m_TextName;
	private Button[] m_Buttons;
	private UIShoppingList m_ShoppingList;
	private ScrollRect m_ScrollRect;

	private Customer m_Customer;
	private bool m_IsExtended;

	public bool IsExtended
	{
		get { return m_IsExtended; }
		// The setter reapplies the layout on every assignment, even when the value does not
		// change.
		private set
		{
			m_IsExtended = value;
			OnExtendedStateChanged();
		}
	}

	/// <summary>
	/// Set when a trigger fires and cleared only by OnShown or OnHidden; while it is set, Show and
	/// Hide still play sounds but fire no trigger.
	/// </summary>
	private bool m_IsInAnimation = false;

	public UnityEvent OnCancelClickEvent;


	public void Init()
	{
		m_Animator = GetComponent<Animator>();

		m_ShoppingList = GetComponentInChildren<UIShoppingList>(true);
		m_ShoppingList.Init(CanvasTag.SCREEN);
		m_ShoppingList.SetScale(SHOPPING_LIST_ITEM_SCALE);

		m_ScrollRect = GetComponentInChildren<ScrollRect>(true);

		m_TextName = GetComponentInChildren<Text>(true);

		m_Buttons = GetComponentsInChildren<Button>(true);
		// Removing the listeners before adding them keeps repeated Init calls from stacking
		// duplicate handlers.
		m_Buttons[BUTTON_BACKGROUND].onClick.RemoveAllListeners();
		m_Buttons[BUTTON_BACKGROUND].onClick.AddListener(() => OnClick(BUTTON_BACKGROUND));
		m_Buttons[BUTTON_CANCEL].onClick.RemoveAllListeners();
		m_Buttons[BUTTON_CANCEL].onClick.AddListener(() => OnClick(BUTTON_CANCEL));
		m_Buttons[BUTTON_MORE].onClick.RemoveAllListeners();
		m_Buttons[BUTTON_MORE].onClick.AddListener(() => OnClick(BUTTON_MORE));
	}

	public void OnClick(int id)
	{
		switch (id)
		{
			case BUTTON_BACKGROUND:

				Bubble();

				if (m_Customer != null)
				{
					UI.GetInstance().CameraController.CenterCamera(m_Customer, CameraController.ZoomFocus, true, false);
				}

				break;
			case BUTTON_CANCEL:
				Hide();
				// Hide runs first and clears the customer before the listeners are told.
				OnCancelClickEvent?.Invoke();
				break;
			case BUTTON_MORE:
				IsExtended = !IsExtended;
				break;
		}
	}

	public void OnShown()
	{
		IsActive = true;
		m_IsInAnimation = false;
		Help.GetInstance().Validate(this, HelpTag.SHOPPING_ASSITS_2, delay: 0.1f);
	}

	public void OnHidden()
	{
		IsActive = false;
		m_IsInAnimation = false;
	}

	private void OnMeasure(int count)
	{
		RectTransform rt = m_ShoppingList.TryGetRectTransform();
		// The height is max(220, rows × 110): 7 items give 3 rows and 330, while 2 items give 1
		// row, and 110 is raised to 220.
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, Mathf.Max(220, GetRowCount(count) * SHOPPING_LIST_ITEM_HEIGHT));
		// ResetScroll is called by name, so renaming that method silently breaks this delayed
		// call.
		Invoke("ResetScroll", 0.1f);
	}

	public void OnExtendedStateChanged()
	{
		// Flips the arrow icon vertically while the list is extended.
		m_Buttons[BUTTON_MORE].transform.GetChild(0).localScale = new Vector3(1f, IsExtended ? -1 : 1f, 1f);

		RectTransform rt = transform.TryGetRectTransform();
		// The panel is 400 high when extended and 280 when collapsed, and the list is then
		// measured again.
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, IsExtended ? SHOPPING_LIST_HEIGHT_EXTENDED : SHOPPING_LIST_HEIGHT_COLLAPSED);

		if (m_Customer != null)
		{
			OnMeasure(m_Customer.ShoppingList.Count);
		}
	}

	public void Show()
	{
		if (!IsActive)
		{
			Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_OPEN);
		}

		if (!m_IsInAnimation)
		{
			m_IsInAnimation = true;
			m_Animator.SetTrigger(ANIM_TRIGGER_SHOW);
		}
	}

	public void Hide()
	{
		if (IsActive)
		{
			Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_CLOSE);
		}

		// The customer is cleared even when a running animation blocks the Hide trigger.
		Clear();

		if (!m_IsInAnimation)
		{
			m_IsInAnimation = true;
			m_Animator.SetTrigger(ANIM_TRIGGER_HIDE);
		}
	}

	/// <summary>
	/// Passing false marks the panel inactive at once instead of waiting for OnHidden.
	/// </summary>
	public void Clear(bool active = true)
	{
		if (!active)
		{
			IsActive = false;
		}

		m_Customer = null;
		CancelInvoke("Invalidate");

		Singleton<GameManager>.GetInstance().Market.Observer.OnStickyShoppingListUpdate(null);
	}

	public void Bubble()
	{
		m_Animator.SetTrigger(ANIM_TRIGGER_BUBBLE);
	}

	public Customer GetCustomer()
	{
		return m_Customer;
	}
	public void SetCustomer(Customer customer)
	{
		// customer already set or no shopping list set yet
		if (m_Customer == customer || customer.ShoppingList == null)
		{
			return;
		}

		// Clearing before rebinding cancels the previous repeating Invalidate, so only one runs at
		// a time.
		Clear();

		m_Customer = customer;
		m_TextName.text = m_Customer.Name;

		m_ShoppingList.SetCustomer(m_Customer);

		// more button
		bool hasMoreProducts = GetRowCount(customer) > SHOPPING_LIST_COLUMN_COUNT - 1;
		// The button appears when there are more than 2 rows: 7 items give 3 rows and show it,
		// while 6 items give 2 rows and hide it.
		m_Buttons[BUTTON_MORE].gameObject.SetActive(hasMoreProducts);

		OnMeasure(m_Customer.ShoppingList.Count);

		// An extended panel collapses when the new list does not need the extra height.
		if (IsExtended && !hasMoreProducts)
		{
			IsExtended = false;
		}

		// The first refresh comes one second after binding, then one follows every second.
		InvokeRepeating("Invalidate", UPDATE_INTERVALL_SECONDS, UPDATE_INTERVALL_SECONDS);

		// A panel that is already visible bubbles instead of playing Show again.
		if (!IsActive)
		{
			Show();
		}
		else
		{
			Bubble();
		}
	}

	private void Invalidate()
	{
		// The bool test on the customer stops updates once it reads false, even though the repeat
		// keeps running.
		if (!IsActive || !m_Customer)
		{
			return;
		}


		if (m_Customer.IsWorkingOnShoppingList)
		{
			m_ShoppingList.Invalidate();
			Singleton<GameManager>.GetInstance().Market.Observer.OnStickyShoppingListUpdate(m_Customer.ShoppingList);
		}
		else
		{
			// This branch runs on every tick once work stops, since the repeat is not cancelled
			// here; the flag tells the observer whether Amount is non-zero.
			Singleton<GameManager>.GetInstance().Market.Observer.OnStickyShoopingListCompleted(m_Customer.ShoppingList.Amount != 0);
		}
	}

	private void ResetScroll()
	{
		m_ScrollRect.verticalNormalizedPosition = 1;
	}

	private int GetRowCount(int count)
	{
		// Rounds up: 7 gives 2 + 1 = 3, 6 gives 2 + 0 = 2, and 0 gives 0.
		return count / SHOPPING_LIST_COLUMN_COUNT + ((count % SHOPPING_LIST_COLUMN_COUNT == 0) ? 0 : 1);
	}

	private int GetRowCount(Customer customer)
	{
		// A null customer or a missing list counts as zero rows.
		return GetRowCount(customer != null && customer.ShoppingList != null ? customer.ShoppingList.Count : 0);
	}
}
