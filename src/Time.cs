/*
 * Captures UTC timestamps. DateTimeMillis keeps the moment it was constructed and prints it in
 * local time, while the helper returns milliseconds since the Unix epoch.
 */
using System;

public class DateTimeMillis
{
    private DateTime _dateTime;

    public DateTimeMillis()
    {
        _dateTime = DateTime.UtcNow;
    }

    public DateTime getDateTime()
    {
        return _dateTime;
    }

    public override string ToString()
    {
        return _dateTime.ToLocalTime().ToString();
    }
}

public static class DateTimeHelperClass
{
    public static long CurrentUnixTimeMillis()
    {
        return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }

    public static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
}
