using System.Collections.Generic;
using System.Linq;

// NOTE: Runaway pugs roam the market and leave their marks; tap each one to catch it. Bigger markets get more pugs.
// Caught pugs and those still free when the time is up run off the map.
public class PugHunt : SpecialEvent
{
    private const int REWARD_POINTS_PER_PUG = 10;

    private readonly List<Pug> m_Pugs = new List<Pug>();

    public override SpecialEventTag GetTag()
    {
        return SpecialEventTag.PUG_HUNT;
    }

    public override void Init()
    {
        base.Init();

        Count = MarketLevel;
    }

    public override void OnStart()
    {
        base.OnStart();

        m_Pugs.Clear();
        m_Pugs.AddRange(Singleton<ActorManager>.GetInstance().Controller.SpawnPugs(Count));
        m_Pugs.ForEach(p => p.OnPugCaughtEvent += OnPugCaught);
    }

    public override void OnEnd(bool success)
    {
        base.OnEnd(success);

        foreach (Pug pug in m_Pugs.Where(p => p != null))
        {
            pug.OnPugCaughtEvent -= OnPugCaught;
            if (!pug.IsCaught)
            {
                pug.Leave();
            }
        }
        m_Pugs.Clear();
    }

    private void OnPugCaught(Pug pug)
    {
        Progress++;
    }

    public override Quantity[] GetReward()
    {
        return new Quantity[] { new Quantity(Currency.GARDEREN_POINTS, REWARD_POINTS_PER_PUG * Count) };
    }
}
