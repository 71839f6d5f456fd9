/*
 * Drives the market upgrade button. Invalidate picks one of three states (maximum level, ready,
 * not ready) and restyles the button, and a click upgrades the market only when IsUpgradeReady
 * passes. Readiness needs every non-money price item covered, all structure and shelf upgrades
 * expected for the level done, the full price affordable and the level below the maximum. Every
 * check reads the market entity through the Market property on each call, so results follow the
 * current game state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIMarketUpgradeButton : UIComponent
{
    private const int IMAGE_BACKGROUND = 0;
    private const int IMAGE_CONSTRUCTION = 1;

    private const int STATE_MARKET_LEVEL_MAXIMUM = 0;
    private const int STATE_UPGRADE_READY = 1;
    private const int STATE_UPGRADE_NOT_READY = 2; 

    private Text m_ButtonText;
    private Image[] m_Images;
    private Outline m_Outline;
    private Button m_Button;

    private static MarketEntity Market
    {
        get { return GameManager.GetInstance().Market.Entity; }
    }

    private int LatestState
    {
        get;
        set;
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        // Components are gathered before base.Init runs.
        m_ButtonText = base.GetComponentInChildren<Text>();
        m_Images = base.GetComponentsInChildren<Image>();
        m_Outline = base.GetComponent<Outline>();
        m_Button = base.GetComponent<Button>();

        base.Init(canvas, active);

        m_Button.onClick.RemoveAllListeners();
        m_Button.onClick.AddListener(this.OnUpgradeButtonClicked);
    }

    public void OnUpgradeButtonClicked()
    {
        // Readiness is checked again at click time, so a click upgrades only when every condition
        // holds at that moment, whatever state the button last showed.
        if (!IsUpgradeReady())
        {
            return;
        }

        // The logged level is the one before DoUpgrade runs.
        Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.MARKET, TrackingAction.UPGRADE, TrackingLabel.MARKETLEVEL, CustomDimension.MARKETLEVEL, Market.Level.ToString());
		GameManager.GetInstance().Market.DoUpgrade();
    }

    public void Invalidate()
    {
        // Maximum level takes precedence over readiness; below it, readiness picks the ready or
        // not-ready state.
        LatestState = Market.Level == GameManager.MARKET_LEVEL_MAXIMUM ? STATE_MARKET_LEVEL_MAXIMUM : (IsUpgradeReady() ? STATE_UPGRADE_READY : STATE_UPGRADE_NOT_READY);
        UpdateButton(LatestState);
    }

    public bool IsUpgradeReady ()
    {
		// The && chain stops at the first failing check, so later checks, including the
		// CashManager call, run only when the earlier ones pass.
		return ValidatePremiumGoods() && ValidateStructureUpgrades() && ValidateShelfUpgrades() && CashManager.GetInstance().Validate(Market.UpgradePrice, true) && Market.Level != GameManager.MARKET_LEVEL_MAXIMUM;
    }
   
    private void UpdateButton(int state)
    {
        // Only the maximum and not-ready states replace this default; those two states share the
        // same look and differ only in the label.
        Color parentColor = Color.white;

        switch (state)
        {
            case STATE_MARKET_LEVEL_MAXIMUM:
                m_Images[IMAGE_BACKGROUND].color = ResourceManager.GetInstance().GetColor("primary_light");
                m_Outline.effectColor = Color.white;
                parentColor = ResourceManager.GetInstance().GetColor("primary_normal");
                // The text uses primary_normal at half its alpha, so an alpha of 1 becomes 0.5.
                m_ButtonText.color = new Color(parentColor.r, parentColor.g, parentColor.b, parentColor.a / 2f);
                break;

            case STATE_UPGRADE_READY:
                m_Images[IMAGE_BACKGROUND].color = Color.white;
                m_Outline.effectColor = ResourceManager.GetInstance().GetColor("primary_very_dark");
                m_ButtonText.color = ResourceManager.GetInstance().GetColor("primary_normal");
                break;

            case STATE_UPGRADE_NOT_READY:
                m_Images[IMAGE_BACKGROUND].color = ResourceManager.GetInstance().GetColor("primary_light");
                m_Outline.effectColor = Color.white;
                parentColor = ResourceManager.GetInstance().GetColor("primary_normal");
                m_ButtonText.color = new Color(parentColor.r, parentColor.g, parentColor.b, parentColor.a / 2f);
                break;
        }

        // The construction image is hidden in every state.
        m_Images[IMAGE_CONSTRUCTION].gameObject.SetActive(false);

        m_ButtonText.text = LanguageManager.GetInstance().GetString(state == STATE_MARKET_LEVEL_MAXIMUM ? "market_menu_max_level_reached" : "ui_main_menu_market_upgrade");
    }
    
    private bool ValidateStructureUpgrades()
    {
        int expected = 0;
        int current = Market.GetStructureUpgradeNumbers(out expected);
        // current is returned and expected comes back through the out parameter; for example,
        // expected 5 and current 4 leaves 1, so the check fails.
        return expected - current == 0;
    }

    private bool ValidateShelfUpgrades()
    {
        int expected = 0;
        int current = Market.GetProductGroupUpgradeNumbers(out expected);
        return expected - current == 0;
    }

    private bool ValidatePremiumGoods()
    {
        // Money is left out here because IsUpgradeReady checks the full price, money included,
        // through CashManager. With no non-money items both counts are 0 and the check passes;
        // with two items of which one is covered, 2 - 1 = 1 and it fails.
        var nonMoney = Market.UpgradePrice.Where(x=>x.Currency!=Currency.MONEY);
		int totalRequired = nonMoney.Count();
		int currentUnlocked = nonMoney.Count(g => CashManager.GetInstance().GetValue(g.Currency) >= g.Amount);

		return totalRequired - currentUnlocked == 0;
    }
}
