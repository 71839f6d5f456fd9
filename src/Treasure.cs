/*
 * A treasure item with a type and position. Its sprite is chosen by type, and finding it plays a
 * sound that depends on the type.
 */
using System;
using UnityEngine;

public class Treasure : InputEventBehaviour
{
    public TreasureTag Type { get; private set; }
    public Vector3 Position { get; private set; }
    public bool IsActive
    {
        // Reports activeInHierarchy, so a treasure under an inactive parent reads as inactive even
        // after it is set active.
        get {return gameObject.activeInHierarchy;}
        set {
            gameObject.SetActive(value);
            OnActiveStateChanged(value);
        }
    }

    private SpriteRenderer m_SpriteRenderer;
    public SpriteRenderer SpriteRenderer {
        // Finds the first SpriteRenderer in the children on first use, searching inactive children
        // too, and caches it.
        get { return m_SpriteRenderer ?? (m_SpriteRenderer = GetComponentInChildren<SpriteRenderer>(true));  }
    }

    public void Init ( TreasureTag type, Vector3 position , bool isActive = false )
    {
        Type = type;
        Position = position;
        IsActive = isActive;

        // Runs after Type is set, because the sprite path depends on the type.
        Invalidate();
    }

    public void OnActiveStateChanged( bool enabled )
    {}

    public void OnDiscovered(Element element)
    {
        switch(Type)
        {
            case TreasureTag.SMALL:
                // Small finds reuse the money sound with an extra argument of 1.25, while medium
                // finds use that sound's default call.
                Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_COLLECT_MONEY,false,1.25f);
                break;

            case TreasureTag.MEDIUM:
                Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_COLLECT_MONEY);
                break;

            case TreasureTag.CHEST:
                Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_EVENT_TREASURE_LARGE);
                break;

            case TreasureTag.COIN:
                Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_EVENT_TREASURE_COIN);
                break;
        }
    }

    private void Invalidate()
    {
        var sprite = Singleton<SpriteLoader>.GetInstance()
                                        .TryGetSprite($"Textures/Events/Treasure_{(int)Type + 1}");
        SpriteRenderer.sprite = sprite;
    }

    public override string ToString()
    {
        return $"{name}[Type: {Type}]";
    }
}
