/*
 * Tests NetManager against the GameWorld server: custom messages, request replies and server time,
 * heartbeat loss with its countdown dialog and reconnect, dropped and vanished servers, SMS code
 * prompts, the proxy number check and the queued log. Server behaviour is steered by pushing
 * query-string commands with world.Push. The client's reaction is read from dialogs, button texts,
 * the main role and log lines. Unstable holds the prompt that the disconnect paths here show
 * first.
 */
using System;
using System.Reflection;
using System.Text;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Network;
using UnityEngine;
using Xunit;

/// <summary>The game connection: messages, heartbeat and disconnects, login-server requests.</summary>
public class NetManagerTests
{
    const string Unstable = "您的网络不是很稳定，请选择？";

    public NetManagerTests()
    {
        Frames.Reset();
    }

    [Fact]
    public void CustomMessagesAndRequestsGetTheirAnswers()
    {
        using GameWorld world = new GameWorld();
        world.ToGame();
        NetManager net = NetManager.Get();
        string custom = null, echoed = null;
        long time = 0;
        // The handler for message id 500 receives the payload bytes carried by the pushed custom
        // message.
        net.RegMsg(500, data => custom = Encoding.UTF8.GetString(data));
        world.Push("what=custom&msgid=500&data=hello");
        // Request 77 is answered with the bytes it sent, and RequestServerTime with a Unix time in
        // milliseconds. All three answers arrive asynchronously, so one Until waits for them
        // together.
        net.Request(77, Encoding.UTF8.GetBytes("ping"), data => echoed = Encoding.UTF8.GetString(data));
        net.RequestServerTime(t => time = t);
        world.Until(() => custom != null && echoed != null && time != 0, "the answers");

        Assert.Equal("hello", custom);
        Assert.Equal("ping", echoed);
        // The server time must fall within the last five seconds of the test's own clock.
        Assert.InRange(time, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 5000, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
    }

    [Fact]
    public void LostHeartbeatCountsDownAndReconnectLogsInAgain()
    {
        using GameWorld world = new GameWorld();
        // 0.2 s beats instead of 3 s, so that the four missed beats before a disconnect take under a second
        typeof(NetManager).GetField("heartBeatInterval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(NetManager.Get(), 200);
        NetObject before = world.ToGame();
        NetManager net = NetManager.Get();
        // A long.MaxValue SLTime is far from zero. Only a heartbeat reply brings it within a
        // second, which shows that heartbeats are flowing before the test stops them.
        net.SLTime = long.MaxValue;
        world.Until(() => Math.Abs(net.SLTime) < 1000, "a heartbeat's server time");

        // With on=0 the server stops answering heartbeats. After the missed beats, the dialog
        // offers reconnecting with a 30-second countdown.
        world.Push("what=heartbeat&on=0");
        world.WaitDialog(Unstable);
        Assert.Equal("重连（30S）", world.ButtonText("btnSure"));
        Assert.Equal("返回登录", world.ButtonText("btnCancel"));
        // Running 1.1 seconds of frames takes the label from 30S to 29S.
        Frames.RunFor(1.1f);
        Assert.Equal("重连（29S）", world.ButtonText("btnSure"));

        // Heartbeats are switched back on before reconnecting so the new session stays up. The
        // reconnect logs in again and yields a new main role object.
        world.Push("what=heartbeat&on=1");
        world.Click("btnSure");
        world.Until(() => NetObjMgr.Instance.GetMainRole() != null && NetObjMgr.Instance.GetMainRole() != before, "the main role again");
        Assert.Contains("[Lua] onDisconnect: Reconnect", world.Log);
        Assert.Null(world.Dialog);
    }

    [Fact]
    public void DroppedConnectionOffersGoingBackToLogin()
    {
        using GameWorld world = new GameWorld("--room", "16");
        NetObject first = world.ToGame();
        world.Push("what=drop");
        world.WaitDialog(Unstable);
        // While the disconnect dialog is open, the asset updater's couldContinue stays false.
        Assert.False(AssetsUpdater.Instance().couldContinue);

        world.Click("btnCancel");
        Assert.Contains("[Lua] GoBackLogin", world.Log);
        // Going back to login resets netStatus to None, and a fresh login afterwards still reaches
        // the game.
        Assert.Equal(NetStatus.None, NetManager.Get().netStatus);

        // a new login enters the game again
        world.ToLogin();
        world.Lua("StartLogin()");
        world.Until(() => NetObjMgr.Instance.GetMainRole() != null && NetObjMgr.Instance.GetMainRole() != first, "the new session's role");
    }

    [Fact]
    public void ReconnectingToAGoneServerOffersGoingBackToLogin()
    {
        using GameWorld world = new GameWorld();
        world.ToGame();
        // With the server gone, the disconnect dialog appears, choosing reconnect fails to
        // connect, and confirming goes back to login.
        world.StopServer();
        world.WaitDialog(Unstable);
        world.Click("btnSure");
        world.WaitDialog("连接服务器失败");
        world.Click("btnComfirm");
        Assert.Contains("[Lua] GoBackLogin", world.Log);
    }

    [Fact]
    public void SmsCodeResultsShowTheirDialogs()
    {
        using GameWorld world = new GameWorld();
        world.ToLogin();
        // Sms requests a code, waits for the dialog it expects, and confirms it so that the next
        // call starts with no dialog.
        void Sms(string phone, int codeType, string prompt)
        {
            NetManager.Get().GetSmsCode(phone, codeType);
            world.WaitDialog(prompt);
            world.Click("btnComfirm");
        }

        Sms("13800000000", 2, "该账号未绑定手机号，请联系客服");
        // Three successful requests on one number come first, then the fourth hits the number's
        // limit. An unbound number with codeType 2 and the too-short "123" show their own prompts.
        for (int i = 0; i < 3; i++)
        {
            Sms("13800000000", 1, "获取验证码成功");
        }
        Sms("13800000000", 1, "您当前的手机号已达绑定上限");
        Sms("123", 1, "获取验证码失败");
        // With the server stopped, the request itself fails and shows the retry prompt.
        world.StopServer();
        Sms("13800000000", 2, "请求验证码失败，请稍后重试");
    }

    [Fact]
    public void ProxyCheckCallsBackWithTheNumberOrZero()
    {
        using GameWorld world = new GameWorld();
        int uid = world.ToGame().GetInt("Uid");
        int answer = -1;
        // The callback gets the number when the server accepts it, here the player's own uid. For
        // a refused one such as 42, it gets 0 and a dialog is shown.
        NetManager.Get().TryToCheckProxy(uid.ToString(), a => answer = a);
        world.Until(() => answer != -1, "the proxy check");
        Assert.Equal(uid, answer);

        answer = -1;
        NetManager.Get().TryToCheckProxy("42", a => answer = a);
        world.Until(() => answer != -1, "the proxy check");
        Assert.Equal(0, answer);
        Assert.Equal("非法的编号", world.Dialog);
    }

    [Fact]
    public void LogsGoThroughTheQueueToTheNextFrame()
    {
        using GameWorld world = new GameWorld(null);
        NetManager.Log("net log");
        NetManager.Error("net error");
        NetManager.Warning("net warning");
        // Log, Error and Warning only queue their text, and it reaches the log on the next
        // Frames.Step.
        Assert.DoesNotContain("net log", world.Log);
        Frames.Step();
        Assert.Contains("[Log] net log", world.Log);
        Assert.Contains("[Error] net error", world.Log);
        Assert.Contains("[Warning] net warning", world.Log);
    }
}
