/*
 * Turns drag gestures on the lever into pull events. Each drag update whose pointer is below the
 * drag start raises the event with released false, and the end of the drag raises it with released
 * true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISlotMachineLever : UIComponent, IDragHandler, IBeginDragHandler, IEndDragHandler {
	public delegate void LeverPullEvent(bool released);
	public event LeverPullEvent OnLeverPulledEvent;

    private Vector2 m_DragStartPos;

	public override void Init(CanvasTag canvas, bool active = true) {}

	public void OnBeginDrag(PointerEventData eventData) {
		m_DragStartPos = eventData.position;
	}

	public void OnDrag(PointerEventData eventData) {
		Vector2 distance = (m_DragStartPos - eventData.position);
		if(OnLeverPulledEvent != null && distance.y > 0) OnLeverPulledEvent(false);
	}

	public void OnEndDrag(PointerEventData eventData) {
		if(OnLeverPulledEvent != null) OnLeverPulledEvent(true);
	}
}
