/*
 * Shows a staff hire dialog with a row of costs and a StaffPreview character. Init(CanvasTag)
 * wires four buttons, prepares the preview and tells the StaffRoom which actor comes next. A
 * shuffle replaces the preview, waves at most once every three seconds, and updates the
 * StaffRoom's NextActorEntity. Resuming the dialog after that setup also shuffles.
 */
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class UIDialogStaff : UIDialog
{
    public const int BUTTON_POSITIVE = 1;
    public const int BUTTON_SHUFFLE = 2;

    private const float WAVE_DELAY_SECONDS = 3;

    private UIReward[] m_Rewards;
    private StaffPreview m_StaffPreview;

    private bool m_Initialized;
    private float m_LastWaveTime;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        m_Buttons = GetComponentsInChildren<Button>().ToList();
        m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());

        m_Buttons[0].onClick.AddListener(() =>
        {
            OnButtonClick(BUTTON_BACKGROUND);
        });

        m_Buttons[1].onClick.AddListener(() =>
        {
            // Button 1 reports id 0, which is distinct from the positive id.
            OnButtonClick(0);
        });

        m_Buttons[2].onClick.AddListener(OnShuffleClick);

        m_Buttons[3].onClick.AddListener(() =>
        {
            OnButtonClick(BUTTON_POSITIVE);
        });

        m_Rewards = GetComponentsInChildren<UIReward>(true);
        m_StaffPreview = GetComponentInChildren<StaffPreview>(true);
        m_StaffPreview.Init();
        m_StaffPreview.Wave();

        // This keeps the StaffRoom's next actor the same as the previewed one.
        Singleton<ElementManager>.GetInstance().StaffRoom.NextActorEntity = m_StaffPreview.Entity;
        m_Initialized = true;
    }

    public virtual void Init(Quantity[] costs, DialogManager.OnDialogClickListener listener = null, bool cancelable = true)
    {
        Init(listener, cancelable);

        SetReward(costs);
    }

    public override void OnResume()
    {
        base.OnResume();

        // The flag stops OnResume from shuffling before Init(CanvasTag) has found the preview.
        if (m_Initialized)
        {
            OnShuffleClick();
        }
    }

    public void OnShuffleClick()
    {
        m_StaffPreview.Shuffle();
        // m_LastWaveTime starts at 0, and the wave in Init does not set it. For example, a shuffle
        // at 10 s waves, one at 12 s does not (2 is not over 3), and one at 13.5 s waves again.
        if (Time.time - m_LastWaveTime > WAVE_DELAY_SECONDS)
        {
            m_LastWaveTime = Time.time;
            m_StaffPreview.Wave();
        }

        Singleton<ElementManager>.GetInstance().StaffRoom.NextActorEntity = m_StaffPreview.Entity;
    }

    /// <summary>
    /// Works like the reward dialogs' slot filling, but the costs are not stored. Two items set the
    /// spacing to -250, three set it to -200, and anything else sets it to 0.
    /// </summary>
    private void SetReward(params Quantity[] quantites)
    {
        int count = m_Rewards.Length;
        if (quantites.NullOrEmpty())
        {
            quantites = new Quantity[1];
        }
        else if (quantites.Length > count)
        {
            quantites = quantites.Take(count).ToArray();
        }

        int found = quantites.Length;

        for (int i = 0; i < count; i++)
        {
            if (found > i)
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
        group.spacing = found == 2 ? -250 : found == 3 ? -200 : 0;
    }
};
