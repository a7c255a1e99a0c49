// Stand-in for the native channel SDK behind SDKManager (sign-in, real-name query, reports). A sign-in service is
// not rebuilt: the sign-in answers with this stand-in's account, the real-name query with "no data", each a frame
// later as the native side's messages would arrive; reports are printed.
using System;
using System.Text.Json;
using UnityEngine;

public static class ChannelSdk
{
    /// <summary>The code the next sign-in answers (0 = signed in); set another to try the failure paths.</summary>
    public static int LoginCode = 0;
    public static string UserId = "sdk_player";
    public static string ExtraInfo = "standin-check";

    /// <summary>Answers onResult with the account JSON {code, userId, extraInfo}.</summary>
    public static void Login(int loginType, Action<string> onResult)
    {
        Debug.Log("[ChannelSdk] Login " + loginType);
        string json = JsonSerializer.Serialize(new { code = LoginCode, userId = UserId, extraInfo = ExtraInfo });
        Frames.Post(() => onResult(json));
    }

    /// <summary>Answers onResult(isCertification, age) with (false, -99): no real-name data.</summary>
    public static void GetVerifiedInfo(Action<bool, int> onResult)
    {
        Debug.Log("[ChannelSdk] GetVerifiedInfo");
        Frames.Post(() => onResult(false, -99));
    }

    public static void Send(string method, string arg)
    {
        Debug.Log("[ChannelSdk] " + method + " " + arg);
    }
}
