using SimpleJson;

/// <summary>
/// The shop's item order, from shopsort.json: {"sort": [item id, ...]}.
/// </summary>
public class ShopSortMgr : ContentFileLoader<ShopSortMgr>
{
    public JsonArray Sort;

    public void Init()
    {
        LoadJson("shopsort.json", json => Sort = Utilss.GetArray(json, "sort"));
    }
}
