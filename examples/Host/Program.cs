/*
 * Builds the start scene, registers the scene builders and the Data folder, and then steps frames
 * until a quit command arrives. Main owns the frame loop. A background thread only reads standard
 * input and hands each non-empty line to Frames.Post, so Apply runs on the frame thread rather
 * than the reader thread. Apply parses the first word, dispatches to Lua, the dump, pointer input
 * or a button, and prints any failure instead of throwing. The scene builders create their objects
 * inactive and activate them last, so each Awake sees a finished hierarchy.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NorvaBex.GameClient.Network;

/// <summary>
/// The start: plays Unity's part and no more. It builds the start scene's objects with the game's components and
/// their inspector fields, registers the scenes the game loads by name and the data files, then runs frames at
/// 30 fps paced to real time. Standard input, one command a line, is applied on the frame thread:
///   lua &lt;code&gt;      run Lua in the game's Lua state
///   dump              print the screen (the active objects with their positions and texts)
///   touch x y         tap at screen pixels (0,0 = bottom-left of 1280x720); down x y / up x y press and release
///   click &lt;path&gt;     click the button at that hierarchy path (e.g. App/CanvasTopRoot/TopUIRoot/AlertRoot/AlertDialog/Bg/btnComfirm)
///   quit
/// </summary>
public static class Program
{
    /// <summary>
    /// Fixed step: each Frames.Step advances game time by exactly 1/30 s, whatever real time has
    /// passed.
    /// </summary>
    const float Dt = 1f / 30f;
    /// <summary>
    /// Volatile because the frame loop's condition reads it while Apply, posted from the input
    /// thread, sets it.
    /// </summary>
    static volatile bool quit;

    public static void Main(string[] args)
    {
        // GameScene.Fish puts every fish prefab on layer 8.
        LayerMask.SetLayerName(8, "Layer8");
        // Same base directory that App.Settings reads settings.json from.
        Assets.RegisterFolder(Path.Combine(AppContext.BaseDirectory, "Data"));
        SceneManager.Register("start", BuildStartScene);
        SceneManager.Register("login", BuildLoginScene);
        SceneManager.Register("game", GameScene.Build);
        SceneManager.LoadScene("start");

        // A background thread does not keep the process alive, so the exit is not held up by a
        // ReadLine that is still blocked.
        Thread input = new Thread(ReadInput);
        input.IsBackground = true;
        input.Start();

        Console.WriteLine("Host: running (lua <code> | dump | touch x y | down x y | up x y | click <path> | quit)");
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; !quit; frame++)
        {
            Frames.Step(Dt);
            // Frame n is due at n*Dt*1000 ms. For example, frame 30 is due at 1000 ms, so a clock
            // at 970 ms sleeps 30 ms. When the loop falls behind, wait is zero or negative and
            // frames run back to back until they catch up; none are skipped.
            long wait = (long)(frame * Dt * 1000) - clock.ElapsedMilliseconds;
            if (wait > 0)
            {
                Thread.Sleep((int)wait);
            }
        }
        Frames.Quit();
    }

    static void ReadInput()
    {
        string line;
        // ReadLine returns null at the end of input. The reader then stops, but the frame loop
        // keeps running without further commands.
        while ((line = Console.ReadLine()) != null)
        {
            string command = line.Trim();
            if (command.Length > 0)
            {
                Frames.Post(() => Apply(command));
            }
        }
    }

    static void Apply(string line)
    {
        // The command is trimmed and non-empty, so words[0] exists. For "lua print(1)", rest is
        // "print(1)".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "lua":
                    // Env is null until the game has created its Lua state.
                    if (Context.Game.LuaClient.Env == null)
                    {
                        Console.WriteLine("Host: the Lua state is not up yet");
                    }
                    else
                    {
                        Context.Game.LuaClient.Env.DoString(rest, "input");
                    }
                    break;
                case "dump":
                    Console.Write(SceneDump.Text());
                    break;
                case "touch":
                    PointerInput.Click(Point(words));
                    break;
                case "down":
                    PointerInput.Down(Point(words));
                    break;
                case "up":
                    PointerInput.Up(Point(words));
                    break;
                case "click":
                    // GameObject.Find matches only active objects, and a path with slashes is
                    // matched against the hierarchy.
                    GameObject go = GameObject.Find(rest);
                    Button button = go == null ? null : go.GetComponent<Button>();
                    if (button == null)
                    {
                        Console.WriteLine("Host: no active button at " + rest);
                    }
                    else
                    {
                        // Calls the listeners directly, with no raycast or pointer event.
                        button.onClick.Invoke();
                    }
                    break;
                case "quit":
                    quit = true;
                    break;
                default:
                    Console.WriteLine("Host: unknown command " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Host: " + e.Message);
        }
    }

    static Vector2 Point(string[] words)
    {
        // The invariant culture makes "12.5" parse the same under any locale.
        return new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
    }

    // ---- scenes ----

    // Everything lives under App, which keeps itself across scene loads.
    public static void BuildStartScene()
    {
        // App stays inactive until the end of this method, so its Awake reads the settings only
        // after every child below exists.
        GameObject app = new GameObject("App");
        app.SetActive(false);
        app.AddComponent<App>();

        GameObject start = Child(app, "StartScene");
        StartScene startScene = start.AddComponent<StartScene>();
        startScene.reporter = Child(start, "Reporter");
        startScene.showLog = true;

        Child(app, "URLManager").AddComponent<URLManager>();
        Child(app, "NetManager").AddComponent<NetManager>();
        Child(app, "GlobalCSharpCallLua").AddComponent<GlobalCSharpCallLua>();

        GameObject camera = Child(app, "Main Camera");
        camera.tag = "MainCamera";
        // At z -10 the camera is in front of the UI placed at z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        GameObject gsRoot = Child(app, "CanvasGSRoot");
        gsRoot.AddComponent<CanvasGSRoot>().gaussianBlur = gsRoot.AddComponent<GaussianBlur>();

        GameObject topRoot = UI(app, "CanvasTopRoot", 1280, 720);
        CanvasTopRoot canvasTop = topRoot.AddComponent<CanvasTopRoot>();

        GameObject loading = UI(topRoot, "CommonLoadingPanel", 1280, 720);
        CommonLoadingPanel loadingPanel = loading.AddComponent<CommonLoadingPanel>();
        loadingPanel.splash = UI(loading, "Splash", 1280, 720);
        loadingPanel.splash.AddComponent<Image>();
        loadingPanel.msgText = Label(loading, "Msg", 0, -200, "");
        loadingPanel.progressText = Label(loading, "Progress", 0, -240, "");

        GameObject circleRoot = UI(topRoot, "PanelProgressCircle", 1280, 720);
        PanelProgressCircle circle = circleRoot.AddComponent<PanelProgressCircle>();
        circle.circle = UI(circleRoot, "Circle", 1280, 720);
        circle.circle.AddComponent<Image>();
        circle.circle.SetActive(false);

        GameObject topUI = UI(topRoot, "TopUIRoot", 1280, 720);
        canvasTop.TopUIRoot = topUI.AddComponent<CanvasNode>();
        GameObject alert = UI(UI(topUI, "AlertRoot", 1280, 720), "AlertDialog", 1280, 720);
        GameObject bg = UI(alert, "Bg", 600, 400);
        bg.AddComponent<Image>();
        Label(bg, "InfoText", 0, 60, "");
        // Button x values are screen pixels, so -150, 150 and 0 put the three buttons left, right
        // and centre.
        DialogButton(bg, "btnSure", -150);
        DialogButton(bg, "btnCancel", 150);
        DialogButton(bg, "btnComfirm", 0);

        app.SetActive(true);
    }

    public static void BuildLoginScene()
    {
        // A null parent makes the panel a root object of the loaded scene.
        GameObject panel = UI(null, "LandPanel", 1280, 720);
        // Stays inactive while tipText is assigned, so LandPanel's Awake sees the field set.
        panel.SetActive(false);
        panel.AddComponent<LandPanel>().tipText = Label(panel, "Tip", 0, 0, "");
        panel.SetActive(true);
    }

    // ---- layout helpers (positions in screen pixels from the parent's centre) ----

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject UI(GameObject parent, string name, float width, float height)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static Text Label(GameObject parent, string name, float x, float y, string text, float width = 560, float height = 40)
    {
        GameObject go = UI(parent, name, width, height);
        // Pixels become world units at 100 a unit: y -240 becomes -2.4.
        go.transform.localPosition = new Vector3(x / 100f, y / 100f, 0);
        Text label = go.AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void DialogButton(GameObject bg, string name, float x)
    {
        GameObject go = UI(bg, name, 200, 60);
        // -1.2 is already in world units, which puts the buttons 120 pixels below the centre of
        // Bg.
        go.transform.localPosition = new Vector3(x / 100f, -1.2f, 0);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        Label(go, "Text", 0, 0, "", 200, 60);
    }
}
