-- Stand-in for the game's Lua scripts (entry script main.lua): each function C# calls through GlobalCSharpCallLua
-- is defined here and prints its call; scene changes, going back to login and reconnecting do what the Lua layer
-- does. SelectLoginServer and StartLogin stand in for the server-list and login panels' buttons.

local NetManager = CS.NorvaBex.GameClient.Network.NetManager
local SceneManager = CS.UnityEngine.SceneManagement.SceneManager

local function log(...)
    local parts = {}
    for i = 1, select('#', ...) do
        parts[#parts + 1] = tostring((select(i, ...)))
    end
    print("[Lua] " .. table.concat(parts, " "))
end

-- "重连" on the disconnect dialog reconnects through the gate.
NetManager.Get().onDisconnect = function()
    log("onDisconnect: Reconnect")
    NetManager.Get():Reconnect()
end

function TryToChangeScene(sceneName)
    log("TryToChangeScene", sceneName)
    SceneManager.LoadScene(sceneName)
end

function GoBackLogin()
    log("GoBackLogin")
    NetManager.Get():CloseNet()
    SceneManager.LoadScene("login")
end

function BindChannel(passport)
    log("BindChannel", passport)
end

function CloseUI(uiName)
    log("CloseUI", uiName)
end

function OpenUI(uiName, arg1, arg2)
    log("OpenUI", uiName, arg1, arg2)
end

function CLOpenUIAsyncOfS(json)
    log("CLOpenUIAsyncOfS", json)
end

function JudgeAntiIndulgenceType(age)
    log("JudgeAntiIndulgenceType", age)
end

function ShowQuit()
    log("ShowQuit")
end

function CallAppendLoginServerListItem(channelName)
    log("CallAppendLoginServerListItem", channelName)
end

function SelectLoginServer(channelName)
    log("SelectLoginServer", channelName)
    CS.URLManager.Get().ChannelName = channelName
    CS.StartScene.Get():BeginLoginAfterSelectLoginServer()
end

function StartLogin()
    log("StartLogin")
    CS.PanelProgressCircle.Get():Show()
    NetManager.Get():StartLogin(false, false)
end

log("main.lua loaded")
