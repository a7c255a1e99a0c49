using System.Collections;
using System.IO;
using UnityEngine;
using SimpleJson;
using NorvaBex.GameClient;

/// <summary>
/// The application's root behaviour: reads the settings file (Data/settings.json next to the program), keeps the
/// start-up objects across scene loads, adds the start-up loaders and starts the hot-update check once the start
/// scene is up.
/// </summary>
public class App : MB_Singleton<App>
{
    static JsonObject settings;

    public string resUrl;
    public string NotifyServerUrl;
    string platform;

    /// <summary>
    /// The parsed settings file, read on first use.
    /// </summary>
    public static JsonObject Settings
    {
        get
        {
            if (settings == null)
            {
                string path = Path.Combine(System.AppContext.BaseDirectory, "Data", "settings.json");
                settings = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(File.ReadAllText(path));
            }
            return settings;
        }
    }

    void Awake()
    {
        SetInstance(this);
        DontDestroyOnLoad(gameObject);
        resUrl = Utilss.GetString(Settings, "resUrl");
        NotifyServerUrl = Utilss.GetString(Settings, "notifyServerUrl");
        platform = Utilss.GetString(Settings, "platform");
        gameObject.AddComponent<SwitchCraftMgr>();
        gameObject.AddComponent<CDNMgr>();
        gameObject.AddComponent<ShopSortMgr>();
        gameObject.AddComponent<RiskController>();
        gameObject.AddComponent<BlockWord>();
    }

    void Start()
    {
        StartCoroutine(IE_StartCheck());
    }

    // One frame later every start-scene behaviour has run its Start.
    IEnumerator IE_StartCheck()
    {
        yield return null;
        StartScene.Get().CheckHotUpdate(Utilss.GetBool(Settings, "updateAB", true));
    }

    public string GetplatForm()
    {
        return platform;
    }

    /// <summary>
    /// Called once the hot update is done: the downloaded files become assets by their relative path, replacing
    /// shipped ones of the same path.
    /// </summary>
    public void PrepareStartApp()
    {
        string dir = Context.Game.Config.UpdatePath;
        Debug.Log("App.PrepareStartApp " + dir);
        if (Directory.Exists(dir))
        {
            Assets.RegisterFolder(dir);
        }
    }
}
