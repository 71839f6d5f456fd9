/*
 * Updates every product group item in the panel from the current market, matching items to product
 * groups by position.
 */
using System.Collections.Generic;
using System.Linq;

public class UIMarketProductGroupPanel : UIComponent
{
    private List<UIMarketProductGroupItem> m_ProductGroups;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        // Collected before base.Init, and only from children active at that moment.
        m_ProductGroups = GetComponentsInChildren<UIMarketProductGroupItem>().ToList();
        base.Init(canvas, active);
    }

    public void SetItemsStatus()
    {
		for (int i = 0; i < m_ProductGroups.Count; i++)
        {
            // Item i stands for ProductGroup value i+1, so item 0 is value 1.
            m_ProductGroups[i].SetStatus((ProductGroup)(i+1), GameManager.GetInstance().Market);
        }

		// Item 15 is forced hidden after the loop, overriding whatever SetStatus chose.
		int LAST_BUTTON_INVISIBLE = 15;
		if (m_ProductGroups.Count > LAST_BUTTON_INVISIBLE) {
			m_ProductGroups[LAST_BUTTON_INVISIBLE].gameObject.SetActive (false);
		}
    }
}
