using UnityEngine;

// NOTE: A decor that blows bubbles while it stands in place (not while it is being moved).
public class BubbleMachine : Decor
{
    public override void Init(ElementEntity entity, string name, Vector3 position)
    {
        base.Init(entity, name, position);

        PlayEffect(EffectTag.BUBBLES);
    }

    public override void OnEnterConstructionMode()
    {
        base.OnEnterConstructionMode();

        StopEffect(EffectTag.BUBBLES);
    }

    public override void OnExitConstructionMode()
    {
        base.OnExitConstructionMode();

        PlayEffect(EffectTag.BUBBLES);
    }
}
