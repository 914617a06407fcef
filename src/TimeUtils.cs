using System;

/// <summary>Wall-clock time as UTC seconds and milliseconds since 1970, and its display.</summary>
public static class TimeUtils
{
    private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long GetCurrentUTCMilliSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public static long GetCurrentUTSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static DateTime ConvertUTCSecondToDateTime(long seconds)
    {
        return m_Epoch.AddSeconds(seconds);
    }

    /// <summary>The UTC seconds of a date, whatever its Kind says: the inverse of ConvertUTCSecondToDateTime.</summary>
    public static long ConvertDateTimeToUTC(DateTime time)
    {
        return (long)(DateTime.SpecifyKind(time, DateTimeKind.Utc) - m_Epoch).TotalSeconds;
    }

    /// <summary>Seconds as hh:mm:ss.</summary>
    public static string GetTimeFormat(double seconds)
    {
        long whole = (long)Math.Max(0, seconds);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", whole / 3600, whole / 60 % 60, whole % 60);
    }

    /// <summary>The time left, as hh:mm:ss.</summary>
    public static string GetRemainTimeString(long seconds)
    {
        return GetTimeFormat(seconds);
    }
}
