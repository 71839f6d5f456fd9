// Headless UnityEngine stand-in: not a Unity type. The host's pointer: taps, holds and drags on an object it names (UI or
// world), dispatched as Unity's touch input module does (enter, down, potential drag, begin/drag, up, click, drop, end
// drag, exit) through ExecuteEvents; no raycast: the named object is the hit. And typing into the focused InputField.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Headless
    {
        private const float DOUBLE_CLICK_TIME = 0.3f;

        private static PointerEventData s_Pointer;
        private static GameObject s_PointerTarget;
        private static GameObject s_LastPress;
        private static float s_LastClickTime = float.MinValue;

        // NOTE: Whether a pointer can hit the object: active, and no CanvasGroup above it blocks raycasts.
        public static bool CanPoint(GameObject target)
        {
            return target != null && target.activeInHierarchy && CanvasGroup.Allows(target, true);
        }

        // NOTE: Press and release on the object: enter, down, (potential drag), up, click, exit. False if it cannot be hit.
        public static bool Tap(GameObject target)
        {
            if (!PointerDown(target))
            {
                return false;
            }
            PointerUp(target);
            return true;
        }

        // NOTE: Press on the object and keep it pressed (for a hold: PointerDown, Run(seconds), PointerUp).
        public static bool PointerDown(GameObject target)
        {
            if (s_Pointer != null)
            {
                Release(null, false);
            }
            if (!CanPoint(target))
            {
                return false;
            }
            var position = ScreenPosition(target);
            var data = new PointerEventData(EventSystem.current);
            data.pointerId = 0;
            data.button = PointerEventData.InputButton.Left;
            data.position = position;
            data.pressPosition = position;
            data.delta = Vector2.zero;
            data.eligibleForClick = true;
            data.useDragThreshold = true;
            data.dragging = false;
            data.pointerCurrentRaycast = Hit(target, position);
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            s_Pointer = data;
            s_PointerTarget = target;

            Enter(data, target);
            DeselectIfSelectionChanged(target, data);
            var pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            }
            float time = Time.unscaledTime;
            data.clickCount = pressed != null && pressed == s_LastPress && time - s_LastClickTime < DOUBLE_CLICK_TIME ? 2 : 1;
            data.clickTime = time;
            data.pointerPress = pressed;
            data.rawPointerPress = target;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            }
            return true;
        }

        // NOTE: Release the pointer over the object: up, then click (as Unity, however long it was held, unless click is
        // false or a drag began), exit. Without a pending press it presses first.
        public static bool PointerUp(GameObject target, bool click = true)
        {
            if (s_Pointer == null && !PointerDown(target))
            {
                return false;
            }
            Release(target ?? s_PointerTarget, click);
            return true;
        }

        // NOTE: Press on the object, move by delta in steps (a frame each), release; handlers up the hierarchy get potential
        // drag, begin drag, drag and end drag; the drop goes to dropTarget (and its parents) if given. As a finger moves
        // smoothly, the drag begins once it has moved the drag threshold: that first move comes before the steps.
        public static bool Drag(GameObject target, Vector2 delta, int steps = 10, GameObject dropTarget = null)
        {
            if (!PointerDown(target))
            {
                return false;
            }
            var data = s_Pointer;
            float threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10f;
            var moves = new List<Vector2>();
            var rest = delta;
            if (data.pointerDrag != null && data.useDragThreshold && delta.magnitude > threshold)
            {
                moves.Add(delta.normalized * threshold);
                rest -= moves[0];
            }
            steps = Mathf.Max(1, steps);
            for (int i = 0; i < steps; i++)
            {
                moves.Add(rest / steps);
            }
            Step(1);
            for (int i = 0; i < moves.Count && s_Pointer == data; i++)
            {
                var step = moves[i];
                data.position += step;
                data.delta = step;
                var over = i == moves.Count - 1 && dropTarget != null ? dropTarget : target;
                data.pointerCurrentRaycast = Hit(over, data.position);
                if (data.pointerDrag != null)
                {
                    if (!data.dragging && (!data.useDragThreshold || (data.pressPosition - data.position).sqrMagnitude >= threshold * threshold * 0.999f))
                    {
                        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                        data.dragging = true;
                    }
                    if (data.dragging)
                    {
                        if (data.pointerPress != data.pointerDrag)
                        {
                            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                            data.eligibleForClick = false;
                            data.pointerPress = null;
                            data.rawPointerPress = null;
                        }
                        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                    }
                }
                Step(1);
            }
            if (s_Pointer == data)
            {
                data.delta = Vector2.zero;
                Release(dropTarget, true);
            }
            return true;
        }

        // NOTE: Not Unity: the host's "type TEXT": sets the focused InputField's text, then ends the edit (onEndEdit).
        public static bool TypeText(string text)
        {
            var field = InputField.Focused;
            if (field == null)
            {
                return false;
            }
            field.text = text;
            field.DeactivateInputField();
            return true;
        }

        private static void Release(GameObject over, bool click)
        {
            var data = s_Pointer;
            s_Pointer = null;
            s_PointerTarget = null;
            data.pointerCurrentRaycast = over != null ? Hit(over, data.position) : new RaycastResult();
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (click && data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                s_LastPress = data.pointerPress;
                s_LastClickTime = data.clickTime;
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            else if (data.pointerDrag != null && data.dragging && over != null)
            {
                ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;
            foreach (var hovered in data.hovered.ToArray())
            {
                ExecuteEvents.Execute(hovered, data, ExecuteEvents.pointerExitHandler);
            }
            data.hovered.Clear();
            data.pointerEnter = null;
        }

        private static void Enter(PointerEventData data, GameObject target)
        {
            data.pointerEnter = target;
            for (var t = target.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }

        // NOTE: As Unity's input module: pressing something else than the selection deselects it (an InputField ends its edit).
        private static void DeselectIfSelectionChanged(GameObject target, BaseEventData data)
        {
            var selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(target);
            var eventSystem = EventSystem.current;
            if (eventSystem != null)
            {
                if (selectHandler != eventSystem.currentSelectedGameObject)
                {
                    eventSystem.SetSelectedGameObject(null, data);
                }
                return;
            }
            var focused = InputField.Focused;
            if (focused != null && selectHandler != focused.gameObject)
            {
                focused.DeactivateInputField();
            }
        }

        // NOTE: No camera projection headless: an object's screen position is its world position's x and y.
        private static Vector2 ScreenPosition(GameObject target)
        {
            var position = target.transform.position;
            return new Vector2(position.x, position.y);
        }

        private static RaycastResult Hit(GameObject target, Vector2 position)
        {
            var hit = new RaycastResult();
            hit.gameObject = target;
            hit.screenPosition = position;
            hit.worldPosition = target.transform.position;
            hit.worldNormal = -target.transform.forward;
            hit.distance = 0f;
            return hit;
        }
    }
}
