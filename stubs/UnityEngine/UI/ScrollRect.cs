// Headless UnityEngine stand-in: a scroll view. The normalized position is kept as state (0 = left/bottom, 1 = right/top);
// setting it moves the content where the content is larger than the viewport. A drag moves content.anchoredPosition by
// the pointer's delta along the enabled axes (held inside the scrollable range unless Unrestricted) and updates the
// normalized position; velocity and inertia follow in LateUpdate. Content sizes come from its rect (there is no layout
// pass).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this one has no scroll-wheel handling (no IScrollHandler) and no
    /// scrollbar links, so only drags, inertia and the position setters move the content.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private bool m_Vertical = true;
        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField]
        private float m_Elasticity = 0.1f;
        [SerializeField]
        private bool m_Inertia = true;
        [SerializeField]
        private float m_DecelerationRate = 0.135f;
        [SerializeField]
        private RectTransform m_Viewport;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PointerStartCursor;
        private Vector2 m_ContentStartPosition;
        private Vector2 m_PrevPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        public float elasticity
        {
            get { return m_Elasticity; }
            set { m_Elasticity = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public float decelerationRate
        {
            get { return m_DecelerationRate; }
            set { m_DecelerationRate = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector2 normalizedPosition
        {
            // The stored value is returned, so content moved by other means leaves it stale. Unity
            // derives it from the content and view bounds on each read.
            get { return m_NormalizedPosition; }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(value, 1); }
        }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            float hidden, contentMin, viewMin;
            // Unity also zeroes the velocity on an axis it moves here. This stub leaves m_Velocity
            // as it was, so inertia can carry on after the set.
            if (Measure(axis, out hidden, out contentMin, out viewMin) && hidden > 0f)
            {
                float target = viewMin - value * hidden;
                var local = m_Content.localPosition;
                local[axis] += target - contentMin;
                m_Content.localPosition = local;
            }
            SetNormalized(axis, value);
        }

        private void SetNormalized(int axis, float value)
        {
            if (m_NormalizedPosition[axis] == value)
            {
                return;
            }
            var position = m_NormalizedPosition;
            position[axis] = value;
            m_NormalizedPosition = position;
            // This fires at once on each change. Unity raises onValueChanged from LateUpdate after
            // the content or bounds changed.
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }

        // NOTE: Along an axis, in the viewport's space: how much of the content is hidden, and where content and view start.
        private bool Measure(int axis, out float hidden, out float contentMin, out float viewMin)
        {
            hidden = contentMin = viewMin = 0f;
            var view = viewRect;
            if (m_Content == null || view == null)
            {
                return false;
            }
            float size = ContentSize(axis);
            var pivotInView = view.InverseTransformPoint(PivotWorldPosition(m_Content));
            contentMin = pivotInView[axis] - m_Content.pivot[axis] * size;
            var viewBounds = view.rect;
            viewMin = viewBounds.min[axis];
            hidden = size - viewBounds.size[axis];
            return true;
        }

        // NOTE: Where the pivot sits as Unity places it: the parent's anchor reference point plus anchoredPosition (which
        // headless is the transform's localPosition x and y).
        private static Vector3 PivotWorldPosition(RectTransform rect)
        {
            var parent = rect.parent as RectTransform;
            if (parent == null)
            {
                return rect.position;
            }
            var parentRect = parent.rect;
            var reference = parentRect.min + Vector2.Scale(parentRect.size, rect.anchorMin + Vector2.Scale(rect.anchorMax - rect.anchorMin, rect.pivot));
            var local = rect.localPosition;
            return parent.TransformPoint(new Vector3(local.x + reference.x, local.y + reference.y, local.z));
        }

        private float ContentSize(int axis)
        {
            return m_Content.rect.size[axis];
        }

        // NOTE: Moves the content (enabled axes only, held in range unless Unrestricted); returns the axes that were held.
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null)
            {
                return;
            }
            var current = m_Content.anchoredPosition;
            for (int axis = 0; axis < 2; axis++)
            {
                bool enabledAxis = axis == 0 ? m_Horizontal : m_Vertical;
                if (!enabledAxis || position[axis] == current[axis])
                {
                    position[axis] = current[axis];
                    continue;
                }
                float moved = position[axis] - current[axis];
                float hidden, contentMin, viewMin;
                if (!Measure(axis, out hidden, out contentMin, out viewMin))
                {
                    continue;
                }
                if (hidden <= 0f)
                {
                    if (m_MovementType != MovementType.Unrestricted)
                    {
                        position[axis] = current[axis];
                        m_Velocity[axis] = 0f;
                    }
                    continue;
                }
                float normalized = (viewMin - (contentMin + moved)) / hidden;
                // Elastic acts like Clamped here and stops at the edge. Unity lets Elastic content
                // pass the edge with a rubber-band effect and springs it back in LateUpdate using
                // elasticity.
                if (m_MovementType != MovementType.Unrestricted && (normalized < 0f || normalized > 1f))
                {
                    float clamped = Mathf.Clamp01(normalized);
                    position[axis] += (normalized - clamped) * hidden;
                    normalized = clamped;
                    m_Velocity[axis] = 0f;
                }
                var anchored = m_Content.anchoredPosition;
                anchored[axis] = position[axis];
                m_Content.anchoredPosition = anchored;
                SetNormalized(axis, normalized);
            }
            m_Content.anchoredPosition = position;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            m_PointerStartCursor = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            // The raw screen-space delta is used here. Unity first converts the pointer into the
            // viewport's local space, so the two differ under canvas scale or rotation.
            SetContentAnchoredPosition(m_ContentStartPosition + (eventData.position - m_PointerStartCursor));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            float deltaTime = Time.unscaledDeltaTime;
            if (deltaTime > 0f)
            {
                if (m_Dragging && m_Inertia)
                {
                    var newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                    m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10f);
                }
                else if (!m_Dragging && m_Inertia && m_Velocity != Vector2.zero)
                {
                    var velocity = m_Velocity;
                    for (int axis = 0; axis < 2; axis++)
                    {
                        velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(velocity[axis]) < 1f)
                        {
                            velocity[axis] = 0f;
                        }
                    }
                    m_Velocity = velocity;
                    SetContentAnchoredPosition(m_Content.anchoredPosition + m_Velocity * deltaTime);
                }
                else if (!m_Inertia)
                {
                    m_Velocity = Vector2.zero;
                }
            }
            m_PrevPosition = m_Content.anchoredPosition;
        }
    }
}
