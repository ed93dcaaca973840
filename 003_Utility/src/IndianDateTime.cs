using System;

/// <summary>
/// Reads the current moment in India Standard Time, whatever time zone the server itself uses.
/// </summary>
public class IndianDateTime
{
    /// <summary>
    /// India Standard Time
    /// </summary>
    public static DateTime Now
    {
        get
        {
            // "India Standard Time" is a Windows time zone id. It is looked up on every read and
            // throws TimeZoneNotFoundException where the id is unknown.
            TimeZoneInfo Indian_Standard_Time = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
            return TimeZoneInfo.ConvertTime(DateTime.Now, Indian_Standard_Time);
        }
    }

    /// <summary>
    /// India Standard Time
    /// </summary>
    public static DateTime Today
    {
        get
        {
            TimeZoneInfo Indian_Standard_Time = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
            // This is the date part of the IST moment, which can differ from the server's own date
            // around midnight.
            return TimeZoneInfo.ConvertTime(DateTime.Now, Indian_Standard_Time).Date;
        }
    }

    /// <summary>
    /// Standard name of the server's time zone
    /// </summary>
    public static string ServerTimeZoneName
    {
        get
        {
            return TimeZone.CurrentTimeZone.StandardName;
        }
    }
}
