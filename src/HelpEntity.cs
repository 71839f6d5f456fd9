using System;
using UnityEngine;

// NOTE: One help bubble of the Help data: its texts and pictures (the first of each is the main one, the others are the
// rows below it), where it stands on the screen (x per screen mode 4:3, 16:10, 16:9) and where its pointer and Lukas
// are. A bubble with a follower is followed by the bubble of the next HelpTag.
[Serializable]
public class HelpEntity
{
    [SerializeField]
    private HelpTag m_Item;

    [SerializeField]
    private bool m_HasFollower;

    [SerializeField]
    private string[] m_TextKeys = new string[0];

    [SerializeField]
    private Sprite[] m_Sprites = new Sprite[0];

    [SerializeField]
    private float[] m_ScreenPositionXArray = new float[0];

    [SerializeField]
    private float m_ScreenPositionY = 0.5f;

    [SerializeField]
    private float m_SnapPosition = 0.5f;

    [SerializeField]
    private IsoDirection m_PointerDirection;

    [SerializeField]
    private float m_PointerPosition = 0.5f;

    [SerializeField]
    private bool m_DontShowLukas;

    [SerializeField]
    private LukasPosition m_LukasPosition;

    public HelpTag Item
    {
        get { return m_Item; }
    }

    public bool HasFollower
    {
        get { return m_HasFollower; }
    }

    public string[] TextKeys
    {
        get { return m_TextKeys; }
    }

    public Sprite[] Sprites
    {
        get { return m_Sprites; }
    }

    public float[] ScreenPositionXArray
    {
        get { return m_ScreenPositionXArray; }
    }

    public float ScreenPositionY
    {
        get { return m_ScreenPositionY; }
    }

    public float SnapPosition
    {
        get { return m_SnapPosition; }
    }

    public IsoDirection PointerDirection
    {
        get { return m_PointerDirection; }
    }

    public float PointerPosition
    {
        get { return m_PointerPosition; }
    }

    public bool DontShowLukas
    {
        get { return m_DontShowLukas; }
    }

    public LukasPosition LukasPosition
    {
        get { return m_LukasPosition; }
    }
}
