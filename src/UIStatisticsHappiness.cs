/*
 * Draws happiness line graphs, one UIStatisticsPointDraw per age group, over a week, month or year
 * picked by three toggle buttons. OnSwitchClicked tints the toggles and passes a point count and a
 * period code of 0, 1 or 2 on to SetHappinessValues. That method turns each group's series from
 * StatisticsManager into normalized x positions, skipping leading empty slots of a new market. It
 * also writes the axis labels into the background's Texts and sets how many columns show. A
 * coroutine hands the points to the line drawers one fixed update later.
 */
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class UIStatisticsHappiness : UIComponent
{
    public const int GRAPH_YOUNG = 0;
    public const int GRAPH_ADULT = 1;
    public const int GRAPH_ELDER = 2;

    /// <summary>
    /// Indices into GetComponentsInChildren&lt;Button&gt; in hierarchy order, so reordering the
    /// buttons changes which view each one opens.
    /// </summary>
    public const int BUTTON_WEEK = 2;
    public const int BUTTON_MONTH = 3;
    public const int BUTTON_YEAR = 1;

    public const int IMAGE_COVER_MONTH = 1;
    public const int IMAGE_COVER_WEEK = 0;
    public const int IMAGE_COVER_YEAR = 2;

    public const int WEEK_DAYS = 7;
    public const int MONTH_DAYS = 30;
    public const int YEAR_DAYS = 360;
    public const int YEAR_MONTHS = 12;
    /// <summary>
    /// Month view point count: with a 30-entry series, every third day 0, 3 … 27 gives 10 points
    /// and the last index 29 adds an eleventh.
    /// </summary>
    public const int MONTH_INTERVALL = 11;

    
    private readonly Image[] m_Images = new Image[3];
    private Button[] m_Buttons;
    private UIStatisticsPointDraw[] m_StatisticsPointDraw;
    private UIStatisticsGraphBG m_StatisticsGraphBG;

    
    
    public Button ScrollButton { get; private set; }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_StatisticsPointDraw = GetComponentsInChildren<UIStatisticsPointDraw>();
        m_Buttons = GetComponentsInChildren<Button>();
        m_StatisticsGraphBG = GetComponentInChildren<UIStatisticsGraphBG>();
        ScrollButton = GetComponent<Button>();

        base.Init(canvas, active);

        m_Images[IMAGE_COVER_WEEK] = m_Buttons[BUTTON_WEEK].GetComponent<Image>();
        m_Images[IMAGE_COVER_MONTH] = m_Buttons[BUTTON_MONTH].GetComponent<Image>();
        m_Images[IMAGE_COVER_YEAR] = m_Buttons[BUTTON_YEAR].GetComponent<Image>();

        m_Buttons[BUTTON_WEEK].onClick.RemoveAllListeners();
        m_Buttons[BUTTON_WEEK].onClick.AddListener(() => { OnSwitchClicked(BUTTON_WEEK); });

        m_Buttons[BUTTON_MONTH].onClick.RemoveAllListeners();
        m_Buttons[BUTTON_MONTH].onClick.AddListener(() => { OnSwitchClicked(BUTTON_MONTH); });

        m_Buttons[BUTTON_YEAR].onClick.RemoveAllListeners();
        m_Buttons[BUTTON_YEAR].onClick.AddListener(() => { OnSwitchClicked(BUTTON_YEAR); });

        OnSwitchClicked(BUTTON_WEEK);
    }

    void OnSwitchClicked(int id)
    {
        // The period code is passed to GetHappiness and also chooses the filler rule and label
        // writer in SetHappinessValues.
        int countItemsToShow = 0;
        int period = -1;

        switch (id)
        {
            case BUTTON_WEEK:
                m_Images[IMAGE_COVER_WEEK].color = Color.white;
                m_Images[IMAGE_COVER_MONTH].color = ResourceManager.GetInstance().GetColor("primary_light");
                m_Images[IMAGE_COVER_YEAR].color = ResourceManager.GetInstance().GetColor("primary_light");
                countItemsToShow = WEEK_DAYS;
                period = 0;
                break;
            case BUTTON_MONTH:
                m_Images[IMAGE_COVER_WEEK].color = ResourceManager.GetInstance().GetColor("primary_light");
                m_Images[IMAGE_COVER_MONTH].color = Color.white;
                m_Images[IMAGE_COVER_YEAR].color = ResourceManager.GetInstance().GetColor("primary_light");
                countItemsToShow = MONTH_INTERVALL;
                period = 1;
                break;
            case BUTTON_YEAR:
                m_Images[IMAGE_COVER_WEEK].color = ResourceManager.GetInstance().GetColor("primary_light");
                m_Images[IMAGE_COVER_MONTH].color = ResourceManager.GetInstance().GetColor("primary_light");
                m_Images[IMAGE_COVER_YEAR].color = Color.white;
                countItemsToShow = YEAR_MONTHS;
                period = 2;
                break;
        }

        SetHappinessValues(countItemsToShow, period);
    }

    private void SetHappinessValues(int countItemsToShow, int period)
    {
        float[][] tmpYValues = StatisticsManager.GetInstance().GetHappiness(period);

        var pointsToDraw = new Vector2[m_StatisticsPointDraw.Length][];
        // Counts leading slots that lie before the market opened. Worked examples: week with Days
        // 3 gives 7 - 3 - 1 = 3; month with Days 10 gives 30 - 10 - 1 = 19; year with Months 4
        // gives 12 - 4 - 1 = 7; longer histories leave 0.
        int tmpFillerDays = 0;

        switch (period)
        {
            case 0:
                if (GameClock.GetInstance().Days < countItemsToShow)
                {
                    tmpFillerDays = countItemsToShow - GameClock.GetInstance().Days - 1;
                }

                break;
            case 1:
                if (GameClock.GetInstance().Days < MONTH_DAYS)
                {
                    tmpFillerDays = MONTH_DAYS - GameClock.GetInstance().Days - 1;
                }

                break;
            case 2:
                if (GameClock.GetInstance().Months < YEAR_MONTHS)
                {
                    tmpFillerDays = countItemsToShow - GameClock.GetInstance().Months - 1;
                }

                break;
        }

        if (period != 1)
        {
            for (int i = 0; i < m_StatisticsPointDraw.Length; i++)
            {
                var pointList = new System.Collections.Generic.List<Vector2>();
                int tmpCounter = 0;
                for (int j = 0; j < countItemsToShow; j++)
                {
                    //...skip and fill up with 0 - new market...
                    if (tmpYValues[i][j] > 0 || j >= tmpFillerDays)
                    {
                        // x = kept points / (count - 1), so skipped filler slots shift the
                        // remaining points left. Example: a week with 3 skipped slots gives x = 0,
                        // 1/6, 2/6, 3/6. The raw value is used for y.
                        pointList.Add(new Vector2(tmpCounter * (1f / (countItemsToShow - 1f)), tmpYValues[i][j]));
                        tmpCounter++;
                    }
                }

                pointsToDraw[i] = pointList.ToArray();
            }
        }
        else
        {
            for (int i = 0; i < m_StatisticsPointDraw.Length; i++)
            {
                var pointList = new System.Collections.Generic.List<Vector2>();
                int tmpCounter = 0;

                for (int j = 0; j < tmpYValues[i].Length; j++)
                {
                    // Samples every third day plus the final day so that the month view matches
                    // MONTH_INTERVALL points.
                    if (j % 3 == 0 || j == tmpYValues[i].Length - 1)
                    {
                        //...skip and fill up with 0 - new market...
                        if (tmpYValues[i][j] > 0 || j >= tmpFillerDays)
                        {
                            pointList.Add(new Vector2(tmpCounter * (1f / (countItemsToShow - 1f)), tmpYValues[i][j]));
                            tmpCounter++;
                        }
                    }
                }

                pointsToDraw[i] = pointList.ToArray();
            }
        }

        switch (period)
        {
            case 0:
                WeekGraphText(countItemsToShow, tmpFillerDays, WEEK_DAYS);
                break;
            case 1:
                MonthGraphText(countItemsToShow, tmpFillerDays, MONTH_DAYS);
                break;
            case 2:
                YearGraphText(countItemsToShow, tmpFillerDays, YEAR_DAYS);
                break;
        }

        // Shows one background column per plotted slot: 7, 11 or 12.
        m_StatisticsGraphBG.SetBgCount(countItemsToShow);

        // Drawing is deferred to the coroutine; the point arrays are already complete at this
        // point.
        StartCoroutine(DrawGraphs(pointsToDraw));
    }

    private System.Collections.IEnumerator DrawGraphs(Vector2[][] pointsToDraw)
    {
        // Waits one fixed update before reading the column width, instead of reading it straight
        // after SetBgCount changed which columns are active.
        yield return new WaitForFixedUpdate();

        var tmpWidth = m_StatisticsGraphBG.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().rect.width;

        for (int i = 0; i < m_StatisticsPointDraw.Length; i++)
        {
            // The margin is one column width; with margins enabled, SetMarkers shrinks the area by
            // it and shifts the start by half, insetting the dots by half a column on each side.
            m_StatisticsPointDraw[i].LineRenderer.Margin = new Vector2(tmpWidth, 0);

            m_StatisticsPointDraw[i].SetPoints(pointsToDraw[i]);
            m_StatisticsPointDraw[i].SetMarkers();
        }
    }
    
    void WeekGraphText(int count, int fillerDays, int period)
    {
        // Worked example: Days 10 with no filler labels 5 to 11; Days 3 with 3 filler days gives 4
        // + 3 - 6 = 1 and labels 1 to 7.
        int tmpCurrWeek = GameClock.GetInstance().Days + 1;
        int tmpDay = tmpCurrWeek + fillerDays - (period - 1);

        for (int i = 0; i < count; i++)
        {
            m_StatisticsGraphBG.Texts[i].text = "" + tmpDay;
            tmpDay++;
        }
    }

    void MonthGraphText(int count, int fillerDays, int period)
    {
        int tmpCurrWeek = GameClock.GetInstance().Days + 1;
        // Worked example: Days 40 gives a first label of 41 - 29 = 12 and an end of 41; Days 10
        // with 19 filler days gives 1 to 30.
        int tmpDay = tmpCurrWeek + fillerDays - (period - 1);

        int tmpBeginning = tmpDay;
        int tmpEnd = tmpDay + period - 1;

        m_StatisticsGraphBG.Texts[0].text = "" + tmpBeginning;

        int tmpCounter = 1;
        
        for (int i = 1; i < period + 1; i++)
        {
            // The value written at i is beginning + i - 1, so Days 40 yields labels 12, 14, 17, 20
            // … 41 in Texts[1] to Texts[10].
            if (i % 3 == 0)
            {
                m_StatisticsGraphBG.Texts[tmpCounter].text = "" + tmpBeginning;
                tmpCounter++;
            }

            tmpBeginning++;
        }
        
        // The last Text in the background is overwritten with the end day, whatever the loop wrote
        // there.
        m_StatisticsGraphBG.Texts[m_StatisticsGraphBG.Texts.Count - 1].text = "" + tmpEnd;
    }

    void YearGraphText(int count, int fillerMonths, int period)
    {
        // Works in days, counting 30 per month. Worked example: Months 4 with 7 filler months
        // gives 150 + 210 - 330 = 30, so labels run from 30 to 30 + 11 * 30 = 360.
        int tmpCurrWeek = GameClock.GetInstance().Months * MONTH_DAYS + MONTH_DAYS;
        int fillerDays = fillerMonths * MONTH_DAYS;
        int tmpDay = tmpCurrWeek + fillerDays - (period - MONTH_DAYS);

        int tmpBeginning = tmpDay;
        int tmpEnd = tmpDay + (count - 1) * MONTH_DAYS;

        m_StatisticsGraphBG.Texts[0].text = "" + tmpBeginning;

        int tmpCounter = 1;
        
        for (int i = MONTH_DAYS + 1; i < period; i++)
        {
            // Fires at i = 60, 90 … 330, and each time writes tmpDay - 30 + i into Texts[1] to
            // Texts[10].
            if (i % MONTH_DAYS == 0)
            {
                m_StatisticsGraphBG.Texts[tmpCounter].text = "" + (tmpDay - MONTH_DAYS + i);
                tmpCounter++;
            }
        }

        m_StatisticsGraphBG.Texts[m_StatisticsGraphBG.Texts.Count - 1].text = "" + tmpEnd;
    }
}
