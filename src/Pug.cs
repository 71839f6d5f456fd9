/*
 * Drives one pug actor through its idle and move callbacks. While roaming it picks a random free
 * position and walks there at a speed drawn between 1.5 and 2. On arrival it sometimes drops pug
 * rubbish inside the market, then goes idle again. A tap catches it, raises OnPugCaughtEvent and
 * switches its intent to leaving. While leaving, each tick heads for the exit, and the pug is
 * deleted near the exit or when the exit is unreachable.
 */
using UnityEngine;

/**
 * A runaway pug of the pug hunt: it roams the market, leaves its marks, and is caught by a tap,
 * after which it runs off the map.
 */
public class Pug : Actor
{
    private const float PUG_SPEED_MIN = 1.5f;
    private const float PUG_SPEED_MAX = 2f;
    private const float RUBBISH_CHANCE = 0.2f;
    private const float EXIT_RANGE = 0.5f;

    private static readonly RubbishTag[] RUBBISH_TYPES = { RubbishTag.PUG_PEE, RubbishTag.PUG_PRINTS, RubbishTag.PUG_BONES, RubbishTag.PUG_POO };

    public delegate void OnPugCaughtListener(Pug pug);

    public event OnPugCaughtListener OnPugCaughtEvent;

    public bool IsCaught { get; private set; }

    public override void Init(ActorEntity entity, string pugName, Vector3 position)
    {
        base.Init(entity, pugName, position);

        IsCaught = false;
        Navigator.Agent.speed = Random.Range(PUG_SPEED_MIN, PUG_SPEED_MAX);
    }

    public override bool IsSelectionEnabled(int level)
    {
        return false;
    }

    public override void OnClick()
    {
        // A pug already caught or already leaving ignores further taps, so the caught event fires
        // at most once per Init.
        if (IsCaught || CurrentIntent == Intent.LEAVE_MAP)
        {
            return;
        }

        IsCaught = true;
        TriggerTapAnimation();
        SetIndicator(IndicatorTag.CHECK_NORTH_EAST, null, false, 2f);

        if (OnPugCaughtEvent != null)
        {
            OnPugCaughtEvent(this);
        }

        Leave();
    }

    // Runs off the map (caught, or the hunt is over).
    public void Leave()
    {
        CurrentIntent = Intent.LEAVE_MAP;
        SetDestination(Singleton<ActorManager>.GetInstance().PositionExit);
    }

    public override float OnIdle()
    {
        if (CurrentIntent == Intent.LEAVE_MAP)
        {
            // Reissues the exit destination on each idle tick, so a leaving pug keeps heading out.
            Leave();
            return DEFAULT_UPDATE_INTERVAL;
        }

        // Uses the free position after SwitchYZ, offset by 0.5 on X and Z.
        SetDestination(Singleton<ElementManager>.GetInstance().GetRandomFreePosition().SwitchYZ() + new Vector3(0.5f, 0f, 0.5f));
        return DEFAULT_UPDATE_INTERVAL;
    }

    public override float OnMove()
    {
        SetAnimationValue(ANIM_VALUE_SPEED, 0.95f + Navigator.RelativeSpeed * 0.05f);

        if (CurrentIntent == Intent.LEAVE_MAP)
        {
            if (IsDestinationInRange(EXIT_RANGE))
            {
                Singleton<ActorManager>.GetInstance().DeleteActor(this);
            }
            return DEFAULT_UPDATE_INTERVAL;
        }

        if (IsDestinationInRange(0f))
        {
            SetAnimationValue(ANIM_VALUE_SPEED, 0f);

            // There is a 20% chance per arrival, so a Random.value of 0.13 passes; the rubbish
            // type is picked uniformly from the four pug types.
            if (Random.value < RUBBISH_CHANCE && this.InsideMarket())
            {
                Singleton<ElementManager>.GetInstance().CreateRubbish(this, RUBBISH_TYPES[Random.Range(0, RUBBISH_TYPES.Length)]);
            }

            CurrentState = State.IDLE;
        }

        return DEFAULT_UPDATE_INTERVAL;
    }

    public override void OnTaregtUnreachable()
    {
        base.OnTaregtUnreachable();

        if (CurrentIntent == Intent.LEAVE_MAP)
        {
            Singleton<ActorManager>.GetInstance().DeleteActor(this);
        }
        else
        {
            CurrentState = State.IDLE;
        }
    }
}
