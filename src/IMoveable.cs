using UnityEngine;

// NOTE: What can be moved on the map in construction mode (MoveEvent carries it).
public interface IMoveable
{
    bool IsMovementEnabled();

    void OnMove(Vector3 fromPosition, Vector3 toPosition);

    Vector3 GetPosition();
}
