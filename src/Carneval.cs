using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: Clowns visit the market and play their jokes on the shelves; tap them until they leave. Every clown that
// goes counts; those still there when the time is up leave then.
public class Carneval : SpecialEvent
{
    private const int CLOWNS_MIN = 1;
    private const int REWARD_POINTS_PER_CLOWN = 10;

    private readonly List<Clown> m_Clowns = new List<Clown>();

    public override SpecialEventTag GetTag()
    {
        return SpecialEventTag.CARNEVAL;
    }

    public override void Init()
    {
        base.Init();

        Count = Mathf.Max(CLOWNS_MIN, MarketLevel - 1);
    }

    public override void OnStart()
    {
        base.OnStart();

        m_Clowns.Clear();
        m_Clowns.AddRange(Singleton<ActorManager>.GetInstance().Controller.SpawnClowns(Count));
        m_Clowns.ForEach(c => c.OnClownLeaveMarketEvent += OnClownLeaveMarket);
    }

    public override void OnEnd(bool success)
    {
        base.OnEnd(success);

        foreach (Clown clown in m_Clowns.Where(c => c != null))
        {
            clown.OnClownLeaveMarketEvent -= OnClownLeaveMarket;
            clown.OnCarnevalEventEnd();
        }
        m_Clowns.Clear();
    }

    private void OnClownLeaveMarket(Clown clown)
    {
        Progress++;
    }

    public override Quantity[] GetReward()
    {
        return new Quantity[] { new Quantity(Currency.GARDEREN_POINTS, REWARD_POINTS_PER_CLOWN * Count) };
    }
}
