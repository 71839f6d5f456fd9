/*
 * Refreshes the structure items from the market entity, pairing item i with STRUCTURE_TYPES[i].
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UIMarketStructurePanel : UIComponent
{
    /// <summary>
    /// This order must match the order of the item children, and more than five items would run
    /// past the array.
    /// </summary>
    private static readonly Type[] STRUCTURE_TYPES = new Type[]
    {
        typeof(CheckoutEntity),
        typeof(CartStationEntity),
        typeof(ParkingEntity),
        typeof(SupplierEntity),
        typeof(StaffRoomEntity)
    };

    private List<UIMarketStructureItem> m_Items;
    
    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_Items = GetComponentsInChildren<UIMarketStructureItem>().ToList();
        base.Init(canvas, active);
    }

    public void Invaliddate()
    {
        MarketEntity entity = GameManager.GetInstance().Market.Entity;
        int length = m_Items.Count;

        for (int i = 0; i < length; i++)
        {
            int globalUpgradeLevel = entity.GetGlobalStructureUpgradeLevel(STRUCTURE_TYPES[i]);

            // A level of -1 or lower hides the item and skips its update; otherwise the item is
            // refreshed with the entity's level as the market level.
            m_Items[i].gameObject.SetActive(globalUpgradeLevel > -1);

            if (globalUpgradeLevel > -1)
            {
                m_Items[i].UpdateStatus(globalUpgradeLevel, entity.Level);
            }
        }
    }
}
