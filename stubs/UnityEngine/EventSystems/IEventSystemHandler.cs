// Headless UnityEngine stand-in: the base of every event handler interface that ExecuteEvents dispatches.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
