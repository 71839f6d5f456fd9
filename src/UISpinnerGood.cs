/*
 * Shows one currency option that dims to half alpha when the player holds fewer than GOODSRATE of
 * it, recording the result in HasEnough; SetCurrency rechecks at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpinnerGood : UIComponent {
	private Text m_Text;

	public Currency CurrentCurrency { get; private set; }
	public bool HasEnough { get; private set; }

	private const int GOODSRATE = 3;

	public override void Init(CanvasTag canvas, bool active = true) {
		m_Text = GetComponentInChildren<Text>();
		base.Init(canvas, active);
	}

	public override void OnResume() {
		base.OnResume();
	}

	public void SetCurrency(Currency currency) {
		this.CurrentCurrency = currency;
		CheckStatus();
	}

	public void SetText(string text) {
		m_Text.text = text;
	}

	public void CheckStatus() {
		// Example: holding 2 gives alpha 0.5 and HasEnough false, while holding exactly 3 counts
		// as enough.
		if(CashManager.GetInstance().GetValue(this.CurrentCurrency) < GOODSRATE) {
			Alpha = 0.5f;
			HasEnough = false;
		} else {
			Alpha = 1.0f;
			HasEnough = true;
		}
	}
}
