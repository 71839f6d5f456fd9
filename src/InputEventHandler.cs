/*
 * Base for components that receive the events an InputEventBehaviour forwards; each callback logs
 * its name and the current object when m_DebugEvents is set. Enter, exit, down, up, click, drag,
 * drop and begin/end drag first record the GameObject the event refers to in CurrentObject.
 * TryGetEventObject uses that object to find the InputEventBehaviour involved. The other callbacks
 * leave CurrentObject as it was and report the last recorded object. Overrides that skip the base
 * call leave CurrentObject stale.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using System.Collections.Generic;

/**
 * Debugging helper for events
 */
public abstract class InputEventHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerLongPressHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IBeginPinchHandler, IPinchHandler, IEndPinchHandler, IScrollHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler
{
    /// <summary>
    /// Toggled in the Inspector; when false, every callback is silent.
    /// </summary>
    [SerializeField]
    public bool m_DebugEvents;

    private WorldRaycaster m_WorldRaycaster;

    public WorldRaycaster WorldRaycaster
    {
        get
        {
            // Unity's overloaded bool check also treats a destroyed raycaster as missing, so the
            // scene is searched again on the next use.
            if(!m_WorldRaycaster)
            {
                m_WorldRaycaster = FindObjectOfType<WorldRaycaster>();
            }
            return m_WorldRaycaster;
        }
    }

    public GameObject CurrentObject
    {
        get;
        private set;
    }

    public T TryGetEventObject<T>() where T : InputEventBehaviour
    {
        if(CurrentObject != null)
        {
            T eventObject = CurrentObject.GetComponent<T>();
            // Looks on CurrentObject first, then up through its parents; returns null when nothing
            // is recorded or no match exists.
            return eventObject ? eventObject : CurrentObject.GetComponentInParent<T>();
        }
        return null;
    }

    public bool Raycast(PointerEventData eventData, out List<RaycastResult> hits, int layerMask = -1)
    {
        // The list is created on every call, so hits is never null for the caller; a layerMask of
        // -1 has all bits set and selects every layer.
        hits = new List<RaycastResult>();
        WorldRaycaster.Raycast(eventData, hits, layerMask);

        // Reports whether the raycaster left anything in hits.
        return !hits.NullOrEmpty();
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        // Enter, exit and down record pointerEnter, the object under the pointer.
        CurrentObject = eventData.pointerEnter;
        if (m_DebugEvents)
        {
            Logger.Log.General.PrintDebug("OnPointerEnter: " + CurrentObject);
        }
    }

	public virtual void OnPointerExit(PointerEventData eventData)
	{
        CurrentObject = eventData.pointerEnter;
        if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnPointerExit: " + CurrentObject);
		}
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
        // Drag, drop and begin/end drag record pointerDrag, the object being dragged.
        CurrentObject = eventData.pointerDrag;
        if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnDrag: " + CurrentObject);
		}
	}

	public virtual void OnDrop(PointerEventData eventData)
	{
        CurrentObject = eventData.pointerDrag;
        if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnDrop: " + CurrentObject);
		}
	}
	
	public virtual void OnPointerDown(PointerEventData eventData)
	{
        CurrentObject = eventData.pointerEnter;
        if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnPointerDown: " + CurrentObject);
		}
    }

	public virtual void OnPointerUp(PointerEventData eventData)
	{
        // Up and click record pointerPress, the object that received the press, which can differ
        // from the object now under the pointer.
        CurrentObject = eventData.pointerPress;
        if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnPointerUp: " + CurrentObject);
		}
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
        CurrentObject = eventData.pointerPress;
        if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnPointerClick: " + CurrentObject);
		}
	}
	
	public virtual void OnPointerLongPress(PointerEventData eventData)
	{
		// Callbacks from here on do not update CurrentObject, so the log shows the object recorded
		// by the last pointer or drag event.
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnPointerLongPress: " + CurrentObject);
		}
	}

	public virtual void OnSingleClick(PointerEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnSingleClick: " + CurrentObject);
		}
	}

	public virtual void OnSelect(BaseEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnSelect: " + CurrentObject);
		}
	}

	public virtual void OnDeselect(BaseEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnDeselect: " + CurrentObject);
		}
	}

	public virtual void OnBeginPinch(PinchEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnBeginPinch: " + CurrentObject);
		}
	}

	public virtual void OnPinch(PinchEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnPinch: " + CurrentObject);
		}
	}

	public virtual void OnEndPinch(PinchEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnEndPinch: " + CurrentObject);
		}
	}

	public virtual void OnScroll(PointerEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnScroll: " + CurrentObject);
		}
	}

	public virtual void OnMove(AxisEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnMove: " + CurrentObject);
		}
	}

	public virtual void OnUpdateSelected(BaseEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnUpdateSelected: " + CurrentObject);
		}
	}

	public virtual void OnInitializePotentialDrag(PointerEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnInitializePotentialDrag: " + CurrentObject);
		}
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
        CurrentObject = eventData.pointerDrag;
        if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnBeginDrag: " + CurrentObject);
		}
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
        CurrentObject = eventData.pointerDrag;
        if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnEndDrag: " + CurrentObject);
		}
	}

	public virtual void OnSubmit(BaseEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnSubmit: " + CurrentObject);
		}
	}

	public virtual void OnCancel(BaseEventData eventData)
	{
		if (m_DebugEvents)
		{
			Logger.Log.General.PrintDebug("OnCancel: " + CurrentObject);
		}
	}
}
