/*
 * Fills a requirement label either with a trophy's title and the trophy icon, or with a localized
 * upgrade-requirement phrase followed by the element's market level and the keys icon. Init must
 * run first, because both SetCondition overloads use the cached texts and icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConditionLabel : UIComponent {
	public const int TEXT_HINT = 0;
	public const int TEXT_NAME = 1;

	private LocalizedText[] m_Texts;
	private Image m_ImageIcon;

	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);
		m_Texts = GetComponentsInChildren<LocalizedText>(true);
		// Takes the third Image in hierarchy order, with inactive children included, so it depends
		// on the prefab's layout.
		m_ImageIcon = GetComponentsInChildren<Image>(true)[2];
	}
    
	public void SetCondition(AchievableTag tag) {
		AchievableEntity trophy = Singleton<AchievableManager>.GetInstance().GetTrophy(tag);
		// If no trophy is found, the name text keeps its previous value, but the trophy icon is
		// still applied.
		if (trophy != null) {
			m_Texts[TEXT_NAME].text = trophy.GetTitle();
		}
		m_ImageIcon.sprite = Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_trophy");
	}

	public void SetCondition(ElementEntity entity) {
		m_Texts[TEXT_NAME].text = LanguageManager.GetInstance().GetString("ui_inventory_upgrade_requirement") + " " + entity.MarketLevel;
		m_ImageIcon.sprite = Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_keys");
	}
}
