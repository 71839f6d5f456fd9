/*
 * Switches a status-bar button between a ready look and a not-ready look. Init gathers every child
 * Text and Image, inactive ones included, plus the first child Button. Fixed indices then pick out
 * the title and subtext texts and the check and background images, so the child order in the
 * hierarchy must match those constants. SetState styles the button first and then sets or hides
 * the subtext; both styles hide the check and show the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStatusbar : UIComponent
{
	/// <summary>
	/// These are positions in the arrays that GetComponentsInChildren returns, not ids, so
	/// reordering the children changes what they address.
	/// </summary>
	private const int TEXT_BUTTON_TITLE = 0;
	private const int TEXT_BUTTON_SUBTEXT = 1;
	private const int IMAGE_CHECK = 0;
	private const int IMAGE_BUTTON_BG = 1;

	private Text[] m_Texts;
	private Image[] m_Images;

	public UIStatusbar() : base() { }

	public Button Button { get; private set; }

	public override void Init(CanvasTag canvas, bool active = true)
	{
		m_Texts = GetComponentsInChildren<Text>(true);
		m_Images = GetComponentsInChildren<Image>(true);
		Button = GetComponentInChildren<Button>(true);

		base.Init(canvas, active);
	}

	public override void OnResume()
	{
		base.OnResume();
	}

	public void SetState(bool isReady)
	{
		SetState(isReady, null);
	}

	/// <summary>
	/// The order matters: the ready style hides the subtext, and SetTexts then shows it again when
	/// a non-empty subtext is given, so the subtext argument alone decides whether it is visible.
	/// </summary>
	public void SetState(bool isReady, string subtext)
	{
		if (!isReady)
		{
			SetButtonNotReady();
			SetTexts(subtext);
		}
		else
		{
			SetButtonReady();
			SetTexts(subtext);
		}
	}

	private void SetTexts(string subtext)
	{
		// Both null and "" hide the subtext line.
		if (string.IsNullOrEmpty(subtext))
		{
			m_Texts[TEXT_BUTTON_SUBTEXT].gameObject.SetActive(false);
		}
		else
		{
			m_Texts[TEXT_BUTTON_SUBTEXT].gameObject.SetActive(true);
			m_Texts[TEXT_BUTTON_SUBTEXT].text = subtext;
		}
	}

	private void SetButtonNotReady()
	{
		HideCheck();
		ShowButton();
		ShowSubtext();

		m_Images[IMAGE_BUTTON_BG].color = ResourceManager.GetInstance().GetColor("primary_light");

		// The background object must carry an Outline, because its colour is set right away.
		Outline outline = m_Images[IMAGE_BUTTON_BG].gameObject.GetComponent<Outline>();
		outline.effectColor = Color.white;

		// The title uses "primary_light" with its alpha scaled to a quarter, so an alpha of 1
		// becomes 0.25 and the title looks dimmed.
		Color color = "primary_light".ToColor();
		m_Texts[TEXT_BUTTON_TITLE].color = new Color(color.r, color.g, color.b, color.a * 0.25f);
		m_Texts[TEXT_BUTTON_SUBTEXT].color = ResourceManager.GetInstance().GetColor("primary_normal");
	}

	private void SetButtonReady()
	{
		HideCheck();
		ShowButton();
		HideSubtext();

		m_Images[IMAGE_BUTTON_BG].color = Color.white;

		Outline outline = m_Images[IMAGE_BUTTON_BG].gameObject.GetComponent<Outline>();
		outline.effectColor = ResourceManager.GetInstance().GetColor("primary_dark");

		m_Texts[TEXT_BUTTON_TITLE].color = ResourceManager.GetInstance().GetColor("primary_normal");
	}

	private void ShowSubtext()
	{
		m_Texts[TEXT_BUTTON_SUBTEXT].gameObject.SetActive(true);
	}

	private void HideSubtext()
	{
		m_Texts[TEXT_BUTTON_SUBTEXT].gameObject.SetActive(false);
	}

	private void ShowButton()
	{
		Button.gameObject.SetActive(true);
	}

	private void HideButton()
	{
		Button.gameObject.SetActive(false);
	}

	private void ShowCheck()
	{
		m_Images[IMAGE_CHECK].gameObject.SetActive(true);
	}

	private void HideCheck()
	{
		m_Images[IMAGE_CHECK].gameObject.SetActive(false);
	}
}
