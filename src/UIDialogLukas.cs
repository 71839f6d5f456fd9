/*
 * Shows a dialog with the Lukas avatar in one of two forms: a plain title, message and button
 * text, or a market upgrade notice listing customer groups with confetti. The canvas Init finds
 * the texts, item rows and confetti effect by name or type. Each content Init sets the form
 * through UpdateType, which shows the 'new' label and item rows only for the upgrade form, then
 * fills the texts and inits the avatar with a named state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogLukas : UIDialog
{
	/// <summary>
	/// Wraps one item row: its text and two images get a key and female and male sprites built from
	/// the group's integer value.
	/// </summary>
	public class CustomerItem
	{
		private Transform m_Root;

		private Image[] m_Images;

		private LocalizedText m_Text;

		public CustomerItem(Transform root)
		{
			m_Root = root;
			m_Images = m_Root.GetComponentsInChildren<Image>();
			m_Text = m_Root.GetComponentInChildren<LocalizedText>();
		}

		public void Update(CustomerGroup type)
		{
			// Group 2 gives key customer_group_2 and the two sprites ending in _2.
			m_Text.Key = "customer_group_" + (int)type;
			m_Images[0].sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_customer_group_female_" + (int)type);
			m_Images[1].sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_customer_group_male_" + (int)type);
		}

		public void SetActive(bool active)
		{
			m_Root.gameObject.SetActive(active);
		}

		public bool IsActive()
		{
			return m_Root.gameObject.activeSelf;
		}
	}

	public const int BUTTON_POSITIVE = 1;

	public const int TYPE_NORMAL = 0;

	public const int TYPE_MARKET_UPGRADE = 1;

	private const int TEXT_TITLE = 0;

	private const int TEXT_MESSAGE = 1;

	private const int TEXT_NEW = 2;

	private Transform m_ItemGroup;

	private List<CustomerItem> m_Items;

	private int m_Type;

	private Lukas m_Lukas;

	private Effect m_EffectConfetti;

	public override void Init(CanvasTag canvas, bool active = true)
	{
		base.Init(canvas, active);
		m_Buttons = GetComponentsInChildren<Button>().ToList();
		m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());
		m_Buttons[1].onClick.AddListener(() => OnButtonClick(BUTTON_POSITIVE));
		LocalizedText[] texts = GetComponentsInChildren<LocalizedText>();
		// Texts are matched by object name, ignoring case; a missing name leaves a null slot.
		m_Texts = new LocalizedText[3]
		{
			texts.FirstOrDefault((LocalizedText t) => t.name.ToLower() == "title"),
			texts.FirstOrDefault((LocalizedText t) => t.name.ToLower() == "message"),
			texts.FirstOrDefault((LocalizedText t) => t.name.ToLower() == "new")
		};
		m_Texts[TEXT_TITLE].UseUpper = true;
		VerticalLayoutGroup[] layoutGroups = GetComponentsInChildren<VerticalLayoutGroup>();
		m_ItemGroup = layoutGroups.FirstOrDefault((VerticalLayoutGroup g) => g.name.ToLower() == "items").transform;
		m_Items = new List<CustomerItem>();
		// Every direct child of the items group becomes one row, so the row count is fixed by the
		// layout.
		foreach (Transform item in m_ItemGroup)
		{
			m_Items.Add(new CustomerItem(item));
		}
		m_Lukas = GetComponentInChildren<Lukas>();
		m_EffectConfetti = GetComponentInChildren<Effect>();
		// Reuses a confetti effect already under the dialog, else creates one under the first
		// button, 100 units above it; either way it starts stopped.
		if (m_EffectConfetti == null)
		{
			m_EffectConfetti = EffectManager.GetInstance().CreateEffect(EffectTag.CONFETTI, Vector3.zero, m_Buttons[0].transform);
			m_EffectConfetti.TryGetRectTransform().anchoredPosition = new Vector3(0f, 100f, 0f);
		}
		m_EffectConfetti.Stop();
	}

	public virtual void Init(string title, string message, string button, DialogManager.OnDialogClickListener listener, bool cancelable = true)
	{
		Init(listener, cancelable, false, true);
		UpdateType(TYPE_NORMAL);
		m_Texts[TEXT_TITLE].text = title;
		m_Texts[TEXT_MESSAGE].text = message;
		m_Buttons[1].GetComponentInChildren<Text>().text = button;
		m_Lukas.Init("Greeting");
	}

	public virtual void Init(Market market, DialogManager.OnDialogClickListener listener, bool cancelable = true)
	{
		Init(listener, cancelable, false, true);
		UpdateType(TYPE_MARKET_UPGRADE);
		m_Texts[TEXT_TITLE].Key = "dialog_market_upgrade_title";
		// If formatting fails, the warning is logged and the message keeps its earlier text.
		try
		{
			m_Texts[TEXT_MESSAGE].text = string.Format(LanguageManager.GetInstance().GetString("dialog_market_upgrade_message"), LanguageManager.GetInstance().GetString("dialog_market_upgrade_suffix_m" + market.Level));
		}
		catch (FormatException ex)
		{
			Debug.LogWarning("FormatException: " + ex.StackTrace);
		}
		m_Buttons[1].GetComponentInChildren<LocalizedText>().Key = "dialog_market_upgrade_button_ok";
		CustomerGroup[] groups = Enum.GetValues(typeof(CustomerGroup)) as CustomerGroup[];
		// Only groups whose market level matches the market's are listed, in enum order, reversed
		// at level 3.
		groups = (from g in groups
		where g.GetMarketLevel() == market.Level
		select g).ToArray();
		if (market.Level == 3)
		{
			groups = groups.Reverse().ToArray();
		}
		UpdateItems(groups);
		m_Lukas.Init("GoodJob");
		m_EffectConfetti.Play();
	}

	public override void OnButtonClick(int id)
	{
		// The collect sound plays for every button before the base handling.
		Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_COLLECT);
		base.OnButtonClick(id);
	}

	private void UpdateType(int type)
	{
		m_Type = type;
		m_Texts[TEXT_NEW].gameObject.SetActive(m_Type == TYPE_MARKET_UPGRADE);
		m_ItemGroup.gameObject.SetActive(m_Type == TYPE_MARKET_UPGRADE);
	}

	private void UpdateItems(CustomerGroup[] types)
	{
		for (int i = 0, count = m_Items.Count; i < count; i++)
		{
			// Rows past the group count, or all rows for a null or empty array, are hidden; only
			// visible rows are filled.
			m_Items[i].SetActive(!types.NullOrEmpty() && i < types.Length);
			if (m_Items[i].IsActive())
			{
				m_Items[i].Update(types[i]);
			}
		}
	}
}
