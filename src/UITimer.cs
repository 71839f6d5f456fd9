using UnityEngine;
using UnityEngine.UI;

// NOTE: A countdown display: the seconds left as "m:ss" in its first Text.
public class UITimer : UIComponent
{
    private Text m_Text;
    private int m_Time;

    private Text Text
    {
        get { return m_Text ?? (m_Text = GetComponentInChildren<Text>(true)); }
    }

    public int Time
    {
        get { return m_Time; }
        set
        {
            m_Time = Mathf.Max(0, value);
            Text.text = string.Format("{0}:{1:00}", m_Time / 60, m_Time % 60);
        }
    }

    public void InitText(int time)
    {
        Time = time;
    }
}
