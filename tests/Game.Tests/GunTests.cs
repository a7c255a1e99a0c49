/*
 * Exercises the fish game's guns end to end through xUnit facts, each of which builds its own
 * GameWorld and disposes it at the end. Table gathers the shared helpers: entering the game,
 * seating robots, freezing fish in view, tapping at world points and measuring where guns and
 * bullets point. Wire reaches into the stub server's room by reflection and puts a recorder in
 * front of every custom-message handler registered when it is built, so a test can parse what the
 * client sent. The tests mix simulated touches, Lua calls, pushed server events and frame
 * stepping. They wait on conditions for server round trips and step fixed frame time for
 * client-side timing.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Google.Protobuf;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using NorvaBex.GameClient.Network;
using ServerStub;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The gun tests' table: the game entered (the fish layer named as the project's settings do), touches at
/// world points, fish held still, robots seated, and where guns and bullets point.</summary>
static class Table
{
    /// <summary>
    /// Returns the NetObject that ToFishGame yields; the tests read the player's own properties
    /// from it, such as Gold, AutoFireEnd and LockFish.
    /// </summary>
    public static NetObject Enter(GameWorld w)
    {
        LayerMask.SetLayerName(8, "Layer8");
        return w.ToFishGame();
    }

    /// <summary>
    /// Seat is a 0-based index into panelGunList, while bullets carry a 1-based gunId, so seat 0
    /// pairs with Bullets(1) and seat 3 with Bullets(4).
    /// </summary>
    public static GunBehaviour Gun(int seat) => GunMgr.Get().panelGunList[seat];

    /// <summary>
    /// The path is looked up under the manager's own transform; a path that is not found fails with
    /// a null reference instead of returning null.
    /// </summary>
    public static GameObject Slot(string path) => GunMgr.Get().transform.Find(path).gameObject;

    /// <summary>
    /// The implicit conversion to Vector2 drops the depth that WorldToScreenPoint puts in z,
    /// leaving the pixel position the pointer input needs.
    /// </summary>
    public static Vector2 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>A tap at a world point, past the background's 0.2 s guard against repeated taps.</summary>
    public static void Tap(Vector3 world)
    {
        // Running 0.25 s first puts every tap past the 0.2 s guard, so taps made back to back in a
        // test are not swallowed.
        Frames.RunFor(0.25f);
        PointerInput.Click(Screen(world));
    }

    /// <summary>A fish frozen (with the others) once well inside the screen, above the start's loading texts (which
    /// stay up and take the touches there).</summary>
    public static FishBehaviour Still(GameWorld w, int type, int path)
    {
        FishBehaviour fish = Sea.Spawn(w, type, path);
        // Polls for up to 20 s until the fish is inside the box |x| < 5 and 0.5 ± 2 in y (y
        // between -1.5 and 2.5), then freezes the sea so the fish stays at a known spot for taps
        // and aim checks.
        Assert.True(Frames.RunUntil(() => Mathf.Abs(fish.transform.position.x) < 5 && Mathf.Abs(fish.transform.position.y - 0.5f) < 2, 20));
        // SetFrozen acts on the whole FishMgr, not on this one fish, so fish placed by an earlier
        // call stay frozen as well.
        FishMgr.Get().SetFrozen(true);
        return fish;
    }

    public static GunBehaviour Bot(GameWorld w, int seat)
    {
        // The stub seats the robot asynchronously, so the helper waits until the gun at that seat
        // both exists and is active before returning it.
        w.Push("what=bot");
        w.Until(() => Gun(seat) != null && Gun(seat).gameObject.activeSelf, "the robot at seat " + seat);
        return Gun(seat);
    }

    public static void Room(GameWorld w, int type)
    {
        // The desk's Type property is pushed and then awaited on the client's own copy of the
        // desk, so any code that reads it afterwards sees the new room type.
        w.Push("what=prop&obj=desk&name=Type&value=" + type);
        w.Until(() => NetObjMgr.Instance.GetDesk().GetInt("Type") == type, "the room type " + type);
    }

    /// <summary>The live bullets of a gun (1-based).</summary>
    public static BulletBehaviour[] Bullets(int gunId) => BulletMgr.Get().GetComponentsInChildren<BulletBehaviour>().Where(b => b.gunId == gunId).ToArray();

    /// <summary>
    /// Rotates straight up by the barrel's world z angle alone and compares that heading with the
    /// line from the gun to the target. Near accepts unit vectors less than 0.02 apart, which is
    /// about 1.15° of angle.
    /// </summary>
    public static bool AimsAt(GunBehaviour gun, Vector3 at) => Near(Quaternion.Euler(0, 0, gun.gunObj.transform.eulerAngles.z) * Vector3.up, at - gun.transform.position);

    /// <summary>The distance of two points in the XY plane.</summary>
    public static float Apart(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, a.y), new Vector3(b.x, b.y));

    /// <summary>Whether v goes the way given, in the XY plane.</summary>
    public static bool Near(Vector3 way, Vector3 v) => Vector3.Distance(way.normalized, new Vector3(v.x, v.y, 0).normalized) < 0.02f;

    /// <summary>The way a moving object goes in the next frame.</summary>
    public static Vector3 Course(Component c)
    {
        // Steps exactly one frame and returns the displacement. Callers pass this to Near, which
        // normalizes it, so only the direction matters and not the speed.
        Vector3 from = c.transform.position;
        Frames.Step();
        return c.transform.position - from;
    }

    /// <summary>
    /// Invariant culture keeps the decimal point a '.', whatever the machine's locale, so the
    /// number reads correctly in Lua source and matches the JSON the client sends.
    /// </summary>
    public static string F(float v) => v.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// Splits on '\n' and trims a trailing '\r' so CRLF logs compare too; only whole lines that are
    /// exactly equal are counted.
    /// </summary>
    public static int Count(string log, string line) => log.Split('\n').Count(l => l.TrimEnd('\r') == line);
}

/// <summary>The game messages (CustomMsg ids and payloads) the server's room gets, recorded ahead of its handling.</summary>
sealed class Wire
{
    /// <summary>
    /// Shared by every Recorder; enumerating a ConcurrentQueue walks a snapshot in arrival order,
    /// so results keep the order in which the server got them.
    /// </summary>
    readonly ConcurrentQueue<KeyValuePair<int, byte[]>> got = new ConcurrentQueue<KeyValuePair<int, byte[]>>();

    public Wire(StubServer server)
    {
        // Reads the private Room field and the room's CustomHandlers map by reflection. Any
        // renamed field throws here, before a test starts.
        object room = typeof(StubServer).GetField("Room", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server);
        IDictionary handlers = (IDictionary)room.GetType().GetField("CustomHandlers").GetValue(room);
        // The room's Sync object is held while handlers are swapped, so the server thread never
        // sees the dictionary halfway through being rewritten.
        lock (room.GetType().GetField("Sync").GetValue(room))
        {
            // The keys are copied to a list first, because the loop writes back into the same
            // dictionary. Only ids registered at this moment are ever recorded.
            foreach (int id in handlers.Keys.Cast<int>().ToList())
            {
                Recorder r = new Recorder { Id = id, Got = got };
                // Builds a delegate of the dictionary's own value type that is bound to this
                // recorder's Record. CreateDelegate throws if that handler type does not take
                // (object, byte[]).
                Delegate tap = Delegate.CreateDelegate(handlers.GetType().GetGenericArguments()[1], r, typeof(Recorder).GetMethod("Record"));
                // Combine puts the recorder first in the invocation list, so each payload is
                // queued before the room's own handler runs on it.
                handlers[id] = Delegate.Combine(tap, (Delegate)handlers[id]);
            }
        }
    }

    /// <summary>
    /// Re-parses every recorded payload with the given id on each call, so a list taken earlier
    /// does not grow; tests call it again after waiting.
    /// </summary>
    public List<T> Got<T>(int id, MessageParser<T> parser) where T : IMessage<T> => got.Where(m => m.Key == id).Select(m => parser.ParseFrom(m.Value)).ToList();

    public int Count(int id) => got.Count(m => m.Key == id);

    sealed class Recorder
    {
        public int Id;
        public ConcurrentQueue<KeyValuePair<int, byte[]>> Got;

        /// <summary>
        /// Keeps the raw bytes under the id this recorder was made for; the player argument is
        /// ignored.
        /// </summary>
        public void Record(object player, byte[] data) => Got.Enqueue(new KeyValuePair<int, byte[]>(Id, data));
    }
}

/// <summary>Seats, firing, auto fire, locking, other seats, the battery skill, the skill
/// cannons and tinder, played through the touches, the Lua layer's calls and the server's messages.</summary>
public class GunTests
{
    /// <summary>
    /// Cast to int because Wire keys its records by the numeric message id.
    /// </summary>
    const int Skill = (int)InnerMsgDef.C2S_FISH_SKILL_INIT, Commit = (int)InnerMsgDef.C2S_FISH_SKILL_COMMIT;

    /// <summary>
    /// Seats: the player's own gun sits at seat 0 in the lower panel, and a robot at seat 3 takes
    /// the upper-right slot. The per-seat waiting objects switch off for occupied seats and back on
    /// when the robot leaves.
    /// </summary>
    [Fact]
    public void SeatsAreSetOnEntryFollowPlayersComingAndGoingAndTheTinderButtonShowsTheCount()
    {
        using GameWorld w = new GameWorld("--room", "3");
        Table.Enter(w);
        GunMgr mgr = GunMgr.Get();
        GunBehaviour mine = Table.Gun(0);
        Assert.Same(Table.Slot("DownUI/Gun1"), mine.gameObject);
        Assert.True(mine.gameObject.activeSelf && mine.isSelf);
        Assert.Equal("玩家100001", mine.gunUserInfo.nameText.text);
        // Seat 0 is the player's own, so only its waiting object is off; seats 1 to 3 are still
        // open.
        Assert.Equal(new[] { false, true, true, true }, mgr.waitJiaRuObj.Select(o => o.activeSelf));
        Assert.True(mine.huoZhongObj.activeSelf);
        Assert.Equal("3", mine.huoZhongText.text);

        GunBehaviour bot = Table.Bot(w, 3);
        Assert.Same(Table.Slot("UpUI/Gun4"), bot.gameObject);
        Assert.Equal("机器人3", bot.gunUserInfo.nameText.text);
        Assert.False(mgr.waitJiaRuObj[3].activeSelf);
        // the Lua layer sets the guns up at each load of the game scene: the players already there are seated
        mgr.InitGun();
        // Running InitGun again must keep seat 3 marked as taken, because the robot is already
        // there.
        Assert.Equal(new[] { false, true, true, false }, mgr.waitJiaRuObj.Select(o => o.activeSelf));

        w.Push("what=botleave");
        w.Until(() => !bot.gameObject.activeSelf, "the robot's leaving");
        // A leaving player's gun drops its NetObject link as well as being hidden.
        Assert.Null(bot.uidObj);
        Assert.True(mgr.waitJiaRuObj[3].activeSelf);
    }

    /// <summary>
    /// Single shot: the gun turns to the tap and fires from its muzzle. The hit and fire messages
    /// reach the server, the kill pays out, and holding the pointer keeps firing until release.
    /// </summary>
    [Fact]
    public void ATapAimsAndFiresTheBulletHitsTheFishTheServerKillsItForGoldAndHoldingFiresUntilRelease()
    {
        using GameWorld w = new GameWorld();
        NetObject main = Table.Enter(w);
        Wire wire = new Wire(w.Server);
        GunBehaviour gun = Table.Gun(0);
        FishBehaviour fish = Table.Still(w, 1, 5);
        Table.Tap(fish.transform.position);
        Assert.True(Table.AimsAt(gun, fish.transform.position));
        // Bullets counts only active bullets, because GetComponentsInChildren skips inactive
        // objects by default. Single therefore proves one tap made exactly one live shot.
        BulletBehaviour bullet = Table.Bullets(1).Single();
        Assert.True(Vector3.Distance(gun.firePosition.position, bullet.transform.position) < 0.01f);
        w.Until(() => fish.isDying, "the fish's death");
        // The bullet that hit the fish is already deactivated, which is why later counts on this
        // gun start again from zero.
        Assert.False(bullet.gameObject.activeSelf);
        HitFish hit = wire.Got((int)Cmd.C2S_ON_HIT_FISH, HitFish.Parser).Single();
        Assert.Equal(new[] { fish.fishIndex }, hit.Fishindex);
        Assert.Equal(bullet.bulletId, hit.Bulletid);
        SyncFire shot = wire.Got((int)Cmd.C2S_FIRE, SyncFire.Parser).Single();
        // Protobuf messages compare by field values, so this checks that seat, angle and bullet id
        // all match the gun's state.
        Assert.Equal(new SyncFire { Seatid = 0, Angle = gun.rotateAngel, Bulletid = bullet.bulletId }, shot);
        // the bet (10) paid, the fish's rate (2) times the bet won
        w.Until(() => main.GetLong("Gold") == 100010, "the gold");
        Assert.Equal("100010", gun.gunUserInfo.goldText.text);

        Vector2 sky = Table.Screen(new Vector3(0, 3, 0));
        PointerInput.Down(sky);
        Frames.RunFor(0.9f);
        // The earlier bullet is gone, so all four live bullets come from the 0.9 s hold.
        Assert.Equal(4, Table.Bullets(1).Length);
        // the release on the background is also a click: one shot more, then none
        PointerInput.Up(sky);
        Frames.RunFor(1);
        Assert.Equal(5, Table.Bullets(1).Length);
    }

    /// <summary>
    /// Auto fire depends on what the player holds. With a card in the bag, a toggle click opens the
    /// auto-gun panel. Without the card, it opens the trial-card panel and auto stays off. Once the
    /// server sets an AutoFireEnd ahead of now, the toggle turns auto on.
    /// </summary>
    [Fact]
    public void AutoFireNeedsServerTimeBeforeItsEndOrOpensTheCardPanelsAndCrazyStateFiresTwiceAsFast()
    {
        using GameWorld w = new GameWorld();
        NetObject main = Table.Enter(w);
        GunMgr mgr = GunMgr.Get();
        Vector2 toggle = Table.Screen(mgr.toggleAutoBtn.transform.position);
        PointerInput.Click(toggle);
        w.Until(() => w.Log.Contains("[Lua] OpenUI AutoGunPanel false false"), "the auto-fire panel (a card in the bag)");
        w.Push("what=delitem");
        w.Until(() => NetObjMgr.Instance.GetItem("item_autofile_1h") == null, "the card gone");
        PointerInput.Click(toggle);
        w.Until(() => w.Log.Contains("[Lua] OpenUI TiYanKaPanel false false"), "the trial card panel");
        Assert.False(mgr.isAuto);

        // AutoFireEnd is in Unix milliseconds, so adding 600000 puts the end ten minutes after
        // now.
        w.Push("what=prop&type=3&name=AutoFireEnd&value=" + (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 600000));
        w.Until(() => main.GetLong("AutoFireEnd") > 0, "the auto-fire time");
        PointerInput.Click(toggle);
        w.Until(() => mgr.isAuto, "auto fire");
        Assert.True(Table.Gun(0).autoEffect.activeSelf);
        Frames.RunFor(0.9f);
        // Auto fire alone gives four live bullets in 0.9 s, the same as holding the pointer.
        Assert.Equal(4, Table.Bullets(1).Length);
        w.Lua("CS.GunMgr.Get():SetCrazy(true)");
        Frames.RunFor(0.45f);
        // Crazy state adds five bullets in only 0.45 s (4 becomes 9), which is about twice the
        // normal rate.
        Assert.Equal(9, Table.Bullets(1).Length);
        PointerInput.Click(toggle);
        // Turning auto off takes effect within the click itself, with no frame in between.
        Assert.False(mgr.isAuto || Table.Gun(0).autoEffect.activeSelf);
        Frames.RunFor(0.5f);
        // No new shots arrive once auto is off; the live count holds at 9 over the next 0.5 s.
        Assert.Equal(9, Table.Bullets(1).Length);
    }

    /// <summary>
    /// Lock: the timed aim picks the top-rate fish (type 20) straight away, and a tap moves the
    /// lock to the tapped fish. The lock is reported through the player's LockFish property and
    /// passes on to the next fish when the locked one dies.
    /// </summary>
    [Fact]
    public void TheTimedAimLocksTheTopRateFishATapPicksAnotherLockFireFollowsItAndTheLockEndsWithTheFish()
    {
        using GameWorld w = new GameWorld();
        NetObject main = Table.Enter(w);
        GunMgr mgr = GunMgr.Get();
        GunBehaviour gun = Table.Gun(0);
        FishBehaviour small = Table.Still(w, 1, 5), shark = Table.Still(w, 20, 6);
        w.Lua("CS.GunMgr.Get():SuoDingTimer(60)");
        // SuoDingTimer locks within the Lua call itself, so the lock can be checked without
        // stepping a frame.
        Assert.Same(shark, gun.lockFish);
        Assert.True(Table.AimsAt(gun, shark.transform.position));
        w.Until(() => main.GetInt("LockFish") == shark.fishIndex, "the shark's lock told");

        Table.Tap(small.transform.position);
        Assert.Same(small, gun.lockFish);
        // The lock marker follows its fish during the frame update, so one step is needed before
        // its position is checked.
        Frames.Step();
        Assert.True(gun.lockObj.activeSelf);
        Assert.True(Vector3.Distance(small.transform.position, gun.lockObj.transform.position) < 0.01f);
        w.Until(() => main.GetInt("LockFish") == small.fishIndex, "the small fish's lock told");
        w.Until(() => small.isDying, "the locked fish's death");
        // the lock's check each second finds it dead and, the timer running, locks the next top-rate fish
        w.Until(() => gun.lockFish == shark, "the next lock");

        w.Lua("CS.GunMgr.Get():SuoDingTimer(0)");
        w.Until(() => shark.isDying, "the shark's death");
        // With the timer at 0, the shark's death leaves nothing to relock, so isLock falls back to
        // 0.
        w.Until(() => mgr.isLock == 0, "the unlock");
        Assert.Null(gun.lockFish);
        // no fish is left for the live bullets to end on: the lock fires no more
        int shots = Table.Bullets(1).Length;
        Frames.RunFor(1.5f);
        Assert.Equal(shots, Table.Bullets(1).Length);
    }

    /// <summary>
    /// Other seats' fire: shots the server relays are replayed along their angle. A robot's
    /// LockFish bends them onto the locked fish, and a hosted robot (Overtaker set) aims at its
    /// FolowTarget and has its hits reported with its own object id.
    /// </summary>
    [Fact]
    public void OtherSeatsShotsReplayStraightAtTheirLockedFishOrFollowingAHostedSeatsTarget()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        Wire wire = new Wire(w.Server);
        GunBehaviour bot = Table.Bot(w, 3);
        // no fish yet: the robot's lock takes the first to come, on the robot's gun
        w.Lua("CS.GunMgr.Get():RobotLock(3)");
        FishBehaviour small = Table.Still(w, 1, 5), shark = Table.Still(w, 20, 6);
        Assert.Same(small, bot.lockFish);
        Assert.Null(Table.Gun(0).lockFish);
        w.Lua("CS.GunMgr.Get():RobotLock(3)");
        Assert.Same(shark, bot.lockFish);

        // straight: the top-left gun faces down, so its angle 30 turns it down and to the right
        w.Push("what=syncfire&angle=30&bullet=7");
        w.Until(() => Table.Bullets(4).Length == 1, "the robot's shot");
        BulletBehaviour shot = Table.Bullets(4)[0];
        Assert.Equal(7, shot.bulletId);
        Assert.False(shot.isMine);
        // Angle 30 on a downward-facing gun gives the heading (sin 30°, -cos 30°) = (0.5, -0.866).
        Assert.True(Table.Near(new Vector3(0.5f, -0.866f, 0), Table.Course(shot)));

        w.Push("what=botprop&name=LockFish&value=" + small.fishIndex);
        w.Until(() => bot.uidObj.GetInt("LockFish") == small.fishIndex, "the robot's lock");
        // Angle 0 is sent on purpose: the gun still ends up aimed at the locked fish, so the lock
        // overrides the relayed angle.
        w.Push("what=syncfire&angle=0");
        w.Until(() => bot.lockFish == small, "the locked shot");
        Assert.True(Table.AimsAt(bot, small.transform.position));

        // a hosted seat follows its target; its hits are reported for it
        w.Push("what=botprop&name=LockFish&value=-1");
        w.Push("what=botprop&name=Overtaker&value=1");
        w.Push("what=botprop&name=FolowTarget&value=" + shark.fishIndex);
        w.Until(() => bot.followFish == shark, "the hosted seat's target");
        w.Push("what=syncfire&angle=0&bullet=9");
        HitFish hit = null;
        // The lambda assigns hit as it polls, so the test keeps the first hit report for bullet 9
        // once it arrives.
        w.Until(() => (hit = wire.Got((int)Cmd.C2S_ON_HIT_FISH, HitFish.Parser).FirstOrDefault(h => h.Bulletid == 9)) != null, "the hosted seat's hit");
        Assert.True(Table.AimsAt(bot, shark.transform.position));
        Assert.Equal(bot.uidObj.m_objid, hit.Robot);
        Assert.Equal(new[] { shark.fishIndex }, hit.Fishindex);

        // while its lock time runs the hosted seat locks the top-rate fish
        w.Push("what=botprop&type=3&name=LockEnd&value=60");
        w.Push("what=botprop&name=FolowTarget&value=-1");
        w.Until(() => bot.followFish == null, "the target dropped");
        w.Push("what=syncfire&angle=0");
        w.Until(() => bot.lockFish == shark, "the hosted seat's lock");
    }

    /// <summary>
    /// Battery skill: using it shows the effect and blocks touches at once. The use message is sent
    /// with the barrel's angle, and the hit test of the fish on the barrel's line follows after at
    /// least a second. Relayed skills from other seats turn their barrel, and a hosted seat's skill
    /// also reports a hit test.
    /// </summary>
    [Fact]
    public void TheBatterySkillIsSentAndASecondLaterReportsTheFishAlongTheBarrelAndOtherSeatsReplayIt()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        Wire wire = new Wire(w.Server);
        GunMgr mgr = GunMgr.Get();
        GunBehaviour gun = Table.Gun(0);
        FishBehaviour inLine = Table.Still(w, 20, 5), aside = Table.Still(w, 1, 8);
        Table.Tap(inLine.transform.position);
        // Waiting for the first hit makes sure the gun has already turned toward the fish in line
        // before the skill reads its angle.
        w.Until(() => wire.Count((int)Cmd.C2S_ON_HIT_FISH) == 1, "the aiming shot's hit");
        float t = Time.time;
        w.Lua("CS.GunMgr.Get():UseSkill(" + Table.F(gun.rotateAngel) + ")");
        Assert.True(gun.skillVfx.activeSelf && mgr.banTouch.activeSelf);
        w.Until(() => wire.Count((int)Cmd.C2S_ON_HIT_FISH) == 2, "the skill's hit test");
        Assert.True(Time.time - t >= 1);
        Assert.Equal(gun.rotateAngel, wire.Got((int)Cmd.C2S_USE_BATTERY, UseBatterySkill.Parser).Single().Angle);
        HitFish hit = wire.Got((int)Cmd.C2S_ON_HIT_FISH, HitFish.Parser)[1];
        // The skill's hit report carries -1 as its bullet id and lists only the fish in line; the
        // fish on another path is left alive.
        Assert.Equal(new HitFish { Bulletid = -1, Count = 1, Fishindex = { inLine.fishIndex } }, hit);
        w.Until(() => inLine.isDying, "the skill's kill");
        Assert.False(aside.isDying);
        Frames.RunFor(4.5f);
        Assert.False(mgr.banTouch.activeSelf);

        GunBehaviour bot = Table.Bot(w, 3);
        // Base64 can contain '+', '/' and '=', all of which mean something in a query string, so
        // the payload is escaped before it is pushed.
        string skill = Uri.EscapeDataString(Convert.ToBase64String(new SyncBatterySkill { Seatid = 3, Angle = 40 }.ToByteArray()));
        w.Push("what=custom&msgid=" + (int)Cmd.S2C_BATTERY_Skill + "&b64=" + skill);
        w.Until(() => bot.skillVfx.activeSelf, "the robot's skill");
        // The float angle is compared to 3 decimal places, because local Euler angles come back
        // with rounding error.
        Assert.Equal(40, bot.gunObj.transform.localEulerAngles.z, 3);
        // a hosted seat's skill plays later and its sector's hit test is reported for it
        w.Push("what=botprop&name=Overtaker&value=1");
        // The wait covers both the Overtaker property arriving and the earlier skill's effect
        // finishing, so the next replay has to switch the effect on again.
        w.Until(() => bot.uidObj.GetValue("Overtaker") != null && !bot.skillVfx.activeSelf, "the hosted seat");
        w.Push("what=custom&msgid=" + (int)Cmd.S2C_BATTERY_Skill + "&b64=" + skill);
        w.Until(() => wire.Count((int)Cmd.C2S_ON_HIT_FISH) == 3, "the hosted seat's skill hits");
        Assert.True(bot.skillVfx.activeSelf);
        Assert.Equal(bot.uidObj.m_objid, wire.Got((int)Cmd.C2S_ON_HIT_FISH, HitFish.Parser)[2].Robot);
    }

    /// <summary>
    /// TongBao cannon: it appears on the fish and flies to the gun in about 2 s, and only then can
    /// it be used. A tap prepares for a second and then sends the skill with the barrel's angle.
    /// Its projectile kills, and it explodes 7 s after launch, which ends the skill and gives back
    /// the normal gun.
    /// </summary>
    [Fact]
    public void TheTongBaoCannonFliesInATapFiresItsProjectileWhichBouncesReportsItsHitExplodesAndEndsTheSkill()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        Wire wire = new Wire(w.Server);
        GunMgr mgr = GunMgr.Get();
        GunBehaviour gun = Table.Gun(0);
        FishBehaviour fish = Table.Still(w, 1, 5);
        w.Lua("CS.GunMgr.Get():HandleS2C_TongBaoFishInfo({seatId = 0, fishIndex = " + fish.fishIndex + "})");
        TBSkillCannon cannon = gun.tbCannon;
        Assert.True(Vector3.Distance(fish.transform.position, cannon.transform.position) < 0.01f);
        Assert.True(mgr.bIsEquipFuncCannon && !mgr.bCanuseFuncFishSkill);
        Frames.RunFor(2.05f);
        Assert.True(Vector3.Distance(gun.transform.position, cannon.transform.position) < 0.01f);
        Assert.True(mgr.bCanuseFuncFishSkill);
        Assert.Equal(1, mgr.funcFuncSkillType);

        Table.Tap(fish.transform.position);
        float t = Time.time;
        // a second's preparing, then the launch
        Frames.RunFor(0.95f);
        // During the preparing second the projectile waits at the gun, and the tap fires no
        // ordinary bullet.
        Assert.Equal(gun.transform.position, cannon.bullet.transform.position);
        Assert.Empty(Table.Bullets(1));
        w.Until(() => wire.Count(Skill) == 1, "the skill's use told");
        FishSkillInitData use = wire.Got(Skill, FishSkillInitData.Parser).Single();
        Assert.Equal(1, use.Type);
        Assert.Contains("\"angle\":" + Table.F(gun.rotateAngel), use.JsonData);
        w.Until(() => fish.isDying, "the projectile's kill");
        Assert.All(wire.Got(Commit, FishSkillCommitData.Parser), c => Assert.Equal(new[] { fish.fishIndex }, c.FishIndex));
        w.Until(() => w.Log.Contains("[Lua] OpenGameFishGain 5 20"), "the skill's gain");
        Assert.True(Frames.RunUntil(() => w.Log.Contains("[Lua] PlayAudio tongbao04"), 2));
        // 7 s after its launch it explodes and the skill ends
        Assert.True(Frames.RunUntil(() => !cannon.gameObject.activeSelf, 8));
        // Measured from the tap, this is 1 s of preparing plus 7 s of flight, so the cannon goes
        // off close to 8 s later.
        Assert.InRange(Time.time - t, 7.9f, 8.1f);
        Assert.False(mgr.bIsEquipFuncCannon || mgr.bCanuseFuncFishSkill);
        Assert.Equal(Vector3.zero, gun.gunObj.transform.localPosition);
        Table.Tap(new Vector3(0, 2, 0));
        // With the skill over, a tap fires one ordinary bullet again.
        Assert.Single(Table.Bullets(1));
    }

    /// <summary>
    /// XuKong beam: its cannon arrives from 2 units below the gun with a full meter. A press aims
    /// and opens the beam, and the meter drains until it runs out 10 s after the press. The beam
    /// sends a hit test every 0.3 s and reports its opening, its release and its end as skill
    /// messages.
    /// </summary>
    [Fact]
    public void TheXuKongBeamOpensOnPressDrainsItsMeterHitsEvery03sAndEndsWithTheGunBack()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        Wire wire = new Wire(w.Server);
        GunMgr mgr = GunMgr.Get();
        GunBehaviour gun = Table.Gun(0);
        FishBehaviour fish = Table.Still(w, 20, 5);
        w.Lua("CS.GunMgr.Get():HandleS2C_XuKongFishInfo({seatId = 0, fishIndex = " + fish.fishIndex + "})");
        XKSkillCannon cannon = gun.xkCannon;
        Assert.True(Vector3.Distance(gun.transform.position + Vector3.down * 2, cannon.transform.position) < 0.01f);
        Frames.RunFor(2.05f);
        Assert.Equal("100%", cannon.numText.text);

        // a finger on the fish's centre: the fish lies dead on the beam's line
        Vector3 aim = fish.transform.position;
        Vector2 at = Table.Screen(aim);
        PointerInput.Down(at);
        float t = Time.time;
        Assert.Contains("[Lua] PlayAudio xukong01", w.Log);
        Assert.True(Table.AimsAt(gun, aim));
        Frames.RunFor(1.05f);
        // The meter falls by about ten points a second, so after 1.05 s the display has gone below
        // 90.
        Assert.Equal("89%", cannon.numText.text);
        w.Until(() => fish.isDying, "the beam's kill");
        Assert.Equal(new[] { fish.fishIndex }, wire.Got(Commit, FishSkillCommitData.Parser)[0].FishIndex);
        PointerInput.Up(at);
        w.Until(() => wire.Count(Skill) == 2, "the release told");
        // The first skill message opens the beam, and the release sends one with isOpenOrRefresh
        // false.
        Assert.Equal(new[] { true, false }, wire.Got(Skill, FishSkillInitData.Parser).Select(m => m.JsonData.Contains("\"isOpenOrRefresh\":true")));
        // the meter runs out 10 s after the press: the end is told, the normal cannon comes back, the skill ends
        Assert.True(Frames.RunUntil(() => !cannon.gameObject.activeSelf, 10));
        Assert.InRange(Time.time - t, 10.2f, 10.4f);
        w.Until(() => wire.Count(Skill) == 3, "the end told");
        // a hit test every 0.3 s from the press to the end (at 0 s ... 9.9 s)
        w.Until(() => wire.Count(Commit) == 34, "the hit tests");
        Assert.Contains("\"isGunLive\":false", wire.Got(Skill, FishSkillInitData.Parser)[2].JsonData);
        Assert.False(mgr.bIsEquipFuncCannon || mgr.bCanuseFuncFishSkill || mgr.bIsFiringPeriod);
        Assert.Equal(Vector3.zero, gun.gunObj.transform.localPosition);
    }

    /// <summary>
    /// Rabbit: the cannon shows up 2 s after the message and opens the Lua point-choice panel.
    /// Bombs dropped at the chosen points are reported as a type 3 skill, their kills are committed
    /// and counted on the cannon, and the rabbit leaves 2 s after its last result.
    /// </summary>
    [Fact]
    public void TheRabbitsBombsLandWhereChosenAreToldAndTheirResultsCountOnItsCannonUntilItLeaves()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        Wire wire = new Wire(w.Server);
        GunMgr mgr = GunMgr.Get();
        BaseFunctionCannon rabbit = Table.Gun(0).robbitCannon;
        FishBehaviour fish = Table.Still(w, 1, 5);
        w.Lua("CS.GunMgr.Get():HandleS2C_RobbitFishInfo({seatId = 0, fishIndex = " + fish.fishIndex + "})");
        Frames.RunFor(1.95f);
        // The check just before 2 s and the check just after bracket the moment the rabbit
        // appears.
        Assert.False(rabbit.gameObject.activeSelf);
        Frames.RunFor(0.1f);
        Assert.True(rabbit.gameObject.activeSelf && mgr.bCanuseFuncFishSkill);
        Assert.Equal(3, mgr.funcFuncSkillType);
        Frames.RunFor(0.55f);
        Assert.Contains("[Lua] OpenUI RobbitSelectPos false false", w.Log);

        // the choice panel (Lua) drops the bombs at points in pixels from the screen's centre
        string points = "[{\"x\":" + Table.F(fish.transform.position.x * 100) + ",\"y\":" + Table.F(fish.transform.position.y * 100) + "},{\"x\":300,\"y\":100}]";
        w.Lua("CS.NorvaBex.GameClient.Fish.EffectMgr.Get():CreatRobbitBombs('" + points + "', 0)");
        Frames.RunFor(3.05f);
        // Single shows that exactly one bomb is live at this moment, and that it sits within 0.1
        // of the fish in the plane.
        Assert.True(Table.Apart(fish.transform.position, Sea.Live<RobbitBomb>("Effect").Single().transform.position) < 0.1f);
        w.Until(() => wire.Count(Skill) == 1, "the bombs told");
        FishSkillInitData bombs = wire.Got(Skill, FishSkillInitData.Parser).Single();
        Assert.Equal(3, bombs.Type);
        Assert.Contains("\"seatId\":0", bombs.JsonData);
        w.Until(() => fish.isDying, "the bomb's kill");
        Assert.Equal(new[] { fish.fishIndex }, wire.Got(Commit, FishSkillCommitData.Parser)[0].FishIndex);
        w.Until(() => rabbit.numText.text == "20" && wire.Count(Commit) == 2, "the rabbit's count");
        // 2 s after its last result the rabbit leaves
        Assert.False(Frames.RunUntil(() => !rabbit.gameObject.activeSelf, 1.5f));
        Assert.True(Frames.RunUntil(() => !rabbit.gameObject.activeSelf, 1));
        Assert.False(mgr.bIsEquipFuncCannon || mgr.bCanuseFuncFishSkill);
    }

    /// <summary>
    /// A bomb at world (6, -3), far from the only fish, kills nothing; the rabbit still ends, with
    /// a count of 0.
    /// </summary>
    [Fact]
    public void ARabbitWhoseBombsHitNothingEndsToo()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        GunMgr mgr = GunMgr.Get();
        BaseFunctionCannon rabbit = Table.Gun(0).robbitCannon;
        FishBehaviour fish = Table.Still(w, 1, 5);
        w.Lua("CS.GunMgr.Get():HandleS2C_RobbitFishInfo({seatId = 0, fishIndex = " + fish.fishIndex + "})");
        Frames.RunFor(2.1f);
        Assert.True(rabbit.gameObject.activeSelf);
        w.Lua("CS.NorvaBex.GameClient.Fish.EffectMgr.Get():CreatRobbitBombs('[{\"x\":600,\"y\":-300}]', 0)");
        w.Until(() => !rabbit.gameObject.activeSelf, "the rabbit's end");
        Assert.Equal("0", rabbit.numText.text);
        Assert.False(mgr.bIsEquipFuncCannon || mgr.bCanuseFuncFishSkill);
        Assert.False(fish.isDying);
    }

    /// <summary>
    /// Other seats' skills replay from the server's messages without sending anything back. A skill
    /// result opens the gain panel only for the player's own seat, and the server echoing the
    /// player's own skill is ignored.
    /// </summary>
    [Fact]
    public void OtherSeatsSkillsReplayFromTheServerAndSkillResultsOpenTheGainOnlyForTheOwner()
    {
        using GameWorld w = new GameWorld();
        Table.Enter(w);
        Wire wire = new Wire(w.Server);
        GunBehaviour bot = Table.Bot(w, 3);
        // a beam: it opens, its meter drains 2 a second and it closes by itself 8 s on; the owner's end takes it off
        w.Push("what=skillinit&type=2&angle=20");
        w.Until(() => bot.xkCannon.gameObject.activeSelf, "the robot's beam");
        Frames.RunFor(1);
        Assert.Equal("90%", bot.xkCannon.numText.text);
        GameObject closing = bot.xkCannon.beam.transform.Find("vfxjuguangjieshu").gameObject;
        Frames.RunFor(6.9f);
        // The closing effect is off at 7.9 s and on at 8.1 s, which brackets the self-close at 8
        // s.
        Assert.False(closing.activeSelf);
        Frames.RunFor(0.2f);
        Assert.True(closing.activeSelf);
        string end = "{\"seatId\":3,\"angle\":0,\"backRow\":false,\"isOpenOrRefresh\":true,\"isGunLive\":false}";
        string b64 = Convert.ToBase64String(new FishSkillInitData { Type = 2, JsonData = end }.ToByteArray());
        w.Push("what=custom&msgid=" + (int)Cmd.S2C_SKILL_INIT + "&b64=" + Uri.EscapeDataString(b64));
        w.Until(() => !bot.xkCannon.gameObject.activeSelf, "the robot's beam leaving");

        w.Push("what=skillinit&type=3");
        Frames.RunFor(3.1f);
        w.Until(() => Sea.Live<RobbitBomb>("Effect").Length == 1, "the robot's first bomb");
        // The stub places the robot's first bomb at world (-2, 1).
        Assert.True(Table.Apart(new Vector3(-2, 1, 0), Sea.Live<RobbitBomb>("Effect")[0].transform.position) < 0.1f);

        // the TongBao's projectile, from a seat across the table, flies down its barrel's line
        w.Push("what=skillinit&type=1&angle=30");
        w.Until(() => bot.tbCannon.gameObject.activeSelf, "the robot's TongBao");
        Frames.RunFor(1.2f);
        // As in the straight-shot test, angle 30 on the downward-facing gun at seat 3 gives the
        // heading (0.5, -0.866).
        Assert.True(Table.Near(new Vector3(0.5f, -0.866f, 0), Table.Course(bot.tbCannon.bullet)));
        // None of the replays sends a skill or commit message, because only the owner reports
        // them.
        Assert.Equal(0, wire.Count(Skill) + wire.Count(Commit));

        w.Push("what=skillresult&seat=3&type=2&gold=700");
        w.Push("what=skillresult&type=2&gold=500");
        w.Until(() => w.Log.Contains("[Lua] OpenGameFishGain 6 500"), "the gain panel");
        Assert.DoesNotContain("OpenGameFishGain 6 700", w.Log);
        // the server's echo of the player's own skill is not replayed
        w.Push("what=skillinit&seat=0&type=1");
        w.Push("what=skillresult&type=2&gold=501");
        // The later message's gain marks that the echo ahead of it has been handled, so the check
        // that no own cannon appeared is not a race.
        w.Until(() => w.Log.Contains("[Lua] OpenGameFishGain 6 501"), "a later message");
        Assert.False(Table.Gun(0).tbCannon.gameObject.activeSelf);
    }

    /// <summary>
    /// Tinder: using it kills the fish on screen, sends C2S_USE_TINDER once, and shows the strike
    /// effect at the origin with its sound. In room type 11 the use goes to the server under the
    /// S2C_USE_TINDER id instead.
    /// </summary>
    [Fact]
    public void UsingTinderIsToldItsStrikesShowAndItsFishDieAndTheDragonKingRoomTellsItByItsOwnId()
    {
        using GameWorld w = new GameWorld("--room", "3");
        Table.Enter(w);
        Wire wire = new Wire(w.Server);
        FishBehaviour[] fish = { Sea.Spawn(w, 1, 1), Sea.Spawn(w, 2, 2), Sea.Spawn(w, 3, 3) };
        w.Lua("CS.GunMgr.Get():UseHuoZhongToService(1)");
        w.Until(() => fish.All(f => f.isDying), "the tinder's kills");
        Assert.Equal(1, wire.Got((int)Cmd.C2S_USE_TINDER, UseTinder.Parser).Single().Count);
        Assert.Equal(Vector3.zero, Sea.Live<Effect>("Effect", "VFX_HuoZhong_Boom_1").Single().transform.position);
        Assert.Contains("[Lua] PlayAudio huozhong1", w.Log);

        Table.Room(w, 1);
        w.Lua("CS.GunMgr.Get():UseHuoZhongToService(1)");
        Table.Room(w, 11);
        GunMgr.Get().InitHuoZHongAnNiu();
        // The count is expected at 1 after two uses out of the 3 held on entry, as shown once
        // InitHuoZHongAnNiu refreshes the button.
        Assert.Equal("1", Table.Gun(0).huoZhongText.text);
        w.Lua("CS.GunMgr.Get():UseHuoZhongToService(2)");
        w.Until(() => wire.Count((int)Cmd.S2C_USE_TINDER) == 1, "the DragonKing room's tinder");
        // The C2S count stays at 1: neither the use in room type 1 nor the one in room 11 sent
        // another C2S_USE_TINDER.
        Assert.Equal(1, wire.Count((int)Cmd.C2S_USE_TINDER));
    }
}
