/*
 * Wraps one daily reward cell found under a grid child. The constructor finds the title text, four
 * images by child position, the effect and two buttons, and it builds a nine-entry color table.
 * Init maps the item's state, day and size onto the title text, colors, icon, checkmark and the
 * visibility of the open button and effect.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogDailyRewardItem
{
    /// <summary>
    /// The state values 0..2 also serve as offsets into m_Colors.
    /// </summary>
    public const int STATE_DONE = 0x00;
    public const int STATE_PENDING = 0x01;
    public const int STATE_IN_FUTURE = 0x02;

    private const int COLOR_DONE = 0x00;
    private const int COLOR_PENDING = 0x01;
    private const int COLOR_IN_FUTURE = 0x02;

    private const int COLOR_BG_DONE = 0x03;
    private const int COLOR_BG_PENDING = 0x04;
    private const int COLOR_BG_IN_FUTURE = 0x05;

    private const int COLOR_TEXT_DONE = 0x05;
    private const int COLOR_TEXT_PENDING = 0x06;
    private const int COLOR_TEXT_IN_FUTURE = 0x07;

    private readonly Text m_TxtTitle;

    private readonly Image m_ImgBG;
    private readonly Image m_ImgColor;
    private readonly Image m_ImgIcon;
    private readonly Image m_ImgChecked;

    private readonly Button m_BtnOpen;

    private readonly Effect m_Effect;

    private readonly Action m_OnOpenClickListener;

    /// <summary>
    /// As Init reads it, entries 0-2 are the color image per state, 3-5 the background per state,
    /// and 6-8 the title text per state.
    /// </summary>
    private readonly Color[] m_Colors;

    public UIDialogDailyRewardItem(Transform root, Action listener)
    {
        m_OnOpenClickListener = listener;

        m_TxtTitle = root.GetComponentInChildren<Text>(true);
        ((LocalizedText)m_TxtTitle).Key = null;

        // Images are taken by hierarchy order, and index 2 is not used.
        var images = root.GetComponentsInChildren<Image>(true);
        m_ImgBG = images[0];
        m_ImgColor = images[1];
        m_ImgIcon = images[3];
        m_ImgChecked = images[4];

        m_Effect = root.GetComponentInChildren<Effect>(true);
        m_Effect.PlayOnAwake = true;

        var buttons = root.GetComponentsInChildren<Button>(true);
        buttons.ForEach(delegate (Button b) { b.onClick.RemoveAllListeners(); });
        var btnEffect = buttons[0];
        m_BtnOpen = buttons[1];

        // buttons[0] fires the listener only while the open button is active, which happens only
        // in the pending state.
        btnEffect.onClick.AddListener(delegate
        {
            if (m_BtnOpen.gameObject.activeInHierarchy)
            {
                m_OnOpenClickListener();
            }
        });

        m_BtnOpen.onClick.AddListener(delegate { m_OnOpenClickListener(); });

        m_Colors = new[]
        {
            ResourceManager.GetInstance().GetColor("secondary_light"),
            ResourceManager.GetInstance().GetColor("primary_darkest"),
            ResourceManager.GetInstance().GetColor("primary_light"),
            Color.white, Color.white, ResourceManager.GetInstance().GetColor("primary_pressed"),
            ResourceManager.GetInstance().GetColor("primary_dark"), Color.white,
            ResourceManager.GetInstance().GetColor("primary_dark"),
        };
    }

    public int State
    {
        get;
        private set;
    }

    public int Day
    {
        get; private set;
    }

    public int Size
    {
        get; private set;
    }

    public bool IsDone
    {
        get { return State == STATE_DONE; }
    }

    public bool IsPending
    {
        get { return State == STATE_PENDING; }
    }

    public bool IsInFuture
    {
        get { return State == STATE_IN_FUTURE; }
    }

    public void Init(int state, int day, int presentDay, int size)
    {
        State = state;
        Day = day;
        Size = size;

        // The title reads today, tomorrow, or the day label followed by the day number.
        m_TxtTitle.text = day == presentDay
            ? LanguageManager.GetInstance().GetString("ui_daily_reward_today")
            : day == presentDay + 1
                ? LanguageManager.GetInstance().GetString("ui_daily_reward_tomorrow")
                : LanguageManager.GetInstance().GetString("ui_daily_reward_day") + " " + day;
                
        // Example for pending (1): text uses entry 7, the color image entry 1, and the background
        // entry 4.
        m_TxtTitle.color = m_Colors[State + 6];
        m_ImgColor.color = m_Colors[State];
        m_ImgBG.color = m_Colors[State + COLOR_BG_DONE];

        m_ImgIcon.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_present_" + Size);
        ((GrayScaleImage)m_ImgIcon).SetMode(IsInFuture, 1f, StencilComparison.Never);
        m_ImgChecked.gameObject.SetActive(IsDone);

        // Days 1 and 2 get a smaller icon (0.65 and 0.85); every other day uses full scale.
        m_ImgIcon.transform.localScale = day == 1 ? new Vector3(.65f, .65f, .65f)
            : day == 2 ? new Vector3(.85f, .85f, .85f)
            : Vector3.one;

        // The open button and the effect show only while the reward can be claimed.
        m_BtnOpen.gameObject.SetActive(IsPending);
        m_Effect.gameObject.SetActive(IsPending);
    }

    public override string ToString()
    {
        return "Item [State: " + State + ", Day: " + Day + ", Size: " + Size + "]";
    }
}
