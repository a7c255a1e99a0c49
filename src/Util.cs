using System;
using NorvaBex.GameClient;
using SimpleJson;

/// <summary>
/// Time helpers for the server's clock (milliseconds since 1970-01-01 UTC), and the tip panel.
/// </summary>
public static class Util
{
    public static DateTime ParseDateTime(long serverTime)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(serverTime).LocalDateTime;
    }

    /// <summary>
    /// server - local, in milliseconds.
    /// </summary>
    public static long DateDiff(DateTime server, DateTime local)
    {
        return (long)(server - local).TotalMilliseconds;
    }

    /// <summary>
    /// Shows (or closes) the Lua tip panel "ReconnectPanel" with content; it hides itself after seconds
    /// when seconds > 0 (the panel request NetManager.ShowTip sends, with a time).
    /// </summary>
    public static void ShowReconnectPanel(bool show, string content, float seconds)
    {
        if (show)
        {
            JsonObject jo = new JsonObject();
            jo["uiName"] = "ReconnectPanel";
            jo["content"] = content;
            jo["time"] = seconds;
            jo["isSelfHide"] = seconds > 0;
            MB_Singleton<GlobalCSharpCallLua>.Get().CLOpenUIAsyncOfS(jo.ToString());
        }
        else
        {
            MB_Singleton<GlobalCSharpCallLua>.Get().CloseUI("ReconnectPanel");
        }
    }
}
