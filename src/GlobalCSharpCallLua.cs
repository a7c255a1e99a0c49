using NorvaBex.GameClient;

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
}
