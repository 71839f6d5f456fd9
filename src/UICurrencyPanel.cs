/*
 * Shows a currency icon, an amount and a capacity. References assigned in the inspector are used
 * when present; otherwise the panel falls back to the first Image, the first Text and the third
 * Text in hierarchy order, looked up on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrencyPanel : UIComponent {
	[SerializeField]
	private Image m_CurrencyImage;
	[SerializeField]
	private Text m_CurrencyText;
	[SerializeField]
	private Text m_CapacityText;
	
	public Image CurrencyImage {
		get { return m_CurrencyImage ?? (m_CurrencyImage = GetComponentInChildren<Image>()); }
	}
	public Text CurrencyText {
		get { return m_CurrencyText ?? (m_CurrencyText = GetComponentInChildren<Text>()); }
	}
	public Text CapacityText {
		get { return m_CapacityText ?? (m_CapacityText = GetComponentsInChildren<Text>()[2]); }
	}
	
	/// <summary>
	/// A null sprite is ignored, so the previous icon stays.
	/// </summary>
	public void SetCurrencyImage(Sprite sprite) {
		if (sprite == null) {
			return;
		}
		CurrencyImage.sprite = sprite;
	}
	
	public void SetCurrencyText(string text) {
		CurrencyText.text = text;
	}
	
	public void SetCapacityText(string text) {
		CapacityText.text = text;
	}
}
