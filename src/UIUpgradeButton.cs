using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// NOTE: The upgrade button of an inventory item: the price of the next level of a shelf or structure (money), or
// of one more booster (Text: the price, Image "Currency": its currency); IsValid says whether it can be paid now.
// A click on its Button reports id 0.
public class UIUpgradeButton : UIComponent
{
    private Entity m_Entity;
    private Text m_Price;
    private Image m_Currency;

    public void Init(CanvasTag canvas, Entity entity)
    {
        Init(canvas);
        m_Entity = entity;
        Invalidate();
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        Button button = GetComponentInChildren<Button>(true);
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OnClick(0));
        m_Price = GetComponentInChildren<Text>(true);
        m_Currency = GetComponentsInChildren<Image>(true).First(i => i.name == "Currency");
    }

    public bool IsValid()
    {
        ElementEntity element = m_Entity as ElementEntity;
        if (element != null)
        {
            return !element.IsFullyUpgraded && CashManager.GetInstance().Validate(element.UpgradeCosts, true);
        }
        BoosterEntity booster = m_Entity as BoosterEntity;
        return booster != null && CashManager.GetInstance().Validate(booster.Price, true);
    }

    public void Invalidate()
    {
        ElementEntity element = m_Entity as ElementEntity;
        BoosterEntity booster = m_Entity as BoosterEntity;
        if (element == null && booster == null)
        {
            return;
        }
        Quantity price = element != null ? new Quantity(Currency.MONEY, (int)element.UpgradePrice) : booster.Price;
        m_Price.text = price.Amount.ToString();
        m_Price.color = IsValid() ? Color.black : ResourceManager.GetInstance().GetColor("signal_negative");
        m_Currency.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_pricing_" + (int)price.Currency);
    }
}
