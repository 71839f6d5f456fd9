using UnityEngine;
using UnityEngine.UI;

// NOTE: A tab button: the Toggle and the NEW effect below it; IsNew plays or stops the effect.
public class UIToggle : UIComponent
{
    private Toggle m_Toggle;
    private Effect m_NewEffect;
    private bool m_IsNew;

    public Toggle Toggle
    {
        get { return m_Toggle ?? (m_Toggle = GetComponentInChildren<Toggle>(true)); }
    }

    public Effect NewEffect
    {
        get { return m_NewEffect ?? (m_NewEffect = GetComponentInChildren<Effect>(true)); }
    }

    public bool IsNew
    {
        get { return m_IsNew; }
        set { OnIsNewChanged(value); }
    }

    public virtual void OnIsNewChanged(bool isNew)
    {
        m_IsNew = isNew;
        if (NewEffect == null)
        {
            return;
        }
        if (isNew)
        {
            NewEffect.Play();
        }
        else
        {
            NewEffect.Stop(false);
        }
    }
}
