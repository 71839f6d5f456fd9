using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuToggle : UIToggle
{
    public bool Focused { get; private set; }

    private const int NORMAL = 0;
    private const int FOCUSED = 1;

    /// <summary>
    /// First two children of the toggle: index NORMAL is shown while unfocused, FOCUSED while
    /// focused; filled in Init, so Init must run before any other method here.
    /// </summary>
    private Transform[] m_Transforms;

    /// <summary>
    /// Per state, every LocalizedText under that child, inactive ones included; element 0 holds the
    /// tab title and element 1, when present, the tag.
    /// </summary>
    private LocalizedText[][] m_TextLabels;

    private LocalizedText[][] m_TextTags;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        m_Transforms = new Transform[] {
            Toggle.transform.GetChild(0),
            Toggle.transform.GetChild(1),
        };

        m_TextLabels = new LocalizedText[][] {
            m_Transforms[NORMAL].GetComponentsInChildren<LocalizedText>(true),
            m_Transforms[FOCUSED].GetComponentsInChildren<LocalizedText>(true),
        };
    }

    public void Init(int index)
    {
        Init(CanvasTag.SCREEN);
        // Index is zero-based, so index 0 yields key suffix 1.
        string key = "ui_main_menu_tab_" + (index + 1);
        m_TextLabels[NORMAL][0].Key = key;
        m_TextLabels[FOCUSED][0].Key = key;
    }

    /// <summary>
    /// Shows exactly one state child, then moves NewEffect under it and recentres it so the effect
    /// follows the visible state.
    /// </summary>
    public void SetFocused(bool focused)
    {
        Focused = focused;
        m_Transforms[NORMAL].gameObject.SetActive(!focused);
        m_Transforms[FOCUSED].gameObject.SetActive(focused);
        NewEffect.transform.SetParent(m_Transforms[focused ? FOCUSED : NORMAL]);
        NewEffect.transform.localPosition = Vector3.zero;
        if (IsNew)
        {
            NewEffect.Play();
        }else{
            NewEffect.Stop(false);
        }
    }

    public void SetTag(string tag)
    {
        // States with only a title label are left unchanged.
        if (m_TextLabels[NORMAL].Length > 1)
        {
            m_TextLabels[NORMAL][1].text = tag;
        }
        if (m_TextLabels[FOCUSED].Length > 1)
        {
            m_TextLabels[FOCUSED][1].text = tag;
        }
    }

    private void StopEffect()
    {
        NewEffect.Stop(false);
    }
}
