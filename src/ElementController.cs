/*
 * Turns pointer input from the event system into selection, click and drag actions on Elements.
 * Clicks and long presses find the Element under the pointer and update the Selector. Clicks on
 * other objects are passed to OnObjectClickEvent. A drag moves an element only if that element was
 * already selected and movement-enabled when the drag began. m_CurrentElement and m_IsDragging
 * carry that decision from OnBeginDrag through OnDrag to OnEndDrag, and drag positions come from
 * ground raycasts turned into map cells.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ElementController : InputEventHandler {
    public delegate void OnElementDragListener(Element element);
    public delegate void OnObjectClickListener(GameObject clickedObject, int layer);
    public event OnElementDragListener OnElementBeginDragEvent;
    public event OnElementDragListener OnElementDragEvent;
    public event OnElementDragListener OnElementEndDragEvent;
    public event OnObjectClickListener OnObjectClickEvent;
    public LayerMask GroundLayerMask {
        get {
            // A mask of 0 is treated as not yet resolved, so the ground mask is looked up on first
            // read and cached after that.
            if(m_GroundLayerMask == 0) {
                this.m_GroundLayerMask = Layers.GetMask(Layers.GROUND);
            }
            return this.m_GroundLayerMask;
        }
    }

    private LayerMask m_GroundLayerMask;
    private Element m_CurrentElement;
    private bool m_IsDragging;

    public override void OnPointerClick(PointerEventData eventData) {
        base.OnPointerClick(eventData);
        // Multi-touch input is ignored here, so a gesture never selects or clicks anything.
        if(Inputs.IsMultiTouch) {
            return;
        }
        // The previous element is kept so that clicking empty space clears the selection only when
        // an element was current before.
        var oldElement = m_CurrentElement;
        m_CurrentElement = TryGetEventObject<Element>();
        // A click that ends a drag leaves the selection unchanged, but the element's OnClick below
        // still runs.
        if (m_CurrentElement && m_CurrentElement.IsSelectionEnabled () && !eventData.dragging) {
			Selector.GetInstance().ChangeSelection(m_CurrentElement);
		} else if (!m_CurrentElement && oldElement) {
			Selector.GetInstance().ChangeSelection(null);
		}
        if(m_CurrentElement) {
            m_CurrentElement.OnClick();
        }
        else if(eventData.pointerCurrentRaycast.gameObject != null && OnObjectClickEvent != null) {
            OnObjectClickEvent(eventData.pointerCurrentRaycast.gameObject, eventData.pointerCurrentRaycast.gameObject.layer);
        }
    }

    public override void OnPointerLongPress(PointerEventData eventData) {
        base.OnPointerLongPress(eventData);
        if(Inputs.IsMultiTouch) {
            return;
        }
        m_CurrentElement = TryGetEventObject<Element>();
		// A long press passes 1 to both IsSelectionEnabled and ChangeSelection, where a click uses
		// their defaults.
		if (m_CurrentElement && m_CurrentElement.IsSelectionEnabled (1) && !eventData.dragging) {
			Selector.GetInstance().ChangeSelection(m_CurrentElement, 1);
		}
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        base.OnBeginDrag(eventData);
        m_CurrentElement = TryGetEventObject<Element>();
        // If this is false, OnDrag and OnEndDrag do nothing for the rest of this gesture.
        m_IsDragging = m_CurrentElement
            && Selector.GetInstance().IsSelected(m_CurrentElement)
            && m_CurrentElement.IsMovementEnabled();
        if(m_IsDragging) {
            OnElementBeginDrag(m_CurrentElement);
        }
    }

    public override void OnDrag(PointerEventData eventData) {
        base.OnDrag(eventData);
        Vector2 position;
        // Clamping pins the element to the nearest cell inside the map when the pointer goes past
        // an edge. The drag event fires only if TryMoveElement reports success.
        if(m_IsDragging && TryGetElementPositionFromEvent(eventData, out position, true)
            && ElementManager.GetInstance().TryMoveElement(m_CurrentElement, position)) {
            OnElementDrag(m_CurrentElement);
        }
    }

    public override void OnEndDrag(PointerEventData eventData) {
        base.OnEndDrag(eventData);
        if(m_IsDragging) {
            OnElementEndDrag(m_CurrentElement);
            // Resetting the flag makes the next drag qualify again in OnBeginDrag.
            m_IsDragging = false;
        }
    }
    
    private void OnElementBeginDrag(Element element) {
        if(OnElementBeginDragEvent != null) {
            OnElementBeginDragEvent(element);
        }
    }

    private void OnElementDrag(Element element) {
        if(OnElementDragEvent != null) {
            OnElementDragEvent(element);
        }
    }

    private void OnElementEndDrag(Element element) {
        if(OnElementEndDragEvent != null) {
            OnElementEndDragEvent(element);
        }
    }

    // NOTE: The map cell under the pointer (WorldRaycaster on the ground); clamp keeps it within the map. False and
    // (-1, -1) when the pointer is not over the ground or, unclamped, off the map.
    public bool TryGetElementPositionFromEvent(PointerEventData eventData, out Vector2 position, bool clamp = false) {
        List<RaycastResult> hits;
        if(Raycast(eventData, out hits, GroundLayerMask)) {
            Vector3 point = hits[0].worldPosition;
            // Floor rounds toward negative infinity, so a hit at (3.7, 0, -0.2) gives cell (3,
            // -1), which is returned only if the map's bounds include it.
            Vector2 cell = new Vector2(Mathf.Floor(point.x), Mathf.Floor(point.z));
            ElementMap map = ElementManager.GetInstance().Map;
            if(clamp) {
                cell = map.GetPositionWithinBounds(cell);
            }
            if(map.IsWithinBounds(cell)) {
                position = cell;
                return true;
            }
        }
        position = new Vector2(-1, -1);
        return false;
    }

    /// <summary>
    /// Applies the same selection and OnClick logic as OnPointerClick for calls made from code. It
    /// skips the multi-touch and drag checks and does not forward object clicks. Passing null
    /// clears the selection when an element was current.
    /// </summary>
    public void PerformClick(Element element) {
        var oldElement = m_CurrentElement;
        m_CurrentElement = element;
		if (m_CurrentElement && m_CurrentElement.IsSelectionEnabled ()) {
			Selector.GetInstance().ChangeSelection(m_CurrentElement);
		} else if (!m_CurrentElement && oldElement) {
			Selector.GetInstance().ChangeSelection(null);
		}
        if(m_CurrentElement) {
            m_CurrentElement.OnClick();
        }
    }
}
