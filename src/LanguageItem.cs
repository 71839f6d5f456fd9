using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// NOTE: A language or country in a list: its flag (Image "Flag"), its country's name (the LocalizedText, shown with
// showText) and a selection mark (child "Selected"); Button is the item's button. The item is named after its country
// code ("DE"), so that one item of a list can be told from the others.
public class LanguageItem : MonoBehaviour
{
    private Button m_Button;
    private Image m_Flag;
    private LocalizedText m_Text;
    private GameObject m_Selected;

    public Button Button
    {
        get { return m_Button ?? (m_Button = GetComponentInChildren<Button>(true)); }
    }

    public bool Selected
    {
        get { return SelectedMark.activeSelf; }
        set { SelectedMark.SetActive(value); }
    }

    private GameObject SelectedMark
    {
        get { return m_Selected ?? (m_Selected = GetComponentsInChildren<Transform>(true).First(t => t.name.ToLower() == "selected").gameObject); }
    }

    public void Init(Language language, bool selected, bool showText)
    {
        Init(LanguageManager.GetInstance().GetCountryCode(language), selected, showText);
    }

    public void Init(CountryCode country, bool selected, bool showText)
    {
        string code = country.ToString().ToLower();
        if (m_Flag == null)
        {
            m_Flag = GetComponentsInChildren<Image>(true).First(i => i.name.ToLower() == "flag");
            m_Text = GetComponentInChildren<LocalizedText>(true);
        }
        m_Flag.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/Flags/ui_flag_" + code);
        m_Text.Key = "ui_country_" + code;
        m_Text.gameObject.SetActive(showText);
        name = country.ToString();
        Selected = selected;
    }
}
