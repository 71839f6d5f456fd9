/*
 * Runs a timed raffle special event in which the player must find and tap a series of drawn
 * winning customers. Init sets up the hidden raffle UI and the target count, which is the market
 * level plus one. OnStart resets the list of winners, subscribes to selection and actor-deleted
 * events, and starts the first spin. Each finished spin picks a winner, and tapping that customer
 * schedules the progress update that starts the next spin. OnEnd removes the UI and listeners, and
 * a run counts as successful when at least one winner was found.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using Logger;
using UnityEngine;
using Object = System.Object;

public class Tombola : SpecialEvent
{
	private const float NEXT_WINNER_DELAY_SECONDS = 2.5f;

	/// <summary>
	/// UDIDs of customers already drawn, so one customer cannot win twice in the same run.
	/// </summary>
	private readonly List<string> m_WinnerUDIDs = new List<string>();
	private UITombola m_UITombola;
	private Customer m_CurrentWinner;

	public Tombola() {}
	
	//==========================================================================================
	// INIT
	//------------------------------------------------------------------------------------------
	public override SpecialEventTag GetTag()
	{
		return SpecialEventTag.TOMBOLA;
	}

	public override void Init()
	{
		base.Init();

		// init UI
		m_UITombola = UI.GetInstance().Hide<UITombola>(CanvasTag.SCREEN);
		// Clearing old listeners first keeps a repeated Init from adding the handler twice.
		m_UITombola.OnSpinCompletedEvent.RemoveAllListeners();
		m_UITombola.OnSpinCompletedEvent.AddListener(OnSpinCompletedEvent);

		int marketLevel = Singleton<GameManager>.GetInstance().Market.Level;
		Count = marketLevel + 1;
	}

	//==========================================================================================
	// PUBLIC
	//------------------------------------------------------------------------------------------
	public override void OnStart()
	{
		base.OnStart();

		m_WinnerUDIDs.Clear();

		// event listeners
		EventManager.GetInstance().AddListener<SelectionEvent>(OnSelectionEvent);
		// Removing the handler before adding it keeps a repeated start from subscribing twice.
		Singleton<ActorManager>.GetInstance().OnActorDeletedEvent -= OnActorDeleted;
		Singleton<ActorManager>.GetInstance().OnActorDeletedEvent += OnActorDeleted;

		Singleton<GameManager>.GetInstance().Market.Environment.SetTombolaSignEnabled(true);

		DrawNextWinner();
	}

	public override void OnEnd(bool success)
	{
		base.OnEnd(success);

		m_UITombola.HideTicket();
		UI.GetInstance().Destroy<UITombola>();

		EventManager.GetInstance().RemoveListener<SelectionEvent>(OnSelectionEvent);
		Singleton<ActorManager>.GetInstance().OnActorDeletedEvent -= OnActorDeleted;

		Singleton<GameManager>.GetInstance().Market.Environment.SetTombolaSignEnabled(false);
	}

	public override void OnTimerExpiration()
	{
		OnEnd(Progress > 0);
	}

	public override Quantity[] GetReward()
	{
		return IsSuccessful ? CalculateReward() : null;
	}

	public override PresentTag GetPresentTag()
	{
		return PresentTag.NONE;
	}

	//==========================================================================================
	// CALLBACK
	//------------------------------------------------------------------------------------------
	public void OnSpinCompletedEvent()
	{
		// Candidates must be active, still shopping and not already drawn. Sorting by
		// !InsideMarket puts customers inside the market first, since false sorts before true. If
		// no one qualifies, the current winner stays null and the UI is left as it is.
		m_CurrentWinner = Singleton<ActorManager>.GetInstance().Customers.Where(c => c.gameObject.activeInHierarchy && !c.IsDoneShopping && !m_WinnerUDIDs.Contains(c.UDID))
		                         .OrderBy(c => !c.InsideMarket()).FirstOrDefault();

		if (m_CurrentWinner)
		{
			m_WinnerUDIDs.Add(m_CurrentWinner.UDID);
			m_UITombola.SetWinner(m_CurrentWinner);
			m_UITombola.IsActive = true;

			Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_OPEN);

			Color color = m_CurrentWinner.Entity.GetHairColor();
			Logger.Log.JJA.PrintDebug($"Winner[{m_CurrentWinner.UDID}, gender: {(m_CurrentWinner.IsMale ? "male" : "female")}, hair: {$"<color={color.ToHex()}>{color.ToString()}</color>"}, name: {m_CurrentWinner.Name}]");

		}
	}

	//==========================================================================================
	// INPUT
	//------------------------------------------------------------------------------------------
	public void OnSelectionEvent(SelectionEvent selectionEvent)
	{
		var customer = selectionEvent.TryGetObject<Customer>();
		if (customer != null)
		{
			OnCustomerClick(customer);
		}
	}

	private void OnActorDeleted(Actor actor)
	{
		if (m_CurrentWinner != null && m_CurrentWinner.UDID == actor.UDID)
		{
			m_CurrentWinner = null;
			// If the drawn customer is removed before being tapped, a replacement is drawn at once
			// without another spin.
			OnSpinCompletedEvent();
		}
	}

	public void OnCustomerClick(Customer customer)
	{
		bool isWinner = m_CurrentWinner != null && m_CurrentWinner.UDID == customer.UDID;
		// Any tapped customer gets a two-second check or cross marker, whether or not they are the
		// winner.
		customer.SetIndicator(isWinner ? IndicatorTag.CHECK_NORTH_EAST : IndicatorTag.CLOSE_NORTH_EAST, null, false, 2f);

		Singleton<Selector>.GetInstance().Clear(animate:false);

		if (!isWinner) return;

		Singleton<DialogManager>.GetInstance().CreateSuccessDialog("Textures/UI/ui_icon_tobola_tickets", null, false, DialogManager.DEFAULT_SUCCESS_DIALOG_DURATION);

		m_UITombola.HideTicket();

		// Progress is raised after a delay of 2.5 seconds, so the celebration plays before the
		// next spin.
		Invoke(nameof(UpdateProgress), NEXT_WINNER_DELAY_SECONDS);
		
		
		Effect ballons = Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.BALLONS, customer.transform.position + new Vector3(0.25f, 1.5f, 0.25f), customer.transform);
		ballons.transform.localScale = Vector3.one;
		Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_EVENT_TOMBOLA_TICKET);

		// Clearing the winner makes further taps on the same customer count as misses until the
		// next draw.
		m_CurrentWinner = null;
	}

	private void UpdateProgress()
	{
		Progress++;

		// Spins continue until Progress reaches Count; after that, the event waits for its timer.
		if (Progress < Count)
		{
			DrawNextWinner();
		}
	}

	//==========================================================================================
	// CALCULATION
	//------------------------------------------------------------------------------------------
	private Quantity[] CalculateReward()
	{
		// Each winner found gives 10 points, and finding every winner adds one coin; for example,
		// with Count 3, three winners give 30 points and 1 coin, and two give 20 points.
		var reward = new List<Quantity> { new Quantity(Currency.GARDEREN_POINTS, Progress * 10) };

		if (Progress == Count)
		{
			reward.Add(new Quantity(Currency.COINS, 1));
		}

		return reward.ToArray();
	}

	//==========================================================================================
	// HELPER
	//------------------------------------------------------------------------------------------
	private void DrawNextWinner()
	{
		m_UITombola.ChooseWinner();
		m_UITombola.IsActive = true;

		Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_OPEN);
	}
}
