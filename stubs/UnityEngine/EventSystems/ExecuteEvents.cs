// Headless UnityEngine stand-in: sends an event to the handlers (active and enabled components) of an object or its
// parents. Execute<T> works for any IEventSystemHandler, the game's own handler interfaces included.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's ExecuteEvents also provides moveHandler, submitHandler, cancelHandler, scrollHandler
    /// and updateSelectedHandler; this stub declares those handler interfaces but gives no functors
    /// for them, so callers must pass their own EventFunction.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        private static readonly EventFunction<IPointerEnterHandler> s_PointerEnterHandler = (h, e) => h.OnPointerEnter(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IPointerExitHandler> s_PointerExitHandler = (h, e) => h.OnPointerExit(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler = (h, e) => h.OnPointerDown(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler = (h, e) => h.OnPointerUp(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler = (h, e) => h.OnPointerClick(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IInitializePotentialDragHandler> s_InitializePotentialDragHandler = (h, e) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IBeginDragHandler> s_BeginDragHandler = (h, e) => h.OnBeginDrag(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IDragHandler> s_DragHandler = (h, e) => h.OnDrag(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IEndDragHandler> s_EndDragHandler = (h, e) => h.OnEndDrag(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<IDropHandler> s_DropHandler = (h, e) => h.OnDrop(ValidateEventData<PointerEventData>(e));
        private static readonly EventFunction<ISelectHandler> s_SelectHandler = (h, e) => h.OnSelect(e);
        private static readonly EventFunction<IDeselectHandler> s_DeselectHandler = (h, e) => h.OnDeselect(e);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return s_PointerEnterHandler; } }

        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return s_PointerExitHandler; } }

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDownHandler; } }

        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUpHandler; } }

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClickHandler; } }

        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return s_InitializePotentialDragHandler; } }

        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDragHandler; } }

        public static EventFunction<IDragHandler> dragHandler { get { return s_DragHandler; } }

        public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDragHandler; } }

        public static EventFunction<IDropHandler> dropHandler { get { return s_DropHandler; } }

        public static EventFunction<ISelectHandler> selectHandler { get { return s_SelectHandler; } }

        public static EventFunction<IDeselectHandler> deselectHandler { get { return s_DeselectHandler; } }

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            var result = data as T;
            if (result == null)
            {
                throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data != null ? data.GetType().ToString() : "null", typeof(T)));
            }
            return result;
        }

        // NOTE: Every active and enabled handler of the object gets the event; an exception is logged, not thrown.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = GetEventList<T>(target);
            foreach (var handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        // NOTE: The first object from the root up its parents that handles the event gets it; returns that object.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }
            for (var t = root.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return GetEventList<T>(go).Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }
            for (var t = root.transform; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> GetEventList<T>(GameObject go) where T : IEventSystemHandler
        {
            var results = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return results;
            }
            foreach (var component in go.m_Components.ToArray())
            {
                if (!(component is T))
                {
                    continue;
                }
                var behaviour = component as Behaviour;
                if (behaviour == null || behaviour.isActiveAndEnabled)
                {
                    results.Add((T)(object)component);
                }
            }
            return results;
        }
    }
}
