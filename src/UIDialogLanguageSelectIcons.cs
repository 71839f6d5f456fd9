/*
 * Lists selectable languages as buttons cloned from the first LanguageItem under the dialog and
 * applies the chosen one on confirm. Activate rebuilds the list on each call: it destroys earlier
 * clones, reinitializes the template as item 0, clones one item per remaining language and
 * preselects the current language. Per-item listeners track one selected index that the confirm
 * handler reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogLanguageSelectIcons : UIDialog
{
	public const int BUTTON_POSITIVE = 1;

	protected List<LanguageItem> m_LanguageItemList = new List<LanguageItem>();

	protected LanguageItem m_FirstItem;

	protected List<Language> m_SupportedLanguages;

	protected int m_SelectedItem = -1;

	public override void Init(CanvasTag canvas, bool active = true)
	{
		base.Init(canvas, active);
		m_Buttons = GetComponentsInChildren<Button>().ToList();
		m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());
		// The first button reports -1 and the last BUTTON_POSITIVE.
		m_Buttons[0].onClick.AddListener(() => OnButtonClick(-1));
		m_Buttons[m_Buttons.Count - 1].onClick.AddListener(() => OnButtonClick(BUTTON_POSITIVE));
	}

	public virtual void Activate(List<Language> languages = null, bool showText = false, bool useCountry = false)
	{
		if (m_FirstItem == null)
		{
			m_FirstItem = GetComponentInChildren<LanguageItem>();
		}
		LanguageManager languageManager = LanguageManager.GetInstance();
		// A null list falls back to the manager's supported languages; at least one entry is
		// needed since index 0 is read.
		m_SupportedLanguages = languages ?? languageManager.SupportedLanguages;
		int count = m_SupportedLanguages.Count;
		Clear();
		m_LanguageItemList = new List<LanguageItem>
		{
			m_FirstItem
		};
		if (useCountry)
		{
			m_FirstItem.Init(LanguageManager.GetInstance().GetCountryCode(m_SupportedLanguages[0]), false, showText);
		}
		else
		{
			m_FirstItem.Init(m_SupportedLanguages[0], false, showText);
		}
		m_FirstItem.Button.onClick.RemoveAllListeners();
		m_FirstItem.Button.onClick.AddListener(delegate
		{
			if (m_SelectedItem != -1)
			{
				m_LanguageItemList[m_SelectedItem].Selected = false;
			}
			m_SelectedItem = 0;
			m_LanguageItemList[0].Selected = true;
		});
		for (int i = 1; i < count; i++)
		{
			CreateLanguageButton(m_FirstItem, i, showText);
		}
		// If the current language is not in the list, nothing is preselected and confirm does
		// nothing until an item is clicked.
		m_SelectedItem = m_SupportedLanguages.IndexOf(languageManager.Language);
		if (m_SelectedItem == -1)
		{
			return;
		}
		m_LanguageItemList[m_SelectedItem].Selected = true;
	}

	protected virtual void CreateLanguageButton(LanguageItem prefab, int languageIndex, bool showText = false)
	{
		LanguageItem languageItem = Instantiate(m_FirstItem);
		languageItem.transform.SetParent(m_FirstItem.transform.parent);
		languageItem.transform.localScale = Vector3.one;
		languageItem.Init(m_SupportedLanguages[languageIndex], false, showText);
		m_LanguageItemList.Add(languageItem);
		languageItem.Button.onClick.RemoveAllListeners();
		AddEventListener(languageItem.Button, languageIndex);
	}

	protected virtual void AddEventListener(Button button, int languageIndex)
	{
		// Each click unselects the previous item, if any, before selecting this one, so at most
		// one item is marked.
		int index = languageIndex;
		button.onClick.AddListener(delegate
		{
			if (m_SelectedItem != -1)
			{
				m_LanguageItemList[m_SelectedItem].Selected = false;
			}
			m_SelectedItem = index;
			m_LanguageItemList[index].Selected = true;
		});
	}

	public override void OnButtonClick(int id)
	{
		// Clicks with no selection, id 0 or id -1 return before the base handler runs.
		if (m_SelectedItem == -1 || id == 0 || id == -1)
		{
			return;
		}
		if (id == BUTTON_POSITIVE)
		{
			// Confirm stores the language, its country code and the Language_Confirmed flag before
			// the base handler runs.
			LanguageManager.GetInstance().SetLanguage(m_SupportedLanguages[m_SelectedItem]);
LanguageManager.GetInstance().SetCountryCode(LanguageManager.GetInstance().GetCountryCode(m_SupportedLanguages[m_SelectedItem]));
Options.GetInstance().SetBool("Language_Confirmed", true, Option.NONE);
		}
		base.OnButtonClick(id);
	}

	protected void Clear()
	{
		if (m_LanguageItemList != null)
		{
			// Index 0 is the template and is kept; only clones are destroyed.
			for (int i = 1; i < m_LanguageItemList.Count; i++)
			{
				Destroy(m_LanguageItemList[i].gameObject);
				m_LanguageItemList[i] = null;
			}
		}
	}
}
