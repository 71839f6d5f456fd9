// Headless UnityEngine stand-in: the event system: the current selection (Select/Deselect) and raycasts. Pointer input
// itself comes from the host through Headless.Tap/PointerDown/PointerUp/Drag.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    [DisallowMultipleComponent]
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField]
        private GameObject m_FirstSelected;
        [SerializeField]
        private bool m_sendNavigationEvents = true;
        [SerializeField]
        private int m_DragThreshold = 10;

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private BaseEventData m_DummyData;

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                int index = s_EventSystems.IndexOf(value);
                if (index >= 0)
                {
                    s_EventSystems.RemoveAt(index);
                    s_EventSystems.Insert(0, value);
                }
            }
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public BaseInputModule currentInputModule
        {
            get { return GetComponent<BaseInputModule>(); }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool isFocused
        {
            get { return true; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        private BaseEventData baseEventDataCache
        {
            get { return m_DummyData ?? (m_DummyData = new BaseEventData(this)); }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in BaseRaycaster.s_Raycasters.ToArray())
            {
                if (raycaster != null && raycaster.IsActive())
                {
                    raycaster.Raycast(eventData, raycastResults);
                }
            }
            var sorted = raycastResults.OrderByDescending(r => r.module != null ? r.module.sortOrderPriority : 0)
                .ThenByDescending(r => r.module != null ? r.module.renderOrderPriority : 0)
                .ThenByDescending(r => r.sortingLayer)
                .ThenByDescending(r => r.sortingOrder)
                .ThenByDescending(r => r.depth)
                .ThenBy(r => r.distance)
                .ThenBy(r => r.index)
                .ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }

        // NOTE: True while the host's pointer (Headless.PointerDown… PointerUp) is over a UI object (one with a RectTransform).
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            var over = Headless.PointerOver;
            return over != null && over.transform is RectTransform;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && m_CurrentSelected == null)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }

        protected virtual void Update()
        {
            if (current != this || m_CurrentSelected == null)
            {
                return;
            }
            ExecuteEvents.Execute(m_CurrentSelected, baseEventDataCache, ExecuteEvents.updateSelectedHandler);
        }

        public override string ToString()
        {
            return "<b>Selected:</b>" + currentSelectedGameObject;
        }
    }
}
