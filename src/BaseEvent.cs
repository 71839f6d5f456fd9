using UnityEngine;

/// <summary>
/// Base event - signal/slot.
/// </summary>
public class BaseEvent
{

}
