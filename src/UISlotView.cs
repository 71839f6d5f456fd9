/*
 * Animates one reel of the slot machine, whose items move vertically together and wrap from the
 * bottom back to the top. StartScrolling gives every item an upward velocity, then FixedUpdate
 * accelerates them downward toward SlotSpeed each fixed step. After StopScrolling, FixedUpdate
 * runs a spring that pulls the first item to its nearest snap position, and every item copies that
 * velocity. GetCenteredCurrency then reports which item sits near the centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISlotView : UIComponent {
	private UISlotMachineItem[] m_Slots;
	public float SlotSpeed = 500.0f;
	public float AccelerationRate = 50.0f;
	public float InertiaCutoff = 50.0f;
	public float AnticipatedOvershoot = 150.0f;
	public float SnapSpeed = 50.0f;
	public float SnapDamping = 20.0f;

	private int m_Direction = -1;
	private float[] m_SnapPositions;
	private float[] m_Differences;
	private Dictionary<int, Currency> m_CurrencyMap;

	private bool m_Scrolling = false;
	public bool Locked;
	private bool m_Initialized;
	private float m_Height;

	private int m_CurrentItemIndex;
	private Coroutine m_SoundRoutine;

	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);

		m_CurrencyMap = new Dictionary<int, Currency>() {
			{0, Currency.WOOD},
			{1, Currency.ICE},
			{2, Currency.POWER},
			{3, Currency.GLAS},
			{4, Currency.METAL}
		};
		m_CurrentItemIndex = 2;

		// Forced negative so it serves as the downward speed limit in AccelerateItem.
		SlotSpeed = Mathf.Abs(SlotSpeed) * -1.0f;

		m_Slots = GetComponentsInChildren<UISlotMachineItem>();

		// Each item's starting local y becomes a snap target, indexed by its order in the
		// hierarchy.
		m_SnapPositions = new float[m_Slots.Length];
		for(int i = 0; i < m_Slots.Length; i++) {
			m_SnapPositions[i] = m_Slots[i].transform.localPosition.y;
		}

		m_Height = ((RectTransform)m_Slots[0].transform.parent).rect.height;

		m_Differences = new float[m_Slots.Length];
		for(int i = 0; i < m_Slots.Length; i++) {
			m_Differences[i] = FindNearestPosition(m_Slots[i]) - m_Slots[i].transform.localPosition.y;
			m_Slots[i].ID = i;
		}

		m_Initialized = true;
	}

	public void StartScrolling() {
		if(this.Locked) return;
		foreach(UISlotMachineItem item in m_Slots) {
			item.Velocity = AnticipatedOvershoot;
		}
		m_Direction = 1;
		m_Scrolling = true;

		if(m_SoundRoutine != null) StopCoroutine(m_SoundRoutine);
		m_SoundRoutine = StartCoroutine(SlotSoundRoutine());
	}

	public void StopScrolling() {
		m_Direction = -1;

		m_Differences = new float[m_Slots.Length];
		for(int i = 0; i < m_Slots.Length; i++) {
			m_Differences[i] = FindNearestPosition(m_Slots[i]) - m_Slots[i].transform.localPosition.y;
		}

		m_Scrolling = false;

	}

	public void FixedUpdate() {
		if(!m_Initialized) return;

		if(!m_Scrolling) {
			m_Differences[0] = FindNearestPosition(m_Slots[0]) - m_Slots[0].transform.localPosition.y;

			// Damped spring: with the defaults, an item resting 10 units below its target gains 10
			// × 50 = 500 units per second squared upward.
			float snapAccel = m_Differences[0] * SnapSpeed - m_Slots[0].Velocity * SnapDamping;
			m_Slots[0].Velocity += snapAccel * Time.fixedDeltaTime;
		}

		foreach(UISlotMachineItem item in m_Slots) {
			if(m_Scrolling) {
				AccelerateItem(item, m_Direction);
				RotateSlots(item);
			} else {
				// All items take the first item's velocity, so the reel keeps its spacing while
				// snapping.
				item.Velocity = m_Slots[0].Velocity;
				RotateSlots(item);
			}
		}
	}

	public Currency GetCenteredCurrency() {
		for(int i = 0; i < m_Slots.Length; i++){
			// Returns the currency of the first item within 30 units of the centre, by its array
			// index; if none is there, the wrapping counter m_CurrentItemIndex decides.
			if(	m_Slots[i].transform.localPosition.y >= -30.0f &&
				m_Slots[i].transform.localPosition.y <= 30.0f) {
					return m_CurrencyMap[i];
				}
		}
		return m_CurrencyMap[m_CurrentItemIndex];
	}

	private void AccelerateItem(UISlotMachineItem item, int direction) {
		// With the defaults the velocity starts at 150 and drops by 50 per second down to the -500
		// limit, so the reel rises briefly before turning downward.
		item.Velocity = Mathf.Clamp(item.Velocity - direction * AccelerationRate * Time.fixedDeltaTime, SlotSpeed, AnticipatedOvershoot);
	}

	private void RotateSlots(UISlotMachineItem item) {
		Transform slotTransform = item.transform;

		// An item that passes below minus half the parent's height jumps up by m_Height, and the
		// counter steps down, wrapping from 0 to the last index.
		if(slotTransform.localPosition.y < -((RectTransform)slotTransform.parent).rect.height * 0.5f) {
			m_CurrentItemIndex--;

			if(m_CurrentItemIndex < 0) {
				m_CurrentItemIndex = m_Slots.Length-1;
			}
			slotTransform.localPosition = new Vector3(slotTransform.localPosition.x, slotTransform.localPosition.y + m_Height, slotTransform.localPosition.z);
		}

		slotTransform.localPosition += new Vector3(0, item.Velocity, 0) * Time.fixedDeltaTime;
	}

	private float FindNearestPosition(UISlotMachineItem item){
		// Maps y onto 120-unit steps starting at 240: y 0 gives -round(-2) = 2, y 240 gives 0, and
		// the index is clamped into the array.
		float index = -Mathf.Round((item.transform.localPosition.y - 240.0f) / 120.0f);
		int j = (int)Mathf.Clamp(index, 0, m_Slots.Length-1);
		return m_SnapPositions[j];
	}

	private IEnumerator SlotSoundRoutine() {
		// Plays the running sound every 0.25 seconds after a one second delay until scrolling
		// stops; StartScrolling stops any earlier routine first.
		yield return new WaitForSeconds(1.0f);
		while(m_Scrolling) {
			yield return new WaitForSeconds(0.25f);
			Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_MINIGAME_RUNNING_ROW, false, 1.0f);
		}
	}
}
