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
        SetReward(quantity, false);
    }

    public void SetReward(Quantity quantity, bool package)
    {
        if (quantity == null)
        {
            SetReward((Sprite)null, 0);
            return;
        }
        int currency = (int)quantity.Currency;
        Sprite icon = package
            ? SpriteLoader.GetInstance().TryGetPackageSprite((ProductGroup)(currency / 100), currency % 100)
            : SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_currency_" + currency);
        SetReward(icon, quantity.Amount);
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
        SetReward(SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_present_" + (int)present), 1);
    }

    public void SetReward(Sprite icon, int amount)
    {
        Icon.sprite = icon;
        Amount.text = icon != null ? amount.ToString() : string.Empty;
    }
}
