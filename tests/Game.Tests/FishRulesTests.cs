using System;
using System.Linq;
using System.Text.RegularExpressions;
using Google.Protobuf;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths under the fish tests.</summary>
public class FishRulesTests
{
    /// <summary>The server's sync message (62) with this JSON.</summary>
    static void Sync(GameWorld w, string json)
    {
        string data = Convert.ToBase64String(new JsonMessage { Value = json }.ToByteArray());
        w.Push("what=custom&msgid=62&b64=" + Uri.EscapeDataString(data));
    }

    [Fact]
    public void AFormationRebuiltPartWayLeavesTheFormationsScheduleAsItWas()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        // 3.5 s in, formation 2's first two subs (ids 0-11) are done; the last two resume at their fourth fish
        FishMgr.Get().RecoveryFromation(2, 3.5f);
        Frames.RunFor(1.6f);
        Assert.Equal(new[] { 15, 16, 17, 21, 22, 23 }, Enumerable.Range(0, 24).Where(i => Sea.Fish(i) != null));
        Frames.RunFor(2.9f);
        // formation 2's last two subs start at 2 s, as in the server's record of the room
        w.Push("what=formation&fmt=2");
        w.Until(() => Sea.Fish(0) != null, "formation 2");
        Frames.RunFor(1.9f);
        Assert.Null(Sea.Fish(12));
        Frames.RunFor(0.25f);
        Assert.Equal(8, Sea.Fish(12).fishType);

        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void ASyncSkipsKnownAndPathlessFishPlacesTheRestHoldsThemWhenFrozenAndTheReportSurvivesAFishWithoutMovement()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour known = Sea.Spawn(w, 1);
        Sync(w, "{\"type\":2,\"froze\":false,\"fishs\":[{\"id\":" + known.fishIndex + ",\"type\":1,\"path\":1,\"distance\":9}," +
            "{\"id\":7001,\"type\":2,\"path\":-1,\"distance\":1},{\"id\":7002,\"type\":3,\"path\":4,\"distance\":5.5}]}");
        w.Until(() => Sea.Fish(7002) != null, "the synced fish");
        Assert.True(Sea.Distance(known) < 1);
        Assert.Null(Sea.Fish(7001));
        FishBehaviour placed = Sea.Fish(7002);
        Assert.InRange(Sea.Distance(placed), 5.5f, 5.6f);
        Frames.RunFor(0.5f);
        Assert.InRange(Sea.Distance(placed), 6.05f, 6.2f);

        // frozen: the rebuilt fish are held still, 雷龙 among them, which swims no path (FishPathMgr gives it no movement)
        Sync(w, "{\"type\":2,\"froze\":true,\"fishs\":[{\"id\":7003,\"type\":50,\"path\":1,\"distance\":1},{\"id\":7004,\"type\":3,\"path\":2,\"distance\":2}]}");
        w.Until(() => Sea.Fish(7004) != null, "the frozen rebuild");
        float d = Sea.Distance(Sea.Fish(7004));
        Frames.RunFor(0.5f);
        Assert.Equal(d, Sea.Distance(Sea.Fish(7004)));
        Assert.NotNull(Sea.Fish(7003));
        Assert.Contains("[Lua] SetFrozenEffect 1", w.Log);

        // the report (102) for a joiner still goes with the 雷龙 in the sea
        Sync(w, "{\"type\":1,\"uid\":100001}");
        w.Until(() => w.Log.Contains("EnterInSyncFish ==>> {\"type\":2,\"fishs\":[{\"id\":" + known.fishIndex), "the report", 3);
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void FishDeadSkipsFishNotHereTipsADebrisOnceAndDropsAtOnceWhereNoDieAnimationPlays()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour fish = Sea.Spawn(w, 2);
        FishDead dead = new FishDead { Seatid = 0, Score = 70 };
        dead.Fishes.Add(new DieFishInfo { Fishindex = 99999, Bet = 10, Score = 30 });
        DieFishInfo info = new DieFishInfo { Fishindex = fish.fishIndex, Bet = 10, Score = 40 };
        info.Drop.Add(new DropInfo { Itemid = "item_debris_normal_bomb", Count = 1 });
        dead.Fishes.Add(info);
        w.Push("what=custom&msgid=1&b64=" + Uri.EscapeDataString(Convert.ToBase64String(dead.ToByteArray())));
        w.Until(() => fish.isDying, "the death");
        Assert.Equal("40", Sea.Live<FishScore>("FishScore").Single().scoreText.text);
        Sea.Kill(w, Sea.Spawn(w, 2, 2), "item_debris_normal_bomb:1");
        Assert.Single(Regex.Matches(w.Log, @"\[Lua\] ShowDropTips item_debris_normal_bomb 集齐10个中级三叉戟碎片"));

        // desk type 8 plays no boss die animation: the boss's coins drop with its death
        w.Push("what=prop&obj=desk&name=Type&value=8");
        w.Until(() => NetObjMgr.Instance.GetDesk().GetInt("Type") == 8, "the desk's type");
        FishBehaviour boss = Sea.Spawn(w, 104, 3);
        Sea.Kill(w, boss);
        Assert.DoesNotContain("openAndPlayFishDieAnim", w.Log);
        Assert.Equal(3, Sea.Live<DropItem>("DropItem").Count(c => Vector3.Distance(c.transform.position, boss.transform.position) < 0.05f));
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void ClearingThePondKeepsOrdinaryAndOwnFishFoundByTheirObjects()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour plain = Sea.Spawn(w, 1);
        FarmFishBehaviour mine = Sea.Push<FarmFishBehaviour>(w, "what=farm&mine=1&path=2");
        FarmFishBehaviour other = Sea.Push<FarmFishBehaviour>(w, "what=farm&mine=0&path=3");
        w.Push("what=farmclear");
        w.Until(() => !other.gameObject.activeSelf, "the cleared pond");
        Assert.Same(plain, FishMgr.Get().GetFishById(plain.fishIndex));
        Assert.Same(mine, FishMgr.Get().GetFishById(mine.fishIndex));
        // a touch finds the fish under it by its object (GunMgr's lock on a tapped fish)
        Assert.Same(plain, FishMgr.Get().GetFishByObj(plain.gameObject));
        Assert.Same(mine, FishMgr.Get().GetFishByObj(mine.gameObject));
        Assert.DoesNotContain("[Exception]", w.Log);
    }
}
