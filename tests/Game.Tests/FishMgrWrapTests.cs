using System;
using System.IO;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using NorvaBex.GameClient.Network;
using PathologicalGames;
using UnityEngine;
using XLua;
using Xunit;

/// <summary>
/// The game's Lua state as LuaClient.Init makes it (with the FishMgr wrap registered), against a small fish scene:
/// the canvases FishMgr.Awake finds, the main role, NetManager and the fish pool with a 雷龙 prefab (the fish without a
/// path, so FishPathMgr needs no tables).
/// </summary>
public class FishMgrWrapTests : IDisposable
{
    readonly string savedDataPath = Application.persistentDataPath;
    readonly LuaEnv lua;

    public FishMgrWrapTests()
    {
        Frames.Reset();
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "norvabex-tests", Guid.NewGuid().ToString("N")));
        NorvaBex.GameClient.Context.Game game = new NorvaBex.GameClient.Context.Game();
        game.LuaClient.Init(game);
        lua = game.LuaClient.Env;
    }

    public void Dispose()
    {
        Application.SetPersistentDataPath(savedDataPath);
        Frames.Reset();
        NetObjMgr.Instance.Clear();
    }

    static GameObject Node(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    static void BuildFishScene()
    {
        NetObjMgr.Instance.Clear();
        NetObjMgr.Instance.AddNetObj(1, null);
        NetObjMgr.Instance.SetMainRole(1);
        MB_Singleton<NetManager>.SetInstance(Node("NetManager").AddComponent<NetManager>(), true);
        Node("PopUI", Node("PopUIRoot", Node("CanvasTop")));
        GameObject canvasGS = Node("CanvasGS");
        Node("BGUIRoot", canvasGS);
        Node("EffectRoot", canvasGS).AddComponent<RectTransform>();

        GameObject fish = Node("雷龙", Assets.Holder.gameObject);
        fish.AddComponent<FishBehaviour>();
        Node("FishXuLie").AddComponent<SpawnPool>().AddPrefab(fish.transform);
        // 雷龙 gets no path, so FishPathMgr only has to be there (disabled: its Start would load the path tables)
        Node("FishPathMgr").AddComponent<FishPathMgr>().enabled = false;
        Node("FishMgr").AddComponent<FishMgr>();
        Frames.Step();
    }

    [Fact]
    public void LuaCallsFishMgrThroughTheRegisteredWrap()
    {
        BuildFishScene();
        object[] r = lua.DoString(@"
            local FM = CS.NorvaBex.GameClient.Fish.FishMgr
            local fm = FM.Get()
            local a = fm:CreateSingleFish(50, 7, 0, 0)
            local b = fm:CreateSingleFish(50, 8, 0, 0, false)
            local _, countErr = pcall(fm.CreateSingleFish, fm, 50, 9)
            local _, typeErr = pcall(fm.FishDieByBomb, fm, 'bomb')
            local p = a.transform.position -- a Vector3 to Lua, and back as a userdata and as a table
            local hits = fm:RectangleCollider(1, CS.UnityEngine.Vector3(p.x, p.y - 3, 0), {x = p.x, y = p.y + 3, z = 0}, 0.5)
            local bomb = CS.OnUseBomb()
            bomb.Fishindex:Add(99)
            fm:FishDieByBomb(bomb)
            fm:FishDieByBomb(bomb, 0)
            fm.isLock = true
            return FM.GetFishNameByType(50, 0), a.fishIndex, fm:GetFishById(8) == b, hits:Contains(7), hits:Contains(8),
                fm.isLock, countErr, typeErr", "wrap");

        Assert.Equal(new object[] { "雷龙", 7L, true, true, true, true }, r[..6]);
        // the wrap's own messages (the reflection path's end without "!")
        Assert.Contains("invalid arguments to NorvaBex.GameClient.Fish.FishMgr.CreateSingleFish!", (string)r[6]);
        Assert.Contains("invalid arguments to NorvaBex.GameClient.Fish.FishMgr.FishDieByBomb!", (string)r[7]);
        Assert.True(FishMgr.Get().isLock);
    }
}
