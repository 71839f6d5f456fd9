/*
 * Runs a dialog where the player trades GOODSRATE units of one of five goods for a single unit of
 * another. The left scrollbar picks the good given and the right scrollbar picks the good
 * received. Scrollbar rows map to currencies through GetCurrencyForIndex, where row 4 is WOOD and
 * row 0 is METAL. When the left scrollbar moves, SetNextGood snaps it to a good the player holds
 * enough of. The change button checks the pair and starts AnimRoutine, which flies an icon into
 * the matching slot and only then calls DoTransaction. m_CoroutineRunning blocks further presses
 * until the routine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogChangeGoods : UIDialog
{
    /// <summary>
    /// Amount of the left currency needed for one trade; it is also passed to DoTransaction and is
    /// the "has enough" threshold in CheckGoods and SetNextGood.
    /// </summary>
    private const int GOODSRATE = 3;
    public const int BUTTON_CHANGE = 1;

    /// <summary>
    /// The three curves are evaluated on a 0..1 progress value in AnimRoutine: scale while the icon
    /// appears, then the lerp factor and the scale during its flight.
    /// </summary>
    public AnimationCurve AnimationCurvePosition;
    public AnimationCurve AnimationCurveScale;
    public AnimationCurve AnimationCurveScaleFlight;

    /// <summary>
    /// Element 0 is the left (given) scrollbar and element 1 the right (received) one; their
    /// TargetIndexY is a row index that GetCurrencyForIndex turns into a currency.
    /// </summary>
    private SnappingScrollbar[] m_SnappingScrollbar;
    private UISpinnerGood[] m_SpinnerGoods;
    private UIChangeGoodsTarget[] m_ChangeGoodsTargets;

    /// <summary>
    /// Five slots in child order, addressed WOOD, ICE, POWER, GLAS, METAL as in
    /// SetRewardGoodsItems; AnimRoutine also uses them as the flight targets.
    /// </summary>
    private List<UIRequiredResourceItem> m_ItemList = new List<UIRequiredResourceItem>();

    private CashManager cashManager;

    private LocalizedText m_ButtonText;
    private Lukas m_Lukas;
    public UIShoppingListItem RewardItem;

    private bool m_CoroutineRunning;

    /// <summary>
    /// Child components are gathered before base.Init, and the scrollbars are initialised before
    /// anything reads their positions.
    /// </summary>
    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_ItemList.AddRange(GetComponentsInChildren<UIRequiredResourceItem>());

        RewardItem = GetComponentInChildren<UIShoppingListItem>(true);
        RewardItem.SetVisible(false);

        m_ChangeGoodsTargets = GetComponentsInChildren<UIChangeGoodsTarget>();

        m_SnappingScrollbar = GetComponentsInChildren<SnappingScrollbar>();
        m_Buttons = GetComponentsInChildren<Button>(true).ToList();
        m_Buttons.ForEach(delegate (Button b) { b.onClick.RemoveAllListeners(); });

        m_SpinnerGoods = GetComponentsInChildren<UISpinnerGood>();

        // The label comes from the second button, which is the change button wired below.
        m_ButtonText = m_Buttons[1].GetComponentInChildren<LocalizedText>();

        m_Lukas = GetComponentInChildren<Lukas>();

        base.Init(canvas, active);

        cashManager = CashManager.GetInstance();

        SetRewardGoodsItems();

        m_SnappingScrollbar[0].Init();
        m_SnappingScrollbar[0].UpdatePositions();

        m_SnappingScrollbar[1].Init();
        m_SnappingScrollbar[1].UpdatePositions();

        m_SpinnerGoods[0].SetCurrency(Currency.WOOD);
        m_SpinnerGoods[1].SetCurrency(Currency.ICE);
        m_SpinnerGoods[2].SetCurrency(Currency.POWER);
        m_SpinnerGoods[3].SetCurrency(Currency.GLAS);
        m_SpinnerGoods[4].SetCurrency(Currency.METAL);

        m_ButtonText.text = LanguageManager.GetInstance().GetString("ui_change_goods_button_active");

        // Deferred by 0.1 s with Invoke rather than called directly.
        Invoke("SetInitPosition", 0.1f);

        // Only the left scrollbar is watched; OnDestroy removes this handler.
        if (m_SnappingScrollbar[0]) { m_SnappingScrollbar[0].OnPositionChanged += OnSpinnerPositionChanged; }

        m_Buttons[1].interactable = true;

        // Listeners are added after the RemoveAllListeners call above, so each button has exactly
        // these handlers.
        m_Buttons[1].onClick.AddListener(delegate { this.OnButtonClick(BUTTON_CHANGE); });
        m_Buttons[0].onClick.AddListener(delegate { this.OnButtonClick(0); });

    }

    public override void OnResume()
    {
        base.OnResume();
        SetRewardGoodsItems();

        // Runs every time the dialog is shown again, so spinners, slots and the initial left
        // position reflect the current cash.
        CheckSpinnerGoods();
        Invoke("SetInitPosition", 0.1f);
        Invoke("SetLukas", 0.1f);

        Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_MARKET_4, null, 0.5f);

        m_ButtonText.text = LanguageManager.GetInstance().GetString("ui_change_goods_button_active");

        // Clears the busy flag and re-enables the change button for a fresh session.
        m_CoroutineRunning = false;
        m_Buttons[1].interactable = true;

        TrackingManager.GetInstance().LogScreen(ScreenName.CHANGEGOODS);
    }

    public override void OnDestroy()
    {
        if (m_SnappingScrollbar[0]) { m_SnappingScrollbar[0].OnPositionChanged -= OnSpinnerPositionChanged; }

        base.OnDestroy();
    }

    public override void OnVisibilityChanged(bool visible)
    {
        // The game's passive mode follows this dialog's visibility.
        GameManager.GetInstance().PassiveMode = visible;
        base.OnVisibilityChanged(visible);
    }

    public void SetLukas()
    {
        m_Lukas.Init("Showing");
    }

    /// <summary>
    /// Snaps the left scrollbar to the first spinner, in WOOD..METAL order, whose HasEnough is
    /// true. For example, if WOOD lacks enough and ICE has enough, it goes to row 3. If no spinner
    /// has enough, the position stays as it is.
    /// </summary>
    private void SetInitPosition()
    {
        foreach (var spinner in m_SpinnerGoods)
        {
            if (spinner.HasEnough)
            {
                m_SnappingScrollbar[0].SetTargetIndex(0, GetIndexForCurrency(spinner.CurrentCurrency));
                break;
            }
        }
    }

    public override void OnButtonClick(int id)
    {
        if (id == BUTTON_CHANGE)
        {
            OnChangeButtonPress();
            return;
        }

        base.OnButtonClick(id);
    }

    /// <summary>
    /// y is the left scrollbar's new row; x is not used.
    /// </summary>
    private void OnSpinnerPositionChanged(int x, int y)
    {
        Currency currencyLeft = GetCurrencyForIndex(y);
        SetNextGood(currencyLeft, y);
    }

    /// <summary>
    /// The reverse of GetIndexForCurrency. Rows outside 0..4 give MONEY, and unknown currencies
    /// give -1 there.
    /// </summary>
    private Currency GetCurrencyForIndex(int index)
    {
        switch (index)
        {
            case 4: return Currency.WOOD;
            case 3: return Currency.ICE;
            case 2: return Currency.POWER;
            case 1: return Currency.GLAS;
            case 0: return Currency.METAL;
        }

        return Currency.MONEY;
    }

    private int GetIndexForCurrency(Currency currency)
    {
        switch (currency)
        {
            case Currency.WOOD: return 4;
            case Currency.ICE: return 3;
            case Currency.POWER: return 2;
            case Currency.GLAS: return 1;
            case Currency.METAL: return 0;
        }

        return -1;
    }

    /// <summary>
    /// Returns true when at least one of the five goods is at GOODSRATE or more. It also refreshes
    /// cashManager.
    /// </summary>
    private bool CheckGoods()
    {
        cashManager = CashManager.GetInstance();
        List<int> goods = new List<int>()
        {
            cashManager.GetValue(Currency.WOOD),
            cashManager.GetValue(Currency.ICE),
            cashManager.GetValue(Currency.POWER),
            cashManager.GetValue(Currency.GLAS),
            cashManager.GetValue(Currency.METAL)
        };

        return goods.Where(i => i >= GOODSRATE).Any(i => i >= GOODSRATE);
    }

    /// <summary>
    /// Resets every slot to show a count of 0.
    /// </summary>
    private void SetRewardGoodsItems()
    {
        m_ItemList[0].Set(Currency.WOOD, 0);
        m_ItemList[1].Set(Currency.ICE, 0);
        m_ItemList[2].Set(Currency.POWER, 0);
        m_ItemList[3].Set(Currency.GLAS, 0);
        m_ItemList[4].Set(Currency.METAL, 0);
    }

    private void CheckSpinnerGoods()
    {
        foreach (var spinner in m_SpinnerGoods)
        {
            spinner.CheckStatus();
        }
    }

    /// <summary>
    /// Ignores presses while the animation runs. It plays the error sound and stops if both sides
    /// are the same currency or the left one has fewer than GOODSRATE units.
    /// </summary>
    private void OnChangeButtonPress()
    {
        if (m_CoroutineRunning)
        {
            return;
        }

        int indexLeft = m_SnappingScrollbar[0].TargetIndexY;
        int indexRight = m_SnappingScrollbar[1].TargetIndexY;

        Currency currencyLeft = GetCurrencyForIndex(indexLeft);
        Currency currencyRight = GetCurrencyForIndex(indexRight);

        if (currencyLeft == currencyRight)
        {
            SoundManager.GetInstance().Play(SoundTag.FX_UI_NOTIFICATION_ERROR);
            return;
        }

        if (cashManager.GetValue(currencyLeft) < GOODSRATE)
        {
            SoundManager.GetInstance().Play(SoundTag.FX_UI_NOTIFICATION_ERROR);
            return;
        }

        StartCoroutine(AnimRoutine());
    }

    /// <summary>
    /// Does nothing if the current left currency is still tradable. Otherwise it searches rows
    /// below indexLeft down to 0, then wraps from row 4 down to indexLeft + 1. Example: at row 2
    /// (POWER) with 1 unit, GLAS at 0 and METAL at 5, the scrollbar snaps to row 0. If nothing
    /// qualifies, it stays put.
    /// </summary>
    private void SetNextGood(Currency currencyLeft, int indexLeft)
    {
        bool found = false;

        if (cashManager.GetValue(currencyLeft) >= GOODSRATE)
        {
            return;
        }

        for (int i = indexLeft - 1; i >= 0; i--)
        {
            Currency currency = GetCurrencyForIndex(i);
            int val = cashManager.GetValue(currency);

            if (val >= GOODSRATE)
            {
                m_SnappingScrollbar[0].SetTargetIndex(0, i);
                found = true;

                break;
            }
        }

        if (!found)
        {
            for (int i = 4; i > indexLeft; i--)
            {
                Currency currency = GetCurrencyForIndex(i);
                int val = cashManager.GetValue(currency);

                if (val >= GOODSRATE)
                {
                    m_SnappingScrollbar[0].SetTargetIndex(0, i);
                    found = true;

                    break;
                }
            }
        }
    }

    private void InitReward(Currency currency)
    {
        // The sprite path ends with the currency's integer enum value.
        Sprite icon = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_currency_" + (int)currency);
        RewardItem.SetIcon(icon);
    }

    private IEnumerator AnimRoutine()
    {
        // Set first so OnChangeButtonPress rejects further presses during the animation.
        m_CoroutineRunning = true;

        // Both currencies are captured here, so scrolling during the animation cannot change what
        // is transacted at the end.
        int indexLeft = m_SnappingScrollbar[0].TargetIndexY;
        int indexRight = m_SnappingScrollbar[1].TargetIndexY;

        Currency currencyLeft = GetCurrencyForIndex(indexLeft);
        Currency currencyRight = GetCurrencyForIndex(indexRight);

        float timer = 0f;
        float duration = 1.0f;

        // Turns the right row into the WOOD-first order of m_ItemList and m_ChangeGoodsTargets:
        // row 4 (WOOD) gives 0 and row 0 (METAL) gives 4.
        int index = Mathf.Abs(m_SnappingScrollbar[1].TargetIndexY - 4);

        Vector3 startPos = m_ChangeGoodsTargets[index].transform.position;
        Vector3 targetPos = m_ItemList[index].transform.position;

        if (RewardItem == null)
        {
            yield break;
        }

        InitReward(GetCurrencyForIndex(m_SnappingScrollbar[1].TargetIndexY));

        RewardItem.transform.position = startPos;
        Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.SLOT_MACHINE_ITEM, startPos, transform, 2.5f);

        // The icon appears 0.25 s after the effect starts.
        yield return new WaitForSeconds(0.25f);
        RewardItem.SetVisible(true);

        // Scale phase lasting one second of fixed timesteps, one step per fixed update; with a
        // fixedDeltaTime of 0.02 that is 50 steps.
        while (timer < duration)
        {
            timer += Time.fixedDeltaTime;
            float tmp = AnimationCurveScale.Evaluate(timer / duration);
            RewardItem.transform.localScale = new Vector3(tmp, tmp, tmp);

            yield return new WaitForFixedUpdate();
        }

        timer = 0f;

        while (timer < duration)
        {
            timer += Time.fixedDeltaTime;

            // Vector2.Lerp interpolates x and y only, so the assigned position has z equal to 0.
            RewardItem.transform.position = Vector2.Lerp(startPos, targetPos, AnimationCurvePosition.Evaluate(timer / duration));
            float tmp = AnimationCurveScaleFlight.Evaluate(timer / duration);
            RewardItem.transform.localScale = new Vector3(tmp, tmp, tmp);

            yield return new WaitForFixedUpdate();
        }

        SoundManager.GetInstance().Play(SoundTag.FX_MINIGAME_COLLECT);
        RewardItem.SetVisible(false);
        yield return new WaitForFixedUpdate();

        // The cash changes happen only after both animation phases have finished.
        cashManager.DoTransaction(currencyLeft, GOODSRATE, true);
        cashManager.DoTransaction(currencyRight, 1, false);

        SoundManager.GetInstance().Play(SoundTag.FX_MINIGAME_COLLECT);

        AchievableManager.GetInstance().Increment(AchievableTag.QUEST_EXCHANGE_PREMIUM_GOODS, 1.0f);

        // Redraws the slots and spinners from the new balances.
        SetRewardGoodsItems();
        CheckSpinnerGoods();

        // If trades are still possible, the left side snaps away from a currency that may now be
        // too low; otherwise the button is disabled and shows the inactive label.
        if (CheckGoods())
        {
            SetNextGood(currencyLeft, indexLeft);
        }
        else
        {
            m_ButtonText.text = LanguageManager.GetInstance().GetString("ui_change_goods_button_inactive");
            m_Buttons[1].interactable = false;
        }

        m_CoroutineRunning = false;

        // Recomputed after the flag is cleared, so this is the button's final state.
        m_Buttons[1].interactable = !m_CoroutineRunning && CheckGoods();
    }
}
