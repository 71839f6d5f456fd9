using System;
using UnityEngine;

// NOTE: The game's calendar: whole days since the market opened (Option.OPENING_DATE, set on the first start).
// Commit keeps the day reached, so that the clock never runs backwards when the device's date is set back.
public class GameClock
{
    public const int MONTH_DAYS = 30;

    private static GameClock s_Instance;

    public static GameClock GetInstance()
    {
        return s_Instance ?? (s_Instance = new GameClock());
    }

    public int Days
    {
        get
        {
            DateTime opening = new DateTime(Options.GetInstance().GetLong(Option.OPENING_DATE, DateTime.Now.Ticks));
            int days = (int)(DateTime.Today - opening.Date).TotalDays;
            return Mathf.Max(days, Options.GetInstance().GetInt(Option.GAME_DAYS));
        }
    }

    public int Months
    {
        get { return Days / MONTH_DAYS; }
    }

    public void Commit()
    {
        Options.GetInstance().SetInt(Option.GAME_DAYS, Days);
    }
}
