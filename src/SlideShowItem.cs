using System;
using UnityEngine;

// NOTE: A page of a slide show: its text key and the animation prefab under Prefabs/SlideShows/.
[Serializable]
public class SlideShowItem
{
    [SerializeField]
    private string m_TextId;

    [SerializeField]
    private string m_PrefabId;

    public string TextId
    {
        get { return m_TextId; }
    }

    public string PrefabId
    {
        get { return m_PrefabId; }
    }
}
