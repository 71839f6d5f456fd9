/*
 * Receives the end of a pinch gesture through Unity's event system.
 */
using UnityEngine.EventSystems;

public interface IEndPinchHandler : IEventSystemHandler
{
    void OnEndPinch(PinchEventData eventData);
}
