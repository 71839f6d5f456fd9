using System;

public static class DateTimeExtensions
{
    // NOTE: The whole days since 1 January of the year 1.
    public static long GetTotalDays(this DateTime dateTime)
    {
        return dateTime.Ticks / TimeSpan.TicksPerDay;
    }
}
