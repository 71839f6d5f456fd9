/*
 * Shows one product group's icon, label and success mark in the market overview, and hides itself
 * while the market is below the group's unlock level. SetStatus reads the shelf count and the
 * global upgrade level and passes them to three helpers that style the icon, the text and the
 * mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMarketProductGroupItem : UIComponent
{
    private GrayScaleImage m_ProductGroupIcon;
    private Text m_Text;
    private ProductGroup m_ProductGroup;
    private Image m_Success;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        m_ProductGroupIcon = GetComponentInChildren<GrayScaleImage>(true);
        m_Text = GetComponentInChildren<Text>(true);

        // The second Image found, inactive ones included, is taken as the success mark and sized
        // to 60 by 60.
        m_Success = GetComponentsInChildren<Image>(true)[1];
        m_Success.TryGetRectTransform().sizeDelta = new Vector2(60, 60);
    }

    public void SetStatus(ProductGroup productGroup, Market market)
    {
        // For example, a group with market level 3 is hidden while the market is at level 2.
        if (ProductGroupExtensions.GetMarketLevel(productGroup) > market.Level)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        m_ProductGroup = productGroup;
		int level = market.Entity.GetGlobalProductGroupUpgradeLevel(m_ProductGroup);

        this.SetSprite(Singleton<ElementManager>.GetInstance().GetShelfCount(productGroup), level, market.Level);
        this.SetTextColor(Singleton<ElementManager>.GetInstance().GetShelfCount(productGroup), level, market.Level);
        this.ShowSuccess(market.Level, level);
    }

    private void SetSprite(int shelfCount, int upgradeLevel, int marketLevel)
    {
        // Uses mode (false, 1) when the group is upgraded to the market level or at least one
        // shelf exists, otherwise (true, 0.5); SetTextColor uses the same condition.
        if (upgradeLevel >= marketLevel || shelfCount >= 1)
        {
            m_ProductGroupIcon.SetMode(false, 1f, StencilComparison.GEqual);
        }
        else
        {
            m_ProductGroupIcon.SetMode(true, 0.5f, StencilComparison.GEqual);
        }
    }

    private void SetTextColor(int shelfCount, int upgradeLevel, int marketLevel)
    {
        m_Text.color = ResourceManager.GetInstance().GetColor(upgradeLevel >= marketLevel || shelfCount >= 1 ? "primary_dark" : "tertiary_dark");
    }

    private void ShowSuccess(int marketLevel, int level)
    {
        // Shown once the upgrade level reaches the market level, whatever the shelf count.
        m_Success.gameObject.SetActive(level >= marketLevel);
    }
}
