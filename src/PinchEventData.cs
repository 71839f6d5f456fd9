using UnityEngine;
using UnityEngine.EventSystems;

// NOTE: A two-finger pinch: where it is centred and how far the fingers are apart now and at its start.
public class PinchEventData : BaseEventData
{
    public PinchEventData(EventSystem eventSystem) : base(eventSystem)
    {
    }

    public Vector2 Center { get; set; }

    public float StartDistance { get; set; }

    public float Distance { get; set; }

    public float Scale
    {
        get { return StartDistance > 0f ? Distance / StartDistance : 1f; }
    }
}
