using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using NorvaBex.GameClient.Network;
using ServerStub;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start-up, login and connection tests' world: the servers' stand-in in-process on free ports (the settings'
/// resUrl pointed at it in memory), a fresh persistent-data folder, the host's start scene loaded, the console
/// captured, and frames stepped against the wall clock while the network answers.
/// </summary>
public sealed class GameWorld : IDisposable
{
    public const string DialogPath = "App/CanvasTopRoot/TopUIRoot/AlertRoot/AlertDialog";

    public StubServer Server;
    static readonly HttpClient Http = new HttpClient();
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "norvabex-tests", Guid.NewGuid().ToString("N"));
    readonly string savedDataPath = Application.persistentDataPath;
    readonly object savedResUrl = App.Settings["resUrl"];
    readonly TextWriter savedOut = Console.Out;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter syncLog;

    /// <param name="serverArgs">the stand-in's options; null: no server at all (the content server is down)</param>
    public GameWorld(params string[] serverArgs)
    {
        Frames.Reset();
        NetObjMgr.Instance.Clear();
        new DataEncrypt().KeyReset();
        NetVerify.NeedVerify = false;
        Application.SetPersistentDataPath(dataDir);
        syncLog = TextWriter.Synchronized(log);
        Console.SetOut(syncLog);
        string url = "http://127.0.0.1:" + FreePort();
        if (serverArgs != null)
        {
            string[] ports = { "--http", FreePort().ToString(), "--entry", FreePort().ToString(), "--gate", FreePort().ToString() };
            Server = StubServer.Start(ports.Concat(serverArgs).ToArray());
            url = Server.BaseUrl;
        }
        App.Settings["resUrl"] = url + "/";
        SceneManager.Register("start", Program.BuildStartScene);
        SceneManager.Register("login", Program.BuildLoginScene);
        SceneManager.LoadScene("start");
        Frames.Step();
    }

    public string Log
    {
        get { lock (syncLog) { return log.ToString(); } }
    }

    /// <summary>Steps frames (sleeping a little between them) until done, failing after seconds of real time.</summary>
    public void Until(Func<bool> done, string what, double seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                Assert.Fail("timed out waiting for " + what + "\n" + Log);
            }
            Frames.Step();
            Thread.Sleep(1);
        }
    }

    public void ToLogin()
    {
        Until(() => SceneManager.GetActiveScene().name == "login" && LandPanel.Get() != null, "the login scene");
    }

    /// <summary>Logs in through the Lua stand-in's login button (StartLogin) into the game.</summary>
    public NetObject ToGame()
    {
        ToLogin();
        Lua("StartLogin()");
        Until(() => NetObjMgr.Instance.GetMainRole() != null && NetObjMgr.Instance.GetDesk() != null, "the main role and desk");
        return NetObjMgr.Instance.GetMainRole();
    }

    /// <summary>Logs in with the room's timer off (each test pushes what it needs) into the host's game scene, and
    /// waits for the guns the Lua layer sets up there (GunMgr.InitGun).</summary>
    public NetObject ToFishGame()
    {
        Server.RoomTimer = false;
        Assets.RegisterFolder(Path.Combine(AppContext.BaseDirectory, "Data"));
        MethodInfo build = typeof(Program).Assembly.GetType("GameScene").GetMethod("Build", BindingFlags.NonPublic | BindingFlags.Static);
        SceneManager.Register("game", () => build.Invoke(null, null));
        NetObject main = ToGame();
        Until(() => FishMgr.Get() != null && GunMgr.Get() != null && GunMgr.Get().myGun != 0, "the game scene's guns");
        return main;
    }

    public void Lua(string code)
    {
        Context.Game.LuaClient.Env.DoString(code, "test");
    }

    public void Push(string query)
    {
        HttpResponseMessage reply = Http.GetAsync(Server.BaseUrl + "/admin/push?" + query).Result;
        Assert.True(reply.IsSuccessStatusCode, reply.Content.ReadAsStringAsync().Result);
    }

    /// <summary>The shown dialog's text, or null.</summary>
    public string Dialog
    {
        get
        {
            GameObject info = GameObject.Find(DialogPath + "/Bg/InfoText");
            return info == null ? null : info.GetComponent<Text>().text;
        }
    }

    public void WaitDialog(string text)
    {
        Until(() => Dialog == text, "the dialog " + text);
    }

    public Button Button(string name)
    {
        GameObject go = GameObject.Find(DialogPath + "/Bg/" + name);
        return go == null ? null : go.GetComponent<Button>();
    }

    public string ButtonText(string name)
    {
        return Button(name).transform.Find("Text").GetComponent<Text>().text;
    }

    /// <summary>Taps the dialog's button on the screen.</summary>
    public void Click(string name)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Button(name).transform.position);
        PointerInput.Click(new Vector2(p.x, p.y));
    }

    public void StopServer()
    {
        Server.Dispose();
        Server = null;
    }

    public void Dispose()
    {
        if (NetManager.Get() != null)
        {
            NetManager.Get().CloseNet();
        }
        if (Server != null)
        {
            Server.Dispose();
        }
        SDKManager.Instance().IsChannel = false;
        SDKManager.Instance().GAME_HAS_LOGIN = false;
        ChannelSdk.LoginCode = 0;
        App.Settings["resUrl"] = savedResUrl;
        Console.SetOut(savedOut);
        Frames.Reset();
        Application.SetPersistentDataPath(savedDataPath);
        try
        {
            Directory.Delete(dataDir, true);
        }
        catch (IOException)
        {
        }
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
