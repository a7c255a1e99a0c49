using System;

/// <summary>
/// Time helpers for the server's clock (milliseconds since 1970-01-01 UTC).
/// </summary>
public static class Util
{
    public static DateTime ParseDateTime(long serverTime)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(serverTime).LocalDateTime;
    }

    /// <summary>server - local, in milliseconds.</summary>
    public static long DateDiff(DateTime server, DateTime local)
    {
        return (long)(server - local).TotalMilliseconds;
    }
}
