using System;
using System.Collections.Generic;
using UnityEngine;

// NOTE: A string to string dictionary that Unity can serialize (set in the inspector): parallel key and value lists.
[Serializable]
public class StringStringDict
{
    [SerializeField]
    private List<string> m_Keys = new List<string>();

    [SerializeField]
    private List<string> m_Values = new List<string>();

    public bool TryGetValue(string key, out string value)
    {
        int index = m_Keys.IndexOf(key);
        value = index >= 0 && index < m_Values.Count ? m_Values[index] : null;
        return value != null;
    }
}
