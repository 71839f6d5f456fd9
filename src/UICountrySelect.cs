/*
 * Lets the user pick a country from a scrollable list. Init wires the close and accept buttons and
 * builds the supported-country list. On its first run it also builds the rows, reusing the prefab
 * as row 0 and cloning it for the rest. Each row's button calls OnClick with its row index plus
 * COUNTRY_OFFSET. OnClick raises OnCountrySelectClosed with the current country on close or the
 * selected country on accept; any other id only moves the highlight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICountrySelect : UIComponent {
	public Button ButtonClose;
	public Button ButtonAccept;
	public LanguageItem LanguagePrefab;

	private const int BUTTON_ACCEPT = 1;
	/// <summary>
	/// Ids 0 and 1 belong to close and accept, so row i uses id i + 2.
	/// </summary>
	private const int COUNTRY_OFFSET = 2;

	public delegate void CountrySelectClose(CountryCode code);

	public event CountrySelectClose OnCountrySelectClosed;

	/// <summary>
	/// Row index, in the same order as m_SupportedCountries.
	/// </summary>
	private int m_SelectedItem = 0;

	private float m_ItemSize;

	private bool m_IsInitialized;

	private List<LanguageItem> m_CountryList;

	private ScrollRect m_ScrollRect;
	[SerializeField] private LocalizedText m_DescriptionText;
	private List<CountryCode> m_SupportedCountries;

	public void Init() {
		ButtonClose.onClick.RemoveAllListeners();
		ButtonClose.onClick.AddListener(() => OnClick(0));
		ButtonAccept.onClick.RemoveAllListeners();
		ButtonAccept.onClick.AddListener(() => OnClick(BUTTON_ACCEPT));
		m_DescriptionText.Key = "ui_country_description";
		// Rebuilt on every Init; accept indexes this list by row, so its order must match the rows
		// built below.
		m_SupportedCountries = LanguageManager.GetInstance().SupportedLanguages.Select(language => LanguageManager.GetInstance().GetCountryCode(language)).ToList();
		// The rows are created once; later Init calls only rewire the buttons and refresh the
		// list.
		if (!m_IsInitialized) {
			InitCountryButtons();
		}
	}

	public void InitCountryButtons() {
		m_CountryList = new List<LanguageItem>();
		m_ScrollRect = GetComponentInChildren<ScrollRect>();
		var supportedCountries = LanguageManager.GetInstance().SupportedLanguages.Select(language => LanguageManager.GetInstance().GetCountryCode(language)).ToList();

		CountryCode firstCountry = supportedCountries.First();
		LanguagePrefab.Init(firstCountry, LanguageManager.GetInstance().CountryCode == firstCountry, true);
		LanguagePrefab.Button.onClick.RemoveAllListeners();
		LanguagePrefab.Button.onClick.AddListener(() => OnClick(COUNTRY_OFFSET));
		m_CountryList.Add(LanguagePrefab);
		// After removing the first country, IndexOf + 1 is the row index: for [A, B, C], A is row
		// 0 (id 2), B is row 1 (id 3) and C is row 2 (id 4).
		supportedCountries.Remove(firstCountry);
		// Normalized scroll step per row; with five countries it is 1/4 = 0.25.
		m_ItemSize = 1f / supportedCountries.Count;
		foreach (CountryCode country in supportedCountries) {
			LanguageItem item = Instantiate(LanguagePrefab);
			item.transform.SetParent(LanguagePrefab.transform.parent);
			item.transform.localScale = Vector3.one;
			item.Init(country, LanguageManager.GetInstance().CountryCode == country, true);
			int index = supportedCountries.IndexOf(country) + 1;
			// If the current country is the first one, m_SelectedItem keeps its initial 0.
			if (LanguageManager.GetInstance().CountryCode == country) {
				m_SelectedItem = index;
			}
			item.Button.onClick.RemoveAllListeners();
			// This copy is made inside each iteration, so each listener captures its own id.
			int buttonId = index + COUNTRY_OFFSET;
			item.Button.onClick.AddListener(() => OnClick(buttonId));
			m_CountryList.Add(item);
		}
		CenterSelected();
		m_IsInitialized = true;
	}

	public void CenterSelected() {
		// A value of 1 is the top of the list; with a step of 0.25 and row 2 selected, the result
		// is 0.5.
		m_ScrollRect.verticalNormalizedPosition = 1f - m_ItemSize * m_SelectedItem;
	}

	public override void OnClick(int id) {
		switch (id) {
			case 0:
				//Do not change language; callback with last known language code
				if(OnCountrySelectClosed != null)
					OnCountrySelectClosed(LanguageManager.GetInstance().CountryCode);
				break;
			case BUTTON_ACCEPT:
				//Callback with selected language
				if(OnCountrySelectClosed != null)
					OnCountrySelectClosed(m_SupportedCountries[m_SelectedItem]);
				break;
			default:
				//Switch selection
				//id 2 is itemIndex 0
				m_CountryList[m_SelectedItem].Selected = false;
				m_CountryList[id - COUNTRY_OFFSET].Selected = true;
				m_SelectedItem = id - COUNTRY_OFFSET;
				Debug.Log("Buttonclicked: "+(id - COUNTRY_OFFSET)+" selectedItem: "+m_SelectedItem);
				break;
		}
	}
}
