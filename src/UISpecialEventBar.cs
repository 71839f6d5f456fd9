/*
 * Shows the current special event's countdown and progress in a bar. Init finds the timer and the
 * child named progress, in any letter case, and subscribes to the special event manager's start,
 * progress and timer events; OnDestroy removes them again. OnResume sets the countdown to the full
 * duration for an event that is not running and shows the progress only when the event has
 * progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class UISpecialEventBar : UIComponent {
	public const int COUNTDOWN_BAR = 0;

	private UITimer m_CountdownBar;

	private GameObject m_Progress;
	private Text m_TextProgress;

	private bool m_Initialized = false;

	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);

		m_CountdownBar = GetComponentInChildren<UITimer>(true);

		var all = GetComponentsInChildren<RectTransform>(true);
		m_Progress = all.FirstOrDefault(t => t.name.ToLower() == "progress").gameObject;
		m_TextProgress = m_Progress.GetComponentInChildren<Text>();
				
		// Unsubscribing first keeps a repeated Init from adding the handlers twice.
		SpecialEventManager.GetInstance().OnSpecialEventStartEvent -= OnSpecialEventStartEvent;
		SpecialEventManager.GetInstance().OnSpecialEventStartEvent += OnSpecialEventStartEvent;
		SpecialEventManager.GetInstance().OnSpecialEventProgressEvent -= OnSpecialEventProgressEvent;
		SpecialEventManager.GetInstance().OnSpecialEventProgressEvent += OnSpecialEventProgressEvent;
		SpecialEventManager.GetInstance().OnSpecialEventTimerEvent -= OnSpecialEventTimerEvent;
		SpecialEventManager.GetInstance().OnSpecialEventTimerEvent += OnSpecialEventTimerEvent;

		m_Initialized = true;
	}

	public void OnCountdownClickEvent() {
		OnClick(COUNTDOWN_BAR);
	}

	public override void OnDestroy() {
		base.OnDestroy();

		if(SpecialEventManager.GetInstance() != null) {
			SpecialEventManager.GetInstance().OnSpecialEventStartEvent -= OnSpecialEventStartEvent;
			SpecialEventManager.GetInstance().OnSpecialEventProgressEvent -= OnSpecialEventProgressEvent;
			SpecialEventManager.GetInstance().OnSpecialEventTimerEvent -= OnSpecialEventTimerEvent;
		}
	}

	public override void OnResume() {
		base.OnResume();

		if(m_Initialized) {
			var specialEvent = SpecialEventManager.GetInstance().CurrentEvent;
			if(specialEvent != null && !specialEvent.IsRunning){
				m_CountdownBar.Time = (int)specialEvent.GetDuration();
			}

			m_Progress.SetActive(specialEvent != null && specialEvent.HasProgress);
		}

	}

	void OnSpecialEventStartEvent(SpecialEvent specialEvent) {
		UpdateProgress(specialEvent);
	}

	void OnSpecialEventProgressEvent(SpecialEvent specialEvent) {
		UpdateProgress(specialEvent);
	}

	void OnSpecialEventTimerEvent(SpecialEvent specialEvent, float time, float duration) {
		// Remaining time truncated to a whole number: duration 60 and time 12.7 give 47.
		m_CountdownBar.Time = (int)(duration - time);
	}

	private void UpdateProgress(SpecialEvent specialEvent) {
		// Progress is shown on the first update for an event with progress, even if OnResume had
		// hidden it.
		if(!m_Progress.activeInHierarchy && specialEvent.HasProgress) {
			m_Progress.SetActive(true);
		}

		// Shows progress and count as 3/10, or only the progress when Count is 0 or less.
		m_TextProgress.text = specialEvent.Progress + (specialEvent.Count > 0 ? "/" + specialEvent.Count : string.Empty);
	}
}
