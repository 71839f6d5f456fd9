using UnityEngine;
using UnityEngine.UI;

// NOTE: One reward of a dialog: an icon (currency, package, present) and its amount; none (null) shows nothing.
public class UIReward : UIComponent
{
    private Image m_Icon;
    private Text m_Amount;

    private Image Icon
    {
        get { return m_Icon ?? (m_Icon = GetComponentInChildren<Image>(true)); }
    }

    private Text Amount
    {
        get { return m_Amount ?? (m_Amount = GetComponentInChildren<Text>(true)); }
    }

    public void SetReward(Quantity quantity)
    {
        if (quantity == null)
        {
            SetReward((Sprite)null, 0);
            return;
        }
        SetReward(SpriteLoader.GetInstance().TryGetSprite(ResourceManager.TEXTURE_UI_ICON_CURRENCY + (int)quantity.Currency), quantity.Amount);
    }

    // NOTE: A package is a currency too (100 x group + index) and shows the same currency icon.
    public void SetReward(Quantity quantity, bool package)
    {
        SetReward(quantity);
    }

    public void SetReward(QuestEntity quest)
    {
        if (quest.PresentSize != PresentTag.NONE)
        {
            SetReward(quest.PresentSize);
        }
        else
        {
            SetReward(quest.Quantity);
        }
    }

    public void SetReward(PresentTag present)
    {
        SetReward(SpriteLoader.GetInstance().TryGetSprite(ResourceManager.TEXTURE_UI_ICON_PRESENT + (int)present), 1);
    }

    public void SetReward(Sprite icon, int amount)
    {
        Icon.sprite = icon;
        Amount.text = icon != null ? amount.ToString() : string.Empty;
    }
}
