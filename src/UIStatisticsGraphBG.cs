/*
 * Holds the background columns of a graph, one per child of this object's first child, each paired
 * with its Text label. Init must run before Texts is read or SetBgCount is called. SetBgCount then
 * shows the first count columns and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStatisticsGraphBG : UIComponent
{
    private readonly List<GameObject> m_Childs = new List<GameObject>();
    public List<Text> Texts = new List<Text>();

    public override void Init(CanvasTag canvas, bool active = true)
    {
        int childCount = this.transform.GetChild(0).childCount;
        m_Childs.Clear();
        Texts.Clear();

        // Texts[i] belongs to m_Childs[i]; an entry is null when that column has no Text.
        for (int i = 0; i < childCount; i++)
        {
            m_Childs.Add(this.transform.GetChild(0).GetChild(i).gameObject);
            Texts.Add(m_Childs[i].GetComponentInChildren<Text>());
        }
        
        base.Init(canvas, active);
    }

    public void SetBgCount(int count)
    {
        // A count at or above the number of columns shows them all; zero or less hides them all.
        for (int i = 0; i < m_Childs.Count; i++)
        {
            if (i < count)
            {
                m_Childs[i].SetActive(true);
            }
            else
            {
                m_Childs[i].SetActive(false);
            }
        }
    }
}
