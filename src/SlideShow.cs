/*
 * Serialized slide show: one SlideShowTag and its pages in list order. Count is the page count,
 * and Items returns the list object itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SlideShow
{
    [SerializeField]
    private SlideShowTag m_Type;

    [SerializeField]
    private List<SlideShowItem> m_Items = new List<SlideShowItem>();

    public SlideShowTag Type
    {
        get { return m_Type; }
    }

    public List<SlideShowItem> Items
    {
        get { return m_Items; }
    }

    public int Count
    {
        get { return m_Items.Count; }
    }
}
