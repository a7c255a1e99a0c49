using SimpleJson;

/// <summary>
/// The risk-control settings, from risk.json: {"enabled": bool}.
/// </summary>
public class RiskController : ContentFileLoader<RiskController>
{
    public bool Enabled;

    public void Initialize()
    {
        LoadJson("risk.json", json => Enabled = Utilss.GetBool(json, "enabled", false));
    }
}
