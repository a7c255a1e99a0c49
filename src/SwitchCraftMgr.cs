using SimpleJson;

/// <summary>
/// The server-side switches, from switchcraft.json: {"backUrl": proxy-check URL, "verifiedInfo": real-name check on}.
/// </summary>
public class SwitchCraftMgr : ContentFileLoader<SwitchCraftMgr>
{
    JsonObject switches;

    public void Init()
    {
        LoadJson("switchcraft.json", json => switches = json);
    }

    public string GetBackUrl()
    {
        return Utilss.GetString(switches, "backUrl", string.Empty);
    }

    public bool GetVerifiedInfoFlag()
    {
        return Utilss.GetBool(switches, "verifiedInfo", false);
    }
}
