/*
 * Runs one treasure-hunt event through its life. Init sizes the hunt, OnStart places treasure
 * prefabs under randomly chosen shelves and then listens for construction-mode changes, and OnEnd
 * stops listening and destroys what is left. The list of placed treasures is the shared state. A
 * treasure leaves the list as soon as it is found, so OnEnd destroys only those still hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: Treasures lie hidden under shelves; lifting a shelf (construction mode) uncovers its treasure, which is
// collected there and then (TreasureTag.GetQuantity). Finding them all in time pays a bonus. The kind of a treasure is
// drawn by its frequency.
public class TreasureHunt : SpecialEvent
{
    private const int TREASURES_BASE = 1;
    private const float REVEAL_SECONDS = 2f;
    private const int REWARD_POINTS_PER_TREASURE = 10;

    private readonly List<Treasure> m_Treasures = new List<Treasure>();

    public override SpecialEventTag GetTag()
    {
        return SpecialEventTag.TREASURE_HUNT;
    }

    public override void Init()
    {
        base.Init();

        int shelves = Singleton<ElementManager>.GetInstance().GetElements<Shelf>().Length;
        // Capped by the shelf count because each treasure needs its own shelf: market level 4 with
        // 3 shelves gives min(3, 1 + 4) = 3.
        Count = Mathf.Min(shelves, TREASURES_BASE + MarketLevel);
    }

    public override void OnStart()
    {
        base.OnStart();

        m_Treasures.Clear();

        GameObject prefab = ResourceManager.GetInstance().GetPrefab(ResourceManager.PREFAB_TREASURE);
        // Shelves that already hold a treasure are skipped, so fewer than Count treasures are
        // placed when some shelves are taken.
        foreach (Shelf shelf in Singleton<ElementManager>.GetInstance().GetElements<Shelf>().Where(s => !s.HasTreasure).Shuffle().Take(Count))
        {
            GameObject instance = Instantiate(prefab);
            instance.name = prefab.name;
            instance.transform.SetParent(shelf.transform, false);
            // Parented without keeping the world position and then zeroed, so the treasure sits at
            // the shelf's own origin.
            instance.transform.localPosition = Vector3.zero;

            Treasure treasure = instance.GetComponent<Treasure>();
            treasure.Init(DrawType(), shelf.Position);
            m_Treasures.Add(treasure);
        }

        // Subscribed only once every treasure is placed; OnEnd removes the same handler.
        Singleton<ElementManager>.GetInstance().OnConstructionModeEvent += OnConstructionModeEvent;
    }

    public override void OnEnd(bool success)
    {
        base.OnEnd(success);

        Singleton<ElementManager>.GetInstance().OnConstructionModeEvent -= OnConstructionModeEvent;

        // The null check skips treasures whose objects Unity has already destroyed.
        m_Treasures.Where(t => t != null).ToList().ForEach(t => Destroy(t.gameObject));
        m_Treasures.Clear();
    }

    private void OnConstructionModeEvent(Element element, bool enabled)
    {
        // Reacts only when construction mode turns on for an element that carries a treasure.
        if (!enabled || !element.HasTreasure)
        {
            return;
        }

        Treasure treasure = element.GetComponentInChildren<Treasure>(true);
        m_Treasures.Remove(treasure);

        // the treasure stays where the shelf stood
        treasure.transform.SetParent(element.transform.parent, true);
        treasure.IsActive = true;
        treasure.OnDiscovered(element);
        // Destroyed after REVEAL_SECONDS, which leaves time for the discovery to be seen.
        Destroy(treasure.gameObject, REVEAL_SECONDS);

        Quantity quantity = treasure.Type.GetQuantity();
        CashManager.GetInstance().DoTransaction(quantity);
        Progress++;
    }

    public override Quantity[] GetReward()
    {
        // The bonus scales with Count, not with the treasures found: 3 treasures give 30 points.
        return new Quantity[] { new Quantity(Currency.GARDEREN_POINTS, REWARD_POINTS_PER_TREASURE * Count) };
    }

    private static TreasureTag DrawType()
    {
        TreasureTag[] types = (TreasureTag[])Enum.GetValues(typeof(TreasureTag));
        // Weighted draw: pick a point within the sum of all frequencies, then subtract each
        // frequency in turn until the value reaches zero. If the frequencies were 5, 3, 1 and 1
        // and the value 7.5, subtracting 5 leaves 2.5 and subtracting 3 leaves -0.5, so MEDIUM is
        // drawn.
        float value = UnityEngine.Random.value * types.Sum(t => t.GetFrequency());

        foreach (TreasureTag type in types)
        {
            value -= type.GetFrequency();
            if (value <= 0f)
            {
                return type;
            }
        }

        // Fallback for float rounding that leaves the value just above zero after the last type.
        return types[0];
    }
}
