/*
 * Runs the market scene's screen UI: it creates and hides the menu panels, listens to input,
 * selection, dialog and element-manager events, and routes each tap to the matching menu, dialog,
 * mini-game or scene load. Start is a coroutine that builds the panels over several frames, so the
 * handlers rely on the fields it fills. m_SelectedElement and m_SelectedActor hold what the last
 * SelectionEvent reported, and most flows end by calling ClearSelection on the Selector. Most
 * visibility setters show one panel and set m_UIMarketMain.IsActive to the opposite value, which
 * hides the main HUD while that panel is open. Many of them also switch GameManager's PassiveMode.
 */
using UnityEngine;
using UnityEngine.Events;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DatabaseEnums;

public class UIMarketAdapter : UIAdapter
{
	/// <summary>
	/// Button ids for the multi-choice dialog built in ShowShelfProductChangedDialog and matched in
	/// OnShelfProductChangedDialogClick. They must differ from DIALOG_BUTTON_CLOSE and the cancel
	/// id, because those two ids are filtered out before the switch.
	/// </summary>
	private const int BUTTON_PRODUCT_SELL = 3;
	private const int BUTTON_PRODUCT_DONATE = 4;

	/// <summary>
	/// Id that OnShelfProductChangedDialogClick treats as a dismissal: nothing is sold, donated or
	/// changed.
	/// </summary>
	private const int DIALOG_BUTTON_CLOSE = 0;

	/// <summary>
	/// Type codes passed to CreateDualDialog. The error notices use DIALOG_TYPE_OK. The
	/// confirmations, whose handlers test for OK or CANCEL, use DIALOG_TYPE_OK_CANCEL.
	/// </summary>
	private const int DIALOG_TYPE_OK = 0;
	private const int DIALOG_TYPE_OK_CANCEL = 2;

	/// <summary>
	/// Delay in seconds for Invoke after a shelf purchase, fill-up or product change, before the
	/// follow-up menu or tutorial check runs.
	/// </summary>
	private const float ELEMENT_ACTION_DELAY = 0.33f;

	/// <summary>
	/// Panel references. Start assigns most of them. The construction, element and staff menus are
	/// assigned only when their setters first Show them, so they can be null until then, which is
	/// why those three are null-checked.
	/// </summary>
	private UICancel m_UICancel;
	private UIMarketMain m_UIMarketMain;
	private UIMainMenu m_UIMainMenu;
	private UIInventoryMenu m_UIInventoryMenu;
	private UIConstructionMenu m_UIConstructionMenu;
	private UIElementMenu m_UIElementMenu;
	private UICustomerMenu m_UICustomerMenu;
	private UIStaffMenu m_UIStaffMenu;
	private UIMarketMenu m_UIMarketMenu;
	private UISupplierMenu m_UISupplierMenu;
	private UISlotMachine m_SlotMachine;
	private UIBakingGame m_BakingGame;
	private UITetrisGame m_TetrisGame;
	private UICodeHunterPanel m_CodeHunter;

	/// <summary>
	/// m_PendingSelectedElement keeps the shelf just bought so ShowPendingElementMenu can reselect
	/// it after ELEMENT_ACTION_DELAY. Invoke by method name cannot pass arguments, so the value has
	/// to live in a field.
	/// </summary>
	private Element m_SelectedElement, m_PendingSelectedElement;
	/// <summary>
	/// A non-null value makes the next SelectionEvent act only as a deselect of this actor (see
	/// OnSelectionEvent). OnActorDeletedEvent nulls it when the actor is removed.
	/// </summary>
	private Actor m_SelectedActor;

	/// <summary>
	/// Set by the element menu's MOVE button and consumed once by SetElementConstructorVisibility,
	/// which then centers the camera on the element at half zoom.
	/// </summary>
	private bool m_IsPendingConstructionZoomIn;
	/// <summary>
	/// The product captured when a shelf is filled or changed. OnShelfFillUpDelayed reads it later
	/// through Invoke, which cannot pass arguments.
	/// </summary>
	private ProductEntity m_LatestFillUpProduct;

	/// <summary>
	/// True unless construction mode was entered through the element menu's MOVE button. When the
	/// construction menu closes while this is false, the ELEMENTS_11 help is tried, and then the
	/// flag goes back to true.
	/// </summary>
	private bool m_ElementSelectionWasLongpress = true;

	/// <summary>
	/// The getter casts the base m_Context to Market. Assigning any other non-null object makes the
	/// getter throw InvalidCastException.
	/// </summary>
	public Market Context
	{
		get { return (Market)m_Context; }
		set { m_Context = value; }
	}

	public UIMarketMain MarketMain
	{
		get { return m_UIMarketMain; }
	}

	public UIMainMenu MainMenu
	{
		get { return m_UIMainMenu; }
	}

	public UIInventoryMenu InventoryMenu
	{
		get { return m_UIInventoryMenu; }
	}

	public UIElementMenu ElementMenu
	{
		get { return m_UIElementMenu; }
	}

	public UICustomerMenu CustomerMenu
	{
		get { return m_UICustomerMenu; }
	}

	public UIStaffMenu StaffMenu
	{
		get { return m_UIStaffMenu; }
	}

	public UIMarketMenu MarketMenu
	{
		get { return m_UIMarketMenu; }
	}

	public UISupplierMenu SupplierMenu
	{
		get { return m_UISupplierMenu; }
	}

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine. Each yield return null defers the next
	/// panel's creation by one frame, so panels are assigned in this order, and the loader hides
	/// only at the end.
	/// </summary>
	public IEnumerator Start()
	{
		m_UIInventoryMenu = Hide<UIInventoryMenu>(CanvasTag.SCREEN);
		m_UIMarketMain = Show<UIMarketMain>(CanvasTag.SCREEN, false);

		// Each subscription removes the handler before adding it, so a handler is never registered
		// twice on the same source.
		m_UIMarketMain.OnClickEvent -= OnMarketMainClick;
		m_UIMarketMain.OnClickEvent += OnMarketMainClick;

		m_UIInventoryMenu.OnClickEvent -= OnInventoryMenuClick;
		m_UIInventoryMenu.OnClickEvent += OnInventoryMenuClick;
		m_UIInventoryMenu.OnMenuItemClickEvent -= OnInventoryMenuItemClickEvent;
		m_UIInventoryMenu.OnMenuItemClickEvent += OnInventoryMenuItemClickEvent;
		m_UIInventoryMenu.OnMenuItemUpgradeClickEvent -= OnInventoryMenuItemUpgradeClickEvent;
		m_UIInventoryMenu.OnMenuItemUpgradeClickEvent += OnInventoryMenuItemUpgradeClickEvent;

		DialogManager.GetInstance().OnDialogVisbilityChangedEvent -= OnDialogVisbilityChangedEvent;
		DialogManager.GetInstance().OnDialogVisbilityChangedEvent += OnDialogVisbilityChangedEvent;

		KeyboardManager.GetInstance().OnBackPressedEvent -= OnBackPressedEvent;
		KeyboardManager.GetInstance().OnBackPressedEvent += OnBackPressedEvent;

		// These listeners and the manager events below are removed again in OnDestroy, because the
		// managers are singletons that can outlive this adapter.
		EventManager.GetInstance().AddListener<SelectionEvent>(OnSelectionEvent);
		EventManager.GetInstance().AddListener<MoveEvent>(OnMoveEvent);

		ActorManager.GetInstance().OnActorDeletedEvent -= OnActorDeletedEvent;
		ActorManager.GetInstance().OnActorDeletedEvent += OnActorDeletedEvent;

		ElementManager.GetInstance().OnElementFlipEvent -= OnElementFlipEvent;
		ElementManager.GetInstance().OnElementFlipEvent += OnElementFlipEvent;

		ElementManager.GetInstance().Controller.OnElementBeginDragEvent -= OnElementBeginDragEvent;
		ElementManager.GetInstance().Controller.OnElementBeginDragEvent += OnElementBeginDragEvent;

		ElementManager.GetInstance().Controller.OnElementEndDragEvent -= OnElementEndDragEvent;
		ElementManager.GetInstance().Controller.OnElementEndDragEvent += OnElementEndDragEvent;

		yield return null;

		m_UICancel = Hide<UICancel>(CanvasTag.SCREEN);

		m_UICancel.OnClickEvent += OnCancelClick;

		yield return null;

		m_UIMainMenu = Hide<UIMainMenu>(CanvasTag.SCREEN);

		m_UIMainMenu.OnClickEvent -= OnMainMenuClick;
		m_UIMainMenu.OnClickEvent += OnMainMenuClick;

		yield return null;

		m_UICustomerMenu = Hide<UICustomerMenu>(CanvasTag.SCREEN);
		m_UICustomerMenu.OnClickEvent -= OnCustomerMenuClick;
		m_UICustomerMenu.OnClickEvent += OnCustomerMenuClick;

		//Yield to hide the menus after start
		yield return null;

		m_UIMarketMenu = Hide<UIMarketMenu>(CanvasTag.SCREEN);
		m_UIMarketMenu.OnClickEvent -= OnMarketMenuClick;
		m_UIMarketMenu.OnClickEvent += OnMarketMenuClick;

		yield return null;

		m_UISupplierMenu = Hide<UISupplierMenu>(CanvasTag.SCREEN);
		m_UISupplierMenu.OnClickEvent -= OnSupplierMenuClick;
		m_UISupplierMenu.OnClickEvent += OnSupplierMenuClick;

		m_SlotMachine = Hide<UISlotMachine>(CanvasTag.SCREEN);
		m_SlotMachine.OnClickEvent -= OnSlotMachineClick;
		m_SlotMachine.OnClickEvent += OnSlotMachineClick;
		m_SlotMachine.OnInsufficientCoinEvent -= OnSlotMachineUnsufficientCoinsEvent;
		m_SlotMachine.OnInsufficientCoinEvent += OnSlotMachineUnsufficientCoinsEvent;

		yield return null;

		m_BakingGame = Hide<UIBakingGame>(CanvasTag.SCREEN);

		m_TetrisGame = Hide<UITetrisGame>(CanvasTag.SCREEN);

		m_CodeHunter = Hide<UICodeHunterPanel>(CanvasTag.SCREEN);
		m_CodeHunter.OnCloseButtonClick -= OnCodeHunterCloseButtonClick;
		m_CodeHunter.OnCloseButtonClick += OnCodeHunterCloseButtonClick;
		m_CodeHunter.OnHelpButtonClick -= OnCodeHunterHelpButtonClick;
		m_CodeHunter.OnHelpButtonClick += OnCodeHunterHelpButtonClick;
		m_CodeHunter.OnRewardDialogClicked -= OnCodeHunterReward;
		m_CodeHunter.OnRewardDialogClicked += OnCodeHunterReward;

		yield return null;

		// The compactor-full dialog is wired only from market level 3 and only when a compactor
		// exists. Otherwise OnCompactorAmountChanged is never called.
		if (GameManager.GetInstance().Market.Level >= 3 && ElementManager.GetInstance() != null && ElementManager.GetInstance().Compactor != null)
		{
			ElementManager.GetInstance().Compactor.OnAmountChangedEvent -= OnCompactorAmountChanged;
			ElementManager.GetInstance().Compactor.OnAmountChangedEvent += OnCompactorAmountChanged;
		}

		// After returning from the barcode scene, the market menu reopens 0.25 s later. Invoke
		// looks the method up by the string, so it must keep matching ShowMarketMenu's name.
		if (Scenes.Previous == Scene.BARCODEGAME)
		{
			Invoke("ShowMarketMenu", 0.25f);

			yield return null;
		}

		// Reached only after every panel above is created, so the loader stays up until the
		// handlers have what they need.
		Scenes.HideLoader(1);
	}

	/// <summary>
	/// Undoes the singleton subscriptions made in Start so a destroyed adapter receives no further
	/// callbacks.
	/// </summary>
	public void OnDestroy()
	{
		// Special cases for rejoin scene and reload scene
		if (KeyboardManager.GetInstance() != null)
		{
			KeyboardManager.GetInstance().OnBackPressedEvent -= OnBackPressedEvent;
		}

		if (EventManager.GetInstance() != null)
		{
			EventManager.GetInstance().RemoveListener<SelectionEvent>(OnSelectionEvent);
			EventManager.GetInstance().RemoveListener<MoveEvent>(OnMoveEvent);
		}

		if (ActorManager.GetInstance() != null)
		{
			ActorManager.GetInstance().OnActorDeletedEvent -= OnActorDeletedEvent;
		}
		
		if (ElementManager.GetInstance() != null)
		{
			ElementManager.GetInstance().OnElementFlipEvent -= OnElementFlipEvent;
			ElementManager.GetInstance().Controller.OnElementBeginDragEvent -= OnElementBeginDragEvent;
			ElementManager.GetInstance().Controller.OnElementEndDragEvent -= OnElementEndDragEvent;
		}
		
		if (DialogManager.GetInstance() != null)
		{
			DialogManager.GetInstance().OnDialogVisbilityChangedEvent -= OnDialogVisbilityChangedEvent;
		}
	}

	/// <summary>
	/// Closes exactly one thing per press, checked in a fixed priority: slot machine, Tetris,
	/// baking, market menu, main menu, supplier, inventory, element, customer, staff, construction,
	/// and then the sticky shopping list. For example, with the market menu and the inventory both
	/// open, only the market menu closes. The exit-app dialog appears only when nothing was open.
	/// </summary>
	private void OnBackPressedEvent()
	{
		// Propagate the onbackpressed event down to the dialog manager. If there is a dialog open, dialog manager will
		// take the event and will return true. If there is no dialog open, OnBackPressed returns false and we can continue
		if (DialogManager.GetInstance().OnBackPressedEvent())
		{
			return;
		}

		try
		{
			var isClosingHandled = true;

			if (m_SlotMachine.IsActive)
			{
				SetSlotMachineVisibility(false);
			}
			else if (m_TetrisGame.IsActive)
			{
				// The mini-games are closed through their own OnClick with id 0 rather than
				// through the visibility setters used by the other branches.
				m_TetrisGame.OnClick(0);
			}
			else if (m_BakingGame.IsActive)
			{
				m_BakingGame.OnClick(0);
			}
			else if (m_UIMarketMenu.IsActive)
			{
				SetMarketMenuVisibility(false);
			}
			else if (m_UIMainMenu.IsActive)
			{
				SetMainMenuVisibility(false);
			}
			else if (m_UISupplierMenu.IsActive)
			{
				SetSupplierMenuVisibility(false);
			}
			else if (m_UIInventoryMenu.IsActive)
			{
				SetInventoryMenuVisibility(false);
			}
			else if (m_UIElementMenu && m_UIElementMenu.IsActive)
			{
				SetElementMenuVisibility(false);
			}
			else if (m_UICustomerMenu.IsActive)
			{
				SetCustomerMenuVisibility(false);
			}
			else if (m_UIStaffMenu != null && m_UIStaffMenu.IsActive)
			{
				SetStaffMenuVisibility(false);
			}
			else if (m_UIConstructionMenu && m_UIConstructionMenu.IsActive)
			{
				SetElementConstructorVisibility(false);
			}
			else if (m_UIMarketMain.HasStickyShoppingList)
			{
				m_UIMarketMain.StickyShoppingList.Hide();
			}
			else
			{
				isClosingHandled = false;

				ShowExitAppDialog();
			}

			// The close sound plays only when a panel was closed, not when the exit dialog was
			// opened. ClearSelection below runs in both cases.
			if (isClosingHandled)
			{
				// Play close sound when any windows is closed
				SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);
			}

			ClearSelection();
		}
		catch (NullReferenceException)
		{
			// Do nothing.
			// The bought item may be destroyed before the remove animation was played.
		}
	}

	/// <summary>
	/// Handles every tap result from the selection system. Both the element and the actor are read
	/// from the event, either may be null, and the stored fields are updated only after the old
	/// menus have been closed.
	/// </summary>
	public void OnSelectionEvent(SelectionEvent selectionEvent)
	{
		var element = selectionEvent.TryGetObject<Element>();
		var actor = selectionEvent.TryGetObject<Actor>();

		// Tapping the element that is already being placed confirms the placement, exactly as the
		// APPLY button does.
		if (m_SelectedElement && m_SelectedElement == element && m_SelectedElement.IsInConstructionMode())
		{
			OnConstructionMenuClick((int)UIConstructionMenu.ButtonId.APPLY);

			return;
		}

		// The selection moved to another element or to nothing.
		if (!element || element != m_SelectedElement)
		{
			// Leaving an element in construction mode only cancels its placement. A pending
			// purchase is deleted by SetElementConstructorVisibility. The tap is not used to
			// select anything new.
			if (m_SelectedElement && m_SelectedElement.IsInConstructionMode())
			{
				SetElementConstructorVisibility(false);

				m_SelectedElement = null;

				ClearSelection();

				return;
			}
			else
			{
				// These run before m_SelectedElement is overwritten, so SetElementMenuVisibility
				// calls OnExitElementMenu on the previous element, not the new one.
				SetElementConstructorVisibility(false);
				SetElementMenuVisibility(false);
				SetCustomerMenuVisibility(false);
				SetStaffMenuVisibility(false);
				SetSupplierMenuVisibility(false);
			}
		}

		// Any tap on an element or actor closes the inventory.
		if (element || actor)
		{
			SetInventoryMenuVisibility(false);
		}

		// With an actor selected, the next selection only deselects it. A tap on a second customer
		// closes the first customer's menu instead of opening the second one's, and
		// m_SelectedElement is left unchanged.
		if (m_SelectedActor)
		{
			m_SelectedActor = null;

			SetCustomerMenuVisibility(false);
			SetStaffMenuVisibility(false);

			UI.GetInstance().CameraController.ResetTargetParent();
		}
		else
		{
			// Both fields are replaced. Either may become null.
			m_SelectedElement = element;
			m_SelectedActor = actor;

			if (element)
			{
				// Level tells whether the selection is a screen-level tap or a world-level one,
				// such as the MOVE reselect that opens placement mode.
				switch (selectionEvent.Level)
				{
					case (int)CanvasTag.SCREEN:
						// Tapping the same target again, or switching level at screen level,
						// deselects instead of opening a menu.
						if (selectionEvent.IsEqual())
						{
							ClearSelection();
						}
						else if (selectionEvent.IsLevelSwitch())
						{
							ClearSelection();
						}
						else if (element is StaffRoom)
						{
							ShowElementUpgradeDialog();
						}
						else
						{
							SetElementMenuVisibility(true, element);
						}
						break;
					// At world level, an unchanged selection is ignored. Otherwise the element
					// enters construction mode, and the element menu is closed first when the
					// level switched.
					case (int)CanvasTag.WORLD:
						{
							if (selectionEvent.IsEqual())
							{
								break;
							}

							if (selectionEvent.IsLevelSwitch())
							{
								SetElementMenuVisibility(false);
							}

							SetElementConstructorVisibility(true, element, true);

							break;
						}
				}
			}

			if (actor)
			{
				var customer = actor as Customer;

				if (customer != null)
				{
					// While the tombola event runs, the tapped customer is not kept as selected
					// and no menu opens, but the voice line below still plays.
					if (Singleton<SpecialEventManager>.GetInstance().IsEventRunning(SpecialEventTag.TOMBOLA))
					{
						m_SelectedActor = null;
					}
					else
					{
						// A customer who is working on a shopping list is pinned as the sticky
						// list when the tap is at world level or a sticky list is already shown. A
						// plain screen tap opens the customer menu, and any other case deselects.
						if ((selectionEvent.Level == (int) CanvasTag.WORLD || MarketMain.HasStickyShoppingList) && customer.IsWorkingOnShoppingList)
						{
							OnShoppingListPin(customer);
						}
						else if (selectionEvent.Level == (int)CanvasTag.SCREEN)
						{
							SetCustomerMenuVisibility(true, actor);
						}
						else
						{
							ClearSelection();
						}
					}

					// The voice line depends on the customer group. JUNIOR uses one sound for both
					// sexes, and unlisted groups fall to the normal male or female sound.
					switch (customer.Type)
					{
						case CustomerGroup.JUNIOR:
							SoundManager.GetInstance().Play(SoundTag.VOICE_CUSTOMER_TAP_CHILD);

							break;

						case CustomerGroup.SMART:
						case CustomerGroup.TEENY:
							SoundManager.GetInstance().Play(customer.IsMale ? SoundTag.VOICE_CUSTOMER_TAP_YOUNG_MALE : SoundTag.VOICE_CUSTOMER_TAP_YOUNG_FEMALE);

							break;

						case CustomerGroup.SENIOR:
							SoundManager.GetInstance().Play(customer.IsMale ? SoundTag.VOICE_CUSTOMER_TAP_SENIOR_MALE : SoundTag.VOICE_CUSTOMER_TAP_SENIOR_FEMALE);

							break;

						default:
							SoundManager.GetInstance().Play(customer.IsMale ? SoundTag.VOICE_CUSTOMER_TAP_NORMAL_MALE : SoundTag.VOICE_CUSTOMER_TAP_NORMAL_FEMALE);

							break;
					}
				}
				else if (actor is Staff)
				{
					SetStaffMenuVisibility(true, actor);
				}
			}
		}
	}

	/// <summary>
	/// Keeps the construction menu anchored to the element while it is dragged around; nothing
	/// happens when that menu is hidden.
	/// </summary>
	public void OnMoveEvent(MoveEvent moveEvent)
	{
		var element = moveEvent.TryGetObject<Element>();

		if (element && m_UIConstructionMenu && m_UIConstructionMenu.IsActive)
		{
			m_UIConstructionMenu.UpdatePosition(element);
		}
	}

	/// <summary>
	/// The selection is cleared first. Pinning only happens from market level 3, so below that the
	/// tap just deselects the customer.
	/// </summary>
	public void OnShoppingListPin(Customer customer)
	{
		ClearSelection();
		
		if (Context.Level >= 3)
		{
			Context.Observer.OnStickyShoppingListStateChanged(customer);
		}
	}

	/// <summary>
	/// Drops every reference to a selected actor that has just been removed. The customer menu's
	/// Actor is nulled before the menu is hidden, so the menu does not keep pointing at the removed
	/// actor.
	/// </summary>
	private void OnActorDeletedEvent(Actor actor)
	{
		if (m_SelectedActor == actor)
		{
			m_SelectedActor = null;

			m_UICustomerMenu.Actor = null;
			SetCustomerMenuVisibility(false);
			SetStaffMenuVisibility(false);

			ClearSelection();
		}
	}

	/// <summary>
	/// Flipping an element changes its footprint, so the construction menu is repositioned to
	/// follow it.
	/// </summary>
	private void OnElementFlipEvent(Element element)
	{
		if (m_UIConstructionMenu && m_UIConstructionMenu.IsActive)
		{
			m_UIConstructionMenu.UpdatePosition(element);
		}
	}

	/// <summary>
	/// The menu fades out while the element is dragged and fades back in at drag end, but only when
	/// it is at its visible scale.
	/// </summary>
	private void OnElementBeginDragEvent(Element element)
	{
		if (m_UIConstructionMenu && m_UIConstructionMenu.IsActive && m_UIConstructionMenu.IsVisbileScale)
		{
			m_UIConstructionMenu.FadeOut();
		}
	}

	private void OnElementEndDragEvent(Element element)
	{
		if (m_UIConstructionMenu && m_UIConstructionMenu.IsActive && m_UIConstructionMenu.IsVisbileScale)
		{
			m_UIConstructionMenu.FadeIn();
		}
	}

	/// <summary>
	/// UI-sensitive dialogs hide the main HUD while they are shown and re-enable it when hidden.
	/// Help dialogs never change the HUD.
	/// </summary>
	private void OnDialogVisbilityChangedEvent(UIDialog dialog, bool visible)
	{
		if (!(dialog is UIDialogHelp))
         if (dialog.IsUISensitive)
				m_UIMarketMain.IsActive = !visible;
	}

	/// <summary>
	/// Cancel closes placement for the selected element. For a newly bought element this deletes it
	/// inside SetElementConstructorVisibility. For an existing element it leaves construction mode
	/// without applying.
	/// </summary>
	public void OnCancelClick(int id)
	{
		switch(id)
		{
			case (int)UICancel.ButtonId.CANCEL:
			{
				SetElementConstructorVisibility(false, m_SelectedElement);

				ClearSelection();

				SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);

				break;
			}
		}
	}

	/// <summary>
	/// Index 0 leaves the main menu's current tab unchanged, because SetMainMenuVisibility only
	/// switches tab when index is above 0.
	/// </summary>
	public void OnMarketMainClick(int id)
	{
		OnMarketMainClick(id, 0);
	}

	public void OnMarketMainClick(int id, int index, int sub = 0)
	{
		switch(id)
		{
			case (int)UIMarketMain.ButtonId.MAIN:
			{
				SoundManager.GetInstance().Play(SoundTag.FX_UI_OPEN);

				// Toggles the main menu. When the HUD button was triggered by a hint, the market
				// tab is forced instead of the requested index.
				SetMainMenuVisibility(!m_UIMainMenu.IsActive, MarketMain.WasHintDriven ? UIMainMenu.TAB_MARKET : index, sub);

				if(m_UIMainMenu.IsActive)
				{
					ClearSelection();
				}

				break;
			}

			case (int)UIMarketMain.ButtonId.INVENTORY:
			{
				SoundManager.GetInstance().Play(SoundTag.FX_UI_OPEN);

				SetInventoryMenuVisibility(!m_UIInventoryMenu.IsActive);

				if(m_UIInventoryMenu.IsActive)
				{
					ClearSelection();
				}

				break;
			}

			case (int)UIMarketMain.ButtonId.MARKET_MENU:
			{
				SoundManager.GetInstance().Play(SoundTag.FX_UI_OPEN);

				SetMarketMenuVisibility(!m_UIMarketMenu.IsActive);

				if(m_UIMarketMenu.IsActive)
				{
					ClearSelection();
				}

				break;
			}

			// Reuses the MAIN branch to open the statistics tab at sub-page 1. Because MAIN
			// toggles, this closes the main menu instead if it is already open.
			case (int)UIMarketMain.ButtonId.HAPPINESS_BAR:
			{
				OnMarketMainClick((int)UIMarketMain.ButtonId.MAIN, UIMainMenu.TAB_STATISTICS, 1);
				break;
			}
		}
	}

	/// <summary>
	/// Handles the market menu's panel buttons. The three game buttons below open their game
	/// directly unless UseCodeHunterMarket is set.
	/// </summary>
	public void OnMarketMenuClick(int id)
	{
		switch(id)
		{
			case (int) UIMarketMenu.ButtonId.CLOSE:
			{
				SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);

				SetMarketMenuVisibility(false);

				break;
			}

			// With UseCodeHunterMarket, the scan tool, slot machine and code hunter sit on scroll
			// columns 0, 1 and 2. A tap on an entry that is not the target column only scrolls to
			// it, and a second tap opens it.
			case (int)UIMarketMenu.ButtonId.SCANTOOL:
				{
					if (GameManager.GetInstance().UseCodeHunterMarket)
					{
						if (id >= 0 )
						{
							if (m_UIMarketMenu.Scrollbar.TargetIndexX != 0)
							{
								m_UIMarketMenu.Scrollbar.SetColumn(0);
								break;
							}
						}
					}
					OnBarcodeGameClicked();
						
					break;
				}

			case (int)UIMarketMenu.ButtonId.SLOTMACHINE:
				{
					if (GameManager.GetInstance().UseCodeHunterMarket)
					{
						if (id >= 0)
						{
							if (m_UIMarketMenu.Scrollbar.TargetIndexX != 1)
							{
								m_UIMarketMenu.Scrollbar.SetColumn(1);
								break;
							}
						}
					}
					OnSlotMachineClicked();

					break;
				}

			case (int)UIMarketMenu.ButtonId.CODE_HUNTER:
				{
					if (GameManager.GetInstance().UseCodeHunterMarket)
					{
						if (id >= 0)
						{
							if (m_UIMarketMenu.Scrollbar.TargetIndexX != 2)
							{
								m_UIMarketMenu.Scrollbar.SetColumn(2);
								break;
							}
						}
					}
					SetCodeHunterVisibility(true);
						
					break;
				}
		}
	}

	public void OnSupplierMenuClick(int id)
	{
		switch(id)
		{
			case (int)UISupplierMenu.ButtonId.CLOSE:
			{
				SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);

				SetSupplierMenuVisibility(false);

				ClearSelection();

				break;
			}

			// The supplier is upgraded through the market, and the menu stays open with refreshed
			// data.
			case (int)UISupplierMenu.ButtonId.UPGRADE:
			{
				Context.Upgrade(Context.Environment.Supplier.Entity);

				SupplierMenu.NotifyDataSetChanged();

				break;
			}
		}
	}

	/// <summary>
	/// The lambda is shared by the direct path and the slideshow callback, so both load the barcode
	/// scene the same way.
	/// </summary>
	public void OnBarcodeGameClicked()
	{
		Action loadBarcodeScene = () =>
		{
			Scenes.Load(Scene.BARCODEGAME, false, false);
		};

		if (m_UIMarketMenu.ScanButtonEnabled)
		{
			// The tutorial slideshow shows only once. Its flag is cleared before the dialog opens,
			// and the scene loads on any dialog button.
			if (SlideShowExtensions.IsActive(SlideShowTag.BARCODE_SCANNER))
			{
				SlideShowExtensions.SetActive(SlideShowTag.BARCODE_SCANNER, false);

				DialogManager.GetInstance().CreateSlideShowDialog(SlideShowTag.BARCODE_SCANNER, (UIDialog dialog, int id) => { loadBarcodeScene(); }, false, false);
			}
			else
			{
				loadBarcodeScene();
			}
		}
		else
		{
			// When scanning is disabled, the error text says whether a running special event is
			// the cause or gives the generic barcode message.
			if (Singleton<SpecialEventManager>.GetInstance().IsRunning)
			{
				DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_error_special_event_running_title"),
					LanguageManager.GetInstance().GetString("dialog_error_special_event_running_message"),
					DIALOG_TYPE_OK,
					SoundTag.FX_UI_NOTIFICATION_ERROR,
					"Textures/UI/ui_icon_dialog_lukas_sad",
					OnBarcodeDialogClick
				);
			}
			else
			{
				DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_error_title"),
					LanguageManager.GetInstance().GetString("dialog_barcode_error_message"),
					DIALOG_TYPE_OK,
					SoundTag.FX_UI_NOTIFICATION_ERROR,
					"Textures/UI/ui_icon_dialog_lukas_sad",
					OnBarcodeDialogClick
				);
			}
		}
	}

	/// <summary>
	/// With zero coins, dismissing the barcode error also closes the market menu.
	/// </summary>
	private void OnBarcodeDialogClick(UIDialog dialog, int id)
	{
		if(CashManager.GetInstance().GetValue(Currency.COINS) == 0)
		{
			SetMarketMenuVisibility(false);
		}

		ClearSelection();
	}

	/// <summary>
	/// Opens the slot machine when its button is enabled. Otherwise it shows an error dialog whose
	/// dismissal only clears the selection.
	/// </summary>
	public void OnSlotMachineClicked()
	{
		if(m_UIMarketMenu.SlotButtonEnabled)
		{
			SetSlotMachineVisibility(true);
		}
		else
		{
			DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_error_title"),
				LanguageManager.GetInstance().GetString("dialog_slotmachine_error_message"),
				DIALOG_TYPE_OK,
				SoundTag.FX_UI_NOTIFICATION_ERROR,
				"Textures/UI/ui_icon_dialog_lukas_sad",
				 OnSlotMachineDialogCLicked
			);
		}
	}

	private void OnSlotMachineDialogCLicked(UIDialog dialog, int buttonId)
	{
		ClearSelection();
	}

	/// <summary>
	/// These single-purpose handlers ignore every button id except CLOSE.
	/// </summary>
	public void OnSlotMachineClick(int id)
	{
	    if (id != (int) UISlotMachine.ButtonId.CLOSE) return;
	    SetSlotMachineVisibility(false);
	}

	public void OnMainMenuClick(int id)
	{
	    if (id != (int) UIMainMenu.ButtonId.CLOSE) return;
	    SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);
	    SetMainMenuVisibility(false);
	}

	private void OnInventoryMenuClick(int id)
	{
	    if (id != (int) UIInventoryMenu.ButtonId.CLOSE) return;
	    SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);
	    SetInventoryMenuVisibility(false);
	}

	private void OnCustomerMenuClick(int id)
	{
	    // The customer menu closes by clearing the selection, not by calling
	    // SetCustomerMenuVisibility directly.
	    if (id != (int) UICustomerMenu.ButtonId.CLOSE) return;
	    SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);
	    ClearSelection();
	}

	public void OnStaffMenuClick(int id)
	{
		switch(id)
		{
			case (int)UIStaffMenu.ButtonId.CLOSE:
			{
				SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);

				ClearSelection();

				break;
			}

			// Casts m_SelectedActor to Staff. This relies on the staff menu being opened only for
			// a Staff actor, which OnSelectionEvent ensures, and on the actor still being
			// selected.
			case (int)UIStaffMenu.ButtonId.OK:
			{
				((Staff)m_SelectedActor).JobConstraint = m_UIStaffMenu.GetCurrentJobConstraint();

				SoundManager.GetInstance().Play(((Staff)m_SelectedActor).IsMale ? SoundTag.VOICE_STAFF_TAP_YES_MALE : SoundTag.VOICE_STAFF_TAP_YES_FEMALE);

				ClearSelection();

				break;
			}
		}
	}

	/// <summary>
	/// Handles the placement menu. ROTATE and SELL keep the element in construction mode, and APPLY
	/// ends it.
	/// </summary>
	public void OnConstructionMenuClick(int id)
	{
		switch(id)
		{
			case (int)UIConstructionMenu.ButtonId.ROTATE:
			{
				ElementManager.GetInstance().TryRotateElement(m_SelectedElement);

				SoundManager.GetInstance().Play(SoundTag.FX_BUILD);

				break;
			}

			case (int)UIConstructionMenu.ButtonId.SELL:
			{
				ShowElementSaleDialog();

				break;
			}

			case (int)UIConstructionMenu.ButtonId.APPLY:
			{
				// The last argument is false here. Cancelling in SetElementConstructorVisibility
				// passes true instead, so the two paths end construction mode differently.
				ElementManager.GetInstance().SetConstructionMode(m_SelectedElement, false, false);

				// A newly bought element is only finalised (OnPurchase) when its placement is
				// confirmed. A shelf then has its element menu reopened after the delay so it can
				// be stocked at once. An existing element that was moved just closes.
				if (m_SelectedElement.IsPendingConstruction)
				{
					m_SelectedElement.IsPendingConstruction = false;
					m_SelectedElement.OnPurchase();

					if ((m_SelectedElement is Shelf))
					{
						SoundManager.GetInstance().Play(SoundTag.FX_BUILD_MONEY);

						m_PendingSelectedElement = m_SelectedElement;

						Invoke("ShowPendingElementMenu", ELEMENT_ACTION_DELAY);
					}
					else
					{
						SoundManager.GetInstance().Play(SoundTag.FX_BUILD_LP);
					}
				}
				else
				{
					SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);
				}

				ClearSelection();

				break;
			}
		}
	}

	/// <summary>
	/// Handles the element menu's buttons for the selected element.
	/// </summary>
	public void OnElementMenuClick(int id)
	{
		switch (id)
		{
			case (int) UIElementMenu.ButtonId.CLOSE:
			{
				SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);

				ClearSelection();

				break;
			}

			case (int) UIElementMenu.ButtonId.MOVE:
			{
				SoundManager.GetInstance().Play(SoundTag.FX_UI_BUTTON_TAP);

				// MOVE reselects the same element at world level. That world-level branch in
				// OnSelectionEvent then opens the construction menu, and the flags set here make
				// it zoom in and later try the ELEMENTS_11 help.
				m_IsPendingConstructionZoomIn = true;
				m_ElementSelectionWasLongpress = false;

				Singleton<Selector>.GetInstance().ChangeSelection(m_SelectedElement, (int) CanvasTag.WORLD);

				break;
			}

			case (int) UIElementMenu.ButtonId.FILL:
			{
				var shelf = m_SelectedElement as Shelf;

				// A successful fill-up records the shelf's product for the delayed tutorial check,
				// and both the check and the deselect wait for ELEMENT_ACTION_DELAY. A failed
				// fill-up reports the missing currency: the package currency for package-based
				// shelf types, otherwise money.
				if (shelf != null && shelf.FillUp(null, true))
				{
					m_LatestFillUpProduct = shelf.Product;

					Invoke("OnShelfFillUpDelayed", ELEMENT_ACTION_DELAY);
					Invoke("ClearSelection", ELEMENT_ACTION_DELAY);
				}
				else if (shelf != null)
				{
					ShowInsufficientResourcesDialog(ProductGroupExtensions.HasPackageCurrency(shelf.Type, shelf) ? ProductGroupExtensions.GetPackageCurrency(shelf.Type, shelf.Product.Index) : Currency.MONEY);
				}

				break;
			}

			case (int) UIElementMenu.ButtonId.CHANGE_PRODUCT:
			{
				if (m_SelectedElement is Shelf)
				{
					var shelf = (Shelf) m_SelectedElement;

					// Package shelves cost their package fill-up price. Other shelves cost the
					// fill-up value of the product index picked in the menu. The balance is
					// compared in the matching currency before anything changes.
					var fillUpValue = ProductGroupExtensions.HasPackageCurrency(shelf.Type, shelf) ? shelf.GetPackageFillUpPrice() : shelf.GetFillUpValue(m_UIElementMenu.GetProductIndex());

					if (CashManager.GetInstance().GetValue(ProductGroupExtensions.HasPackageCurrency(shelf.Type, shelf) ? ProductGroupExtensions.GetPackageCurrency(shelf.Type, m_UIElementMenu.GetProductIndex()) : Currency.MONEY) < fillUpValue)
					{
						ShowInsufficientResourcesDialog(ProductGroupExtensions.HasPackageCurrency(shelf.Type, shelf) ? ProductGroupExtensions.GetPackageCurrency(shelf.Type, m_UIElementMenu.GetProductIndex()) : Currency.MONEY);
					}
					else if (shelf.IsBlank || shelf.IsSpoiled || shelf.IsEmpty)
					{
						OnShelfProductChangedDialogClick(null, -1);
					}
					else
					{
						ShowShelfProductChangedDialog();
					}
				}
				else if (m_SelectedElement is BakingStation)
				{
					var bakingStation = (BakingStation) m_SelectedElement;

					// The baking product is one past the last one chosen: a
					// LastSelectedProductIndex of 0 asks for product 1. Money is only checked
					// here, not charged.
					var productIndex = bakingStation.LastSelectedProductIndex + 1;

					if (!CashManager.GetInstance().Validate(Currency.MONEY, bakingStation.GetBakingPrice(productIndex), true))
					{
						ShowInsufficientResourcesDialog(Currency.MONEY);

						return;
					}

					ClearSelection();

					// The baking price is charged only when the player confirms with PRICE in the
					// baking dialog. The game then starts with 6 ovens, after the one-time
					// tutorial slideshow if it is still active.
					Action validateGameStart = () =>
					{
						CashManager.GetInstance().DoTransaction(Currency.MONEY, bakingStation.GetBakingPrice(productIndex), true);

						SoundManager.GetInstance().Play(SoundTag.FX_BUILD_MONEY);

						if (SlideShowExtensions.IsActive(SlideShowTag.BAKING_STATION))
						{
							SlideShowExtensions.SetActive(SlideShowTag.BAKING_STATION, false);

							DialogManager.GetInstance().CreateSlideShowDialog(SlideShowTag.BAKING_STATION, (UIDialog dialog, int i) =>
							{
								SetBakingGameVisibility(true, productIndex, 6);
							}, false, true);
						}
						else
						{
							SetBakingGameVisibility(true, productIndex, 6);
						}
					};

					DialogManager.GetInstance().CreateBakingGameDialog((int) DialogTag.PRICE, productIndex, (UIDialog dialog, int i) =>
					{
						if (i == (int) UIDialogBakingGame.ButtonId.PRICE)
						{
							validateGameStart();
						}
						else
						{
							// load again baking station menu
							Singleton<Selector>.GetInstance().ChangeSelection(Singleton<ElementManager>.GetInstance().BakingStation, (int) CanvasTag.SCREEN);
						}
					}, true, m_BakingGame.Duration);
				}
				else if (m_SelectedElement is Advertisement)
				{
					var advertisement = (Advertisement) m_SelectedElement;

					advertisement.Apply();

					ClearSelection();
				}

				break;
			}

			case (int) UIElementMenu.ButtonId.UPGRADE:
			{
				ShowElementUpgradeDialog();

				break;
			}

			case (int) UIElementMenu.ButtonId.DONATE:
			{
				// Donating keeps the selection and the element menu open, unlike FILL and
				// CHANGE_PRODUCT.
				if (m_SelectedElement is Shelf)
				{
					(m_SelectedElement as Shelf).Donate();
				}

				break;
			}
		}
	}

	/// <summary>
	/// Starts construction or booster use from an inventory item. For element entities, only
	/// shelves and decor can be placed from the inventory, and other element types return before
	/// any sound.
	/// </summary>
	private void OnInventoryMenuItemClickEvent(UIInventoryItem item, int position)
	{
		var entity = item.Entity;

		if (entity is ElementEntity)
		{
			var element = entity as ElementEntity;

			if (element != null && !(element is ShelfEntity) && !(element is DecorEntity))
			{
				return;
			}

			// The construction sound plays before the lock, cash and space checks, so it is heard
			// even when one of them fails.
			SoundManager.GetInstance().PlayConstructionSound(element);

			if (element.IsLocked())
			{
				Logger.Log.General.PrintDebug("Item: " + element.ID + " is locked!");

				return;
			}

			if (!CashManager.GetInstance().Validate(element.Currency, element.Price, true))
			{
				ShowInsufficientResourcesDialog(element.Currency);

				return;
			}

			// This check runs only after the price has been validated. A false result from
			// TryConstructElement is reported as lack of space.
			if (!ElementManager.GetInstance().TryConstructElement(element))
			{
				ShowInsufficientSpaceDialog();
			}
		}
		else if (entity is BoosterEntity)
		{
			var booster = entity as BoosterEntity;

			if (booster.IsLocked())
			{
				Logger.Log.General.PrintDebug("Item: " + booster.ID + " is locked!");

				return;
			}

			// Drag-activated boosters start at once. Others first ask for confirmation.
			if (booster.DragActivation)
			{
				ActvateBooster(booster);
			}
			else
			{
				ShowBoosterActivationDialog(booster);
			}
		}
	}

	private void OnInventoryMenuItemUpgradeClickEvent(UIInventoryItem item, int position)
	{
		if (item.Entity is ElementEntity)
		{
			// Only the upgraded item is refreshed in the inventory list, and only when
			// Context.Upgrade returned true.
			if (Context.Upgrade(item.Entity as ElementEntity, true))
			{
				InventoryMenu.NotifyDataSetChanged(item.Entity.ID);
			}
		}
		else if (item.Entity is BoosterEntity)
		{
			var booster = item.Entity as BoosterEntity;

			// The booster's own count moves by +1 here, while ActvateBooster applies -1. The price
			// is then passed to CashManager in the booster's currency.
			booster.DoTransaction(1);

			CashManager.GetInstance().DoTransaction(booster.Price.Currency, booster.Price.Amount, true);
		}
	}

	/// <summary>
	/// Runs ELEMENT_ACTION_DELAY after a fill-up or product change and only affects tutorial
	/// quests. The shelf product was stored in m_LatestFillUpProduct beforehand.
	/// </summary>
	private void OnShelfFillUpDelayed()
	{
		if (Tutorial.GetInstance().IsActive)
		{
			AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_SHELF, 1);

			if (m_LatestFillUpProduct.Type == ProductGroup.FRUITS_AND_VEGETABLES)
			{
				// The two-kinds quest advances when one fruit-and-vegetable shelf holds product
				// index 1 and another holds index 2. Shelves at {1, 2} count, but {1, 1} does not.
				// It increments on every qualifying fill-up.
				var shelves = ElementManager.GetInstance().GetElements<Shelf>().Where(s => s.Type == ProductGroup.FRUITS_AND_VEGETABLES);

				if (shelves.Any(s => s.Product.Index == 1))
				{
					if (shelves.Any(s => s.Product.Index == 2))
					{
						AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_2_KINDS_FRUITS_AND_VEGGIES, 1);
					}
				}
			}

			if (Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_BAKING_FILL_UP) && m_LatestFillUpProduct.Type == ProductGroup.BACKERY)
			{
				AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_BAKING_FILL_UP, 1);
			}
		}
	}

	public float GetMarketHappiness()
	{
		return m_UIMarketMain.GetHappiness();
	}

	public void SetMarketHappiness(float happiness)
	{
		m_UIMarketMain.SetHappiness(happiness);
	}

	/// <summary>
	/// Returns early when nothing changes or while the reels are spinning, so the back button
	/// cannot close a running spin. The slot machine swaps with the market menu, not with the main
	/// HUD.
	/// </summary>
	public void SetSlotMachineVisibility(bool visible)
	{
		if (m_SlotMachine && visible == m_SlotMachine.IsActive)
		{
			return;
		}

		if (m_SlotMachine.SlotsRunning)
		{
			return;
		}

		if (visible)
		{
			SoundManager.GetInstance().Play(SoundTag.FX_MINIGAME_OPEN_GAMBLER);

			SoundManager.GetInstance().PlayCrossFade(SoundTag.MUSIC_MINIGAME_GAMBLING);

			m_SlotMachine.Activate();
		}
		else
		{
			// Closing switches the music back to the market track and logs how many plays happened
			// in this session.
			SoundManager.GetInstance().PlayCrossFade(SoundTag.MUSIC_MARKET);

			TrackingManager.GetInstance().LogEvent(TrackingCategory.SLOTMACHINE, TrackingAction.PLAYED, TrackingLabel.COINS, m_SlotMachine.Played);
		}

		m_UIMarketMenu.IsActive = !visible;
		m_SlotMachine.IsActive = visible;

		if (!visible)
		{
			TrackingManager.GetInstance().LogScreen(ScreenName.MARKETSCENE);
		}
	}

	/// <summary>
	/// Hides the HUD and turns PassiveMode on while the baking game runs. StartGame receives the
	/// oven count followed by the product index, for example [6, 2].
	/// </summary>
	public void SetBakingGameVisibility(bool visible, int productIndex = 1, int ovenCount = 6)
	{
		if (m_BakingGame && visible == m_BakingGame.IsActive)
		{
			return;
		}

		GameManager.GetInstance().PassiveMode = visible;

		m_UIMarketMain.IsActive = !visible;
		m_BakingGame.IsActive = visible;

		if (m_BakingGame.IsActive)
		{
			m_BakingGame.StartGame(new[] { ovenCount, productIndex } );
		}

		if (!visible)
		{
			TrackingManager.GetInstance().LogScreen(ScreenName.MARKETSCENE);
		}
	}

    /// <summary>
    /// Like the baking game. StartGame receives only the row count, 8 by default, plus the
    /// duration, which defaults to 0.
    /// </summary>
    public void SetTetrisGameVisibility(bool visible, float duration = 0, int rowCount = 8)
	{
		if (m_TetrisGame && visible == m_TetrisGame.IsActive)
		{
			return;
		}

		GameManager.GetInstance().PassiveMode = visible;

		m_UIMarketMain.IsActive = !visible;
		m_TetrisGame.IsActive = visible;

		if (m_TetrisGame.IsActive)
		{
			m_TetrisGame.StartGame(new[] { rowCount }, duration);
		}

		if (!visible)
		{
			TrackingManager.GetInstance().LogScreen(ScreenName.MARKETSCENE);
		}
	}

	/// <summary>
	/// A parameterless wrapper so that Invoke, which cannot pass arguments, can open the market
	/// menu.
	/// </summary>
	public void ShowMarketMenu()
	{
		SetMarketMenuVisibility(true);
	}

	/// <summary>
	/// Has no early return, so calling it with the current state still applies PassiveMode, the HUD
	/// flag and the screen log again. The PREMIUM_GOODS_1 help is tried whenever the menu is shown.
	/// </summary>
	public void SetMarketMenuVisibility(bool visible)
	{
		if (visible)
		{
			Help.GetInstance().Validate(this, HelpTag.PREMIUM_GOODS_1, null, 0.5f);
		}

		GameManager.GetInstance().PassiveMode = visible;

		m_UIMarketMenu.IsActive = visible;
		m_UIMarketMain.IsActive = !visible;

		if (!visible)
		{
			TrackingManager.GetInstance().LogScreen(ScreenName.MARKETSCENE);
		}
	}

	/// <summary>
	/// Elements of type Supplier reach this through SetElementMenuVisibility. The open sound plays
	/// only when the menu actually opens.
	/// </summary>
	public void SetSupplierMenuVisibility(bool visible)
	{
		if (m_UISupplierMenu && visible == m_UISupplierMenu.IsActive)
		{
			return;
		}

		if (visible)
		{
			SoundManager.GetInstance().Play(SoundTag.FX_UI_OPEN);
		}

		GameManager.GetInstance().PassiveMode = visible;

		m_UISupplierMenu.IsActive = visible;
		m_UIMarketMain.IsActive = !visible;

		if (!visible)
		{
			TrackingManager.GetInstance().LogScreen(ScreenName.MARKETSCENE);
		}
	}

	/// <summary>
	/// An index of 0 keeps the main menu's current tab. The HUD is toggled last, after tracking.
	/// </summary>
	private void SetMainMenuVisibility(bool visible, int index = 0, int sub = 0)
	{
		if (m_UIMainMenu && visible == m_UIMainMenu.IsActive)
		{
			return;
		}

		GameManager.GetInstance().PassiveMode = visible;

		m_UIMainMenu.IsActive = visible;

		if (visible && index > 0)
		{
			m_UIMainMenu.SetCurrentTab(index, sub);
		}

		if (!visible)
		{
			TrackingManager.GetInstance().LogScreen(ScreenName.MARKETSCENE);
		}

		m_UIMarketMain.IsActive = !visible;
	}

	/// <summary>
	/// The click handler is removed on every call and re-added only when showing, so the menu never
	/// holds the handler twice.
	/// </summary>
	private void SetElementConstructorVisibility(bool visible, Element element = null, bool longpress = false)
	{
		if (m_UIConstructionMenu)
		{
			m_UIConstructionMenu.OnClickEvent -= OnConstructionMenuClick;
		}

		if ((!visible && !m_UIConstructionMenu) || (m_UIConstructionMenu && visible == m_UIConstructionMenu.IsActive))
		{
			return;
		}

		// Closing while the selected element is still being placed either deletes it, when it was
		// a new purchase, or ends construction mode and leaves it in place. Opening puts the given
		// element into construction mode.
		if (!visible && m_SelectedElement && m_SelectedElement.IsInConstructionMode())
		{
			if (m_SelectedElement.IsPendingConstruction)
			{
				ElementManager.GetInstance().TryDeleteElement(m_SelectedElement, 0);
				ClearSelection();
			}
			else
			{
				ElementManager.GetInstance().SetConstructionMode(m_SelectedElement, false, true);
			}
		}
		else if (visible && element)
		{
			ElementManager.GetInstance().SetConstructionMode(element, true, false);
		}

		if (visible)
		{
			// The sell button is disabled for the only shelf left. With exactly one shelf in the
			// market, that shelf cannot be sold.
			var lastShelf = element is Shelf && ElementManager.GetInstance().GetElementCount<Shelf>() == 1;

			m_UIConstructionMenu = Show<UIConstructionMenu>(CanvasTag.WORLD, false);
			m_UIConstructionMenu.UpdatePosition(element);

			m_UIConstructionMenu.SetSellButtonEnabled(element.IsSellable() && !lastShelf, element);

			m_UIConstructionMenu.OnClickEvent += OnConstructionMenuClick;

			// The camera zooms in at half zoom only for a new purchase or a MOVE-initiated
			// placement, and the MOVE flag is consumed here.
			if (m_IsPendingConstructionZoomIn || element.IsPendingConstruction)
			{
				m_IsPendingConstructionZoomIn = false;

				UI.GetInstance().CameraController.CenterCamera(element, CameraController.ZoomHalf, true);
			}
		}
		else
		{
			Hide<UIConstructionMenu>(CanvasTag.WORLD);

			// The ELEMENTS_11 help is tried only after a MOVE-initiated placement. If it shows,
			// the camera switches to focus zoom.
			if (!m_ElementSelectionWasLongpress && Help.GetInstance().Validate(this, HelpTag.ELEMENTS_11, null, 1.0f))
			{
				UI.GetInstance().CameraController.Zoom = CameraController.ZoomFocus;
			}

			m_ElementSelectionWasLongpress = true;
		}

		// The cancel button is shown together with the construction menu and hidden with it.
		m_UICancel.IsActive = visible;
		m_UIMarketMain.IsActive = !visible;
	}

	private void SetElementMenuVisibility(bool visible, Element element = null)
	{
		// Rubbish never gets an element menu, and a Supplier is sent to the supplier menu instead.
		if (element && element is Rubbish)
		{
			return;
		}

		if (element && element is Supplier)
		{
			SetSupplierMenuVisibility(visible);

			return;
		}

		if ((!visible && !m_UIElementMenu) || (m_UIElementMenu && visible == m_UIElementMenu.IsActive))
		{
			return;
		}

		// Clearing the old listeners before showing again keeps OnElementMenuClick subscribed only
		// once.
		if (m_UIElementMenu != null)
		{
			m_UIElementMenu.RemoveAllListeners();
		}

		if (visible)
		{
			m_UIElementMenu = Show<UIElementMenu>(CanvasTag.SCREEN, false);
			m_UIElementMenu.OnClickEvent += OnElementMenuClick;

			m_UIElementMenu.SetElement(element);
			m_UIElementMenu.FadeIn();

			// Opening centers the camera on the element. Closing pops that zoom only if the menu
			// was actually open, so every push is matched by one pop.
			UI.GetInstance().CameraController.CenterCamera(element, 2f, true);
			element.OnEnterElementMenu();
		}
		else
		{
			if (m_UIElementMenu && m_UIElementMenu.IsActive)
			{
				UI.GetInstance().CameraController.PopZoom();
			}

			Hide<UIElementMenu>(CanvasTag.SCREEN);

			if (m_SelectedElement != null)
			{
				m_SelectedElement.OnExitElementMenu();
			}
		}

		m_UIMarketMain.IsActive = !visible;
	}

	/// <summary>
	/// Opening centers the camera with an offset and tries the CUSTOMER_2 help. When that help does
	/// not show and the market is level 3 or higher, the shopping-assist help is tried instead.
	/// </summary>
	private void SetCustomerMenuVisibility(bool visible, Actor actor = null)
	{
		if (m_UICustomerMenu && visible == m_UICustomerMenu.IsActive)
		{
			return;
		}

		if (visible)
		{
			m_UICustomerMenu = Show<UICustomerMenu>(CanvasTag.SCREEN, false);
			m_UICustomerMenu.Actor = actor;

			UI.GetInstance().CameraController.CenterCamera(actor, new Vector3(0.5f, 0, 0.1f), 2f, true, true);

			if (!Help.GetInstance().Validate(this, HelpTag.CUSTOMER_2, null, 0.5f) && Context.Level >= 3)
			{
				Help.GetInstance().Validate(this, HelpTag.SHOPPING_ASSITS_1, null, 0.5f);
			}
		}
		else
		{
			// When a shown customer menu closes, the customer tutorial quest advances: after the
			// MARKET_3 help is dismissed, or at once when Validate returns false and no help is
			// shown.
			if (m_UICustomerMenu && m_UICustomerMenu.IsActive && !Help.GetInstance().Validate(this, HelpTag.MARKET_3, OnCustomerMenuCloseHelpDialogClick, 0.5f))
			{
				OnCustomerMenuCloseHelpDialogClick(null, 0);
			}

			Hide<UICustomerMenu>(CanvasTag.SCREEN);

			UI.GetInstance().CameraController.PopZoom();
		}

		m_UIMarketMain.IsActive = !visible;
	}

	private void OnCustomerMenuCloseHelpDialogClick(UIDialog dialog, int id)
	{
		AchievableManager.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_CUSTOMER, 1);
	}

	/// <summary>
	/// Mirrors SetElementMenuVisibility: listeners are cleared before showing again, and the camera
	/// zoom pushed on open is popped only when a shown menu closes.
	/// </summary>
	private void SetStaffMenuVisibility(bool visible, Actor actor = null)
	{
		if ((!visible && !m_UIStaffMenu) || (m_UIStaffMenu && visible == m_UIStaffMenu.IsActive))
		{
			return;
		}

		if (m_UIStaffMenu != null)
		{
			m_UIStaffMenu.RemoveAllListeners();
		}

		if (visible)
		{
			m_UIStaffMenu = Show<UIStaffMenu>(CanvasTag.SCREEN, false);
			m_UIStaffMenu.OnClickEvent += OnStaffMenuClick;

			m_UIStaffMenu.SetActor(actor.Entity);
			m_UIStaffMenu.FadeIn();

			UI.GetInstance().CameraController.CenterCamera(actor, 2f, true, true);

			Help.GetInstance().Validate(this, HelpTag.STAFF_2, null, 0.5f);
		}
		else
		{
			if (m_UIStaffMenu && m_UIStaffMenu.IsActive)
			{
				UI.GetInstance().CameraController.PopZoom();
			}

			Hide<UIStaffMenu>(CanvasTag.SCREEN);
		}

		m_UIMarketMain.IsActive = !visible;
	}

	/// <summary>
	/// Unlike the other panels, the inventory leaves the currency bars of the main HUD visible.
	/// </summary>
	private void SetInventoryMenuVisibility(bool visible)
	{
		if (m_UIInventoryMenu && visible == m_UIInventoryMenu.IsActive)
		{
			return;
		}

		m_UIInventoryMenu.IsActive = visible;
		m_UIMarketMain.SetActiveExceptCurrencyBars(!visible, m_UIInventoryMenu);

		if (visible)
		{
			// The INVENTORY_1 help, when shown, continues the help chain from its dismissal
			// callback. When it is not shown, the chain continues at once.
			if (!Help.GetInstance().Validate(this, HelpTag.INVENTORY_1, HandleProductGroupUpdateHelpDialog, 0.5f))
			{
				HandleProductGroupUpdateHelpDialog(null, 0);
			}
		}
	}

	/// <summary>
	/// Continues the inventory help chain. It stops when the previous help has a follower dialog.
	/// Otherwise it tries INVENTORY_4, and if that does not show and the shelf-upgrade quest is not
	/// pending, it tries INVENTORY_6.
	/// </summary>
	private void HandleProductGroupUpdateHelpDialog(UIDialog dialog, int id)
	{
		if (dialog != null && (dialog as UIDialogHelp).HasFollower)
		{
			return;
		}

		if (Help.GetInstance().Validate(this, HelpTag.INVENTORY_4, null, 0.5f))
		{
			return;
		}

		if (!Tutorial.GetInstance().IsPending(AchievableTag.TUTORIAL_QUEST_SHELF_UPGRADE))
		{
			Help.GetInstance().Validate(this, HelpTag.INVENTORY_6, null, 0.5f);
		}
	}

	public void UpdateCreditBar(int value)
	{
		m_UIMarketMain.SetCredit(value);
	}

	public void UpdateGarderenPointsBar(int value)
	{
		m_UIMarketMain.SetGarderenPoints(value);
	}

	private void ShowPendingElementMenu()
	{
		Singleton<Selector>.GetInstance().ChangeSelection(m_PendingSelectedElement, (int) CanvasTag.SCREEN);
	}

	private void ClearSelection()
	{
		Singleton<Selector>.GetInstance().Clear();
	}

	/// <summary>
	/// Returns whatever CreateDualDialog reports. OnBackPressedEvent ignores that value.
	/// </summary>
	private bool ShowExitAppDialog()
	{
		return DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_exit_app_title"),
			LanguageManager.GetInstance().GetString("dialog_exit_app_message"),
			DIALOG_TYPE_OK_CANCEL,
			SoundTag.FX_UI_OPEN,
			null,
			OnExitAppDialogClick
		);
	}

	private void OnExitAppDialogClick(UIDialog dialog, int id)
	{
		// OK returns to the home scene when running in the editor, because Application.Quit has no
		// effect there.
		if (id == (int) UIDialog.ButtonId.OK)
		{
			if (Application.isEditor)
			{
				Scenes.Load(Scene.HOME, true, false);
			}
			else
			{
				// close app
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// The booster's name comes from a localisation key that ends in the booster type's integer
	/// value.
	/// </summary>
	private void ShowBoosterActivationDialog(BoosterEntity booster)
	{
		DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_booster_activation_title"),
			string.Format(LanguageManager.GetInstance().GetString("dialog_booster_activation_message"), LanguageManager.GetInstance().GetString("ui_inventory_item_booster_title_" + ((int)booster.Type))),
			DIALOG_TYPE_OK_CANCEL,
			SoundTag.FX_UI_OPEN,
			"Textures/UI/ui_icon_inventory_toggle_" + ((int) UIInventoryMenu.TabId.BOOSTER),
			(UIDialog dialog, int id) =>
			{
				if (id == (int) UIDialog.ButtonId.OK)
				{
					ActvateBooster(booster);
				}
			}
		);
	}

	/// <summary>
	/// Closes the inventory, takes one booster from its count and lets the market observer apply
	/// its effect.
	/// </summary>
	private void ActvateBooster(BoosterEntity booster)
	{
		SetInventoryMenuVisibility(false);

		booster.DoTransaction(-1);

		Context.Observer.OnBoosterActivation(booster);
	}

	private void ShowBarcodeGameDialog()
	{
		DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_barcodegame_title"),
			LanguageManager.GetInstance().GetString("dialog_barcodegame_message"),
			DIALOG_TYPE_OK_CANCEL,
			SoundTag.FX_UI_OPEN,
			"Textures/UI/ui_icon_dialog_question",
			OnBarcodeGameDialogClick
		);
	}

	/// <summary>
	/// OK loads the barcode scene. CANCEL only deselects.
	/// </summary>
	public void OnBarcodeGameDialogClick(UIDialog dialog, int id)
	{
		switch (id)
		{
			case (int) UIDialog.ButtonId.OK:
			{
				Scenes.Load(Scene.BARCODEGAME, false, false);

				break;
			}

			case (int) UIDialog.ButtonId.CANCEL:
			{
				ClearSelection();

				break;
			}
		}
	}

	private bool ShowInsufficientResourcesDialog(Currency currency)
	{
		var title = LanguageManager.GetInstance().GetString("dialog_insufficient_money_title");
		var message = "Message missing";

		// The title is always the insufficient-money title. Garderen points and the bakery package
		// currencies get their own message, and every other currency gets the money message.
		switch (currency)
		{
			case Currency.GARDEREN_POINTS:
				message = LanguageManager.GetInstance().GetString("dialog_insufficient_garderen_points_message");
				break;

			case Currency.PACKAGES_BACKERY_1:
			case Currency.PACKAGES_BACKERY_2:
			case Currency.PACKAGES_BACKERY_3:
			case Currency.PACKAGES_BACKERY_4:
				message = LanguageManager.GetInstance().GetString("dialog_shelf_baking_product_missing_message");
				break;

			default:
				message = LanguageManager.GetInstance().GetString("dialog_insufficient_money_message");
				break;
		}

		return DialogManager.GetInstance().CreateDualDialog(title,
			message,
			DIALOG_TYPE_OK,
			SoundTag.FX_UI_NOTIFICATION_ERROR,
			"Textures/UI/ui_icon_dialog_lukas_sad",
			null
		);
	}

	private bool ShowInsufficientSpaceDialog()
	{
		return DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_insufficient_space_title"),
			LanguageManager.GetInstance().GetString("dialog_insufficient_space_message"),
			DIALOG_TYPE_OK,
			SoundTag.FX_UI_NOTIFICATION_ERROR,
			"Textures/UI/ui_icon_dialog_lukas_sad",
			null
		);
	}

	/// <summary>
	/// Builds an upgrade confirmation that shows m_SelectedElement.UpgradePrice in its message.
	/// Staff rooms instead get a staff dialog with their full upgrade-cost list and return early.
	/// </summary>
	private void ShowElementUpgradeDialog()
	{
		var title = string.Empty;
		var message = string.Empty;

		if (m_SelectedElement is Checkout)
		{
			title = LanguageManager.GetInstance().GetString("dialog_checkout_upgrade_title");
			message = string.Format(LanguageManager.GetInstance().GetString("dialog_checkout_upgrade_message"), m_SelectedElement.UpgradePrice);
		}
		else if (m_SelectedElement is CartStation)
		{
			title = LanguageManager.GetInstance().GetString("dialog_cart_station_upgrade_title");
			message = string.Format(LanguageManager.GetInstance().GetString("dialog_cart_station_upgrade_message"), m_SelectedElement.UpgradePrice);
		}
		else if (m_SelectedElement is Parking)
		{
			title = LanguageManager.GetInstance().GetString("dialog_parking_upgrade_title");
			message = string.Format(LanguageManager.GetInstance().GetString("dialog_parking_upgrade_message"), m_SelectedElement.UpgradePrice);
		}
		else if (m_SelectedElement is StaffRoom)
		{
			var staffRoom = m_SelectedElement as StaffRoom;
			var quantities = new List<Quantity>(staffRoom.Entity.UpgradeCosts).ToArray();

			DialogManager.GetInstance().CreateStaffDialog(quantities, OnElementUpgradeDialogClick);
			return;
		}
		else if (m_SelectedElement is Shelf)
		{
			var shelf = m_SelectedElement as Shelf;
			var productGroupString = LanguageManager.GetInstance().GetString("product_group_" + ((int)shelf.Type));

			title = LanguageManager.GetInstance().GetString("dialog_shelf_upgrade_title");
			message = string.Format(LanguageManager.GetInstance().GetString("dialog_shelf_upgrade_message"), productGroupString, m_SelectedElement.UpgradePrice);
		}

		DialogManager.GetInstance().CreateDualDialog(title, message,
			DIALOG_TYPE_OK_CANCEL,
			SoundTag.FX_UI_OPEN,
			"Textures/UI/ui_icon_dialog_question",
			OnElementUpgradeDialogClick
		);
	}

	/// <summary>
	/// Handles both the dual upgrade dialog and the staff dialog. A refusal deselects only for the
	/// staff dialog.
	/// </summary>
	private void OnElementUpgradeDialogClick(UIDialog dialog, int id)
	{
		if (id != (int)UIDialog.ButtonId.OK)
		{
			if (dialog is UIDialogStaff)
			{
				ClearSelection();
			}

			return;
		}

		// Money is always validated first. A staff room must then also afford each of its
		// additional upgrade costs, and the first unaffordable one triggers the Garderen-points
		// notice.
		if (CashManager.GetInstance().Validate(Currency.MONEY, m_SelectedElement.UpgradePrice, true))
		{
			if (dialog is UIDialogStaff)
			{
				var staffRoom = m_SelectedElement.Entity as StaffRoomEntity;

				var canAfford = true;

				if (staffRoom != null)
				{
					if (staffRoom.AdditionalUpgradeCosts.Any(quantity => !CashManager.GetInstance().Validate(quantity.Currency, quantity.Amount, true)))
					{
						canAfford = false;
					}

					if (canAfford)
					{
						var latestSelectedElement = Singleton<Selector>.GetInstance().LatestSelectedElement;

						if (latestSelectedElement != null)
						{
							Context.Upgrade(latestSelectedElement.Entity);

							ClearSelection();

							return;
						}
					}
					else
					{
						ShowInsufficientResourcesDialog(Currency.GARDEREN_POINTS);

						ClearSelection();

						return;
					}
				}
			}

			// The upgrade targets the Selector's LatestSelectedElement, not m_SelectedElement.
			// Shelves are upgraded through the inventory menu and count toward the shelf-upgrade
			// quest.
			var element = Singleton<Selector>.GetInstance().LatestSelectedElement;

			if (element != null)
			{
				if (element is Shelf)
				{
					UI.GetInstance().Find<UIInventoryMenu>().PerformUpgrade(element.ID);

					AchievableManager.GetInstance().Increment(AchievableTag.QUEST_UPGRADE_SHELVE, 1);
				}
				else
				{
					Context.Upgrade(element.Entity);
				}
			}
		}
		else
		{
			ShowInsufficientResourcesDialog(Currency.MONEY);

			ClearSelection();

			return;
		}

		ClearSelection();
	}

	private void ShowElementSaleDialog()
	{
		DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_element_sale_title"),
			string.Format(LanguageManager.GetInstance().GetString("dialog_element_sale_message"), m_SelectedElement.GetSalesValue()),
			DIALOG_TYPE_OK_CANCEL,
			SoundTag.FX_UI_OPEN,
			"Textures/UI/ui_icon_dialog_question",
			OnElementSaleDialogClick
		);
	}

	/// <summary>
	/// Ran out of coins: the slot machine closes and the market menu is reopened through its full
	/// setter, which also sets PassiveMode and tries its help.
	/// </summary>
	public void OnSlotMachineUnsufficientCoinsEvent()
	{
		SetSlotMachineVisibility(false);
		SetMarketMenuVisibility(true);
	}

	private void OnElementSaleDialogClick(UIDialog dialog, int id)
	{
		switch (id)
		{
			case (int) UIDialog.ButtonId.OK:
			{
				// The sale value and currency are read before TryDeleteElement removes the
				// element. On success, the construction menu closes, the selection is cleared with
				// the flag true, and the player is credited.
				var price = m_SelectedElement.GetSalesValue();
				var currency = m_SelectedElement.Currency;

				if (ElementManager.GetInstance().TryDeleteElement(m_SelectedElement, 0))
				{
					SetElementConstructorVisibility(false, null);

					Singleton<Selector>.GetInstance().Clear(true);

					CashManager.GetInstance().DoTransaction(currency, price);

					SoundManager.GetInstance().Play(SoundTag.FX_SELL_DELETE);
				}
				else
				{
					Logger.Log.General.PrintInfo("Element " + m_SelectedElement + " could not be deleted!");
				}

				break;
			}

			case (int) UIDialog.ButtonId.CANCEL:
			{
				break;
			}
		}
	}

	private void ShowShelfProductChangedDialog()
	{
		var selectedShelfProduct = (Shelf)m_SelectedElement;

		// Element 0 is the stock's selling value and element 1 its donation value. Package shelves
		// are offered only the donation, and other shelves get both buttons plus the ELEMENTS_9
		// help.
		var costArray = new[] { selectedShelfProduct.GetStockValue(), selectedShelfProduct.GetDonationValue() };

		if (ProductGroupExtensions.HasPackageCurrency(selectedShelfProduct.Type, selectedShelfProduct))
		{
			DialogManager.GetInstance().CreateMultiChoiceDialog(LanguageManager.GetInstance().GetString("dialog_shelf_product_changed_title"),
				LanguageManager.GetInstance().GetString("dialog_shelf_product_changed_message"),
				new[] { BUTTON_PRODUCT_DONATE },
				new[] { "Textures/UI/ui_btn_action_donate" },
				new[] { string.Empty + costArray[1] },
				new[] { ResourceManager.GetInstance().GetColor("signal_positive") },
				new[] { "Textures/UI/ui_icon_pricing_" + (int) UIElementMenu.PriceType.DONATION },
				OnShelfProductChangedDialogClick,
				true
			);
		}
		else
		{
			DialogManager.GetInstance().CreateMultiChoiceDialog(LanguageManager.GetInstance().GetString("dialog_shelf_product_changed_title"),
				LanguageManager.GetInstance().GetString("dialog_shelf_product_changed_message"),
				new[] { BUTTON_PRODUCT_SELL, BUTTON_PRODUCT_DONATE },
				new[] { "Textures/UI/ui_btn_action_sell", "Textures/UI/ui_btn_action_donate" },
				new[] { string.Empty + costArray[0], string.Empty + costArray[1] },
				new[] { ResourceManager.GetInstance().GetColor("signal_positive"), ResourceManager.GetInstance().GetColor("signal_positive") },
				new[] { "Textures/UI/ui_icon_pricing_" + (int) UIElementMenu.PriceType.SELLING, "Textures/UI/ui_icon_pricing_" + (int) UIElementMenu.PriceType.DONATION },
				OnShelfProductChangedDialogClick,
				true
			);

			Help.GetInstance().Validate(this, HelpTag.ELEMENTS_9, null, 0.5f);
		}
	}

	private void OnShelfProductChangedDialogClick(UIDialog dialog, int id)
	{
		// Selling credits the stock value in money, and donating calls Donate. Either way the
		// element menu is hidden and the product changes to the index still held by
		// m_UIElementMenu, followed by the same delayed tutorial check and deselect as FILL.
		if (id != DIALOG_BUTTON_CLOSE && id != (int)UIDialog.ButtonId.CANCEL)
		{
			var selectedShelfProduct = (Shelf)m_SelectedElement;

			switch (id)
			{
				case BUTTON_PRODUCT_SELL:
					CashManager.GetInstance().DoTransaction(Currency.MONEY, selectedShelfProduct.GetStockValue());

					SoundManager.GetInstance().Play(SoundTag.FX_SELL_DELETE);

					break;

				case BUTTON_PRODUCT_DONATE:
					selectedShelfProduct.Donate();

					break;
			}

			SetElementMenuVisibility(false);

			selectedShelfProduct.ChangeProduct(m_UIElementMenu.GetProductIndex(), true, true);
			m_LatestFillUpProduct = selectedShelfProduct.Product;
			Invoke("OnShelfFillUpDelayed", ELEMENT_ACTION_DELAY);
			Invoke("ClearSelection", ELEMENT_ACTION_DELAY);

		}
	}

	/// <summary>
	/// The code hunter panel swaps with the market menu, so closing it or collecting a reward
	/// returns to that menu.
	/// </summary>
	private void SetCodeHunterVisibility(bool visible)
	{
		m_CodeHunter.IsActive = visible;
		m_UIMarketMenu.IsActive = !visible;

		if (!visible)
		{
			TrackingManager.GetInstance().LogScreen(ScreenName.MARKETSCENE);
		}
	}

	private void OnCodeHunterCloseButtonClick()
	{
		SetCodeHunterVisibility(false);
	}

	private void OnCodeHunterHelpButtonClick()
	{
	   Debug.Log("Not implemented: OnCodeHunterHelpButtonClick");
	}

	private void OnCodeHunterReward()
	{
		SetCodeHunterVisibility(false);
	}

	/// <summary>
	/// Only the transition to full opens a dialog. Its OK starts the Tetris game with the default 8
	/// rows and duration 0.
	/// </summary>
	private void OnCompactorAmountChanged(int oldValue, int newValue, bool isFull)
	{
		if (!isFull) return;

	    DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_barcodegame_title"), LanguageManager.GetInstance().GetString("dialog_compactor_full_message"),
	        DIALOG_TYPE_OK_CANCEL, SoundTag.FX_MONEY_FULL, null, OnCompactorFullDialogClick);
	}

	private void OnCompactorFullDialogClick(UIDialog dialog, int id)
	{
		switch(id)
		{
			case (int)UIDialog.ButtonId.OK:
				SetTetrisGameVisibility(true);
				break;
			case (int)UIDialog.ButtonId.CANCEL:
				break;
			case (int)UIDialog.ButtonId.NEUTRAL:
				break;
		}
	}
}
