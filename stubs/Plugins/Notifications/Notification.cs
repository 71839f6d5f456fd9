// Plug-in stand-in: a local notification, built fluently and scheduled with Create.
using System;

public class Notification
{
    public int Id { get; private set; }

    public string Title { get; private set; }

    public string Message { get; private set; }

    public DateTime Date { get; private set; }

    public bool Repeat { get; private set; }

    public Notification SetId(int id)
    {
        Id = id;
        return this;
    }

    public Notification SetTitle(string title)
    {
        Title = title;
        return this;
    }

    public Notification SetMessage(string message)
    {
        Message = message;
        return this;
    }

    public Notification SetDate(DateTime date)
    {
        Date = date;
        return this;
    }

    public Notification SetRepeat(bool repeat)
    {
        Repeat = repeat;
        return this;
    }

    public void Create()
    {
        NotificationManager.Schedule(this);
    }
}
