using System;

/// <summary>
/// Unix time stamps (seconds) to and from local time, and lenient number parsing.
/// </summary>
public class DataConverter
{
    public static long TimeToTimeStamp(DateTime time)
    {
        return new DateTimeOffset(time).ToUnixTimeSeconds();
    }

    public static string TimeStampToString(long timeStamp, string format)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timeStamp).LocalDateTime.ToString(format);
    }

    public static int ToInt(string value, int defaultValue)
    {
        int result;
        return int.TryParse(value, out result) ? result : defaultValue;
    }
}
