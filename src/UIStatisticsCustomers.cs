/*
 * Shows the customer count and the young, adult and elder shares as bars, either all-time or
 * current, switched by two toggle buttons. Init caches children, wires the toggles and shows the
 * all-time view. OnResume reapplies the last chosen view from m_CurrentButton so the numbers
 * refresh, but only after Init has set m_IsInitialized. Each switch also rewrites the opening date
 * taken from Options.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIStatisticsCustomers : UIComponent
{
    public const int SCROLLBAR_YOUNG = 0;
    public const int SCROLLBAR_ADULT = 1;
    public const int SCROLLBAR_ELDER = 2;

    public const int TEXT_COUNT = 1;
    public const int TEXT_SUBTEXT = 2;
    public const int TEXT_OPENING_TEXT = 3;
    public const int TEXT_OPENING_DATE = 4;

    /// <summary>
    /// Indices into GetComponentsInChildren&lt;Button&gt;, which lists this object's own Button
    /// first when it has one, so index 0 is skipped here.
    /// </summary>
    public const int BUTTON_WHOLE = 1;
    public const int BUTTON_CURRENT = 2;

    public const int IMAGE_WHOLE = 0;
    public const int IMAGE_CURRENT = 1;
    
    private Scrollbar[] m_Scrollbars;
    private LocalizedText[] m_Texts;
    private Image[] m_Images = new Image[2];
    private Button[] m_Buttons;

    private int m_CurrentButton = BUTTON_WHOLE;

    bool m_IsInitialized;

    public Button ScrollButton { get; private set; }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_Scrollbars = GetComponentsInChildren<Scrollbar>();
        m_Texts = GetComponentsInChildren<LocalizedText>();
        m_Buttons = GetComponentsInChildren<Button>();
        ScrollButton = GetComponent<Button>();

        base.Init(canvas, active);

        // The toggle buttons' own Images are tinted to show which view is selected.
        m_Images[IMAGE_WHOLE] = m_Buttons[BUTTON_WHOLE].GetComponent<Image>();
        m_Images[IMAGE_CURRENT] = m_Buttons[BUTTON_CURRENT].GetComponent<Image>();

        m_Buttons[BUTTON_WHOLE].onClick.RemoveAllListeners();
        m_Buttons[BUTTON_WHOLE].onClick.AddListener(() => { OnSwitchClicked(BUTTON_WHOLE); });

        m_Buttons[BUTTON_CURRENT].onClick.RemoveAllListeners();
        m_Buttons[BUTTON_CURRENT].onClick.AddListener(() => { OnSwitchClicked(BUTTON_CURRENT); });

        // Starts on the all-time view and sets m_CurrentButton before m_IsInitialized allows
        // OnResume to use it.
        OnSwitchClicked(BUTTON_WHOLE);

        m_IsInitialized = true;
    }
    
    public override void OnResume()
    {
        base.OnResume();
        
        if (m_IsInitialized)
        {
            OnSwitchClicked(m_CurrentButton);
        }
    }

    private void OnSwitchClicked(int id)
    {
        // Saved so OnResume can redraw the same view.
        m_CurrentButton = id;
        int[] data;
        
        if (id == BUTTON_WHOLE)
        {
            data = StatisticsManager.GetInstance().GetTotalCustomerNumber();
            m_Texts[TEXT_SUBTEXT].text = LanguageManager.GetInstance().GetString("ui_main_menu_statistics_number_of_customers_total");

            // The selected toggle turns white and the other takes the primary_light colour.
            m_Images[IMAGE_CURRENT].color = ResourceManager.GetInstance().GetColor("primary_light");
            m_Images[IMAGE_WHOLE].color = Color.white;
        }
        else
        {
            data = StatisticsManager.GetInstance().GetCurrentCustomerNumber();
            m_Texts[TEXT_SUBTEXT].text = LanguageManager.GetInstance().GetString("ui_main_menu_statistics_number_of_customers_current");

            m_Images[IMAGE_CURRENT].color = Color.white;
            m_Images[IMAGE_WHOLE].color = ResourceManager.GetInstance().GetColor("primary_light");
        }
        
        // Worked example: data [3, 1, 0] gives sum 4 and shares 0.75, 0.25, 0; a zero sum makes
        // each share NaN, which SetScrollbars turns into 0. Only the first three entries feed the
        // bars.
        var sum = data.Sum();
        SetCustomers(sum, (float) data[0] / sum, (float) data[1] / sum, (float) data[2] / sum);
        // With no saved opening date, the current time is passed as the fallback, so today's date
        // is shown.
        SetOpeningDate(Options.GetInstance().GetLong(Option.OPENING_DATE, System.DateTime.Now.Ticks));
    }

    public void SetCustomers(int count, float countYoung, float countAdult, float countElder)
    {
        SetCount(count);
        SetScrollbars(countYoung, countAdult, countElder);
    }

    void SetCount(int count)
    {
        m_Texts[TEXT_COUNT].text = count.ToString();
    }

    void SetOpeningDate(long ticks)
    {
        var openingDate = new System.DateTime(ticks);
        // Formats as two-digit day, two-digit month and four-digit year separated by dots.
        m_Texts[TEXT_OPENING_DATE].text = openingDate.ToString("dd.MM.yyyy");
    }

    void SetScrollbars(float countYoung, float countAdult, float countElder)
    {
        // NaN from a zero total is shown as an empty bar.
        m_Scrollbars[SCROLLBAR_YOUNG].size = float.IsNaN(countYoung) ? 0 : countYoung;
        m_Scrollbars[SCROLLBAR_ADULT].size = float.IsNaN(countAdult) ? 0 : countAdult;
        m_Scrollbars[SCROLLBAR_ELDER].size = float.IsNaN(countElder) ? 0 : countElder;
    }
}
