/*
 * Shows one UIRequiredResourceItem per Quantity. It reuses its items and clones the first one when
 * more are needed, and it hides the items it does not use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: The resources a cost needs, one UIRequiredResourceItem each (clones of the first; the rest hidden).
public class UIRequiredResourcePanel : MonoBehaviour
{
    private readonly List<UIRequiredResourceItem> m_Items = new List<UIRequiredResourceItem>();

    public void Set(IEnumerable<Quantity> quantities)
    {
        // A null input becomes an empty list, which hides every item.
        List<Quantity> list = quantities != null ? quantities.ToList() : new List<Quantity>();
        if (m_Items.Count == 0)
        {
            // The first call collects the child items, including inactive ones, and at least one
            // must exist to act as the template.
            m_Items.AddRange(GetComponentsInChildren<UIRequiredResourceItem>(true));
        }
        UIRequiredResourceItem template = m_Items[0];
        while (m_Items.Count < list.Count)
        {
            GameObject clone = Instantiate(template.gameObject);
            // Passing false keeps the clone's local layout values under the shared parent.
            clone.transform.SetParent(template.transform.parent, false);
            m_Items.Add(clone.GetComponent<UIRequiredResourceItem>());
        }
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].gameObject.SetActive(i < list.Count);
            if (i < list.Count)
            {
                m_Items[i].Set(list[i].Currency, list[i].Amount);
            }
        }
    }
}
