using System;
using UnityEngine;

// NOTE: A Vector2 that entities save (sizes, part offsets); it converts to and from Vector2.
[Serializable]
public struct SVector2
{
    public float x;
    public float y;

    public SVector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static implicit operator Vector2(SVector2 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public static implicit operator SVector2(Vector2 vector)
    {
        return new SVector2(vector.x, vector.y);
    }
}
