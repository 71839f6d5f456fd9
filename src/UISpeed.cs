/*
 * Lets the player set the game speed through Time.timeScale, with a slider from 1 to 10, buttons
 * for 1x and 10x, and a pause toggle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UISpeed : UIComponent {

	private const int VALUE_MIN = 1;
	private const int VALUE_MAX = 10;

	private Slider m_Slider;
	private Text m_TextValue;
	private Text m_TextPause;
	private List<Button> m_Buttons;

	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);

		m_Slider = GetComponentInChildren<Slider>();
		m_Slider.minValue = VALUE_MIN;
		m_Slider.maxValue = VALUE_MAX;
		m_Slider.onValueChanged.RemoveAllListeners();
		m_Slider.onValueChanged.AddListener(OnSliderValueChanged);

		// Controls are taken by hierarchy order: the second Text shows the value, and buttons 0, 1
		// and 2 are pause, normal speed and fastest speed.
		m_TextValue = GetComponentsInChildren<Text>()[1];

		m_Buttons = GetComponentsInChildren<Button>().ToList();
		m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());
		m_Buttons[0].onClick.AddListener(OnPauseClick);
		m_Buttons[1].onClick.AddListener(() => SetSpeed(1.0f, true));
		m_Buttons[2].onClick.AddListener(() => SetSpeed(10.0f, true));
		m_TextPause = m_Buttons[0].GetComponentInChildren<Text>();
	}

	private void OnSliderValueChanged(float value) {
		SetSpeed(value);
	}

	public void SetSpeed(float value, bool updateSlider = false) {
		value = Mathf.Clamp(value, VALUE_MIN, VALUE_MAX);
		Time.timeScale = value;
		// The n1 format shows one decimal, so 2.5 reads x2.5 and 10 reads x10.0.
		m_TextValue.text = "x" + value.ToString("n1");

		if(updateSlider) {
			// Setting the slider from code raises onValueChanged, which calls SetSpeed again with
			// the same value.
			m_Slider.value = value;
		}

		UpdatePauseButton();
	}

	public void OnPauseClick() {
		// Resuming restores the slider's value; any speed change while paused also resumes,
		// because SetSpeed writes a non-zero timeScale.
		Time.timeScale = IsPaused ? m_Slider.value : 0;
		UpdatePauseButton();
	}
	
	private void UpdatePauseButton() {
		m_TextPause.text = IsPaused ? "Resume" : "Pause";
	}

	private bool IsPaused { get { return Time.timeScale == 0; } }
}
