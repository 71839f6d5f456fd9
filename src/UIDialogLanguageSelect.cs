/*
 * Extends the icon language picker with a scroll view that keeps the chosen language in view:
 * added items show country codes, and each selection scrolls to its item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogLanguageSelect : UIDialogLanguageSelectIcons
{
	private ScrollRect m_ScrollRect;

	private float m_ItemSize;

	public override void Init(CanvasTag canvas, bool active = true)
	{
		base.Init(canvas, active);
		m_ScrollRect = GetComponentInChildren<ScrollRect>();
	}

	public override void Activate(List<Language> languages = null, bool showText = false, bool useCountry = false)
	{
		base.Activate(languages, showText, useCountry);
		int count = m_SupportedLanguages.Count;
		// Normalized scroll step per item, 1 being the top: with 5 languages it is 0.25, so item 2
		// sits at 0.5.
		m_ItemSize = 1f / (count - 1);
		// Centers at once, then again after half a second, when the coroutine resets the view to
		// the top and re-centers.
		StartCoroutine(ResetScrollbarCoroutine());
		CenterSelected();
	}

	public void CenterSelected()
	{
		if (m_SelectedItem != -1)
		{
			m_ScrollRect.verticalNormalizedPosition = 1f - m_ItemSize * m_SelectedItem;
		}
	}

	protected override void CreateLanguageButton(LanguageItem prefab, int languageIndex, bool showText = false)
	{
		LanguageItem languageItem = Instantiate(m_FirstItem);
		languageItem.transform.SetParent(m_FirstItem.transform.parent);
		languageItem.transform.localScale = Vector3.one;
		languageItem.Init(LanguageManager.GetInstance().GetCountryCode(m_SupportedLanguages[languageIndex]), false, showText);
		m_LanguageItemList.Add(languageItem);
		languageItem.Button.onClick.RemoveAllListeners();
		AddEventListener(languageItem.Button, languageIndex);
	}

	protected override void AddEventListener(Button button, int languageIndex)
	{
		int index = languageIndex;
		// Same selection swap as the base listener, plus a scroll to the new item.
		button.onClick.AddListener(delegate
		{
			if (m_SelectedItem != -1)
			{
				m_LanguageItemList[m_SelectedItem].Selected = false;
			}
			m_SelectedItem = index;
			m_LanguageItemList[index].Selected = true;
			CenterSelected();
		});
	}

	private IEnumerator ResetScrollbarCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		m_ScrollRect.verticalNormalizedPosition = 1f;
		CenterSelected();
	}
}
