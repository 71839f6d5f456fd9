using UnityEngine;
using UnityEngine.UI;

// NOTE: One resource of a cost: the currency's icon and what the player has ("have/need" when an amount is needed,
// in signal_negative while it is short).
public class UIRequiredResourceItem : MonoBehaviour
{
    private Image m_Icon;
    private Text m_Text;

    private Image Icon
    {
        get { return m_Icon ?? (m_Icon = GetComponentInChildren<Image>(true)); }
    }

    private Text Text
    {
        get { return m_Text ?? (m_Text = GetComponentInChildren<Text>(true)); }
    }

    public void Set(Currency currency, int amount)
    {
        int value = CashManager.GetInstance().GetValue(currency);
        Icon.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_currency_" + (int)currency);
        Text.text = amount > 0 ? value + "/" + amount : value.ToString();
        Text.color = value < amount ? ResourceManager.GetInstance().GetColor("signal_negative") : Color.black;
    }
}
