/*
 * Shows a gift box dialog that credits its rewards as soon as it is set up, then plays an opening
 * animation before the reward can be collected. The PresentTag overload draws random distinct
 * rewards from the present list. The quantity overload credits each non-null quantity through
 * CashManager and fills the UIReward slots. The first click starts AnimRoutine, and a click after
 * it has finished goes to the base click handling. The opened and m_AnimationRunning flags carry
 * this state between OnButtonClick, the coroutine and Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogPresent : UIDialog
{
    public const int BUTTON_POSITIVE = 1;

    private const float EFFECT_SPEED = 10f;

    [SerializeField]
    private Transform m_PresentClosed;
    [SerializeField]
    private Transform m_PresentOpened;
    [SerializeField]
    private Text m_Message;
    [SerializeField]
    private UIReward[] m_Rewards;
    [SerializeField]
    private Transform m_Effect;
    [SerializeField]
    private Effect m_ConfettiEffect;
    [SerializeField]
    private Effect m_Shine;
    [SerializeField]
    private Transform m_PresentCap;
    [SerializeField]
    private Transform m_PresentBottom;
    [SerializeField]
    private Transform m_Reward;

    public AnimationCurve PresentCapSpeed;
    public AnimationCurve PresentCapPositionY;

    private List<PresentEntity> m_PresentEntities;

    private Quantity[] m_RewardQuantities;

    private Vector3 m_StartPos;

    private bool opened;
    private bool m_AnimationRunning;

    /// <summary>
    /// Loaded from "Scriptables/Presents" on first use and cached. GetReward indexes it by the tag
    /// value minus one.
    /// </summary>
    private List<PresentEntity> PresentEntities
    {
        get { return m_PresentEntities ?? (m_PresentEntities = ResourceManager.GetInstance().GetScriptable<PresentListScriptable>("Scriptables/Presents").Data.Items); }
    }
	
    /// <summary>
    /// m_StartPos records the cap's resting position, which AnimRoutine lifts from. The serialized
    /// m_Effect is replaced by the first child transform named "effect", ignoring case, or by null
    /// if there is none.
    /// </summary>
    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        m_StartPos = m_PresentCap.localPosition;
        m_Buttons = GetComponentsInChildren<Button>().ToList();
        m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());
        // Only the first button is wired, and it always reports BUTTON_POSITIVE. The dialog itself
        // decides whether that click opens the box or collects.
        m_Buttons[0].onClick.AddListener(() => OnButtonClick(BUTTON_POSITIVE));
        RectTransform[] transforms = GetComponentsInChildren<RectTransform>(true);
        m_Effect = transforms.FirstOrDefault(t => t.name.ToLower() == "effect");
        m_PresentClosed.SetVisible(true);
        m_PresentOpened.SetVisible(false);
        m_PresentBottom.SetVisible(false);
        opened = false;
    }

    /// <summary>
    /// The one uiSensitive value is passed for all three trailing flags of the base Init. The view
    /// is reset to the closed box so a reused dialog starts unopened.
    /// </summary>
    public virtual void Init(Quantity[] rewards, DialogManager.OnDialogClickListener listener, bool cancelable = true, bool uiSensitive = false)
    {
        Init(listener, cancelable, uiSensitive, uiSensitive, uiSensitive);
        m_PresentClosed.SetVisible(true);
        m_PresentOpened.SetVisible(false);
        m_PresentCap.SetVisible(true);
        m_PresentBottom.SetVisible(false);
        m_Shine.SetVisible(false);
        m_Reward.SetVisible(false);
        m_ConfettiEffect.SetVisible(false);
        opened = false;
        SetReward(rewards);
        // Rewards are credited here rather than on collect, so the currency is granted once Init
        // runs, whether or not the box is later opened.
        if(!m_RewardQuantities.NullOrEmpty())
        {
            m_RewardQuantities.ToList().ForEach(quantity =>
            {
                if(quantity != null)
                {
                    CashManager.GetInstance().DoTransaction(quantity.Currency, quantity.Amount, false);
                }
            });
        }
        m_Message.text = string.Format(LanguageManager.GetInstance().GetString("ui_code_hunter_reward_message"));
        SoundManager.GetInstance().Play(SoundTag.FX_UI_PRESENT_NEW, false, 1f);
    }

    public void Init(PresentTag type, DialogManager.OnDialogClickListener listener, bool cancelable = true, bool uiSensitive = false)
    {
        Init(GetReward(type), listener, cancelable, uiSensitive);
    }

    /// <summary>
    /// While the effect is visible it spins about the z axis at EFFECT_SPEED, which is 10 degrees
    /// per second.
    /// </summary>
    public void Update()
    {
        if (m_Effect.IsVisible())
        {
            m_Effect.Rotate(Vector3.forward, Time.deltaTime * EFFECT_SPEED);
        }
    }

    /// <summary>
    /// Clicks are ignored while the animation runs. Before opening, a click plays the open sound
    /// and starts the animation. After opening, it plays the collect sound and reaches the listener
    /// through the base class.
    /// </summary>
    public override void OnButtonClick(int id)
    {
        if (m_AnimationRunning)
        {
            return;
        }

        if (opened)
        {
            SoundManager.GetInstance().Play(SoundTag.FX_UI_COLLECT);
            base.OnButtonClick(id);
        }
        else
        {
            SoundManager.GetInstance().Play(SoundTag.FX_UI_PRESENT_OPEN);
            StartCoroutine(AnimRoutine());
        }
    }

    /// <summary>
    /// The unmodified array is stored for crediting, so quantities beyond the slot count are still
    /// credited but not shown. With 3 slots and 4 quantities, 3 are displayed and all 4 are
    /// credited. Null or empty input shows one slot with a null quantity.
    /// </summary>
    private void SetReward(params Quantity[] quantites)
    {
        m_RewardQuantities = quantites;
        int length = m_Rewards.Length;
        if(quantites.NullOrEmpty() )
        {
            quantites = new Quantity[1];
        }
        else if (quantites.Length > length)
        {
            quantites = quantites.Take(length).ToArray();
        }
        int count = quantites.Length;
        for (int i = 0; i < length; i++)
        {
            if(count > i)
            {
                m_Rewards[i].gameObject.SetActive(true);
                m_Rewards[i].SetReward(quantites[i]);
            }
            else
            {
                m_Rewards[i].gameObject.SetActive(false);
            }
        }

        HorizontalLayoutGroup group = m_Rewards[0].transform.parent.GetComponent<HorizontalLayoutGroup>();
        // Spacing is 75 only when exactly 3 slots are shown, and 0 otherwise.
        group.spacing = count == 2 ? 0 : count == 3 ? 75 : 0;
    }

    /// <summary>
    /// The tag's numeric value is both the number of rewards and, minus one, the index into the
    /// present list. For example, a tag value of 2 reads entity 1 and yields 2 rewards with
    /// different currencies.
    /// </summary>
    private Quantity[] GetReward(PresentTag type)
    {
        int count = (int)type;
        List<Quantity> result = new List<Quantity>();
        PresentEntity entity = PresentEntities[((int)type) - 1];
        List<Currency> rewards = entity.Rewards;
        for (int i = 0; i < count; i++)
        {
            // ToList makes a fresh list, so the level-based removals below only affect this local
            // copy and never the entity's own Rewards list.
            rewards = rewards.Shuffle().ToList();
            if (Singleton<GameManager>.GetInstance().Market != null)
            {
                if (Singleton<GameManager>.GetInstance().Market.Level < 4)
                {
                    rewards.Remove(Currency.PACKAGES_BACKERY_1);
                    rewards.Remove(Currency.PACKAGES_BACKERY_2);
                    rewards.Remove(Currency.PACKAGES_BACKERY_3);
                    rewards.Remove(Currency.PACKAGES_BACKERY_4);
                }
                if (Singleton<GameManager>.GetInstance().Market.Level < 2)
                {
                    rewards.Remove(Currency.HAPPINESS);
                }
            }
            Currency reward = rewards.First();
            // Reshuffles until the picked currency is not already in the result. At least count
            // distinct currencies must remain after filtering for this loop to end, and at least
            // one for First to succeed.
            while (result.Count > 0 && result.Any(reward_ => reward_.Currency == reward))
            {
                rewards = rewards.Shuffle().ToList();
                reward = rewards.First();
            }
            int amount;
            // The amount depends only on the currency kind: money, garden points, happiness and
            // the five premium materials each read their own entity field, and every other
            // currency uses RewardDefault.
            switch (reward)
            {
                case Currency.MONEY:
                    amount = entity.RewardAmountMoney;
                    break;
                case Currency.GARDEREN_POINTS:
                    amount = entity.RewardAmountLP;
                    break;
                case Currency.HAPPINESS:
                    amount = entity.RewardAmountHappiness;
                    break;
                case Currency.WOOD:
                case Currency.POWER:
                case Currency.GLAS:
                case Currency.ICE:
                case Currency.METAL:
                    amount = entity.RewardAmountPremium;
                    break;
                default:
                    amount = entity.RewardDefault;
                    break;
            }
            PresentEntities[((int)type) - 1] = entity;
            result.Add(new Quantity(reward, amount));
        }
        return result.ToArray();
    }

    /// <summary>
    /// Lifts the cap 150 units over about one second (rate 1), eased by PresentCapSpeed. While
    /// progress is between 0.35 and 0.45, the closed box is swapped for the open bottom and the
    /// shine starts. The reward appears and clicks count as collect only after the loop ends.
    /// </summary>
    private IEnumerator AnimRoutine()
    {
        if (m_AnimationRunning)
        {
            yield break;
        }
        m_AnimationRunning = true;
        Vector3 targetPos = m_StartPos + new Vector3(0f, 150f, 0f);
        m_PresentOpened.SetVisible(true);
        m_Effect.SetVisible(true);
        m_ConfettiEffect.SetVisible(true);
        m_ConfettiEffect.Play();
        float i = 0f;
        float rate = 1f;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            m_PresentCap.localPosition = Vector3.Lerp(m_StartPos, targetPos, PresentCapSpeed.Evaluate(i));
            if (i > 0.35 && i <= 0.45f)
            {
                m_PresentClosed.SetVisible(false);
                m_PresentBottom.SetVisible(true);
                m_Shine.SetVisible(true);
                m_Shine.Play();
            }
            yield return null;
        }
        m_Reward.SetVisible(true);
        opened = true;
        m_AnimationRunning = false;
    }
}
