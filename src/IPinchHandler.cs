/*
 * Receives each update of an ongoing pinch through Unity's event system.
 */
using UnityEngine.EventSystems;

public interface IPinchHandler : IEventSystemHandler
{
    void OnPinch(PinchEventData eventData);
}
