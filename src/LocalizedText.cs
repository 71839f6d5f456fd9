using UnityEngine;
using UnityEngine.UI;

// NOTE: A text that shows the string of its Key in the current language (upper-cased with UseUpper); it follows
// language changes while enabled. Setting the text directly ends the localisation (the key is dropped); UseUpper
// upper-cases either text.
public class LocalizedText : Text
{
    [SerializeField]
    private string m_Key;
    [SerializeField]
    private bool m_UseUpper;

    public string Key
    {
        get { return m_Key; }
        set
        {
            m_Key = value;
            Invalidate();
        }
    }

    public bool UseUpper
    {
        get { return m_UseUpper; }
        set
        {
            m_UseUpper = value;
            if (string.IsNullOrEmpty(m_Key))
            {
                base.text = m_UseUpper ? base.text.ToUpper() : base.text;
            }
            Invalidate();
        }
    }

    public override string text
    {
        get { return base.text; }
        set
        {
            m_Key = null;
            base.text = m_UseUpper && value != null ? value.ToUpper() : value;
        }
    }

    public void Invalidate()
    {
        if (string.IsNullOrEmpty(m_Key))
        {
            return;
        }
        string localized = LanguageManager.GetInstance().GetString(m_Key);
        base.text = m_UseUpper && localized != null ? localized.ToUpper() : localized;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        LanguageManager.GetInstance().OnLanguageChangedEvent -= OnLanguageChanged;
        LanguageManager.GetInstance().OnLanguageChangedEvent += OnLanguageChanged;
        Invalidate();
    }

    protected override void OnDisable()
    {
        LanguageManager.GetInstance().OnLanguageChangedEvent -= OnLanguageChanged;
        base.OnDisable();
    }

    private void OnLanguageChanged(Language language)
    {
        Invalidate();
    }
}
