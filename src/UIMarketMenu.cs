/*
 * Runs the market menu panel: a close button plus scan and slot machine buttons, and in the code
 * hunter layout a code hunter button. Init picks one of two layouts from
 * GameManager.UseCodeHunterMarket. The normal layout destroys the snapping scrollbar, shows
 * NormalButtons and re-reads labels, buttons, texts and images from the active children. The code
 * hunter layout keeps the serialized arrays and initialises the scrollbar. The image index
 * properties map each button's enabled and disabled pictures into m_Images for the current layout,
 * and OnResume refreshes the coin count, the slot button and, in the code hunter layout, the
 * scroll column that OnPause saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMarketMenu : UIComponent
{
    /// <summary>
    /// Indices into m_Buttons; index 0 is the close button.
    /// </summary>
    public const int BUTTON_SCAN = 1;
    public const int BUTTON_SLOT = 2;
    public const int BUTTON_CODE = 3;
    public enum ButtonId { CLOSE = 0, SCANTOOL = BUTTON_SCAN, SLOTMACHINE = BUTTON_SLOT, CODE_HUNTER = BUTTON_CODE }

    /// <summary>
    /// Indices into m_Texts, except TEXT_COINS, which picks the coin label from the active Text
    /// children in the normal layout.
    /// </summary>
    private const int TEXT_HEADER = 0;
    private const int TEXT_SCAN = 1;
    private const int TEXT_SLOT = 2;
    private const int TEXT_COINS = 3;
    private const int TEXT_CODE = 4;

    [SerializeField]                                private Text                m_CoinLabel;
    [SerializeField]                                private Button[]            m_Buttons;
    [SerializeField]                                private LocalizedText[]     m_Texts;
    [SerializeField]                                private Image[]             m_Images;
    [SerializeField]                                private SnappingScrollbar   m_Scrollbar;
    /// <summary>
    /// Scroll column saved in OnPause and restored by OnResume.
    /// </summary>
    [SerializeField]                                private int                 m_LastUsedIndex = 0;

    [SerializeField]                                private Transform           NormalButtons;

    /// <summary>
    /// Light gray at about half opacity (200/255 ≈ 0.78 per channel, alpha 128/255 ≈ 0.5) for
    /// disabled buttons; m_ActiveColor is opaque white.
    /// </summary>
    private readonly Color m_InactiveColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
    private readonly Color m_ActiveColor = new Color(1f, 1f, 1f, 1f);

    //-------------------------------------------------------------------------

    public bool ScanButtonEnabled
    {
        get;
        private set;
    }

    public bool SlotButtonEnabled
    {
        get
        {
            // Computed live from the coin balance rather than stored, unlike ScanButtonEnabled and
            // CodeButtonEnabled.
            return CashManager.GetInstance().GetValue(Currency.COINS) > 0;
        }
    }

    public bool CodeButtonEnabled
    {
        get;
        private set;
    }

    public SnappingScrollbar Scrollbar
    {
        get
        {
            return m_Scrollbar;
        }
    }



    private int ImageButtonScanEnabled
    {
        // Image indices differ by layout: code hunter mode uses 0 and 1 for scan and 2 and 3 for
        // slot, while the normal layout uses 4 and 5 for scan and 7 and 8 for slot. The code
        // hunter pair is fixed at 4 and 5.
        get { return (GameManager.GetInstance().UseCodeHunterMarket ? 0 : 4); }
    }

    private int ImageButtonScanDisabled
    {
        get { return (GameManager.GetInstance().UseCodeHunterMarket ? 1 : 5); }
    }

    private int ImageButtonSlotEnabled
    {
        get { return (GameManager.GetInstance().UseCodeHunterMarket ? 2 : 7); }
    }

    private int ImageButtonSlotDisabled
    {
        get { return (GameManager.GetInstance().UseCodeHunterMarket ? 3 : 8); }
    }

    private int ImageButtonCodeHunterEnabled
    {
        get { return 4; }
    }

    private int ImageButtonCodeHuunterDisabled
    {
        get { return 5; }
    }

    //-------------------------------------------------------------------------

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        if (!GameManager.GetInstance().UseCodeHunterMarket)
        {
            // DestroyImmediate removes the scrollbar in this same call, so the array fetches below
            // no longer see it. The early returns later in Init and OnResume keep other code from
            // touching it.
            DestroyImmediate(m_Scrollbar.gameObject);
            NormalButtons.gameObject.SetVisible(true);
            
            m_CoinLabel = GetComponentsInChildren<Text>()[TEXT_COINS];
            // Passing false excludes inactive children, so the indices used below follow the order
            // of the children active at this point.
            m_Buttons = GetComponentsInChildren<Button>(false);
            m_Texts = GetComponentsInChildren<LocalizedText>(false);
            m_Images = GetComponentsInChildren<Image>(false);
        }

        m_Buttons[0].onClick.RemoveAllListeners();
        m_Buttons[0].onClick.AddListener(() => OnClick(0));

        m_Buttons[BUTTON_SCAN].onClick.RemoveAllListeners();
        m_Buttons[BUTTON_SCAN].onClick.AddListener(() => OnClick(BUTTON_SCAN));

        m_Buttons[BUTTON_SLOT].onClick.RemoveAllListeners();
        m_Buttons[BUTTON_SLOT].onClick.AddListener(() => OnClick(BUTTON_SLOT));

        // Only the code hunter layout gets a BUTTON_CODE listener.
        if (GameManager.GetInstance().UseCodeHunterMarket)
        {
            m_Buttons[BUTTON_CODE].onClick.RemoveAllListeners();
            m_Buttons[BUTTON_CODE].onClick.AddListener(() => OnClick(BUTTON_CODE));
        }

        m_Texts[TEXT_HEADER].Key = "ui_market_menu_header";
        m_Texts[TEXT_HEADER].UseUpper = true;

        // Called with its default, so the scan button starts enabled.
        this.SetBarcodeButtonActive();

        if (!GameManager.GetInstance().UseCodeHunterMarket)
        {
            return;
        }

        m_Scrollbar.gameObject.SetVisible(GameManager.GetInstance().UseCodeHunterMarket);

        m_Scrollbar.Init();
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        // Unity's pause callback; only a return from pause (pauseStatus false) refreshes the
        // panel.
        if (!pauseStatus)
        {
            this.OnResume();
        }
    }

    public override void OnResume()
    {
        base.OnResume();
        m_CoinLabel.text = (CashManager.GetInstance().GetValue(Currency.COINS)).ToString();
        // With zero coins the slot button gets the inactive look and the disabled label key.
        this.SetSlotMachineButtonEnabled((CashManager.GetInstance().GetValue(Currency.COINS) > 0));

        if (!GameManager.GetInstance().UseCodeHunterMarket)
        {
            return;
        }

        // The first resume computes the snap positions. Later resumes jump back to the column
        // stored by OnPause, for example column 2 if the panel was left there.
        if (m_Scrollbar.SnapPositions == null)
        {
            m_Scrollbar.UpdatePositions();
        }
        else
        {
            m_Scrollbar.SetColumn(m_LastUsedIndex);
        }
    }

    public override void OnPause()
    {
        // Saved before the base pause so that the next OnResume can restore it.
        m_LastUsedIndex = m_Scrollbar.TargetIndexX;
        base.OnPause();
    }

    public void SetBarcodeButtonActive(bool active = true)
    {
        this.ScanButtonEnabled = active;
        // The same color is passed for all three state arguments.
        m_Buttons[BUTTON_SCAN].SetStateColors(active ? m_ActiveColor : m_InactiveColor, active ? m_ActiveColor : m_InactiveColor, active ? m_ActiveColor : m_InactiveColor);
        m_Images[ImageButtonScanEnabled].gameObject.SetVisible(active);
        m_Images[ImageButtonScanDisabled].gameObject.SetVisible(!active);
        // The scan label gets the same localized string whether enabled or not; only the colors
        // and images change.
        string textValue = LanguageManager.GetInstance().GetString("ui_market_menu_btn_scan");
        m_Texts[TEXT_SCAN].text = textValue;
    }

    public void SetSlotMachineButtonEnabled(bool enabled = true)
    {
        m_Buttons[BUTTON_SLOT].SetStateColors(enabled ? m_ActiveColor : m_InactiveColor, enabled ? m_ActiveColor : m_InactiveColor, enabled ? m_ActiveColor : m_InactiveColor);
        // Unlike the scan label, the slot label switches key, so its wording depends on the
        // enabled state.
        m_Texts[TEXT_SLOT].Key = enabled ? "ui_market_menu_btn_game" : "ui_market_menu_btn_game_disabled";
        m_Images[ImageButtonSlotEnabled].gameObject.SetVisible(enabled);
        m_Images[ImageButtonSlotDisabled].gameObject.SetVisible(!enabled);
    }

    public void SetCodeHunterButtonEnabled(bool enabled = true)
    {
        m_Buttons[BUTTON_CODE].SetStateColors(enabled ? m_ActiveColor : m_InactiveColor, enabled ? m_ActiveColor : m_InactiveColor, enabled ? m_ActiveColor : m_InactiveColor);
        m_Images[ImageButtonCodeHunterEnabled].gameObject.SetVisible(enabled);
        m_Images[ImageButtonCodeHuunterDisabled].gameObject.SetVisible(!enabled);
    }
}
