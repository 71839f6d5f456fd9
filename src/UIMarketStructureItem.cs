/*
 * Displays one market structure's icon, label and check mark from its global upgrade level, where
 * -1 marks a structure that is not available.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMarketStructureItem : UIComponent
{
    private GrayScaleImage m_ImageIcon;
    private Image m_ImageChecked;
    private Text m_Text;
    private int m_GlobalUpgradeLevel;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        m_ImageIcon = GetComponentInChildren<GrayScaleImage>(true);
        m_Text = GetComponentInChildren<Text>(true);

        m_ImageChecked = GetComponentsInChildren<Image>(true)[1];
        m_ImageChecked.TryGetRectTransform().sizeDelta = new Vector2(60, 60);
    }

    public void UpdateStatus(int globalUpgradeLevel, int marketLevel)
    {
        m_GlobalUpgradeLevel = globalUpgradeLevel;

        this.UpdateIcon();
        this.UpdateTextColor();
        this.UpdateChecked(marketLevel);
    }

    private void UpdateIcon()
    {
        // Any negative level selects mode (true, 0.5); zero or above gives (false, 1).
        bool isZero = m_GlobalUpgradeLevel < 0;
        m_ImageIcon.SetMode(isZero, isZero ? 0.5f : 1f, StencilComparison.GEqual);
    }

    private void UpdateTextColor()
    {
        // Only a level of exactly -1 gives the tertiary color.
        m_Text.color = ResourceManager.GetInstance().GetColor(m_GlobalUpgradeLevel != -1 ? "primary_dark" : "tertiary_dark");
    }

    private void UpdateChecked(int marketLevel)
    {
        // Checked when the upgrade level is at least the market level, for example level 3 at
        // market level 3.
        m_ImageChecked.gameObject.SetActive(m_GlobalUpgradeLevel >= marketLevel);
    }
}
