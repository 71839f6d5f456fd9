using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Baking mini-game: plates are dragged from the sideboard into ovens, and each product taken out
/// in time adds one to Counter. When the timer expires, Counter is paid out in the product's
/// currency.
/// </summary>
public class UIBakingGame : UIGame<int, int> {
	#region constants
	public const int MAX_OVEN_COUNT = 6;

	public const int BUTTON_TUT_ID = -2;

	/// <summary>
	/// Measured at the 960-pixel reference width and scaled by Screen.width in Init. At a width of
	/// 1920 the snap radius becomes 75 / 960 * 1920 = 150 pixels.
	/// </summary>
	private const float OVEN_SNAP_DISTANCE_THRESHOLD = 75f;						// In pixels
	private const float OVEN_SNAP_REFERENCE_RESOLUTION = 960f;					// In pixels

	public const int ARG_OVEN_COUNT = 0;
	public const int ARG_PRODUCT_INDEX = 1;
	#endregion

	#region variables
	private float m_SnappingDistance;

	#region distance animation variable
	private const float COUNTER_ANIMATION_DURATION = 0.5f;
	private const float NOTIFICATION_ANIMATION_DURATION = 1f;
	#endregion

	#endregion

	#region members
	// Animation curves
	public AnimationCurve m_CounterAnimationCurve;

	// Internal subclasses
	private UITimer m_Timer;

	// Instance variables

	#region ui controllers and references
	private Text m_TextCounter;
	private UIBakingInfo m_Info;
	private UIBakingSideboard m_Sideboard;
	private List<UIBakingOven> m_Ovens;
	private UIBakingOven m_LatestSnappedOven;
	#endregion

	#region buttons
	[SerializeField] private Button m_ButtonClose;
	[SerializeField] private Button m_ButtonTut;
	#endregion

	private int m_Counter;
	[SerializeField] private Transform m_ParticleAnchor;
	private RectTransform m_Notification;
	[SerializeField] private UICurrencyPanel m_CoinPanel;
	[SerializeField] private GameObject m_CountdownPanel;
	[SerializeField] private LocalizedText m_HeaderText;
	[SerializeField] private Transform m_ovenParent;
	private Text m_CountdownText;
	private float m_SnappingOffset;
	#endregion


	#region methods
	public int Counter {
		get { return m_Counter; }
		set {
			m_Counter = value;
			OnCounterChanged(value);
		}
	}
	public int OvenCount {
		// With no args, all MAX_OVEN_COUNT ovens are used.
		get { return (Args.Length > 0 ? Args[ARG_OVEN_COUNT] : MAX_OVEN_COUNT); }
	}
	public int ProductIndex {
		// Product index == recipe index, so no need to query
		get { return Args[ARG_PRODUCT_INDEX]; }
	}
	public int Duration {
		// Game length in seconds. The timer display counts down from this value.
		get { return 60; }
	}

	#region events
	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);

		// Get references to the UI controllers
		RectTransform[] rects = Content.GetComponentsInChildren<RectTransform>(true);

		m_Timer = Content.GetComponentInChildren<UITimer>(true);
		m_Timer.Time = Duration;

		// First throws if no child is named "Counter". The same applies to "Notification" below.
		m_TextCounter = rects.First(t => t.name == "Counter").GetComponentInChildren<Text>(true);
		m_Info = Content.GetComponentInChildren<UIBakingInfo>(true);
		m_Sideboard = Content.GetComponentInChildren<UIBakingSideboard>(true);

		// Cache dynamic instances
		m_Notification = rects.First(t => t.name == "Notification");

		// Initialize different ovens based from inspector
		InitOvens();

		m_CoinPanel = GetComponentInChildren<UICurrencyPanel>(true);

		m_HeaderText = GetComponentInChildren<LocalizedText>(true);
		m_HeaderText.text = LanguageManager.GetInstance().GetString(string.Format("dialog_baking_game_{0}_title", UIDialogMiniGame.TYPE_START));

		if(m_CountdownPanel != null) {
			m_CountdownPanel.SetVisible(true);
			m_CountdownText = m_CountdownPanel.GetComponentInChildren<Text>();
		}

		// Snap radius and offset both scale with screen width. At 1920 wide the radius is 150
		// pixels and the offset is -23 / 960 * 1920 = -46 pixels.
		m_SnappingDistance = (OVEN_SNAP_DISTANCE_THRESHOLD / OVEN_SNAP_REFERENCE_RESOLUTION) * Screen.width;
		m_SnappingOffset = (-(23f / OVEN_SNAP_REFERENCE_RESOLUTION) * Screen.width);

		// No close button given, exit
		if(!m_ButtonClose) {
			return;
		}

		// Listeners are cleared first so that a repeated Init does not stack click handlers.
		m_ButtonClose.onClick.RemoveAllListeners();
		m_ButtonClose.onClick.AddListener(() => OnClick(0));
		m_ButtonTut.onClick.RemoveAllListeners();
		m_ButtonTut.onClick.AddListener(() => OnClick(BUTTON_TUT_ID));
	}

	/// <summary>
	/// Raises the start event.
	/// </summary>
	public override void OnStart() {
		base.OnStart();

		// Show the game content
		Content.SetVisible(true);
	}

	/// <summary>
	/// Raises the end event.
	/// </summary>
	public override void OnEnd(bool success) {
		base.OnEnd(success);
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlayCrossFade(SoundTag.MUSIC_MARKET, true);
		soundManager.Play(SoundGroup.AMBIENT);
	}

	/// <summary>
	/// Raises the game pause event
	/// </summary>
	public override void PauseGame() {
		base.PauseGame();
		// Pause the baking process as well
		m_Ovens.ForEach(o => o.PauseOven());
	}

	/// <summary>
	/// Raises the game resume event
	/// </summary>
	public override void ResumeGame() {
		base.ResumeGame();
		// Resume the baking process
		m_Ovens.ForEach(o => o.ResumeOven());
	}

	/// <summary>
	/// Raises the reset event.
	/// </summary>
	public override void OnReset() {
		base.OnReset();

		// Only the drag handler is detached here. CountDownRoutine subscribes both drag handlers
		// again after the countdown.
		m_Sideboard.Plates.ForEach(p => p.OnDragEvent -= OnPlateDragEvent);

		// Reset ovens
		m_Ovens.ForEach(o => o.Clear());

		// Clears oven pause flags that may remain from a pause dialog that was open when the game
		// reset.
		ResumeGame();

		// Repopulate plate widgets
		m_Sideboard.Clear();
		m_Timer.Time = 0;

		Counter = 0;
	}
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public override void Update() {
		base.Update();

		if(IsRunning) {
			// Run each oven
			m_Ovens.ForEach(o => o.Run());
		}
	}
	/// <summary>
	/// Raises the timer period event.
	/// </summary>
	/// <param name="time">Time.</param>
	/// <param name="duration">Duration.</param>
	public override void OnTimerPeriod(float time, float duration) {
		base.OnTimerPeriod(time, duration);

		// Shows whole seconds left. Example: at time 12.7, the display shows 60 - 12 = 48.
		m_Timer.Time = Duration - (int)(time);
	}
	/// <summary>
	/// Raises the timer expired event.
	/// </summary>
	/// <param name="time">Time.</param>
	/// <param name="duration">Duration.</param>
	public override void OnTimerExpiration(float time, float duration) {
		base.OnTimerExpiration(time, duration);
		CashManager cashManager = CashManager.GetInstance();

		// Pay out rewards
		Currency currencyType = ProductGroupExtensions.GetPackageCurrency(ProductGroup.BACKERY, ProductIndex);
		// Counter equals the number of products that were not over-baked. It is paid before the
		// summary dialog reads it.
		cashManager.DoTransaction(currencyType, m_Counter, false);

		// Return all plates
		m_Sideboard.ResetPlatePositions();
		m_Timer.Time = 0;

		// Close the game
		IsActive = false;

		Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.BAKINGGAME, TrackingAction.PLAYED, TrackingLabel.PACKAGES, Counter);

		// Show the summary
		Singleton<DialogManager>.GetInstance().CreateBakingGameDialog((m_Counter > 0 ? UIDialogMiniGame.TYPE_REWARD : UIDialogMiniGame.TYPE_FAILED), ProductIndex, m_Counter, OnBakingCompleteDialogClick, false, 0);
	}

	/// <summary>
	/// Raises the baking complete dialog click event.
	/// </summary>
	/// <param name="dialog">Dialog.</param>
	/// <param name="id">Identifier.</param>
	private void OnBakingCompleteDialogClick(UIDialog dialog, int id) {
		Singleton<Selector>.GetInstance().ChangeSelection(
			Singleton<ElementManager>.GetInstance().BakingStation
		);

		if(m_Counter > 0) {
			Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_BAKING_STATION, 1f);
		}
	}
	/// <summary>
	/// Raises the counter changed event.
	/// </summary>
	/// <param name="count">Count.</param>
	private void OnCounterChanged(int count) {
		// Concatenating with an empty string turns the int into its text form.
		m_TextCounter.text = string.Empty + count;

		// A value of zero, as set on reset, skips the pulse animation.
		if(count > 0) {
			StartCoroutine(CounterAnimationRoutine());
		}
		UpdateCurrencyPanel();
	}
	/// <summary>
	/// Raises the plate drag event.
	/// </summary>
	/// <param name="plate">Plate.</param>
	private void OnPlateDragEvent(UIBakingPlate plate) {
		if(!IsRunning) {
			return;
		}
		// Check if the plate is near any of the ovens...
		foreach(UIBakingOven oven in m_Ovens) {
			// Distance is measured in 2D, so z is ignored. The first oven in list order within
			// range wins.
			if(Vector2.Distance(plate.TargetPosition, oven.Position) < m_SnappingDistance) {
				// Snapped!
				m_LatestSnappedOven = oven;
				// Pulls the plate onto the oven, shifted horizontally by m_SnappingOffset.
				plate.TargetPosition = oven.Position + new Vector3(m_SnappingOffset, 0f, 0f);
				return;
			}
		}
		// Not snapped in any oven
		m_LatestSnappedOven = null;
	}
	/// <summary>
	/// Raises the plate drag end event.
	/// </summary>
	/// <param name="plate">Plate.</param>
	private void OnPlateDragEndEvent(UIBakingPlate plate) {
		if(!IsRunning) {
			return;
		}
		// Only the oven recorded by the last drag event receives the plate.
		if(m_LatestSnappedOven != null) {
			// Insert the plate
			OnPlateInsert(plate, m_LatestSnappedOven);
		}
	}
	/// <summary>
	/// Raises the plate insert event.
	/// </summary>
	/// <param name="plate">Plate.</param>
	/// <param name="oven">Oven.</param>
	private void OnPlateInsert(UIBakingPlate plate, UIBakingOven oven) {
		// The oven accepts a plate only while open and empty. Otherwise the plate is not consumed
		// and no new plate is added.
		if(oven.IsFillable) {
			oven.OnFill(plate);

			// Add a new plate
			m_Sideboard.Refill(plate);
		}
	}
	/// <summary>
	/// Raises the oven state changed event.
	/// </summary>
	/// <param name="oven">Oven.</param>
	/// <param name="state">State.</param>
	private void OnOvenStateChangedEvent(UIBakingOven oven, int state) {

	}
	/// <summary>
	/// Raises the oven baking completed event.
	/// </summary>
	/// <param name="oven">Oven.</param>
	private void OnBakingCompletedEvent(UIBakingOven oven, bool overBaked) {
		// An over-baked product scores 0, so Counter stays unchanged, but the smoke notification
		// still plays.
		int value = (overBaked ? 0 : 1);
		if(value > 0) {
			Counter += value;

		}

		// Show some notifications
		StartCoroutine(ShowNotification(oven, value, overBaked));
	}
	#endregion

	/// <summary>
	/// Starts the game.
	/// </summary>
	/// <param name="args">Arguments, expected: (int)[0] oven count (default: 6), (int)[1] product index</param>
	/// <param name="time">Amount of game time already elapsed.</param>
	public override void StartGame(int[] args, float time = 0f) {
		// Store the args
		Args = args;

		// Initialize content
		m_Info.Set(args[ARG_PRODUCT_INDEX]);
		// Args needs at least two entries. It is stored before OnReset because OnReset and
		// UpdateCurrencyPanel read ProductIndex from it.
		m_Sideboard.InitPlates(args[ARG_PRODUCT_INDEX]);

		// Always reset at this point
		OnReset();

		// Initialize timer text
		m_Timer.InitText(Duration);

		// Initialize currency panel with the temp currency image
		UpdateCurrencyPanel();

		// Track the time the game starts
		Singleton<TrackingManager>.GetInstance().LogScreen(ScreenName.BAKINGGAME);

		// base.StartGame runs only after the countdown, so the timer and IsRunning stay off until
		// then and drags are ignored meanwhile.
		StartCoroutine(CountDownRoutine(args));
	}

	/// <summary>
	/// Countdown routine - this is for the countdown before game start
	/// </summary>
	private IEnumerator CountDownRoutine(int[] args, int startDelay = 2) {
		// Play the music on start countdown
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlayCrossFade(SoundTag.MUSIC_BAKING_GAME, true);
		soundManager.Stop(SoundGroup.AMBIENT);

		// Show the countdown field
		m_CountdownPanel.SetVisible(true);
		// With startDelay 2, the text shows 3, then 2 and 1 at one-second steps. A final second
		// follows, so the countdown lasts 3 seconds in total.
		m_CountdownText.text = (startDelay + 1).ToString();

		for(int i = startDelay; i > 0;) {
			yield return new WaitForSeconds(1f);
			// The post-decrement shows the current i before lowering it.
			m_CountdownText.text = (i--).ToString();
			soundManager.Play(SoundTag.FX_EVENT_COUNTDOWN_SINGLE_A);
		}

		yield return new WaitForSeconds(1f);

		// Hide the countdown field
		m_CountdownPanel.SetVisible(false);

		// Start the game...
		base.StartGame(args, Duration);

		m_Timer.InitText(Duration);

		// Register drags
		m_Sideboard.Plates.ForEach(p => {
			// Removing before adding keeps exactly one subscription per plate across repeated
			// starts.
			p.OnDragEvent -= OnPlateDragEvent;
			p.OnDragEvent += OnPlateDragEvent;
			p.OnDragEndEvent -= OnPlateDragEndEvent;
			p.OnDragEndEvent += OnPlateDragEndEvent;
		}
		);

		// Activate or hide ovens depending on the level
		for(int i = 0; i < MAX_OVEN_COUNT; ++i) {
			// m_Ovens must hold at least MAX_OVEN_COUNT entries. Ovens past OvenCount are hidden,
			// and counts above six show all of them.
			m_Ovens[i].gameObject.SetActive(i < OvenCount);
		}

	}

	/// <summary>
	/// Gets the reward.
	/// </summary>
	/// <returns>The reward.</returns>
	public override int GetReward() {
		// Payouts go through CashManager in OnTimerExpiration and OnCloseDialogClicked, not
		// through this value.
		return 0;
	}

	// Read ovens from inspector
	private void InitOvens() {
		// Ovens are collected once. A non-empty list is kept as it is.
		if(!m_Ovens.NullOrEmpty() || m_ovenParent == null) {
			return;
		}
		// Without includeInactive, only active ovens are found. Hierarchy order sets each oven's
		// index.
		m_Ovens = m_ovenParent.GetComponentsInChildren<UIBakingOven>().ToList();
		for(int i = 0; i < m_Ovens.Count; ++i) {
			// Names are 1-based: Oven_1 to Oven_n.
			m_Ovens[i].name = string.Format("Oven_{0}", i + 1);
			// Removing before adding keeps exactly one handler even if this code runs again.
			m_Ovens[i].OnBakingCompletedEvent -= OnBakingCompletedEvent;
			m_Ovens[i].OnBakingCompletedEvent += OnBakingCompletedEvent;
			m_Ovens[i].OnStateChangedEvent -= OnOvenStateChangedEvent;
			m_Ovens[i].OnStateChangedEvent += OnOvenStateChangedEvent;
		}
	}

	/// <summary>
	/// Routine for the couner animation
	/// </summary>
	private IEnumerator CounterAnimationRoutine() {
		// The upper limit value
		var toVector = new Vector3(1.5f, 1.5f, 1.5f);

		float t = 0;
		while(t < COUNTER_ANIMATION_DURATION) {
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
			float interpolant = t / COUNTER_ANIMATION_DURATION;
			// The curve maps elapsed time to a scale between 1 and 1.5. The last step can
			// overshoot 1, which is why the scale is set back to one afterwards.
			m_TextCounter.transform.localScale = Vector3.Lerp(Vector3.one, toVector, m_CounterAnimationCurve.Evaluate(interpolant));
		}
		// Just some cleanup
		m_TextCounter.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Animation routine for showing the notification on baking completion
	/// </summary>
	private IEnumerator ShowNotification(UIBakingOven oven, int value, bool overBaked) {
		// An over-baked product gets only a smoke effect, with no "+" label.
		if(overBaked) {
			Effect smoke = Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.BAKE_SMOKE, oven.Position, m_ParticleAnchor, 1);
			smoke.transform.position = oven.Position;
			yield break;
		}
		// Adjust notification position
		RectTransform clone = Instantiate(m_Notification.gameObject).transform.TryGetRectTransform();
		clone.SetParent(m_Notification.parent);
		clone.localScale = Vector3.one;
		clone.position = oven.Position;
		Text text = clone.GetComponentInChildren<Text>();
		text.text = ("+" + value);

		clone.gameObject.SetActive(true);

		ParticleSystem particles = clone.GetComponentInChildren<ParticleSystem>(true);
		if(particles) {
			particles.Play();
		}

		Vector3 fromPosition = oven.Position;
		// The label rises 50 units over NOTIFICATION_ANIMATION_DURATION and is then destroyed.
		Vector3 toPosition = fromPosition + new Vector3(0f, 50f, 0f); // We want to alter Y only

		// Apply animation on the clone
		float t = 0;
		while(t < NOTIFICATION_ANIMATION_DURATION) {
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
			float interpolant = t / NOTIFICATION_ANIMATION_DURATION;
			clone.position = Vector3.Lerp(fromPosition, toPosition, interpolant);
		}
		// Clean up
		Destroy(clone.gameObject);
	}
	/// <summary>
	/// Raises the click event.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public override void OnClick(int id) {
		base.OnClick(id);
		// The game pauses while the tutorial slideshow is open and resumes when any of its buttons
		// closes it.
		if(id == BUTTON_TUT_ID) {
			PauseGame();
			Singleton<DialogManager>.GetInstance().CreateSlideShowDialog(
				SlideShowTag.BAKING_STATION,
				(dialog, id2) => {
					ResumeGame();
				},
				false,
				false);
		}

		// Id 0 is the close button. The game is paused until the confirm dialog is answered.
		if(id == 0) {
			PauseGame();

			Singleton<DialogManager>.GetInstance().CreateDualDialog(
				LanguageManager.GetInstance().GetString("dialog_barcodegame_title"),
				LanguageManager.GetInstance().GetString("dialog_baking_game_cancel_message"),
				UIDialogDual.MODE_DUAL,
				SoundTag.FX_UI_NOTIFICATION_ERROR,
				"Textures/UI/ui_icon_dialog_question",
				OnCloseDialogClicked,
				true,
				false);
		}
	}

	/// <summary>
	/// Raises the close dialog clicked event.
	/// </summary>
	/// <param name="dialog">Dialog.</param>
	/// <param name="id">Identifier.</param>
	private void OnCloseDialogClicked(UIDialog dialog, int id) {
		// The positive button ends the game early and pays out what was earned so far. Every other
		// answer resumes play.
		switch(id) {
			// If a yes button is clicked, we end the game
			// here
			case UIDialogDual.BUTTON_POSITIVE: {
					// End game!
					Timer.Stop();
					// OnEnd switches the music back to the market theme.
					OnEnd(false);
					// Reset passive mode
					Singleton<GameManager>.GetInstance().PassiveMode = false;
					// Destroy/reset ui components
					Singleton<GameManager>.GetInstance().Market.UI_ADAPTER.SetBakingGameVisibility(false, 1, MAX_OVEN_COUNT);

					// Pay the coins earned force ending game
					if(m_Counter > 0) {
						Currency currencyType = ProductGroupExtensions.GetPackageCurrency(ProductGroup.BACKERY, ProductIndex);
						CashManager.GetInstance().DoTransaction(currencyType, m_Counter, false);
						Singleton<DialogManager>.GetInstance().CreateBakingGameDialog((m_Counter > 0 ? UIDialogMiniGame.TYPE_REWARD : UIDialogMiniGame.TYPE_FAILED), ProductIndex, m_Counter, OnBakingCompleteDialogClick, false, 0);
					} else {
						// Redirect to kitchen
						Singleton<Selector>.GetInstance().ChangeSelection(Singleton<ElementManager>.GetInstance().BakingStation);
					}

				}
			break;
			// Dismissing the dialog counts the same as declining.
			case UIDialog.BUTTON_BACKGROUND:
			case 0:
			case UIDialogDual.BUTTON_NEGATIVE:
				// Exit
				Singleton<Selector>.GetInstance().Clear();
				ResumeGame();

			break;
		}
	}

	/// <summary>
	/// Updates the currency panel.
	/// </summary>
	private void UpdateCurrencyPanel() {
		m_CoinPanel.SetCurrencyImage(Singleton<SpriteLoader>.GetInstance().TryGetPackageSprite(ProductGroup.BACKERY, ProductIndex));
		m_CoinPanel.SetCurrencyText(m_Counter.ToString());
	}
	#endregion
}
