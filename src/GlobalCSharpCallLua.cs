using System;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using UnityEngine;

/// <summary>
/// C# calls into the game's Lua layer: each method calls the global Lua function of the same name in the game's
/// Lua state (Context.Game.LuaClient).
/// </summary>
public class GlobalCSharpCallLua : MB_Singleton<GlobalCSharpCallLua>
{
    void Awake()
    {
        SetInstance(this);
    }

    object[] Call(string name, params object[] args)
    {
        return Context.Game.LuaClient.Call(name, args);
    }

    public void GoBackLogin() { Call("GoBackLogin"); }
    public void BindChannel(string passport) { Call("BindChannel", passport); }
    public void CloseUI(string uiName) { Call("CloseUI", uiName); }
    public void JudgeAntiIndulgenceType(int age) { Call("JudgeAntiIndulgenceType", age); }
    public void CLOpenUIAsyncOfS(string json) { Call("CLOpenUIAsyncOfS", json); }
    public void ShowQuit() { Call("ShowQuit"); }
    public void OpenUI(string uiName, bool arg1 = false, bool arg2 = false) { Call("OpenUI", uiName, arg1, arg2); }
    public void CallAppendLoginServerListItem(string channelName) { Call("CallAppendLoginServerListItem", channelName); }
    public void TryToChangeScene(string sceneName) { Call("TryToChangeScene", sceneName); }

    // the fish, gun and drop code's calls
    /// <summary>
    /// Set from Lua when the game runs an automatic test (auto fire needs no VIP level or trial card then).
    /// </summary>
    public bool IsAutoTest;

    public void PlayAudio(string name) { Call("PlayAudio", name); }
    public void StopAudio(string name) { Call("StopAudio", name); }
    public void StopBGM(string name) { Call("StopBGM", name); }
    public void ShakeScene(string level) { Call("ShakeScene", level); }
    public void SetFrozenEffect(int state) { Call("SetFrozenEffect", state); }
    public void ShowFuncFishAppear(int index) { Call("ShowFuncFishAppear", index); }
    public void BossCome(int fishType, int arg, FishInfo fishInfo) { Call("BossCome", fishType, arg, fishInfo); }
    public void ShowLeilongDropTips(int count) { Call("ShowLeilongDropTips", count); }
    public void ShowDropTips(string itemId, string text, int count) { Call("ShowDropTips", itemId, text, count); }
    public void OpenGameFishGain(int id, int gold) { Call("OpenGameFishGain", id, gold); }
    public void ChongZhiAnNiu() { Call("ChongZhiAnNiu"); }
    public void OpenSaveMoneyPanel() { Call("OpenSaveMoneyPanel"); }
    public void PayLeader() { Call("PayLeader"); }
    public void SetDicePoint(int point, int damage, string pokerType, Vector3 pos) { Call("SetDicePoint", point, damage, pokerType, pos); }

    public void ShowDialog(string text, bool arg1, string okText, string cancelText, Action onOk, Action onCancel, bool arg2, bool arg3, string tag)
    {
        Call("ShowDialog", text, arg1, okText, cancelText, onOk, onCancel, arg2, arg3, tag);
    }

    /// <summary>
    /// Opens the boss die animation; its length in seconds (0 when Lua gives none).
    /// </summary>
    public float openAndPlayFishDieAnim(int animType, long money, int seatId)
    {
        object[] results = Call("openAndPlayFishDieAnim", animType, money, seatId);
        return results != null && results.Length > 0 && results[0] != null ? Convert.ToSingle(results[0]) : 0f;
    }

    /// <summary>
    /// A field of an item's config, e.g. ("item_diamond_1", "itemName"); "" when Lua gives none.
    /// </summary>
    public string getItemConfig(string itemId, string field)
    {
        object[] results = Call("getItemConfig", itemId, field);
        return results != null && results.Length > 0 && results[0] != null ? results[0].ToString() : "";
    }
}
