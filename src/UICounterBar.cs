/*
 * Shows an integer across eight single-digit Text slots and animates from the old value to the new
 * one over about one second. Setting Value records the start value and the start time, and Update
 * interpolates on each frame until the shown value reaches the target.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UICounterBar : UIComponent {
	private const int NUMBER_COUNT = 8;
	private const float ANIMATION_DURATION = 1f;

	private Text[] m_TextNumbers;

	private int m_Value;

	private int m_AnimStartValue;
	private float m_AnimStartTime;
	private int m_AnimCurrentValue;
	private float m_AnimProcess;

	public int Value {
		get { return m_Value; }
		set {
			OnValueChanged(m_Value, value);
		}
	}

	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);
		var texts = GetComponentsInChildren<Text>().ToList();
		// Skips the first eight Texts and uses the next eight, so the hierarchy needs at least
		// sixteen.
		m_TextNumbers = texts.GetRange(NUMBER_COUNT, NUMBER_COUNT).ToArray();
	}

	private void OnValueChanged(int oldValue, int newValue) {
		m_Value = newValue;
		m_AnimStartValue = oldValue;
		m_AnimStartTime = Time.fixedTime;
	}

	public void Update() {
		if (Value != m_AnimCurrentValue) {
			// The square root eases the motion out: 0.25 s gives progress 0.5. Lerp clamps at 1,
			// so the exact target is reached after one second.
			m_AnimProcess = Mathf.Sqrt((Time.fixedTime - m_AnimStartTime) / ANIMATION_DURATION);
			m_AnimCurrentValue = (int) Mathf.Lerp(m_AnimStartValue, Value, m_AnimProcess);
			SetText(m_AnimCurrentValue);
		}
	}

	private void SetText(int value) {
		// Reversed so that slot 0 holds the ones digit; 305 fills slots 0 to 2 with 5, 0 and 3 and
		// blanks the rest.
		char[] digits = (string.Empty + value).ToCharArray().Reverse().ToArray();
		int length = digits.Length;
		for (int i = 0; i < NUMBER_COUNT; i++) {
			m_TextNumbers[i].text = length > i ? digits[i].ToString() : string.Empty;
		}
	}
}
