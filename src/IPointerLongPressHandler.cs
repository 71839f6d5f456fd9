using UnityEngine.EventSystems;

// NOTE: A press held for a while without moving (InputEventBehaviour detects it).
public interface IPointerLongPressHandler : IEventSystemHandler
{
    void OnPointerLongPress(PointerEventData eventData);
}
