/*
 * Receives the start of a pinch gesture through Unity's event system.
 */
using UnityEngine.EventSystems;

public interface IBeginPinchHandler : IEventSystemHandler
{
    void OnBeginPinch(PinchEventData eventData);
}
