// Headless UnityEngine stand-in: the OnCancel event handler interface.
namespace UnityEngine.EventSystems
{
    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }
}
