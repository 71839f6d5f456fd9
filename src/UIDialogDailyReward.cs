/*
 * Shows a row of daily reward items built from the children of a grid layout. Init(CanvasTag)
 * wires the buttons and wraps each grid child in a UIDialogDailyRewardItem. Init(presentDay,
 * claimed, ...) stores the day and claim state and then lays out the items through UpdateItems.
 * Clicking an item passes it to the claim listener and then triggers the positive button.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogDailyReward : UIDialog
{
    public const int BUTTON_POSITIVE = 1;

    /// <summary>
    /// Day thresholds for the present size: size 2 from day 5, size 3 from day 10.
    /// </summary>
    private const int PRESENT_SIZE_2_DAYS = 5;
    private const int PRESENT_SIZE_3_DAYS = 10;

    private Action<UIDialogDailyRewardItem> m_OnClaimEventListener;
    private UIDialogDailyRewardItem[] m_Items;

    private UIDialogDailyRewardItem this[int index]
    {
        get { return m_Items[index]; }
        set { m_Items[index] = value; }
    }

    public int PresentDay
    {
        get;
        private set;
    }

    public bool Claimed
    {
        get;
        private set;
    }

    public int Count
    {
        get { return m_Items != null ? m_Items.Length : 0; }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        var buttons = GetComponentsInChildren<Button>(true);
        buttons.ForEach(delegate (Button b) { b.onClick.RemoveAllListeners(); });

        // buttons[0] acts as the background click and buttons[1] sends id 0.
        buttons[0].onClick.AddListener(delegate { OnButtonClick(BUTTON_BACKGROUND); });
        buttons[1].onClick.AddListener(delegate { OnButtonClick(0); });

        var grid = GetComponentInChildren<GridLayoutGroup>(true);
        var itemCount = grid.transform.childCount;

        // Each item's click callback captures its own i, so OnOpenClick receives that item's
        // index.
        m_Items =
            Enumerable.Range(0, itemCount)
                      .Select(i => new UIDialogDailyRewardItem(
                          grid.transform.GetChild(i),
                          delegate { OnOpenClick(i); }
                      ))
                      .ToArray();
    }

    public virtual void Init(int presentDay, bool claimed, Action<UIDialogDailyRewardItem> onClaimEventListener = null,
        DialogManager.OnDialogClickListener onDialogClickListener = null)
    {
        Init(onDialogClickListener, true, false, false);

        SoundManager.GetInstance().Play(SoundTag.FX_UI_OPEN);

        m_OnClaimEventListener = onClaimEventListener;
        PresentDay = presentDay;
        Claimed = claimed;

        UpdateItems();
    }

    public void UpdateItems()
    {
        // Window of Count days ending on PresentDay, never starting before day 1. With Count 7 and
        // PresentDay 10 the days are 4..10; with PresentDay 3 they are 1..7, and days 4..7 are in
        // the future.
        var start = Mathf.Max(1, PresentDay - (Count - 1));

        for (var i = 0; i < Count; i++)
        {
            var day = start + i;

            // Earlier days are done, today is done if claimed and pending otherwise, and later
            // days are in the future.
            this[i].Init(
                day < PresentDay || day == PresentDay && Claimed
                    ? UIDialogDailyRewardItem.STATE_DONE
                    : day > PresentDay
                        ? UIDialogDailyRewardItem.STATE_IN_FUTURE
                        : UIDialogDailyRewardItem.STATE_PENDING,
                day, PresentDay,
                day >= PRESENT_SIZE_3_DAYS
                    ? 3
                    : day >= PRESENT_SIZE_2_DAYS
                        ? 2
                        : 1
            );
        }
    }

    public void OnOpenClick(int index)
    {
        if (m_OnClaimEventListener != null)
        {
            m_OnClaimEventListener(this[index]);
        }

        OnButtonClick(BUTTON_POSITIVE);
    }
}
