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
    CS.CommonLoadingPanel.Get():Hide()
    SceneManager.LoadScene(sceneName)
end

-- After enter game: once the player's own role has loaded (the desk comes before it), the game scene.
local NetObjMgr = CS.NorvaBex.GameClient.NetObjMgr
NetObjMgr.Instance:RegAddObj(function(obj)
    if obj == NetObjMgr.Instance:GetMainRole() and SceneManager.GetActiveScene().name ~= "game" then
        TryToChangeScene("game")
    end
end)

-- Once the game scene is up (its scripts started, a frame later), the seats' guns.
SceneManager.sceneLoaded('+', function(scene, mode)
    if scene.name == "game" then
        CS.GunMgr.Get():Invoke("InitGun", 0)
    end
end)

-- Going back closes the net and clears the session's net objects, so a new login enters the game again.
function GoBackLogin()
    log("GoBackLogin")
    NetManager.Get():CloseNet()
    NetObjMgr.Instance:Clear()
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

-- The fish and gun scripts' calls: sounds, shakes, tips and panels are logged; the rest answer as the Lua layer does.
function PlayAudio(name)
    log("PlayAudio", name)
end

function StopAudio(name)
    log("StopAudio", name)
end

function StopBGM(name)
    log("StopBGM", name)
end

function ShakeScene(kind)
    log("ShakeScene", kind)
end

function SetFrozenEffect(on)
    log("SetFrozenEffect", on)
end

function ShowFuncFishAppear(index)
    log("ShowFuncFishAppear", index)
end

function BossCome(fishType, arg, fishInfo)
    log("BossCome", fishType, arg, fishInfo and fishInfo.name)
end

function ShowDropTips(itemId, text, count)
    log("ShowDropTips", itemId, text, count)
end

function ShowLeilongDropTips(count)
    log("ShowLeilongDropTips", count)
end

function SetDicePoint(point, damage, diceType, pos)
    log("SetDicePoint", point, damage, diceType, pos)
end

function OpenGameFishGain(panelId, gold)
    log("OpenGameFishGain", panelId, gold)
end

function OpenSaveMoneyPanel()
    log("OpenSaveMoneyPanel")
end

function PayLeader()
    log("PayLeader")
end

function ChongZhiAnNiu()
    log("ChongZhiAnNiu")
end

function ShowDialog(content, single, okText, cancelText, onOk, onCancel, a, b, tag)
    log("ShowDialog", content, okText, cancelText, tag)
end

-- The boss die animation: plays for FISH_DIE_ANIM_SECONDS, which C# waits before the drop.
local FISH_DIE_ANIM_SECONDS = 2.5
function openAndPlayFishDieAnim(animType, money, seat)
    log("openAndPlayFishDieAnim", animType, money, seat)
    return FISH_DIE_ANIM_SECONDS
end

-- The item table (the game's Data/Config/ItemConfig.json: {itemId: {field: value}}), read once through the assets.
local itemConfig = nil
function getItemConfig(itemId, field)
    if itemConfig == nil then
        local asset = CS.UnityEngine.Assets.Load("Config/ItemConfig.json", typeof(CS.UnityEngine.TextAsset))
        itemConfig = CS.SimpleJson.SimpleJson.DeserializeObject(asset.text)
    end
    if not itemConfig:ContainsKey(itemId) then
        return ""
    end
    local item = itemConfig:get_Item(itemId)
    if not item:ContainsKey(field) then
        return ""
    end
    return tostring(item:get_Item(field))
end

log("main.lua loaded")
