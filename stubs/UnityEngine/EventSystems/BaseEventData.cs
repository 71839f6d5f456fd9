// Headless UnityEngine stand-in: event data tied to an EventSystem (select, deselect).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity's, this stub has no selectedObject or currentInputModule.
    /// </summary>
    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }
}
