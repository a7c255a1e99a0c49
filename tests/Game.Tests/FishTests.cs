/*
 * Sea gives the tests a view of the fish scene: live instances in a named pool, fish looked up by
 * id through FishMgr, and admin pushes that wait until the new fish or its death shows up.
 * FishTests builds a GameWorld for each test and enters the fish game. Each test then drives the
 * scene with server pushes or direct FishMgr calls, steps frames, and checks ids, path distances,
 * pooled effects and the Lua log lines. Every test ends by checking that the log holds no
 * "[Exception]".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorvaBex.GameClient.Fish;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The fish tests' look at the game scene: a pool's live instances and the fish the server sends.</summary>
static class Sea
{
    /// <summary>
    /// Gathers the T components under the pool's object whose names start with the given prefix,
    /// compared ordinally. Unity's default GetComponentsInChildren leaves out inactive children, so
    /// despawned instances are not counted.
    /// </summary>
    public static T[] Live<T>(string pool, string name = "") where T : Component
    {
        return PoolManager.Pools[pool].GetComponentsInChildren<T>().Where(c => c.name.StartsWith(name, StringComparison.Ordinal)).ToArray();
    }

    /// <summary>Pushes an admin verb that makes a fish and waits for the new fish (the first of a group).</summary>
    public static T Push<T>(GameWorld w, string query) where T : FishBehaviour
    {
        // The ids of the fish already swimming are taken before the push, so the fish returned is
        // one this push made and not an older one.
        HashSet<int> old = Live<FishBehaviour>("FishXuLie").Select(f => f.fishIndex).ToHashSet();
        w.Push(query);
        T fish = null;
        // The assignment inside the predicate keeps the matched fish. FirstOrDefault takes the
        // first new one in child order.
        w.Until(() => (fish = Live<T>("FishXuLie").FirstOrDefault(f => !old.Contains(f.fishIndex))) != null, query);
        return fish;
    }

    public static FishBehaviour Spawn(GameWorld w, int type, int path = 1, string more = "")
    {
        // The more argument is appended as it stands, so it must carry its own leading "&", as in
        // "&flag=6".
        return Push<FishBehaviour>(w, "what=spawn&type=" + type + "&path=" + path + more);
    }

    /// <summary>The server's fish dead for fish, with drops ("id:count,...").</summary>
    public static void Kill(GameWorld w, FishBehaviour fish, string drops = "", string more = "")
    {
        // The drops are escaped because they hold ":" and ",". The wait ends on either isDying or
        // isDead, because a fish may reach either state first.
        w.Push("what=fishdead&id=" + fish.fishIndex + "&drop=" + Uri.EscapeDataString(drops) + more);
        w.Until(() => fish.isDying || fish.isDead, "the death of fish " + fish.fishIndex);
    }

    public static FishBehaviour Fish(int id)
    {
        // Null means the manager holds no fish with that id, which the tests read as the fish not
        // being in the sea.
        return FishMgr.Get().GetFishById(id);
    }

    public static float Distance(FishBehaviour fish)
    {
        // The cursor's distance along the path is how the tests measure speed and freezing.
        return fish.fishMovement.cursor.Distance;
    }

    public static bool Gone(Component c, float seconds)
    {
        // Returns false if the object is still active after that much stepped frame time.
        return Frames.RunUntil(() => !c.gameObject.activeInHierarchy, seconds);
    }
}

/// <summary>The server's fish, formations, kills and the skills' and bombs' kills.</summary>
public class FishTests
{
    [Fact]
    public void ServerFishSwimTheirPathTheGroupsSummonsAndBossAlertsShow()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour fish = Sea.Spawn(w, 1, 2);
        FishMovement movement = fish.fishMovement;
        PathPointData path = FishPathMgr.Get().GetPathPointData(2);
        // A new fish starts at its path's first point.
        Assert.True(Vector3.Distance(new Vector3(path.points[0].point[0], path.points[0].point[1], 0), fish.transform.position) < 0.01f);
        Frames.RunFor(1);
        // About 1.2 units after 1 s, so the fish swims at 1.2 units per second.
        Assert.InRange(Sea.Distance(fish), 1.15f, 1.25f);
        float t = Time.time - 1;
        Assert.True(Sea.Gone(fish, 30));
        // The fish's lifetime is the path length at 1.2 units per second, with a small margin.
        Assert.InRange(Time.time - t, path.length / 1.2f - 0.1f, path.length / 1.2f + 0.15f);
        Assert.Null(Sea.Fish(fish.fishIndex));
        Assert.False(movement.gameObject.activeSelf);

        // 鱼组1: 5 小丑鱼 0.6 s apart, numbered after the group's id
        FishBehaviour first = Sea.Spawn(w, 51);
        Frames.RunFor(2.25f);
        // By 2.25 s the fish spawned at 0, 0.6, 1.2 and 1.8 s exist. TakeWhile stops at the first
        // missing id.
        Assert.Equal(new[] { 5, 5, 5, 5 }, Enumerable.Range(first.fishIndex, 5).Select(Sea.Fish).TakeWhile(f => f != null).Select(f => f.fishType));
        // At 2.7 s the fifth fish, due at 2.4 s, has come.
        Frames.RunFor(0.45f);
        Assert.Equal(5, Sea.Fish(first.fishIndex + 4).fishType);

        FishBehaviour summoned = Sea.Spawn(w, 5, 3, "&flag=6");
        SkillEffect buff = GameObject.Find("CanvasGS/EffectRoot").GetComponentInChildren<SkillEffect>();
        // The summoned fish (flag 6) appears at the buff effect's position.
        Assert.True(Vector3.Distance(summoned.transform.position, buff.transform.position) < 0.1f);
        Sea.Spawn(w, 147);
        Sea.Spawn(w, 104);
        Assert.Contains("[Lua] ShowFuncFishAppear 7", w.Log);
        Assert.Contains("[Lua] BossCome 104 0 金龙", w.Log);
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void AFormationClearsTheSmallFishAndSpawnsItsSubsTheTideSpeedsAndRecoveryResumes()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        int smallId = Sea.Spawn(w, 1).fishIndex;
        FishBehaviour boss = Sea.Spawn(w, 104);
        w.Push("what=formation&fmt=1");
        w.Until(() => Sea.Fish(0) != null, "the formation");
        Assert.Null(Sea.Fish(smallId));
        Assert.Same(boss, Sea.Fish(boss.fishIndex));
        Assert.True(FishMgr.Get().isYuChaoCome);
        // subs: 10 × type 1 from 0 s, 10 × type 2 from 0.5 s, every 0.5 s; one type 20 at 3 s
        Frames.RunFor(2.85f);
        // At 2.85 s: type 1 at 0–2.5 s gives ids 0–5, and type 2 at 0.5–2.5 s gives ids 10–14.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 10, 11, 12, 13, 14 }, Enumerable.Range(0, 21).Where(i => Sea.Fish(i) != null));
        Frames.RunFor(0.3f);
        Assert.Equal(20, Sea.Fish(20).fishType);

        FishBehaviour tide = Sea.Fish(5);
        float d = Sea.Distance(tide), b = Sea.Distance(boss);
        FishMgr.Get().FishTideCome();
        Frames.RunFor(0.2f);
        // During the tide a formation fish gains about 2 units in 0.2 s (about 10 per second). The
        // boss gains only about 0.06 units.
        Assert.InRange(Sea.Distance(tide) - d, 1.9f, 2.1f);
        Assert.InRange(Sea.Distance(boss) - b, 0.05f, 0.07f);
        // The tide also shows the mask on gun 0.
        Assert.True(GunMgr.Get().panelGunList[0].huoZhongMask.activeSelf);
        Assert.Contains("[Lua] PlayAudio fisharraycome", w.Log);

        // 1.2 s into formation 1: the fish an uninterrupted run still spawns, with its ids and times. The first sub
        // resumes at its fourth fish and the second at its third, both at 1.5 s; the third sub's fish comes at 3 s.
        FishMgr.Get().DespawnAllFish();
        FishMgr.Get().RecoveryFromation(1, 1.2f);
        Frames.RunFor(0.25f);
        // Recovery at 1.2 s: the next fish are due at 1.5 s, which is 0.3 s in, so none exist at
        // 0.25 s.
        Assert.DoesNotContain(Enumerable.Range(0, 21), i => Sea.Fish(i) != null);
        Frames.RunFor(0.1f);
        // The first sub's fish at 0, 0.5, 1.0, 1.5 s make id 3 its fourth. The second sub's fish
        // at 0.5, 1.0, 1.5 s make id 12 its third.
        Assert.Equal(new[] { 3, 12 }, Enumerable.Range(0, 21).Where(i => Sea.Fish(i) != null));
        Frames.RunFor(1.4f);
        // At formation time 2.95 s, fish 20 (due at 3 s) is not yet there.
        Assert.Null(Sea.Fish(20));
        Frames.RunFor(2.3f);
        // At formation time 5.25 s both subs have finished: ids 3–9 and 12–19, plus id 20.
        Assert.Equal(Enumerable.Range(3, 7).Concat(Enumerable.Range(12, 9)), Enumerable.Range(0, 21).Where(i => Sea.Fish(i) != null));
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void KilledFishDieThenGoTheirCoinsFlyToTheGunTheScoreShowsTheLuckyDiskAndBossAnimation()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        GunBehaviour gun = GunMgr.Get().panelGunList[0];
        FishBehaviour shark = Sea.Spawn(w, 20), gold = Sea.Spawn(w, 40, 2), boss = Sea.Spawn(w, 104, 3);

        Sea.Kill(w, shark);
        float t = Time.time;
        Assert.Contains("[Lua] ShakeScene small", w.Log);
        // the first pop-up of a new FishScore instance (played in the frame it is spawned): rate 120 × bet 10
        FishScore score = Sea.Live<FishScore>("FishScore").Single();
        Assert.Equal("1200", score.scoreText.text);
        Assert.True(score.add.activeSelf);
        DropItem[] coins = Sea.Live<DropItem>("DropItem");
        // The shark drops three coins.
        Assert.Equal(3, coins.Length);
        // it grows (0.4 s), then rises (1 s) and goes 0.1 s later
        Assert.True(Sea.Gone(score, 2));
        // The score is gone after about 1.5 s: 0.4 s growing, 1 s rising and 0.1 s more.
        Assert.InRange(Time.time - t, 1.45f, 1.6f);
        Assert.True(Sea.Gone(shark, 1));
        // The dying shark goes in the same window as its score.
        Assert.InRange(Time.time - t, 1.45f, 1.6f);
        Assert.True(Frames.RunUntil(() => coins.All(c => !c.gameObject.activeSelf), 2));
        // Every coin ends on the gun's barrel.
        Assert.All(coins, c => Assert.True(Vector3.Distance(gun.gunObj.transform.position, c.transform.position) < 0.01f));

        Sea.Kill(w, gold);
        Assert.Contains("[Lua] ShakeScene big", w.Log);
        Assert.True(gun.luckyDisk.activeSelf);
        Assert.Equal("1200", gun.luckyDiskText.text);
        // The gold fish's death effect plays where the fish was.
        Assert.True(Vector3.Distance(gold.transform.position, Sea.Live<Effect>("Effect", "VFX_fish_die").Single().transform.position) < 0.1f);

        // the boss's die animation (2.5 s in the Lua stand-in) plays before its coins drop
        Sea.Kill(w, boss);
        Assert.Contains("[Lua] openAndPlayFishDieAnim 104 99990 0", w.Log);
        // Two die effects sit about 1 unit from the boss.
        Assert.Equal(2, Sea.Live<Effect>("Effect", "VFX_fish_die").Count(e => Math.Abs(Vector3.Distance(e.transform.position, boss.transform.position) - 1) < 0.1f));
        Func<int> bossCoins = () => Sea.Live<DropItem>("DropItem").Count(c => Vector3.Distance(c.transform.position, boss.transform.position) < 0.01f);
        Frames.RunFor(2.4f);
        Assert.Equal(0, bossCoins());
        Frames.RunFor(0.2f);
        // No boss coins at 2.4 s, three by 2.6 s, which brackets the 2.5 s animation.
        Assert.Equal(3, bossCoins());
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void ASkillsKillsShowThePrizeFontAndThenTheLuckyDisk()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        GunBehaviour gun = GunMgr.Get().panelGunList[0];
        FishBehaviour[] fish = { Sea.Spawn(w, 1), Sea.Spawn(w, 2, 2), Sea.Spawn(w, 3, 3) };
        w.Push("what=skillkill&n=3");
        w.Until(() => fish.All(f => f.isDying), "the skill's kills");
        // The prize text is read one frame after the kills.
        Frames.Step();
        Text prize = PrizeFontMgr.Get().prizeText;
        Assert.True(prize.gameObject.activeSelf);
        Assert.Equal("90", prize.text);
        // The lucky disk stays hidden at first; its text shows the same 90 about 0.85 s later.
        Assert.False(gun.luckyDisk.activeSelf);
        Frames.RunFor(0.85f);
        Assert.Equal("90", gun.luckyDiskText.text);
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void ABombKillsItsFish()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour[] fish = { Sea.Spawn(w, 1), Sea.Spawn(w, 2, 2) };
        w.Push("what=bomb&n=2");
        w.Until(() => fish.All(f => f.isDying), "the bomb's kills");
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void TinderStrikesItsFishWithItsEffects()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour[] fish = { Sea.Spawn(w, 1), Sea.Spawn(w, 2, 2) };
        w.Push("what=tinder&level=2");
        w.Until(() => fish.All(f => f.isDying), "the tinder's kills");
        // The two boom effects sit at y = 1 and y = -1.
        Assert.Equal(new[] { 1f, -1f }, Sea.Live<Effect>("Effect", "VFX_HuoZhong_Boom_1").Select(e => e.transform.position.y));
        // Each struck fish gets a HuoZhongDieFish effect.
        Assert.Equal(2, Sea.Live<Transform>("Effect", "HuoZhongDieFish").Length);
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void TheHeDanFliesToItsTargetExplodesThereAndKillsTheBombsFish()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour target = Sea.Spawn(w, 8);
        SpawnPool effects = PoolManager.Pools["Effect"];
        HeDanEffect heDan = effects.Spawn(effects.prefabs["HeDan"], effects.transform).GetComponent<HeDanEffect>();
        OnUseBomb bomb = new OnUseBomb();
        bomb.Fishindex.Add(target.fishIndex);
        // The flight goes from the origin to (2, 1, 0) in 0.5 s, so the effect is gone within 0.6
        // s.
        heDan.InitAction(1, Vector3.zero, new Vector3(2, 1, 0), 0.5f, bomb);
        Assert.True(Sea.Gone(heDan, 0.6f));
        Assert.True(target.isDying);
        Assert.Contains("[Lua] ShakeScene big", w.Log);
        // The explosion is placed exactly at the target point.
        Assert.Equal(new Vector3(2, 1, 0), Sea.Live<Effect>("Effect", "VFX_hedan_boom").Single().transform.position);
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void ASameTypeBombTakesTheLinkedFishOnTheScreenWithALinkAndAPopUpEach()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        // 同类小刺豚 takes the 小刺豚 on the screen with it
        FishBehaviour[] linked = { Sea.Spawn(w, 1), Sea.Spawn(w, 1, 2) };
        FishBehaviour same = Sea.Spawn(w, 82, 3);
        // All three fish must be on screen first, because the linked fish are taken only from the
        // screen.
        Assert.True(Frames.RunUntil(() => !same.isOutScreen && linked.All(f => !f.isOutScreen), 10));
        Sea.Kill(w, same);
        Assert.True(linked.All(f => f.isDying));
        // Each linked fish gets one SameBomb link.
        Assert.Equal(2, Sea.Live<Effect>("Effect", "SameBomb").Length);
        // The bomb fish and the two linked fish each show a pop-up of 540.
        Assert.Equal(3, Sea.Live<FishScore>("FishScore").Count(s => s.scoreText.text == "540"));
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void FreezingHoldsTheFishTintedUntilTheUnfreeze()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour frozen = Sea.Spawn(w, 5);
        FishMgr.Get().SetFrozen(true);
        float d = Sea.Distance(frozen);
        Frames.RunFor(0.5f);
        // A frozen fish's path distance does not change over 0.5 s.
        Assert.Equal(d, Sea.Distance(frozen));
        // Frozen fish are tinted (0.5, 0.8, 1) and return to white once unfrozen.
        Assert.Equal(new Color(0.5f, 0.8f, 1f), frozen.GetComponentInChildren<MeshRenderer>().material.color);
        w.Push("what=unfreeze");
        w.Until(() => Sea.Distance(frozen) > d, "the unfreeze");
        Assert.Equal(Color.white, frozen.GetComponentInChildren<MeshRenderer>().material.color);
        Assert.Contains("[Lua] SetFrozenEffect 0", w.Log);
        Assert.DoesNotContain("[Exception]", w.Log);
    }
}
