using System;
using UnityEngine;

// NOTE: A trophy, and the base of the quests: achieved once its progress reaches its count. The kind of its tag and
// its ResId name its texts and icon ("trophy_3_title", "trophy_3_message", "Textures/Achievables/trophy_3").
// A sub tag (a product or customer group number, -1: any) narrows what counts.
[Serializable]
public class AchievableEntity : Entity
{
    private const string ICON_SUFFIX_LOCKED = "_locked";

    [SerializeField]
    private AchievableTag m_Tag;

    [SerializeField]
    private int m_SubTag = -1;

    [SerializeField]
    private int m_ResId;

    [SerializeField]
    private int m_Count = 1;

    [SerializeField]
    private float m_Progress;

    [SerializeField]
    private bool m_Submitted;

    public AchievableTag Tag
    {
        get { return m_Tag; }
    }

    public int SubTag
    {
        get { return m_SubTag; }
    }

    public int ResId
    {
        get { return m_ResId; }
    }

    public int Count
    {
        get { return m_Count; }
    }

    public float Progress
    {
        get { return m_Progress; }
        set { m_Progress = Mathf.Clamp(value, 0f, m_Count); }
    }

    public bool IsPending
    {
        get { return m_Progress < m_Count; }
    }

    // NOTE: Its achievement has been announced.
    public bool IsSubmitted
    {
        get { return m_Submitted; }
        set { m_Submitted = value; }
    }

    public bool Fits(AchievableTag tag, int subTag)
    {
        return m_Tag == tag && (m_SubTag < 0 || m_SubTag == subTag);
    }

    public void Reset()
    {
        m_Progress = 0f;
        m_Submitted = false;
        Noticed = false;
    }

    public string GetTitle()
    {
        return GetString(ResourceManager.STRING_ACHIEVABLE_SUFFIX_TITLE);
    }

    public string GetMessage()
    {
        return string.Format(GetString(ResourceManager.STRING_ACHIEVABLE_SUFFIX_MESSAGE), m_Count);
    }

    public Sprite GetIcon(bool achieved)
    {
        return SpriteLoader.GetInstance().TryGetSprite(ResourceManager.TEXTURE_ACHIEVABLES + m_Tag.GetTypeString() + "_" + m_ResId + (achieved ? string.Empty : ICON_SUFFIX_LOCKED));
    }

    private string GetString(string suffix)
    {
        return LanguageManager.GetInstance().GetString(m_Tag.GetTypeString() + string.Format(suffix, m_ResId));
    }

    public override string ToString()
    {
        return m_Tag + "[" + m_ResId + ", " + m_Progress + "/" + m_Count + "]";
    }
}
