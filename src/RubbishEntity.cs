/*
 * Rubbish data record that adds the rubbish type to element data.
 */
using System;
using UnityEngine;

[Serializable]
public class RubbishEntity : ElementEntity
{
    [SerializeField]
    private RubbishTag m_Type;

    public RubbishTag Type
    {
        get { return m_Type; }
        set { m_Type = value; }
    }
}
