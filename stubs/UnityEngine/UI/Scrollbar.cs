// Headless UnityEngine stand-in: a scrollbar: value in [0, 1], handle size and its event; a drag moves it by the
// pointer's delta over the free length.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private Direction m_Direction = Direction.LeftToRight;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private float m_Size = 0.2f;
        [SerializeField]
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private void Set(float input, bool sendCallback)
        {
            float currentValue = value;
            m_Value = Mathf.Clamp01(input);
            if (currentValue == value)
            {
                return;
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(value);
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }

        /// <summary>
        /// This body is empty here. Unity records where on the handle the press began, and its
        /// OnDrag sets the value from the pointer's local position rather than by adding deltas.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            bool vertical = m_Direction == Direction.BottomToTop || m_Direction == Direction.TopToBottom;
            bool reverse = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
            var rect = ((RectTransform)transform).rect;
            float free = (vertical ? rect.height : rect.width) * (1f - m_Size);
            if (free <= 0f)
            {
                return;
            }
            float delta = (vertical ? eventData.delta.y : eventData.delta.x) / free;
            value = m_Value + (reverse ? -delta : delta);
        }
    }
}
