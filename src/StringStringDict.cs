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
}
