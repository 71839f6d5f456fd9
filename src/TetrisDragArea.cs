/*
 * Turns raw pointer input on a UI area into drag events and a single-click event that fires only
 * when no drag came between press and release.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TetrisDragArea : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler,IPointerDownHandler,IPointerUpHandler
{
    /// <summary>
    /// Set on pointer down and cleared by any drag update, drag end or release, so a click can only
    /// fire for a press that never became a drag.
    /// </summary>
    private bool m_isPendingClick;

    public event Action<PointerEventData> BeginDragEvent;
    public event Action<PointerEventData> DragEvent;
    public event Action<PointerEventData> EndDragEvent;
    public event Action<PointerEventData> SingleClickEvent;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if ( BeginDragEvent != null )
        {
            BeginDragEvent(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if ( DragEvent != null )
        {
            DragEvent(eventData);
        }

        m_isPendingClick = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if ( EndDragEvent != null )
        {
            EndDragEvent(eventData);
        }

        m_isPendingClick = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_isPendingClick = true;
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        // The flag is cleared after this check whether or not a click was reported.
        if (m_isPendingClick && SingleClickEvent != null )
        {
            SingleClickEvent(eventData);
        }

        m_isPendingClick = false;
    }
}
