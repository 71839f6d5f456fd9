/*
 * Runs a timed rain event in which footprints and mud are randomly dropped by customers inside the
 * market, and each cleanup raises Progress. A rain effect is placed on the screen canvas while the
 * event runs. The rubbish target Count comes from the market level. The reward is happiness equal
 * to Progress on success, or Count otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CleaningDay : SpecialEvent
{
    /// <summary>
    /// Indexed by market level minus one. For example, level 1 gives 5 and level 3 gives 20.
    /// </summary>
    private static readonly int[] RUBBISH_COUNT = new int[] { 5, 10, 20, 30, 40, 40 };
    /// <summary>
    /// The chance per timer update that a piece of rubbish is dropped.
    /// </summary>
    private const float RUBBISH_DROP_FREQUENCY = 0.4f;
    private static readonly RubbishTag[] RUBBISH_TYPES =  new RubbishTag[] { RubbishTag.FOOTPRINTS, RubbishTag.MUD };
    private static Dictionary<ProductGroup, int> PRODUCTS;

    private Effect m_EffectRain;

    public CleaningDay()
    {
    }

    public override SpecialEventTag GetTag()
    {
        return SpecialEventTag.CLEANING_DAY;
    }
    public override void Init()
    {
        base.Init();

        Count = RUBBISH_COUNT[Singleton<GameManager>.GetInstance().Market.Level - 1];

        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_EVENT_RAIN, false, 1f);
    }
    public override void OnStart()
    {
        base.OnStart();

        m_EffectRain = Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.RAIN, Vector3.zero, UI.GetInstance().CanvasScreen.transform, 0.0f);
        m_EffectRain.TryGetRectTransform().anchoredPosition = Vector3.zero;
        // Made the first sibling so the rain draws behind the rest of the screen UI.
        m_EffectRain.transform.SetAsFirstSibling();
        m_EffectRain.Play();

        // Unsubscribed in OnEnd so that cleanups after the event no longer count.
        Singleton<ElementManager>.GetInstance().OnRubbishCleanUpEvent += OnRubbishCleanUpEvent;
    }
    public override void OnEnd(bool success)
    {
        base.OnEnd(success);

        m_EffectRain.Destroy(false);

        Singleton<ElementManager>.GetInstance().OnRubbishCleanUpEvent -= OnRubbishCleanUpEvent;
    }
    public override void OnTimerUpdate(float time, float duration)
    {
        base.OnTimerUpdate(time, duration);

        int totalElementCount = Singleton<ElementManager>.GetInstance().GetElementCount<Rubbish>();
        // Drops stop once rubbish on the floor plus rubbish already cleaned reaches Count. For
        // example, with Count 10, 4 pieces lying around and Progress 6, nothing more is dropped.
        if (Random.value > RUBBISH_DROP_FREQUENCY || (totalElementCount + Progress) >= Count)
        {
            return;
        }

        Customer customer = Singleton<ActorManager>.GetInstance().Customers.Where(ActorExtensions.InsideMarket).Random();
        if (customer == null)
        {
            return;
        }

        RubbishTag type = RUBBISH_TYPES.Random();

        Singleton<SoundManager>.GetInstance().Play(type == RubbishTag.MUD ? SoundTag.FX_RUBBISH_DROP_ORGANIC : SoundTag.FX_RUBBISH_DROP, false, 1f);
        Singleton<ElementManager>.GetInstance().CreateRubbish(customer, type);
    }

    private void OnRubbishCleanUpEvent(Rubbish rubbish, bool isAutoClean)
    {
        Progress++;
    }

    public override PresentTag GetPresentTag()
    {
        return IsSuccessful ? PresentTag.CLEANING_DAY_SUCCESS : PresentTag.CLEANING_DAY_FAIL;
    }
    public override Quantity[] GetReward()
    {
        return new Quantity[] { new Quantity(Currency.HAPPINESS, IsSuccessful ? Progress : Count) };
    }
}
