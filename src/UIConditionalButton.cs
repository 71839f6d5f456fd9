/*
 * Switches a button between enabled and disabled looks by recoloring two child images from named
 * palette colors and toggling interactable, then writes the caption. Each child component is
 * looked up on first use and cached, so there is no Init step to call first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConditionalButton : UIComponent {
	private Text m_Caption;
	private const int IMAGE_BG = 0;
	private const int IMAGE_COLOR = 1;
	private Image[] m_Images;
	private Button m_Button;

	private Image ImageBackground {
		get {
			// Indexes the Images array in hierarchy order; because GetComponentsInChildren also
			// searches this object, an Image on the root would be index 0.
			return Images[IMAGE_BG];
		}
	}

	private Image ImageColor {
		get {
			return Images[IMAGE_COLOR];
		}
	}

	private Text Caption {
		get {
			return m_Caption ?? (m_Caption = GetComponentInChildren<Text>());
		}
	}

	private Image[] Images {
		get {
			return m_Images ?? (m_Images = GetComponentsInChildren<Image>());
		}
	}

	public Button Button {
		get {
			return m_Button ?? (m_Button = GetComponent<Button>());
		}
	}

	/// <summary>
	/// Enabled gives a very dark background with a very light accent; disabled uses a very light
	/// background with a light accent.
	/// </summary>
	public void SetActive(bool active, string caption) {
		if (active) {
			ImageBackground.color = ResourceManager.GetInstance().GetColor("primary_very_dark");
			ImageColor.color = ResourceManager.GetInstance().GetColor("primary_very_light");
		} else {
			ImageBackground.color = ResourceManager.GetInstance().GetColor("primary_very_light");
			ImageColor.color = ResourceManager.GetInstance().GetColor("primary_light");
		}
		Button.interactable = active;
		SetCaption(caption);
	}

	public void SetCaption(string caption) {
		Caption.text = caption;
	}
}
