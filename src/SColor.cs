using System;
using UnityEngine;

// NOTE: A Color that entities save (the colour variants of actors); it converts to and from Color.
[Serializable]
public struct SColor
{
    public float r;
    public float g;
    public float b;
    public float a;

    public SColor(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static implicit operator Color(SColor color)
    {
        return new Color(color.r, color.g, color.b, color.a);
    }

    public static implicit operator SColor(Color color)
    {
        return new SColor(color.r, color.g, color.b, color.a);
    }
}
