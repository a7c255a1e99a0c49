using System.Linq;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using NorvaBex.GameClient.Network;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The rules the gun tests rest on: when fire is refused, how the bet steps down, the rooms' coin rules,
/// locking and unlocking, and the seats across the table.</summary>
public class GunRulesTests
{
    static readonly Vector3 Sky = new Vector3(0, 2, 0);

    [Fact]
    public void FireIsRefusedWhileASkillCannonIsOnItsWayAndAtTheLiveBulletCap()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        Wire wire = new Wire(w.Server);
        GunMgr mgr = GunMgr.Get();
        GunBehaviour gun = Table.Gun(0);
        FishBehaviour fish = Table.Still(w, 1, 5);
        // a cannon for a fish that isn't here leaves the gun as it was
        w.Lua("CS.GunMgr.Get():HandleS2C_TongBaoFishInfo({seatId = 0, fishIndex = 424242})");
        Assert.False(mgr.bIsEquipFuncCannon || mgr.bRatateBySkill);
        w.Lua("CS.GunMgr.Get():HandleS2C_XuKongFishInfo({seatId = 0, fishIndex = " + fish.fishIndex + "})");
        // the barrel does not turn and neither a tap nor a hold fires
        Table.Tap(fish.transform.position);
        PointerInput.Down(Table.Screen(Sky));
        Frames.RunFor(0.5f);
        PointerInput.Up(Table.Screen(Sky));
        Assert.Equal(0, gun.rotateAngel);
        Assert.Empty(Table.Bullets(1));
        // the Lua layer's reset before the cannon lands: it stays off
        w.Lua("CS.GunMgr.Get():InitSkillCannon()");
        Frames.RunFor(2);
        Assert.False(mgr.bIsEquipFuncCannon || mgr.bCanuseFuncFishSkill || gun.xkCannon.gameObject.activeSelf);
        Table.Tap(fish.transform.position);
        w.Until(() => fish.isDying, "the shot's kill");
        Assert.Equal(1, wire.Count((int)Cmd.C2S_FIRE));

        PointerInput.Down(Table.Screen(Sky));
        Frames.RunFor(4.5f);
        PointerInput.Up(Table.Screen(Sky));
        Assert.Equal(BulletMgr.Get().maxBulletsPerGun, Table.Bullets(1).Length);
        w.Until(() => wire.Count((int)Cmd.C2S_FIRE) == 21, "the shots told");
        Assert.Equal(0, wire.Count((int)InnerMsgDef.C2S_FISH_SKILL_INIT));
    }

    [Fact]
    public void ShortCoinsStepTheBetDownAndTooFewOpenTheReliefOrThePurchaseWhichGrantsNothing()
    {
        using GameWorld w = new GameWorld();
        NetObject main = Table.Enter(w);
        GunBehaviour gun = Table.Gun(0);
        w.Push("what=prop&name=BulletValue&value=100");
        w.Push("what=gold&value=75");
        w.Until(() => gun.curGunValue == 100 && gun.gunUserInfo.curGoldNum == 75, "the bet and the gold");
        Table.Tap(Sky);
        Assert.Equal("70", gun.gunValueText.text);
        Assert.Single(Table.Bullets(1));
        // the step-down is told to the server, whose bet follows it
        w.Until(() => main.GetInt("BulletValue") == 70, "the server's bet");

        // below the room's minimum (50): the relief while it is left today, else the purchase dialog
        w.Push("what=gold&value=40");
        w.Until(() => gun.gunUserInfo.curGoldNum == 40, "the gold");
        Table.Tap(Sky);
        Assert.Single(Table.Bullets(1));
        Assert.Contains("[Lua] OpenSaveMoneyPanel", w.Log);
        w.Push("what=prop&name=DayReliefCount&value=3");
        w.Until(() => main.GetInt("DayReliefCount") == 3, "the relief used up");
        w.Lua("function ShowDialog(text, single, ok, cancel, onOk) print('[Lua] ShowDialog ' .. text) onOk() end");
        Table.Tap(Sky);
        Assert.Contains("[Lua] ShowDialog 您的金币不足，是否前往购买!", w.Log);
        Assert.Contains("[Lua] PayLeader", w.Log);
        w.Push("what=prop&name=VipLevel&value=1");
        w.Until(() => main.GetInt("VipLevel") == 1, "a later change");
        Assert.Equal(40, main.GetLong("Gold"));
        Assert.Single(Table.Bullets(1));
    }

    [Fact]
    public void CrystalKeepsItsBetHuolongDropsToTheMinimumBombCoinAndArenaRoomsNeedTheirCoinsAndRageRaisesTheNeed()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        GunBehaviour gun = Table.Gun(0);
        w.Push("what=prop&name=BulletValue&value=100");
        w.Push("what=gold&value=50");
        w.Until(() => gun.curGunValue == 100 && gun.gunUserInfo.curGoldNum == 50, "the bet and the gold");
        Table.Room(w, 8);
        Table.Tap(Sky);
        Assert.Empty(Table.Bullets(1));
        Assert.Equal(100, gun.curGunValue);
        Assert.Equal(1, Table.Count(w.Log, "[Lua] OpenSaveMoneyPanel"));
        Table.Room(w, 6);
        Table.Tap(Sky);
        Assert.Single(Table.Bullets(1));
        Assert.Equal(10, gun.curGunValue);
        Table.Room(w, 12);
        Table.Tap(Sky);
        Assert.Single(Table.Bullets(1));
        Assert.Contains("[Lua] OpenUI PropsConvertPanel false false", w.Log);
        Table.Room(w, 7);
        Table.Tap(Sky);
        Assert.Single(Table.Bullets(1));

        // rage 3 in a normal room: 3 × the minimum (50) needed
        Table.Room(w, 1);
        w.Push("what=gold&value=120");
        w.Until(() => gun.gunUserInfo.curGoldNum == 120, "the gold");
        w.Lua("CS.GunMgr.Get():SetRageState(0, 3)");
        Assert.True(gun.rageObj.activeSelf);
        Table.Tap(Sky);
        Assert.Single(Table.Bullets(1));
        Assert.Equal(2, Table.Count(w.Log, "[Lua] OpenSaveMoneyPanel"));
    }

    [Fact]
    public void ALockNeedsTheRoomMinimumTakesTheTopRateFishUnderTheFingerAndTheTimerFindsTheNextFishToCome()
    {
        using GameWorld w = new GameWorld();
        NetObject main = Table.Enter(w);
        GunMgr mgr = GunMgr.Get();
        GunBehaviour gun = Table.Gun(0);
        // two fish one on the other: the second of the path's fish comes up to the first, held there
        FishBehaviour small = Table.Still(w, 1, 5), big = Sea.Spawn(w, 3, 5);
        Assert.True(Frames.RunUntil(() => Vector3.Distance(small.transform.position, big.transform.position) < 0.1f, 20));
        FishMgr.Get().SetFrozen(true);
        Vector3 between = small.transform.position;

        w.Push("what=gold&value=40");
        w.Until(() => main.GetLong("Gold") == 40, "the gold");
        w.Lua("CS.GunMgr.Get():SuoDingTimer(60)");
        Assert.False(gun.bIsLocking);
        Table.Tap(between);
        Assert.Null(gun.lockFish);

        w.Push("what=gold&value=100000");
        w.Until(() => main.GetLong("Gold") == 100000, "the gold");
        Table.Tap(between);
        Assert.Same(big, gun.lockFish);
        Sea.Kill(w, big);
        Sea.Kill(w, small);
        Frames.RunFor(1.1f);
        Assert.Null(gun.lockFish);
        // the battery skill cast into the empty sea: its reset finds no fish to lock
        w.Lua("CS.GunMgr.Get():UseSkill(0)");
        Frames.RunFor(5.6f);
        Assert.False(mgr.banTouch.activeSelf);
        // no fish left: the timer looks each second, and locks the next fish to come on the screen, once
        FishBehaviour next = Sea.Spawn(w, 3, 6);
        Assert.True(Frames.RunUntil(() => next.isOutScreen, 1) && Frames.RunUntil(() => !next.isOutScreen, 10));
        Assert.Null(gun.lockFish);
        Assert.True(Frames.RunUntil(() => gun.lockFish == next, 1.05f));
        Assert.False(mgr.IsInvoking("SearchFish"));
        Assert.DoesNotContain("[Exception]", w.Log);
        w.Lua("CS.GunMgr.Get():SuoDingTimer(0)");
        Assert.False(gun.bIsLocking);
        Assert.Equal(1, mgr.isLock);
    }

    [Fact]
    public void APlayerAtSeat3SitsAtTheBottomAndTheSeatsAcrossTheTableShootAndTakeCannonsFromAbove()
    {
        using GameWorld w = new GameWorld();
        NetObject main = Table.Enter(w);
        GunMgr mgr = GunMgr.Get();
        w.Push("what=prop&type=1&name=SeatID&value=2");
        w.Until(() => main.GetShort("SeatID") == 2, "the seat");
        mgr.InitGun();
        Assert.Equal(3, mgr.myGun);
        GunBehaviour mine = Table.Gun(2);
        Assert.Same(Table.Slot("DownUI/Gun1"), mine.gameObject);
        GunBehaviour beside = Table.Bot(w, 3), across = Table.Bot(w, 1);
        Assert.Same(Table.Slot("DownUI/Gun2"), beside.gameObject);
        Assert.Same(Table.Slot("UpUI/Gun4"), across.gameObject);

        Table.Tap(new Vector3(-3.2f, 2, 0));
        Assert.True(Table.Near(Vector3.up, Table.Course(Table.Bullets(3).Single())));
        w.Push("what=syncfire&seat=1&angle=0");
        w.Until(() => Table.Bullets(2).Length == 1, "the shot from across");
        Assert.True(Table.Near(Vector3.down, Table.Course(Table.Bullets(2)[0])));
        w.Push("what=syncfire&seat=3&angle=0");
        w.Until(() => Table.Bullets(4).Length == 1, "the shot from beside");
        Assert.True(Table.Near(Vector3.up, Table.Course(Table.Bullets(4)[0])));

        // the XuKong cannon comes down to an upper seat from 2 units above it
        FishBehaviour fish = Sea.Spawn(w, 1, 1);
        w.Lua("CS.GunMgr.Get():HandleS2C_XuKongFishInfo({seatId = 1, fishIndex = " + fish.fishIndex + "})");
        Assert.True(Vector3.Distance(across.transform.position + Vector3.up * 2, across.xkCannon.transform.position) < 0.01f);
    }
}
