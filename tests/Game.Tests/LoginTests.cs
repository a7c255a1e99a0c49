/*
 * Drives the client from the login scene against the test server of GameWorld: quick device login,
 * saved account and password, maintenance and unreachable servers, channel SDK login and binding,
 * and the cached login-type settings. Each test builds its own GameWorld, moves it to the login
 * scene with ToLogin, and starts a login through Lua or NetManager. It then waits with Until or
 * WaitDialog before reading the main role, the dialogs and the log. The constructor resets Frames
 * because xUnit creates a new instance for each test.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Network;
using SimpleJson;
using UnityEngine;
using Xunit;

/// <summary>Device, account and channel login and the login settings.</summary>
public class LoginTests
{
    public LoginTests()
    {
        Frames.Reset();
    }

    /// <summary>
    /// The progress circle is shown while a login is in flight and hidden once the login ends or
    /// fails.
    /// </summary>
    static GameObject Circle
    {
        get { return PanelProgressCircle.Get().circle; }
    }

    [Fact]
    public void DeviceQuickLoginReachesTheGame()
    {
        using GameWorld world = new GameWorld();
        world.ToLogin();
        world.Lua("StartLogin()");
        // The circle is shown right after StartLogin, before any reply arrives.
        Assert.True(Circle.activeSelf);
        world.Until(() => NetObjMgr.Instance.GetMainRole() != null && NetObjMgr.Instance.GetDesk() != null, "the main role and desk");

        NetObject main = NetObjMgr.Instance.GetMainRole();
        // The first quick login in a fresh world gets uid 100001, and the log shows that the
        // analytics account, the Lua JudgeAntiIndulgenceType call and the HTTP request all ran.
        Assert.Equal(100001, main.GetInt("Uid"));
        Assert.Equal("玩家100001", main.GetString("Name"));
        Assert.Equal(1, NetObjMgr.Instance.GetDesk().GetInt("Type"));
        Assert.False(Circle.activeSelf);
        Assert.Contains("[Analytics] 100001 SetAccount", world.Log);
        Assert.Contains("[Lua] JudgeAntiIndulgenceType 18", world.Log);
        Assert.Contains("POST /quickLogin 200", world.Log);
    }

    [Fact]
    public void SavedAccountLogsInAndAWrongPasswordIsRefused()
    {
        using GameWorld world = new GameWorld();
        // Register returns the server-issued password, so the test can store both a wrong one and
        // the right one.
        string password = Register(world, "saved_user");
        world.ToLogin();
        // StartLogin reads fastAccount and fastPwd from PlayerPrefs for a saved-account login; the
        // appended "x" makes the password wrong.
        PlayerPrefs.SetString("fastAccount", "saved_user");
        PlayerPrefs.SetString("fastPwd", password + "x");
        world.Lua("StartLogin()");
        world.WaitDialog("账号密码不匹配");
        Assert.False(Circle.activeSelf);
        // Confirming closes the error dialog, so the second attempt starts with no dialog open.
        world.Click("btnComfirm");

        PlayerPrefs.SetString("fastPwd", password);
        world.Lua("StartLogin()");
        world.Until(() => NetObjMgr.Instance.GetMainRole() != null, "the main role");
        Assert.Equal(100001, NetObjMgr.Instance.GetMainRole().GetInt("Uid"));
    }

    [Fact]
    public void MaintenanceAndUnreachableServersShowTheirPrompts()
    {
        using GameWorld world = new GameWorld("--maintenance");
        world.ToLogin();
        world.Lua("StartLogin()");
        world.WaitDialog("服务器维护中，请稍后再试");
        world.Click("btnComfirm");
        world.Server.Maintenance = false;

        // The next failures come in turn: first a login URL on a free port where nothing listens,
        // then a good login URL with an entry address on a free port. Each failure shows its own
        // dialog.
        JsonObject channel = (JsonObject)URLManager.Get().CDNConfigs["Main"];
        object loginUrl = channel["loginUrl"];
        channel["loginUrl"] = "http://127.0.0.1:" + GameWorld.FreePort();
        world.Lua("StartLogin()");
        world.WaitDialog("连接登录服务器失败");
        world.Click("btnComfirm");

        // Restoring loginUrl lets the login request succeed, so only the gate connection fails.
        channel["loginUrl"] = loginUrl;
        channel["entryAddr"] = "127.0.0.1:" + GameWorld.FreePort();
        world.Lua("StartLogin()");
        world.WaitDialog("连接服务器失败");
        Assert.False(Circle.activeSelf);
    }

    [Fact]
    public void ChannelLoginReachesTheGameAndBindingKeepsTheConnection()
    {
        using GameWorld world = new GameWorld();
        world.ToLogin();
        SDKManager sdk = SDKManager.Instance();
        // This sets channel mode with the SDK already logged in; ToGame then logs in through the
        // passport request, which the log confirms.
        sdk.IsChannel = sdk.GAME_HAS_LOGIN = true;
        NetObject main = world.ToGame();
        Assert.Equal("sdk_player", sdk.ChannelUserId);
        Assert.Contains("POST /passport 200", world.Log);

        // Bind sends the channel binding over the open connection. BindEx(3) first runs a channel
        // SDK login with 3 and then binds again. Neither call drops the connection or replaces the
        // main role.
        NetManager.Get().Bind();
        world.Until(() => world.Log.Contains("[Lua] BindChannel {"), "BindChannel");
        Assert.Contains("\"userId\":\"sdk_player\"", world.Log);
        NetManager.Get().BindEx(3);
        // Splitting on the marker gives three parts once the marker appears twice.
        world.Until(() => world.Log.Split("[Lua] BindChannel {").Length == 3, "the second BindChannel");
        Assert.Contains("[ChannelSdk] Login 3", world.Log);
        Assert.Equal(NetStatus.ConnectSuccess, NetManager.Get().netStatus);
        Assert.Same(main, NetObjMgr.Instance.GetMainRole());
    }

    [Fact]
    public void FailingChannelCodesGoToTheirNextStep()
    {
        using GameWorld world = new GameWorld();
        world.ToLogin();
        SDKManager sdk = SDKManager.Instance();
        sdk.IsChannel = sdk.GAME_HAS_LOGIN = true;
        // LoginCode 2000 makes the channel SDK report a cancelled login. The client shows the
        // cancelled tip and hides the circle.
        ChannelSdk.LoginCode = 2000;
        world.Lua("StartLogin()");
        string Tip() => LandPanel.Get().tipText.text;
        world.Until(() => Tip() == "登录已取消", "CheckNextLogin");
        Assert.False(Circle.activeSelf);

        NetManager net = NetManager.Get();
        // ChannelLoginResult maps result codes to their next step. Code 1005 shows the
        // expired-login tip and a missing code shows the generic failure. Code 1254 goes back to
        // login, and code 7 with IsBind set calls BindChannel with an empty argument.
        net.ChannelLoginResult("{\"code\":1005}");
        Assert.Equal("登录已失效，请重新登录", Tip());
        net.ChannelLoginResult("{}");
        Assert.Equal("登录失败，请重试", Tip());
        net.ChannelLoginResult("{\"code\":1254}");
        Assert.Contains("[Lua] GoBackLogin", world.Log);
        net.IsBind = true;
        net.ChannelLoginResult("{\"code\":7}");
        Assert.Contains("[Lua] BindChannel " + Environment.NewLine, world.Log);
    }

    [Fact]
    public void ChannelQuickLoginOfANewDeviceFallsBackToTheSdk()
    {
        using GameWorld world = new GameWorld();
        world.ToLogin();
        SDKManager sdk = SDKManager.Instance();
        sdk.IsChannel = sdk.GAME_HAS_LOGIN = true;
        // StartLogin(true, false) in channel mode tries the channel quick login first. A new
        // device falls back to the passport login, so the quick-login request must appear earlier
        // in the log.
        NetManager.Get().StartLogin(true, false);
        world.Until(() => NetObjMgr.Instance.GetMainRole() != null, "the main role");
        int quick = world.Log.IndexOf("POST /quickLogin/channel.js 200"), passport = world.Log.IndexOf("POST /passport 200");
        Assert.True(quick >= 0 && quick < passport);
    }

    [Fact]
    public void LoginSettingsAnswerFromTheServerList()
    {
        using GameWorld world = new GameWorld("--bind");
        URLManager urls = URLManager.Get();
        PlayerPrefs.SetString("LoginType", "quick");
        Assert.False(urls.NeedBindChannel());
        world.ToLogin();
        JsonObject loginType = null;
        urls.GetLoginType(json => loginType = json);
        world.Until(() => loginType != null, "logintype.txt");
        Assert.True(urls.NeedBindChannel());
        PlayerPrefs.SetString("LoginType", "account");
        Assert.False(urls.NeedBindChannel());
        JsonObject again = null;
        urls.GetLoginType(json => again = json);
        // The second GetLoginType calls back at once with the cached object, so no wait is needed
        // and Same holds.
        Assert.Same(loginType, again);
    }

    /// <summary>Has the login server issue a password for name, as a device's first quick login does.</summary>
    static string Register(GameWorld world, string name)
    {
        using HttpClient http = new HttpClient();
        // The name goes as JSON in a "data" form field, and the reply's "data" property carries
        // the password.
        FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "data", "{\"UN\":\"" + name + "\"}" } });
        string reply = http.PostAsync(world.Server.BaseUrl + "/quickLogin", form).Result.Content.ReadAsStringAsync().Result;
        return JsonDocument.Parse(reply).RootElement.GetProperty("data").GetString();
    }
}
