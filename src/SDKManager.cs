using SimpleJson;
using NorvaBex.GameClient.Network;

/// <summary>
/// The bridge to the native channel SDK: its values come from the settings file ("sdk"), its calls go to the SDK
/// (ChannelSdk), whose answers come back to NetManager (ChannelLoginResult, EnterGame).
/// </summary>
public class SDKManager
{
    static SDKManager instance;

    public bool IsChannel;
    /// <summary>
    /// The SDK has logged in (a channel build).
    /// </summary>
    public bool GAME_HAS_LOGIN;
    public string GAME_SDK_TYPE;
    public string GAME_CDN_URL;
    public string GAME_SERVER_NAME;
    public string GAME_SERVER_ID;
    public string GAME_LOGIN_URL;
    public string VersionName;
    public string SDK_VERSION;
    public string IMEI;
    public string Manufacturer;
    public string Model;
    public int PayModule;
    public string ChannelUserId;
    /// <summary>
    /// True while the SDK's sign-in is up (the heartbeat forgives its delays).
    /// </summary>
    public bool isInSDKActivity;

    public static SDKManager Instance()
    {
        if (instance == null)
        {
            instance = new SDKManager((JsonObject)App.Settings["sdk"]);
        }
        return instance;
    }

    SDKManager(JsonObject sdk)
    {
        IsChannel = Utilss.GetBool(sdk, "IsChannel");
        GAME_HAS_LOGIN = Utilss.GetBool(sdk, "GAME_HAS_LOGIN");
        GAME_SDK_TYPE = Utilss.GetString(sdk, "GAME_SDK_TYPE");
        GAME_CDN_URL = Utilss.GetString(sdk, "GAME_CDN_URL");
        GAME_SERVER_NAME = Utilss.GetString(sdk, "GAME_SERVER_NAME");
        GAME_SERVER_ID = Utilss.GetString(sdk, "GAME_SERVER_ID");
        GAME_LOGIN_URL = Utilss.GetString(sdk, "GAME_LOGIN_URL");
        VersionName = Utilss.GetString(sdk, "VersionName");
        SDK_VERSION = Utilss.GetString(sdk, "SDK_VERSION");
        IMEI = Utilss.GetString(sdk, "IMEI", string.Empty);
        Manufacturer = Utilss.GetString(sdk, "Manufacturer");
        Model = Utilss.GetString(sdk, "Model");
        PayModule = Utilss.GetInt(sdk, "PayModule");
    }

    public void Login()
    {
        LoginEx(0);
    }

    public void LoginEx(int loginType)
    {
        isInSDKActivity = true;
        ChannelSdk.Login(loginType, json =>
        {
            isInSDKActivity = false;
            NetManager.Get().ChannelLoginResult(json);
        });
    }

    public void GetVerifiedInfo()
    {
        ChannelSdk.GetVerifiedInfo((isCertification, age) => NetManager.Get().EnterGame(isCertification, age));
    }

    public void Report(SDKReportType type)
    {
        ChannelSdk.Send("Report", type.ToString());
    }

    public void ReportStart()
    {
        ChannelSdk.Send("Report", "START");
    }

    public void BaiDuStart()
    {
        ChannelSdk.Send("BaiDuStart", string.Empty);
    }

    public void logAction(string action, string value)
    {
        ChannelSdk.Send("logAction " + action, value);
    }
}
