/*
 * Runs the main-menu market tab: an editable market name, the product-group and structure panels,
 * an upgrade button with its required-resource panel, and the player's avatar and name. Init finds
 * the child components, wires the name field, refreshes everything once and sets m_Initialized.
 * OnResume then re-reads the market from GameManager each time the tab is shown, runs the market
 * help chain and may show the hint arrow. OnPause hides the upgrade button, which lives outside
 * this tab's own hierarchy. When editing ends, the name is written back to the market.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuTabMarket : UIMainMenuTab
{
    public const int BUILDHOLDER = 0;

    public const int WARESHOLDER = 1;

    private InputField m_InputField;

    private UIRequiredResourcePanel m_RequiredResourcePanel;

    private UIMarketProductGroupPanel m_MarketProductGroupPanel;

    private UIMarketStructurePanel m_MarketStructurePanel;

    private UIMarketUpgradeButton m_MarketUpgradeButton;

    private ScrollRect m_ScrollRect;

    private UIHintArrow m_HintArrow;

    private Image m_ImageAvatar;

    private Text m_TextPlayerName;

    /// <summary>
    /// Localized placeholder text for the name field. It is also stored as the market name when
    /// editing ends with an empty field.
    /// </summary>
    private string m_PendingEditHint;

    /// <summary>
    /// Set only at the end of Init, so OnResume refreshes the name and avatar only after the field,
    /// image and text have been found.
    /// </summary>
    private bool m_Initialized;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_InputField = GetComponentInChildren<InputField>();
        m_MarketProductGroupPanel = GetComponentInChildren<UIMarketProductGroupPanel>();
        m_MarketStructurePanel = GetComponentInChildren<UIMarketStructurePanel>();
        m_RequiredResourcePanel = GetComponentInChildren<UIRequiredResourcePanel>();
        // The upgrade button is searched from the grandparent, including inactive objects, because
        // OnPause deactivates it and it is not a child of this tab.
        m_MarketUpgradeButton = transform.parent.parent.GetComponentInChildren<UIMarketUpgradeButton>(true);
        m_PendingEditHint = LanguageManager.GetInstance().GetString("dialog_market_name_hint");
        // Clearing before adding keeps a repeated Init from registering each handler twice.
        m_InputField.onValueChanged.RemoveAllListeners();
        m_InputField.onValueChanged.AddListener(OnValueChanged);
        m_InputField.onEndEdit.RemoveAllListeners();
        m_InputField.onEndEdit.AddListener(OnEndEdit);
        ((Text)m_InputField.placeholder).text = m_PendingEditHint;
        UpdateMarketName();
        m_ScrollRect = Content.GetComponentInChildren<ScrollRect>();
        base.Init(canvas, active);
        m_MarketUpgradeButton.Invalidate();
        m_MarketStructurePanel.Invaliddate();
        m_MarketProductGroupPanel.SetItemsStatus();
        Image[] images = GetComponentsInChildren<Image>(true);
        // First throws if no image named "Avatar" exists. The name text is found by its parent's
        // name "PlayerName", not by its own.
        m_ImageAvatar = Enumerable.First(images, (Image i) => i.name.Equals("Avatar"));
        Text[] texts = GetComponentsInChildren<Text>(true);
        m_TextPlayerName = Enumerable.First(texts, (Text t) => t.transform.parent.name == "PlayerName");
        UpdateAvatar();
        m_Initialized = true;
        // Invoke looks the method up by name, so renaming ResetScroll silently stops this
        // half-second delayed scroll-to-top.
        Invoke("ResetScroll", 0.5f);
    }

    public override void OnPause()
    {
        base.OnPause();
        if (m_MarketUpgradeButton != null)
        {
            m_MarketUpgradeButton.gameObject.SetActive(false);
        }
        // The hint arrow is shared UI. It is switched off only when it was last set for
        // SUPPLIER_MENU, so arrows owned by other screens stay visible.
        if (HintArrow && HintArrow.IsActive && HintArrow.LatestTag == HintTag.SUPPLIER_MENU)
        {
            HintArrow.IsActive = false;
        }
    }

    public override void OnResume()
    {
        base.OnResume();
        m_ScrollRect.verticalNormalizedPosition = 1f;
        if (m_Initialized && IsActive)
        {
            UpdateMarketName();
            UpdateAvatar();
        }
        if (IsActive)
        {
            m_MarketUpgradeButton.gameObject.SetActive(true);
            m_MarketUpgradeButton.Invalidate();
        }
        m_MarketProductGroupPanel.SetItemsStatus();
        m_MarketStructurePanel.Invaliddate();
        m_RequiredResourcePanel.Set(GameManager.GetInstance().Market.Entity.UpgradePrice);
        // Above level 1 only the MARKET_7 help is checked. At level 1 on an active tab, MARKET_1
        // is tried with a close callback. If Validate returns false, the handler is called
        // directly with a null dialog so the upgrade help is still evaluated.
        if (GameManager.GetInstance().Market.Level > 1)
        {
            Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_MARKET_7);
        }
        else if (IsActive && !Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_MARKET_1, HandleMarketUpgradeHelpDialog))
        {
            HandleMarketUpgradeHelpDialog(null, 0);
        }
        TrackingManager.GetInstance().LogScreen(ScreenName.MARKETTAB);
        if (IsActive)
        {
            UpdateHintArrow();
        }
    }

    /// <summary>
    /// Continues only when called directly (null dialog) or when the closing help dialog is
    /// MAIN_MENU_MARKET_3. Then, while MARKET_6 is active, it shows MARKET_6 if the market can be
    /// upgraded now and MARKET_5 otherwise.
    /// </summary>
    private void HandleMarketUpgradeHelpDialog(UIDialog dialog, int id)
    {
        if (dialog == null || (dialog as UIDialogHelp).Entity.Item == HelpTag.MAIN_MENU_MARKET_3)
        {
            if (Help.GetInstance().IsActive(HelpTag.MAIN_MENU_MARKET_6))
            {
                Help.GetInstance().Validate(this, GameManager.GetInstance().Market.UpgradeReady() ? HelpTag.MAIN_MENU_MARKET_6 : HelpTag.MAIN_MENU_MARKET_5);
            }
        }
    }

    private void OnValueChanged(string text)
    {
        m_InputField.text = text;
    }

    private void OnEndEdit(string text)
    {
        m_InputField.text = text;
        // An empty entry does not clear the name. For example, "" stores the localized hint text,
        // while "Corner Shop" is stored as typed.
        GameManager.GetInstance().Market.Name = ((!(text == string.Empty)) ? text : m_PendingEditHint);
    }

    private UIHintArrow HintArrow
    {
        get
        {
            // Looked up once and cached after the first non-null result.
            return m_HintArrow ?? (m_HintArrow = UI.GetInstance().Find<UIHintArrow>());
        }
    }

    private void UpdateHintArrow()
    {
        // The arrow points at the upgrade button, offset 50 units upward. When ValidateActive
        // returns true it is activated and moved to last sibling, so it draws above its siblings.
        if (HintArrow.ValidateActive(
            HintTag.SUPPLIER_MENU, 
            Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_MARKET_UPGRADE), 
            m_MarketUpgradeButton.TryGetRectTransform(), new Vector2(0, 50)
        ))
        {
            HintArrow.IsActive = true;
            HintArrow.transform.SetAsLastSibling();
        }
    }

    private void ResetScroll()
    {
        m_ScrollRect.verticalNormalizedPosition = 1f;
    }

    private void UpdateMarketName()
    {
        m_InputField.text = GameManager.GetInstance().Market.Name;
    }

    private void UpdateAvatar()
    {
        m_TextPlayerName.text = PlayerManager.GetInstance().GetPlayerName();
        m_ImageAvatar.sprite = PlayerManager.GetInstance().GetPlayerAvatar();
    }
}
