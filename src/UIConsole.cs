/*
 * Runs a text console: it raises events as the text changes and when editing ends, recalls earlier
 * entries with Up/Down, and cycles Tab completions built from cheat names and their keywords. Init
 * must run before any other call. It hooks the input field and keyboard listeners, removing them
 * first so a repeated Init does not add duplicates, and it seeds the history with an empty entry
 * at index 0. Ending an edit stores the trimmed text, clears the field and hides the console
 * shortly afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIConsole : UIComponent {
	public delegate void OnInputListener(string text);

	public event OnInputListener OnInputChangedEvent;

	public event OnInputListener OnInputEndEvent;

	private InputField m_InputField;

	private List<string> m_History = new List<string>();

	private List<string> m_Suggestions = new List<string>();

	private List<string> m_CheatKeywords;

	/// <summary>
	/// Position in m_History: 0 is the permanent empty entry and higher values are older entries.
	/// </summary>
	private int m_HistoryItem;

	private int m_SuggestionItem;

	/// <summary>
	/// Input that produced the current suggestion list; null or empty makes the next Tab search
	/// again.
	/// </summary>
	private string m_SuggestionPrefix;

	private bool m_Initialized;

	public string Text {
		get { return m_InputField != null ? m_InputField.text : null; }
		private set {
			if (m_InputField != null) {
				m_InputField.text = value;
			}
		}
	}

	private string CurrentSuggestion {
		// Returns null while the index is -1, which is what FindSuggestions sets before the first
		// Tab press.
		get { return m_SuggestionItem < 0 || m_SuggestionItem >= m_Suggestions.Count() ? null : m_Suggestions[m_SuggestionItem]; }
	}

	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);
		m_History.Add(string.Empty);
		m_InputField = GetComponentInChildren<InputField>(true);
		m_InputField.onValueChanged.RemoveAllListeners();
		m_InputField.onValueChanged.AddListener(OnValueChanged);
		m_InputField.onEndEdit.RemoveAllListeners();
		m_InputField.onEndEdit.AddListener(OnEndEdit);
		KeyboardManager.GetInstance().OnKeyEvent -= OnKeyEvent;
		KeyboardManager.GetInstance().OnKeyEvent += OnKeyEvent;
		m_CheatKeywords = GetCheatKeywords();
		m_Initialized = true;
	}

	public override void OnDestroy() {
		if (KeyboardManager.GetInstance() != null) {
			KeyboardManager.GetInstance().OnKeyEvent -= OnKeyEvent;
		}
	}

	public override void OnResume() {
		base.OnResume();
		// OnResume can arrive before Init, when m_InputField is still unset.
		if (!m_Initialized) {
			return;
		}
		Clear();
		RequestFocus();
	}

	private void OnValueChanged(string text) {
		if (!IsActive) {
			return;
		}
		// Typing anything other than the shown suggestion drops the prefix, so the next Tab
		// searches using the new text.
		if (m_SuggestionPrefix != null && !text.ToLower().Equals(CurrentSuggestion)) {
			m_SuggestionPrefix = null;
		}
		if (OnInputChangedEvent != null) {
			OnInputChangedEvent(text);
		}
	}

	private void OnEndEdit(string text) {
		if (IsActive && OnInputEndEvent != null) {
			OnInputEndEvent(text.Trim());
		}
		if (!string.IsNullOrEmpty(text)) {
			// Inserting at 1 keeps the empty entry at 0 and puts the newest entry first, so Up
			// (+1) steps back in time.
			m_History.Insert(1, text.Trim());
		}
		m_InputField.DeactivateInputField();
		Clear();
		// The component is deactivated by HideDelayed 0.01 seconds later, not within this call.
		Invoke("HideDelayed", 0.01f);
	}

	private void OnKeyEvent(KeyCode key, KeyEvent e) {
		if (e != KeyEvent.DOWN) {
			return;
		}
		switch (key) {
			case KeyCode.Return:
				// Return goes to DialogManager.Confirm first; the console opens only when that
				// call returns false.
				if (!Singleton<DialogManager>.GetInstance().Confirm(true)) {
					if (!IsActive) {
						IsActive = true;
					}
				}
				break;
			case KeyCode.UpArrow:
			case KeyCode.DownArrow:
				if (!IsActive) {
					return;
				}
				m_HistoryItem += key == KeyCode.UpArrow ? 1 : -1;
				// For example, after submitting "a" then "b", the history is ["", "b", "a"]. Up
				// shows "b", then "a", and further presses stay on "a". Down back to 0 shows an
				// empty field.
				m_HistoryItem = Mathf.Clamp(m_HistoryItem, 0, m_History.Count - 1);
				Text = m_History[m_HistoryItem];
				m_InputField.caretPosition = m_InputField.text.Length;
				break;
			case KeyCode.Tab:
				if (!IsActive) {
					return;
				}
				// FindSuggestions resets the index to -1, so the first Tab shows match 0; with
				// three matches, presses go 0, 1, 2, 0.
				if (string.IsNullOrEmpty(m_SuggestionPrefix)) {
					FindSuggestions();
				}
				if (m_Suggestions.Any()) {
					m_SuggestionItem = (m_SuggestionItem + 1) % m_Suggestions.Count;
				    // The index is updated before Text is set, so the resulting OnValueChanged
				    // sees the current suggestion and keeps the prefix.
				    Text = m_Suggestions[m_SuggestionItem];
					m_InputField.caretPosition = m_InputField.text.Length;
				}
				break;
		}
	}

	public void Clear() {
		m_InputField.text = string.Empty;
		m_HistoryItem = 0;
		m_SuggestionPrefix = null;
	}

	public void RequestFocus() {
		m_InputField.ActivateInputField();
	}

	private void HideDelayed() {
		IsActive = false;
	}

	private List<string> GetCheatKeywords() {
		// Each cheat name is lowercased and given a trailing space; every keyword k of that cheat
		// then adds the entry "name k".
		List<string> keywords = ((Cheat[]) Enum.GetValues(typeof(Cheat))).Select(c => c.ToString().ToLower() + " ").ToList();
		List<string> subKeywords = new List<string>();
		foreach (string keyword in keywords) {
			subKeywords.AddRange(CheatExtensions.GetKeywords((Cheat) Enum.Parse(typeof(Cheat), keyword.ToUpper())).Select(k => keyword + k));
		}
		keywords.AddRange(subKeywords);
		return keywords;
	}

	private void FindSuggestions() {
		// With empty input the list is emptied and the prefix stays null, so Tab does nothing.
		if (string.IsNullOrEmpty(Text)) {
			m_Suggestions.Clear();
			return;
		}
		m_SuggestionItem = -1;
		m_SuggestionPrefix = Text.ToLower();
		// Matching is a case-insensitive prefix test against the lowercased input.
		m_Suggestions = m_CheatKeywords.Where(i => i.Length>=m_SuggestionPrefix.Length && i.ToLower().StartsWith(m_SuggestionPrefix)).ToList();
	}
}
