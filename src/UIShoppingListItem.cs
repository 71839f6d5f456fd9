/*
 * Represents a single shopping-list row that exposes its child Images by fixed index, plus a Text
 * showing an amount. The components are found lazily on first use, including inactive ones, and
 * then cached. The IMAGE_ constants therefore rely on the order in which GetComponentsInChildren
 * returns them, which follows the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShoppingListItem : UIComponent
{
    public const int IMAGE_PRODUCT_BG = 0;
    public const int IMAGE_PRODUCT = 1;
    public const int IMAGE_STATUS_ICON = 2;
    public const int IMAGE_TEXT_BG = 3;
    public const int IMAGE_IMPULSIVE_BUY = 4;

    private int m_CurrentAmount;

    protected Image[] m_Images;
    protected Image[] Images { get { return m_Images ?? (m_Images = GetComponentsInChildren<Image>(true)); } }

    private Text m_Text;
    private Text Text { get { return m_Text ?? (m_Text = GetComponentInChildren<Text>(true)); } }

    public int Amount { get { return m_CurrentAmount; } }

    public Image Icon { get { return Images[IMAGE_PRODUCT]; } }
    public bool ImpulsiveBuy
    {
        // activeInHierarchy reads false while any parent is inactive, even after the flag is set
        // to true.
        get { return Images[IMAGE_IMPULSIVE_BUY].gameObject.activeInHierarchy; }
        set { Images[IMAGE_IMPULSIVE_BUY].gameObject.SetActive(value); }
    }

    public void SetIcon(Sprite icon, int image, Color color)
    {
        Images[image].sprite = icon;
        Images[image].color = color;
    }

    public void SetIcon(Sprite icon, int image = IMAGE_PRODUCT)
    {
        Images[image].sprite = icon;
    }

    public void SetColor(Color color, int image)
    {
        Images[image].color = color;
    }

    public void SetText(string text)
    {
        Text.text = text;
    }

    /// <summary>
    /// With a capacity the text reads, for example, "3 / 5"; with a capacity of zero or less it
    /// reads "3x".
    /// </summary>
    public void SetAmount(int amount, int capacity = 0)
    {
        m_CurrentAmount = amount;
        if (capacity > 0)
        {
            Text.text = amount + " / " + capacity;
        }
        else
        {
            Text.text = amount + "x";
        }
    }

    /// <summary>
    /// Adds to the stored amount and shows the bare number, so 3 plus 2 displays "5" with no
    /// capacity or suffix.
    /// </summary>
    public void AddAmount(int amount)
    {
        m_CurrentAmount += amount;
        Text.text = m_CurrentAmount.ToString();
    }

    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
