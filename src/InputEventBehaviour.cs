/*
 * Receives EventSystem pointer, drag, pinch, selection and navigation events on a GameObject and
 * forwards each one to every registered InputEventHandler in registration order. It also separates
 * clicks from long presses. OnPointerDown starts a timer, and FixedUpdate fires OnPointerLongPress
 * once the press outlasts the threshold. OnPointerClick goes through only while the press is still
 * pending. An accepted click reaches the handlers' OnSingleClick and then SingleClickEvent, before
 * their OnPointerClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/**
 * Inputs event behaviour
 */
public class InputEventBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerLongPressHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler, IBeginPinchHandler, IPinchHandler, IEndPinchHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler
{
	/// <summary>
	/// Seconds of Time.fixedTime a press may last before it becomes a long press.
	/// </summary>
	private const float LONG_PRESS_DURATION_THRESHOLD = 0.5f; 

	private readonly List<InputEventHandler> m_EventHandlers = new List<InputEventHandler>();

	private float m_ClickStartTime;
	/// <summary>
	/// True from pointer down until the press turns into a long press, a drag, a multi-touch or a
	/// click; a click counts only while it is true.
	/// </summary>
	private bool m_IsPendingClick;
	private bool m_IsLongPress;
	private PointerEventData m_LongPressEventData;

	public Action SingleClickEvent
	{
		get;
		set;
	}

	/// <summary>
	/// Subclasses overriding this must call the base, or long presses never fire. Time is checked
	/// only on fixed steps: with the press down at 10.00 and a step at 10.52, 0.52 &gt; 0.5 fires
	/// the long press, and the later click is dropped.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if(m_IsPendingClick)
		{
            // A second touch cancels the pending press, so neither a long press nor a click
            // follows.
            if (Inputs.IsMultiTouch)
            {
                m_IsPendingClick = false;
            }
            else if (Time.fixedTime - m_ClickStartTime > LONG_PRESS_DURATION_THRESHOLD)
            {
    			m_IsPendingClick = false;
                OnPointerLongPress(m_LongPressEventData); 
            }
		}
	}

	public void AddInputEventHandler(InputEventHandler handler)
	{
        // Duplicates are ignored, so each handler is called once per event.
        if(m_EventHandlers.Contains(handler) == false)
        {
    		m_EventHandlers.Add(handler);
        }
    }

    public void RemoveInputEventHandler(InputEventHandler handler)
    {
        if(m_EventHandlers.Contains(handler) == true)
        {
            m_EventHandlers.Remove(handler);
        }
    }

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnPointerEnter(eventData));
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnPointerExit(eventData));
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		// Any drag cancels the pending press, so releasing after a drag is not a click.
		if(m_IsPendingClick)
		{
			m_IsPendingClick = false;
		}

		m_EventHandlers.ForEach(h => h.OnDrag(eventData));
	}

	public virtual void OnDrop(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnDrop(eventData));
	}
	
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		m_ClickStartTime = Time.fixedTime;
        // Kept for OnPointerLongPress, which fires later from FixedUpdate and has no event data of
        // its own.
        m_LongPressEventData = eventData;
		m_IsPendingClick = true;

		m_EventHandlers.ForEach(h => h.OnPointerDown(eventData));
    }

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnPointerUp(eventData));
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		// A click after a long press, drag or multi-touch is swallowed entirely, so the handlers
		// do not see it either.
		if(m_IsPendingClick)
		{
			m_IsPendingClick = false;
		}
		else
		{
			return;
		}

        OnSingleClick(eventData);    
		m_EventHandlers.ForEach(h => h.OnPointerClick(eventData));
	}
	
	public virtual void OnPointerLongPress(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnPointerLongPress(eventData));
	}

	public virtual void OnSingleClick(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnSingleClick(eventData));

		// SingleClickEvent runs after the handlers and may be null.
		if(SingleClickEvent != null)
		{
			SingleClickEvent.Invoke();
		}
	}

	public virtual void OnSelect(BaseEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnSelect(eventData));
	}

	public virtual void OnDeselect(BaseEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnDeselect(eventData));
	}

	public virtual void OnBeginPinch(PinchEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnBeginPinch(eventData));
	}

	public virtual void OnPinch(PinchEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnPinch(eventData));
	}

	public virtual void OnEndPinch(PinchEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnEndPinch(eventData));
	}

	public virtual void OnScroll(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnScroll(eventData));
	}

	public virtual void OnMove(AxisEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnMove(eventData));
	}

	public virtual void OnUpdateSelected(BaseEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnUpdateSelected(eventData));
	}

	public virtual void OnInitializePotentialDrag(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnInitializePotentialDrag(eventData));
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnBeginDrag(eventData));
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnEndDrag(eventData));
	}

	public virtual void OnSubmit(BaseEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnSubmit(eventData));
	}

	public virtual void OnCancel(BaseEventData eventData)
	{
		m_EventHandlers.ForEach(h => h.OnCancel(eventData));
	}
}
