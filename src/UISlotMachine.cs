/*
 * Runs a coin-operated slot machine screen: pulling the lever, by button click or by dragging the
 * lever child, runs the COST coin transaction and starts StartSlotsRoutine, which spins every
 * UISlotView row, stops them one by one and reads each row's centered currency. The number of
 * distinct currencies picks the reward amount. AnimRoutine then flies the reward item from the
 * winning row to that currency's panel, credits it, updates the counter text and re-enables the
 * buttons. m_CoroutineRunning stays true from the start of the spin until the end of AnimRoutine,
 * so further pulls are ignored for the whole sequence. Init must run before Activate, which wires
 * the lever button and loads the current currency totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UISlotMachine : UIComponent {
	public delegate void OnInsufficientCoinListener();
	public event OnInsufficientCoinListener OnInsufficientCoinEvent;

	public delegate void SlotMachineClosed();
	
	public const int TURNS = 1;
	public const int COST = 1;
	public const int BUTTON_CLOSE = 0;
	public enum ButtonId { CLOSE = BUTTON_CLOSE }
	private const int BUTTON_LEVER = 1;
    private const int STRING_HEADER = 1;
    private const int STRING_PREMIUM = 0;
    public AnimationCurve AnimationCurvePosition;
    public AnimationCurve AnimationCurveScale;
    public AnimationCurve AnimationCurveScaleFlight;

    private UISlotView[] m_Slots;
	private Button[] m_Buttons;
	private Animator m_LeverAnimator;
    private UIShoppingListItem[] m_BoniItems;
    public UIShoppingListItem RewardItem;

	private UISlotMachineLever m_Lever;

	/// <summary>
	/// Reward amounts indexed by 3 minus the count of distinct centered currencies: one currency on
	/// every row gives 6, two give 2, three give 1.
	/// </summary>
	private int[] m_Rewards = new int[] { 1, 2, 6 };

    private LocalizedText[] m_Texts;

    [SerializeField]
    private LocalizedText m_HeaderText;

    [SerializeField]
    private CanvasGroup Header;

    [SerializeField]
    private Transform m_EffectTransform;

    public bool SlotsRunning {
		get { return m_CoroutineRunning; }
	}
	public int Coins {
		get { return CashManager.GetInstance().GetValue(Currency.COINS); }
	}
	public int Played {
		get;
		private set;
	}

	private Text[] tmpTexts;
	private Text m_TextCoins;

    private Effect m_LeverEffect;
    /// <summary>
    /// Set at the first step of StartSlotsRoutine and cleared near the end of AnimRoutine;
    /// SlotsRunning exposes it.
    /// </summary>
    private bool m_CoroutineRunning = false;
    private bool m_SlotsRunning = false;
    private Dictionary<Currency, int> m_BoniAmounts;
	private Dictionary<Currency, Text> m_BoniTexts;
	private Dictionary<Currency, UIShoppingListItem> m_BoniPanels;
	/// <summary>
	/// Gathers child components before base.Init and maps them by hierarchy order. The first Text
	/// is the coin label. Texts 2 to 6 and shopping list items 0 to 4 belong to wood, ice, power,
	/// glas and metal in that order, and item 5 becomes the hidden RewardItem, so reordering the
	/// children changes these mappings.
	/// </summary>
	public override void Init(CanvasTag canvas, bool active = true) {
		m_Slots = GetComponentsInChildren<UISlotView>();
		m_Buttons = GetComponentsInChildren<Button>();
		m_TextCoins = GetComponentInChildren<Text>();

		base.Init(canvas, active);

		tmpTexts = GetComponentsInChildren<Text>();

		m_BoniAmounts = new Dictionary<Currency, int>() {
			{ Currency.WOOD, 0 },
			{ Currency.ICE, 0 },
			{ Currency.POWER, 0 },
			{ Currency.GLAS, 0 },
			{ Currency.METAL, 0 }
		};
		m_BoniTexts = new Dictionary<Currency, Text>() {
			{ Currency.WOOD, tmpTexts[2] },
			{ Currency.ICE, tmpTexts[3] },
			{ Currency.POWER, tmpTexts[4] },
			{ Currency.GLAS, tmpTexts[5] },
			{ Currency.METAL, tmpTexts[6] },
		};

		// Listeners are removed before adding so a repeated Init does not register the close
		// handler twice.
		m_Buttons[BUTTON_CLOSE].onClick.RemoveAllListeners();
		m_Buttons[BUTTON_CLOSE].onClick.AddListener(() => OnClick(BUTTON_CLOSE));

		m_LeverAnimator = GetComponentInChildren<Animator>();

		// The lever button's click is cleared here and bound again in Activate; the lever's drag
		// handler is unsubscribed before subscribing so it is never attached twice.
		m_Buttons[BUTTON_LEVER].onClick.RemoveAllListeners();
		m_Lever = m_Buttons[BUTTON_LEVER].GetComponent<UISlotMachineLever>();
		if(m_Lever != null) {
			m_Lever.OnLeverPulledEvent -= OnLeverClicked;
			m_Lever.OnLeverPulledEvent += OnLeverClicked;
		}

		m_TextCoins.text = Coins.ToString();
        m_Texts = GetComponentsInChildren<LocalizedText>();
        // The header is the localized pattern with TURNS and COST substituted into its
        // placeholders.
        m_HeaderText.text = string.Format(LanguageManager.GetInstance().GetString("ui_slotmachine_header"), TURNS, COST);
        m_Texts[STRING_PREMIUM].Key = "ui_slotmachine_premiumgoods";
        m_BoniItems = GetComponentsInChildren<UIShoppingListItem>();

        m_BoniPanels = new Dictionary<Currency, UIShoppingListItem>() {
			{ Currency.WOOD, m_BoniItems[0] },
			{ Currency.ICE, m_BoniItems[1] },
			{ Currency.POWER, m_BoniItems[2] },
			{ Currency.GLAS, m_BoniItems[3] },
			{ Currency.METAL, m_BoniItems[4] },
		};

        RewardItem = m_BoniItems[5];
        RewardItem.SetVisible(false);
    }

	/// <summary>
	/// Binds the lever click to a pull with released false, copies the stock of each of the five
	/// currencies into m_BoniAmounts, writes them to their texts and shows the lever effect when
	/// coins remain.
	/// </summary>
	public void Activate() {
		m_Buttons[BUTTON_LEVER].onClick.RemoveAllListeners();
		m_Buttons[BUTTON_LEVER].onClick.AddListener(() => OnLeverClicked(false));

        m_HeaderText.Invalidate();
        // Iterates over a copied key list, so assigning values does not modify the collection
        // being enumerated.
        m_BoniAmounts.Keys.ToList().ForEach(x => {
			m_BoniAmounts[x] = CashManager.GetInstance().GetValue(x);
		});

		m_BoniAmounts.Keys.ToList().ForEach(x => {
			m_BoniTexts[x].text = m_BoniAmounts[x].ToString();
		});

		m_TextCoins.text = Coins.ToString();

        ShowLeverEffect();

    }

    /// <summary>
    /// Hides the header, toggles its object visible and hidden with 0.005 second waits, and leaves
    /// it visible with alpha 1; OnResume starts it.
    /// </summary>
    private IEnumerator WaitAndEnableHeaderText() {
        Header.alpha = 0;

        Header.gameObject.SetVisible(false);
        yield return new WaitForSeconds(0.005f);

        Header.gameObject.SetVisible(true);
        yield return new WaitForSeconds(0.005f);

        Header.gameObject.SetVisible(false);
        yield return new WaitForSeconds(0.005f);

        Header.gameObject.SetVisible(true);

        Header.alpha = 1;
    }

    /// <summary>
    /// No effect is created without coins. The effect is parented to m_EffectTransform and moved
    /// onto its world position; a pull and OnDisable destroy it.
    /// </summary>
    public void ShowLeverEffect() {
        if(Coins <= 0) return;

        m_LeverEffect = EffectManager.GetInstance().CreateEffect(EffectTag.SLOT_MACHINE_LEVER, Vector3.zero, m_EffectTransform);
        m_LeverEffect.transform.position = m_EffectTransform.position;
        m_LeverEffect.Play();
    }
    
	public override void OnResume() {
		base.OnResume();
        m_TextCoins.text = Coins.ToString();

        Help.GetInstance().Validate(this, HelpTag.PREMIUM_GOODS_6);

        StartCoroutine( WaitAndEnableHeaderText() );

        TrackingManager.GetInstance().LogScreen(ScreenName.SLOTMACHINE);
        // Played counts spins since the screen last resumed; StartSlotsRoutine adds one per spin.
        Played = 0;
	}

    public void OnDisable() {
        if(m_LeverEffect != null) {
            Destroy(m_LeverEffect.gameObject);
        }
        
    }

	public override void OnPause() {
		base.OnPause();
	}

    /// <summary>
    /// Guards run in order: inactive screen, lever release at drag end, a spin already in progress,
    /// then zero coins, which opens an error dialog instead of spinning. Repeated drag events
    /// during a spin therefore do nothing.
    /// </summary>
    private void OnLeverClicked(bool released) {
        
        if(!IsActive) return;

	    if(released) {
            return;
        }

	    if(m_CoroutineRunning) return;
		if(Coins <= 0) {
			Singleton<DialogManager>.GetInstance().CreateDualDialog(
				LanguageManager.GetInstance().GetString("dialog_error_title"),
				LanguageManager.GetInstance().GetString("dialog_slotmachine_error_message"),
				UIDialogDual.MODE_POSTIVE,
				SoundTag.FX_UI_NOTIFICATION_ERROR,
				"Textures/UI/ui_icon_dialog_lukas_sad",
				OnDialogClick
			);
			return;
		}

        if(m_LeverEffect != null) {
            Destroy(m_LeverEffect.gameObject);
        }

        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_MINIGAME_START_MACHINE, false, 1.0f);

		// Close and lever stay non-interactable until AnimRoutine finishes, so the screen can't be
		// left or pulled again mid-spin.
		m_Buttons[BUTTON_CLOSE].interactable = false;

		// Runs the COST coin transaction before spinning and refreshes the coin label from the new
		// total.
		CashManager.GetInstance().DoTransaction(Currency.COINS, COST, true);
		m_TextCoins.text = Coins.ToString();

		m_Buttons[BUTTON_LEVER].interactable = false;
		m_SlotsRunning = !m_SlotsRunning;		
		// StartCoroutine runs the routine up to its first yield at once, so m_CoroutineRunning is
		// already true when this method returns.
		StartCoroutine(StartSlotsRoutine(m_SlotsRunning));
	}

	/// <summary>
	/// Called when the no-coins dialog is clicked; clears the selection and notifies
	/// OnInsufficientCoinEvent subscribers, if any.
	/// </summary>
	private void OnDialogClick(UIDialog dialog, int id) {
		Singleton<Selector>.GetInstance().Clear();
		if(OnInsufficientCoinEvent != null) OnInsufficientCoinEvent();
	}
    
	private void OnReward() {
		Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_SLOT_MACHINE, 1);
		Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TROPHY_USE_SLOT_MACHINE, 1);
    }
	
	/// <summary>
	/// Spins for 2 to 5 seconds, then stops the rows in array order with 0.5 to 1.25 seconds after
	/// each stop plus 0.1 seconds at the end. Stopped rows keep snapping during these waits before
	/// their currencies are read.
	/// </summary>
	private IEnumerator StartSlotsRoutine(bool start) {
		m_CoroutineRunning = true;
		m_LeverAnimator.Play("Pressed");
		yield return new WaitForEndOfFrame();

		foreach(UISlotView slot in m_Slots) {
			slot.StartScrolling();
		}

		yield return new WaitForSeconds(UnityEngine.Random.Range(2.0f, 5.0f));

		foreach(UISlotView slotView in m_Slots) {
			slotView.StopScrolling();
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.25f));
		}
		yield return new WaitForSeconds(0.1f);

		///// Check bonus //////
		Dictionary<Currency, int> dict = new Dictionary<Currency, int>();
		// bestSlot starts at the first row and moves to the latest row whose currency was already
		// seen. Example with wood, ice, wood: row 0 is new so bestSlot is 0, row 1 is new and
		// leaves it, row 2 repeats wood so bestSlot becomes 2 and the count is 2.
		int bestSlot = -1;
		for(int i = 0; i < m_Slots.Length; i++) {
			Currency c = m_Slots[i].GetCenteredCurrency();
			if(!dict.ContainsKey(c)) {
				if(bestSlot < 0) bestSlot = i;
				dict.Add(c, 1);
			} else {
				dict[c]++;
				bestSlot = i;
			}
		}
		// When all rows match or all differ there is no single repeated row, so index 1 is used;
		// for example wood, ice, metal gives count 3 and ice as the reward currency.
		if(dict.Count == 1 || dict.Count == 3) {
			bestSlot = 1;
		}

		InitReward(dict.Count, m_Slots[bestSlot].GetCenteredCurrency());

		StartCoroutine(AnimRoutine(bestSlot));
		Played++;
	}

	private void InitReward(int count, Currency currency) {
        int index = 3 - count;
        RewardItem.SetAmount(m_Rewards[index]);

        // The icon is loaded by appending the currency's integer value to the sprite path.
        Sprite s = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_currency_" + (int)currency);
        RewardItem.SetIcon(s, 1);
    }

    /// <summary>
    /// Shows the reward at the winning row. It grows it over one second with AnimationCurveScale,
    /// then flies it over another second to that currency's panel with AnimationCurvePosition and
    /// AnimationCurveScaleFlight. Finally it credits the amount and restores the lever and close
    /// buttons.
    /// </summary>
    private IEnumerator AnimRoutine(int bestSlot) {
        float timer = 0;
        float duration = 1.0f;

        Vector3 startPos = m_Slots[bestSlot].transform.position;
        Vector3 targetPos = m_BoniPanels[m_Slots[bestSlot].GetCenteredCurrency()].transform.position;

        if(RewardItem == null) yield break;

        RewardItem.transform.position = startPos;

        EffectManager.GetInstance().CreateEffect(EffectTag.SLOT_MACHINE_ITEM, startPos, this.transform, 2.5f);


        yield return new WaitForSeconds(0.25f);
        RewardItem.SetVisible(true);

        // timer advances by one fixed step per WaitForFixedUpdate, so with a 0.02 second step each
        // loop runs about 50 times and samples its curve from near 0 up to at least 1.
        while(timer < duration) {
            timer += Time.fixedDeltaTime;

            float s = AnimationCurveScale.Evaluate(timer / duration);

            RewardItem.transform.localScale = new Vector3(s, s, s);
            yield return new WaitForFixedUpdate();
        }

        timer = 0;
        while(timer < duration) {
            timer += Time.fixedDeltaTime;

            // Vector2.Lerp works on x and y only; the result is assigned back with z set to 0.
            RewardItem.transform.position = Vector2.Lerp(startPos, targetPos, AnimationCurvePosition.Evaluate(timer / duration));

            float s = AnimationCurveScaleFlight.Evaluate(timer / duration);
            RewardItem.transform.localScale = new Vector3(s, s, s);

            yield return new WaitForFixedUpdate();
        }

        // Credits RewardItem.Amount of the winning currency and counts it toward the premium goods
        // quest; OnReward adds one to the slot machine quest and trophy.
        CashManager.GetInstance().DoTransaction(m_Slots[bestSlot].GetCenteredCurrency(), RewardItem.Amount);
        Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_COLLECT_PREMIUM_GOODS, RewardItem.Amount);

        OnReward();

        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_MINIGAME_COLLECT, false, 1.0f);

		RewardItem.SetVisible(false);
		yield return new WaitForFixedUpdate();

		// The panel text is refreshed from the cash manager only after the item is hidden and one
		// fixed step has passed.
		m_BoniTexts[m_Slots[bestSlot].GetCenteredCurrency()].text = CashManager.GetInstance().GetValue(m_Slots[bestSlot].GetCenteredCurrency()).ToString();

		// Clearing the flag ends the guard that OnLeverClicked checks; the lever becomes
		// interactable again on the next line.
		m_CoroutineRunning = false;
		m_Buttons[BUTTON_LEVER].interactable = !m_CoroutineRunning;

		m_LeverAnimator.Play("Normal");

		m_Buttons[BUTTON_CLOSE].interactable = true;
        ShowLeverEffect();

        Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_SLOT_MACHINE, 1);
    }
}
