/*
 * Carries one move of an IMoveable from FromPosition to ToPosition; all three values are fixed at
 * construction.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Move event - Handles moveable events.
/// </summary>
public class MoveEvent : BaseEvent
{
    public MoveEvent(IMoveable moveable, Vector3 fromPosition, Vector3 toPosition)
    {
        Moveable = moveable;
        FromPosition = fromPosition;
        ToPosition = toPosition;
    }

    public IMoveable Moveable
    {
        get;
        private set;
    }

    public Vector3 FromPosition
    {
        get;
        private set;
    }

    public Vector3 ToPosition
    {
        get;
        private set;
    }

    public T TryGetObject<T>() where T : IMoveable
    {
        // Gives default(T), which is null for reference types, when Moveable is null or fails the
        // IsTypeOrSubType check, so the cast is never tried on a mismatched type.
        return Moveable != null && Moveable.GetType().IsTypeOrSubType(typeof(T)) ? (T)Moveable : default(T);
    }
}
