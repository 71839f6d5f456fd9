using System;
using UnityEngine;

// NOTE: One sprite of an element part and its offset from the part's origin (sprite space).
[Serializable]
public class SpriteLayer
{
    public Sprite Sprite;

    public Vector2 Offset;

    public SpriteLayer()
    {
    }

    public SpriteLayer(Sprite sprite, Vector2 offset)
    {
        Sprite = sprite;
        Offset = offset;
    }
}
