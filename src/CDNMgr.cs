using SimpleJson;

/// <summary>
/// The CDN list, from cdn.json: {"cdn": [base URL, ...]}.
/// </summary>
public class CDNMgr : ContentFileLoader<CDNMgr>
{
    public JsonArray CdnUrls;

    public void Init()
    {
        LoadJson("cdn.json", json => CdnUrls = Utilss.GetArray(json, "cdn"));
    }
}
