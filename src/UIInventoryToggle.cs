/*
 * Styles one inventory tab toggle. Init finds the child images by name, case-insensitively, sets
 * an icon and a localized label from the toggle's position, and restyles whenever the toggle's
 * value changes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIInventoryToggle : UIToggle
{
    /// <summary>
    /// Background color used while the toggle is off.
    /// </summary>
    private readonly Color COLOR_BACKGROUND_INACTIVE = "385B8E".ToColor();

    private Image m_ImageColorA;
    private Image m_ImageColorB;
    private GrayScaleImage m_ImageIcon;
    private Image m_ImageOverlay;
    private LocalizedText m_Text;

    public bool IsOn
    {
        get
        {
            return Toggle.isOn;
        }
        set
        {
            Toggle.isOn = value;
        }
    }

    public void Init(CanvasTag canvas, int position, bool active = true)
    {
        base.Init(canvas, active);

        var images = GetComponentsInChildren<Image>();
        m_ImageColorA = images.FirstOrDefault(i => i.name.ToLower() == "colora");
        m_ImageColorB = images.FirstOrDefault(i => i.name.ToLower() == "colorb");
        m_ImageIcon = images.FirstOrDefault(i => i.name.ToLower() == "icon") as GrayScaleImage;
        m_ImageOverlay = images.FirstOrDefault(i => i.name.ToLower() == "overlay");

        m_ImageIcon.sprite = GetIcon(position);

        m_Text = GetComponentInChildren<LocalizedText>();
        // Position 0 gives the key "ui_inventory_toggle_1"; keys and icon names are one-based.
        m_Text.Key = GetTextKey(position);

        Invalidate();

        Toggle.onValueChanged.AddListener(OnValueChanged);
    }

    public void OnValueChanged(bool isOn)
    {
        Invalidate();
    }

    private void Invalidate()
    {
        // On shows a white background with the second color image; off uses the inactive color and
        // shows the overlay.
        m_ImageColorA.color = IsOn ? Color.white : COLOR_BACKGROUND_INACTIVE;
        m_ImageColorB.enabled = IsOn;

        // Passes the off state to the icon's SetMode.
        m_ImageIcon.SetMode(!IsOn);
        m_ImageOverlay.enabled = !IsOn;
    }

    private string GetTextKey(int position)
    {
        return "ui_inventory_toggle_" + (position + 1);
    }

    private Sprite GetIcon(int position)
    {
        // Loads the icon by its one-based position, matching the text key's numbering.
        return ResourceManager.GetInstance().GetResource<Sprite>("Textures/UI/ui_icon_inventory_toggle_" + (position + 1));
    }
}
