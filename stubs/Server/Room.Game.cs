// Stand-in for the game's servers: the gate's fish room. It keeps the live fish, spawns them on a timer, kills them on
// reported hits (paying the shooter's Gold) and answers the game messages; /admin/push?what=<verb> sends each by hand.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using Google.Protobuf;

namespace ServerStub
{
    /// <summary>Game message ids inside CustomMsg: FishMgr's raw ids, then the numbers of the client's enum Cmd (src/Cmd.cs).</summary>
    static class GameMsg
    {
        public const int OUT_FISH = 0, FISH_DEAD = 1, FORMATION = 4, SKILL_KILL = 29, SYNC_FISH = 62, UNFREEZE = 63,
            FARM_FISH = 65, FARM_DIE = 66, FARM_CLEAR = 68, SYNC_REPLY = 102, FARM_REWARD = 110;
        public const int C2S_ON_HIT_FISH = 2, S2C_SYNC_FIRE = 3, C2S_LOCK_FISH = 5, C2S_USE_BATTERY = 6, C2S_USE_TINDER = 7,
            S2C_USE_TINDER = 8, S2C_ON_USE_BOMB = 9, S2C_START_USE_TINDER = 10, S2C_ON_USE_TINDER = 11, S2C_BATTERY_Skill = 12,
            S2C_SKILL_INIT = 13, S2C_SKILL_RESULT = 14, C2S_FIRE = 15, C2S_CHANGE_BULLET_VALUE = 16;
    }

    /// <summary>A fish type as the client's FishMgr table has it: FishType id, rate, speed, linked type (同类), boss.</summary>
    sealed class Kind
    {
        public int Type, Rate, Contact;
        public float Speed;
        public bool Boss;
    }

    /// <summary>A live fish (Path -1: group or formation fish; Born may lie ahead; Owner: a pond fish's owner uid, Pond:
    /// its entry of 65).</summary>
    sealed class Fish
    {
        public int Id, Path, Hits;
        public Kind Kind;
        public DateTime Born;
        public double Life;
        public string Owner, Pond;
    }

    public sealed partial class StubServer
    {
        /// <summary>The room's timer (spawns, robots' fire, late-join syncs) runs while set; tests clear it and push
        /// each message by hand.</summary>
        public volatile bool RoomTimer = true;
    }

    sealed partial class Room
    {
        static readonly Dictionary<int, Kind> Kinds = new[]
        {
            K(1, 2, 1.2f), K(2, 3, 1.2f), K(3, 4, 1.2f), K(5, 6, 1.1f), K(8, 12, 1f), K(10, 16, 1f), K(15, 60, 0.6f),
            K(20, 120, 0.6f), K(40, 120, 0.6f), K(82, 50, 0.8f, 1), K(104, 9999, 0.3f, 0, true), K(139, 120, 0.5f),
            K(147, 125, 0.5f), K(164, 120, 0.5f), K(165, 120, 0.5f), K(51, 9, 0.7f), K(52, 9, 0.7f), K(53, 9, 0.7f),
        }.ToDictionary(k => k.Type);
        // the client's speeds (FishMgr's table) of the types Kinds leaves out, so the room keeps such a fish as long as the
        // client's path and speed do
        static readonly Dictionary<int, float> Speeds = new Dictionary<float, int[]>
        {
            { 0.2f, new[] { 24, 30, 138, 154, 157 } },
            { 0.3f, new[] { 21, 22, 23, 25, 28, 29, 31, 32, 33, 34, 35, 36, 37, 38, 39, 50, 102, 103, 105, 106, 107, 108, 131, 135, 136, 137, 148, 149, 150, 151, 152, 153, 155, 156 } },
            { 0.5f, new[] { 42, 43, 44, 47, 48, 141, 142, 143, 144, 145, 146, 166 } },
            { 0.6f, new[] { 16, 17, 18, 19, 26, 27, 41, 45, 46, 97, 98 } },
            { 0.7f, new[] { 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 89, 90, 91, 92, 93, 94, 95, 96 } },
            { 0.8f, new[] { 49, 83, 84, 85, 86, 87, 88 } },
            { 1f, new[] { 9, 11, 12, 13, 14 } },
            { 1.1f, new[] { 6, 7 } },
            { 1.2f, new[] { 4, 99, 100, 110, 111, 112, 113, 114, 115, 116, 122, 123, 124, 125, 126, 127, 128 } },
        }.SelectMany(g => g.Value.Select(type => KeyValuePair.Create(type, g.Key))).ToDictionary(p => p.Key, p => p.Value);
        // the timer's spawn order
        static readonly int[] SpawnCycle = { 1, 2, 5, 1, 8, 3, 10, 2, 15, 1, 5, 20, 8, 40, 82 };
        // the lengths of paths 1..8 in src/Data/Assets/DevHere/Datas/PathPointTable.bytes
        static readonly float[] PathLength = { 21.18f, 20.5f, 22.36f, 22.02f, 14.61f, 14.61f, 21.35f, 20.14f };
        // FishFormationTable.bytes (formations 1, 2) and FishGroupTable.bytes (鱼组1..3): {delay, count, interval, type, lifetime} a sub
        static readonly float[][][] Formations =
        {
            new[] { new[] { 0f, 10, 0.5f, 1, 6.67f }, new[] { 0.5f, 10, 0.5f, 2, 6.67f }, new[] { 3f, 1, 0, 20, 13.33f } },
            new[] { new[] { 0f, 6, 0.6f, 5, 8.94f }, new[] { 0f, 6, 0.6f, 5, 8.94f }, new[] { 2f, 6, 0.6f, 8, 8.94f }, new[] { 2f, 6, 0.6f, 8, 8.94f } },
        };
        static readonly float[][][] Groups =
        {
            new[] { new[] { 0f, 5, 0.6f, 5, 14.12f } },
            new[] { new[] { 0f, 3, 1, 10, 16.74f } },
            new[] { new[] { 0f, 4, 0.5f, 3, 13.33f }, new[] { 0f, 4, 0.5f, 3, 13.33f } },
        };
        // every third kill drops the next of these
        static readonly string[] DropCycle = { "item_diamond_1:1", "item_skill_dice_3:1", "item_color_ticket_1:2", "item_debris_normal_bomb:1",
            "item_huozhong:1", "item_skill_hbomb:1", "item_RedWafer:1", "item_skill_vattack:1" };
        const int FishCap = 15, SpawnEvery = 3, GroupEvery = 40, FormationEvery = 180, BotFireEvery = 2, PondValue = 500;

        readonly Dictionary<int, Fish> fishes = new Dictionary<int, Fish>();
        readonly List<Player> bots = new List<Player>();
        readonly Dictionary<Player, DateTime> syncDue = new Dictionary<Player, DateTime>();
        int nextId = 1000, spawned, kills, ticks;
        Timer timer;

        static Kind K(int type, int rate, float speed, int contact = 0, bool boss = false)
        {
            return new Kind { Type = type, Rate = rate, Speed = speed, Contact = contact, Boss = boss };
        }

        partial void InitGame()
        {
            CustomHandlers[GameMsg.C2S_ON_HIT_FISH] = OnHit;
            CustomHandlers[GameMsg.C2S_FIRE] = (p, d) => Cast(GameMsg.S2C_SYNC_FIRE, SyncFire.Parser.ParseFrom(d), p);
            CustomHandlers[GameMsg.C2S_CHANGE_BULLET_VALUE] = (p, d) => SetProp(p.Obj, "BulletValue", 2, int.Parse(JsonMessage.Parser.ParseFrom(d).Value));
            CustomHandlers[GameMsg.C2S_LOCK_FISH] = (p, d) => SetProp(p.Obj, "LockFish", 2, LockFish.Parser.ParseFrom(d).Fishindex);
            CustomHandlers[GameMsg.C2S_USE_BATTERY] = (p, d) =>
                Cast(GameMsg.S2C_BATTERY_Skill, new SyncBatterySkill { Seatid = p.Seat, Angle = UseBatterySkill.Parser.ParseFrom(d).Angle }, p);
            CustomHandlers[GameMsg.C2S_USE_TINDER] = CustomHandlers[GameMsg.S2C_USE_TINDER] = (p, d) => Tinder(p, UseTinder.Parser.ParseFrom(d).Count);
            CustomHandlers[Msg.C2S_FISH_SKILL_INIT] = (p, d) => Cast(GameMsg.S2C_SKILL_INIT, FishSkillInitData.Parser.ParseFrom(d), p);
            CustomHandlers[Msg.C2S_FISH_SKILL_COMMIT] = (p, d) =>
            {
                FishSkillCommitData commit = FishSkillCommitData.Parser.ParseFrom(d);
                SkillKill(p, commit.FishIndex.Where(fishes.ContainsKey).ToList(), commit.Type);
            };
            CustomHandlers[GameMsg.SYNC_REPLY] = OnSyncReply;
            CustomHandlers[GameMsg.FARM_REWARD] = (p, d) =>
            {
                Fish f = fishes.GetValueOrDefault(int.Parse(JsonMessage.Parser.ParseFrom(d).Value));
                if (f != null && f.Owner == p.Uid.ToString())
                {
                    FarmDie(f.Id);
                    AddGold(p, PondValue);
                }
            };
            timer = new Timer(_ => Tick(), null, 1000, 1000);
        }

        /// <summary>After enter game: the robots at the table are loaded; the pond fish and the live fish follow once the
        /// game scene is up.</summary>
        partial void Entered(Player p)
        {
            bots.ForEach(bot => p.Conn.Send(Msg.LOAD_OBJECT, Load(bot.Obj)));
            syncDue[p] = DateTime.UtcNow.AddSeconds(3);
        }

        /// <summary>Each second: fish past their path's end go; a fish every SpawnEvery s up to FishCap, a group every
        /// GroupEvery s, a formation every FormationEvery s; robots fire every BotFireEvery s; due syncs go out.</summary>
        void Tick()
        {
            lock (Sync)
            {
                if (server.RoomTimer && Online.Any())
                {
                    ticks++;
                    Tick(DateTime.UtcNow);
                }
            }
        }

        void Tick(DateTime now)
        {
            // pond fish stay until they die, are claimed or are cleared
            fishes.Values.Where(f => f.Owner == null && (now - f.Born).TotalSeconds > f.Life + 1).ToList().ForEach(f => fishes.Remove(f.Id));
            if (ticks % FormationEvery == 0)
            {
                StartFormation(ticks / FormationEvery % Formations.Length + 1);
            }
            else if (ticks % GroupEvery == 0)
            {
                Spawn(51 + ticks / GroupEvery % Groups.Length, 0, 1, 0);
            }
            else if (ticks % SpawnEvery == 0 && fishes.Count < FishCap)
            {
                Spawn(SpawnCycle[spawned % SpawnCycle.Length], 0, 1, 0);
            }
            if (ticks % BotFireEvery == 0)
            {
                bots.ForEach(bot => Cast(GameMsg.S2C_SYNC_FIRE, new SyncFire { Seatid = bot.Seat, Angle = ticks * 7 % 120 - 60 }));
            }
            foreach (Player p in syncDue.Where(s => s.Value <= now).Select(s => s.Key).ToList())
            {
                syncDue.Remove(p);
                if (p.Conn != null)
                {
                    // the room's pond fish first, as they were sent to the players already there
                    string[] pond = fishes.Values.Where(f => f.Owner != null).Select(f => f.Pond).ToArray();
                    if (pond.Length > 0)
                    {
                        Custom(p, GameMsg.FARM_FISH, "[" + string.Join(",", pond) + "]");
                    }
                    SyncFish(p, Online.FirstOrDefault(o => o != p), false);
                }
            }
        }

        /// <summary>OutFish: count fish of a type on a path (0: the next of 1..8); a group entry's members take the ids after it.</summary>
        void Spawn(int type, int path, int count, int flag)
        {
            OutFish msg = new OutFish { Count = count, Flag = flag };
            for (int i = 0; i < count; i++)
            {
                Kind kind = Kinds.GetValueOrDefault(type) ?? K(type, 10, Speeds.GetValueOrDefault(type, 1));
                int pathId = path > 0 ? path : spawned % PathLength.Length + 1, id = nextId++;
                spawned++;
                if (type < 51 || type > 78)
                {
                    Add(id, kind, pathId, 0, PathLength[pathId - 1] / kind.Speed);
                }
                else if (type - 51 < Groups.Length)
                {
                    AddSubs(Groups[type - 51], id + 1);
                    nextId += Groups[type - 51].Sum(s => (int)s[1]);
                }
                msg.Fishtype.Add(type);
                msg.Fishindex.Add(id);
                msg.Pathid.Add(pathId);
            }
            Cast(GameMsg.OUT_FISH, msg);
        }

        Fish Add(int id, Kind kind, int path, double delay, double life)
        {
            return fishes[id] = new Fish { Id = id, Kind = kind, Path = path, Born = DateTime.UtcNow.AddSeconds(delay), Life = life };
        }

        /// <summary>The fish of formation or group subs, with the ids the client gives them (consecutive from first).</summary>
        void AddSubs(float[][] subs, int first)
        {
            foreach (float[] s in subs)
            {
                for (int i = 0; i < (int)s[1]; i++)
                {
                    Add(first++, Kinds[(int)s[3]], -1, s[0] + i * s[2], s[4]);
                }
            }
        }

        /// <summary>Formation (1-based): the non-boss fish go, as on the client, and the formation's fish take ids 0...</summary>
        void StartFormation(int fmt)
        {
            fishes.Values.Where(f => !f.Kind.Boss).ToList().ForEach(f => fishes.Remove(f.Id));
            AddSubs(Formations[fmt - 1], 0);
            Cast(GameMsg.FORMATION, new Formation { Fmt = fmt });
        }

        /// <summary>A hit: a bullet's (Bulletid >= 0) costs the bet (no shot is told otherwise) and takes one hp, a skill's
        /// (-1) kills; a fish has 1 + min(rate, 300)/10 hp. Robot: the object id of the robot that shot.</summary>
        void OnHit(Player p, byte[] data)
        {
            HitFish hit = HitFish.Parser.ParseFrom(data);
            Player shooter = bots.FirstOrDefault(b => b.Obj.Id == hit.Robot) ?? p;
            if (hit.Bulletid >= 0)
            {
                // Gold never goes below 0: a shot's hit it can't charge kills nothing
                if ((long)shooter.Obj.Find("Gold").Value < Bet(shooter))
                {
                    return;
                }
                AddGold(shooter, -Bet(shooter));
            }
            Kill(shooter, hit.Fishindex.Where(fishes.ContainsKey).Select(id => fishes[id])
                .Where(f => (f.Hits += hit.Bulletid < 0 ? 1000 : 1) >= 1 + Math.Min(f.Kind.Rate, 300) / 10).ToList(), null);
        }

        /// <summary>FishDead (a 同类 fish takes the live fish of its linked type with it); drops by DropCycle unless given
        /// ("id:count,..."); the score (rate × bet, a pond fish PondValue) goes to the shooter's Gold.</summary>
        void Kill(Player shooter, List<Fish> dead, string drops)
        {
            FishDead msg = new FishDead { Seatid = shooter.Seat };
            foreach (Fish f in dead)
            {
                fishes.Remove(f.Id);
                DieFishInfo info = new DieFishInfo { Fishindex = f.Id, Bet = Bet(shooter), Score = f.Owner != null ? PondValue : Score(shooter, f) };
                foreach (string drop in (drops ?? (++kills % 3 == 0 ? DropCycle[kills / 3 % DropCycle.Length] : "")).Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = drop.Split(':');
                    info.Drop.Add(new DropInfo { Itemid = parts[0], Count = parts.Length > 1 ? int.Parse(parts[1]) : 1 });
                }
                foreach (Fish linked in fishes.Values.Where(x => f.Kind.Contact != 0 && x.Kind.Type == f.Kind.Contact).ToList())
                {
                    fishes.Remove(linked.Id);
                    info.Score += Score(shooter, linked);
                }
                msg.Fishes.Add(info);
                msg.Score += info.Score;
            }
            if (dead.Count > 0)
            {
                Cast(GameMsg.FISH_DEAD, msg);
                AddGold(shooter, msg.Score);
            }
        }

        /// <summary>Skill kills (29); a skill's commit (type > 0) that kills also gets its result with the gold
        /// (S2C_SKILL_RESULT); a commit that hits nothing gets no answer but the rabbit's (3), whose results end it:
        /// its result with gold 0.</summary>
        void SkillKill(Player p, List<int> ids, int type)
        {
            if (type > 0 && ids.Count == 0)
            {
                if (type == 3)
                {
                    Cast(GameMsg.S2C_SKILL_RESULT, new FishSkillKillFish { SeatId = p.Seat, Type = type, Gold = 0 });
                }
                return;
            }
            SkillKillFish msg = new SkillKillFish { Seatid = p.Seat, Score = (int)Remove(p, ids) };
            msg.DeadFish.Add(ids);
            Cast(GameMsg.SKILL_KILL, msg);
            if (type > 0)
            {
                Cast(GameMsg.S2C_SKILL_RESULT, new FishSkillKillFish { SeatId = p.Seat, Type = type, Gold = msg.Score });
            }
        }

        /// <summary>Tinder of a level 1..4: its start for every seat, then its result killing 3 fish a level.</summary>
        void Tinder(Player p, int level)
        {
            level = Math.Max(1, Math.Min(4, level));
            Cast(GameMsg.S2C_START_USE_TINDER, new OnStartTinder { Seatid = p.Seat, Skill = "skill_tinder" + level });
            Cast(GameMsg.S2C_ON_USE_TINDER, Bomb(p, Oldest(3 * level)));
        }

        OnUseBomb Bomb(Player p, List<int> ids)
        {
            OnUseBomb msg = new OnUseBomb();
            msg.Fishindex.Add(ids);
            Remove(p, ids);
            return msg;
        }

        /// <summary>The fish leave the room; their score goes to p's Gold.</summary>
        long Remove(Player p, List<int> ids)
        {
            long score = ids.Sum(id => Score(p, fishes[id]));
            ids.ForEach(id => fishes.Remove(id));
            AddGold(p, score);
            return score;
        }

        /// <summary>The ids of the n longest-swimming fish out (pond fish aside).</summary>
        List<int> Oldest(int n)
        {
            DateTime now = DateTime.UtcNow;
            return fishes.Values.Where(f => f.Born <= now && f.Owner == null).OrderBy(f => f.Born).Take(n).Select(f => f.Id).ToList();
        }

        static int Bet(Player p)
        {
            return (int)p.Obj.Find("BulletValue").Value;
        }

        static long Score(Player p, Fish f)
        {
            return (long)f.Kind.Rate * Bet(p);
        }

        /// <summary>Late-join sync (62). With another player at the table, that client is asked (type 1) and its reply (102)
        /// goes on as type 2; alone, the room's own record goes (the fish on paths, at speed × age).</summary>
        void SyncFish(Player p, Player asked, bool froze)
        {
            if (asked != null)
            {
                Custom(asked, GameMsg.SYNC_FISH, Json(new Dictionary<string, object> { { "type", 1 }, { "uid", p.Uid } }));
                return;
            }
            DateTime now = DateTime.UtcNow;
            var list = fishes.Values.Where(f => f.Path > 0 && f.Owner == null && f.Born <= now).Select(f => new
            {
                id = f.Id, type = f.Kind.Type, path = f.Path,
                distance = Math.Round(Math.Min((now - f.Born).TotalSeconds * f.Kind.Speed, PathLength[f.Path - 1]), 2),
            });
            Custom(p, GameMsg.SYNC_FISH, Json(new { type = 2, fishs = list, froze }));
        }

        void OnSyncReply(Player p, byte[] data)
        {
            using (JsonDocument doc = JsonDocument.Parse(JsonMessage.Parser.ParseFrom(data).Value))
            {
                Player to = Players.GetValueOrDefault(doc.RootElement.GetProperty("uid").GetInt32());
                if (to != null && to.Conn != null)
                {
                    Custom(to, GameMsg.SYNC_FISH, "{\"type\":2,\"fishs\":" + doc.RootElement.GetProperty("infos").GetRawText() + ",\"froze\":false}");
                }
            }
        }

        /// <summary>A pond fish (65): the player's own (mine) or another owner's; its reward claimable when reward.</summary>
        void Farm(Player p, int type, bool mine, bool reward, int size, int path)
        {
            Kind kind = Kinds.GetValueOrDefault(type) ?? K(type, 120, 0.5f);
            Fish f = Add(nextId++, kind, path, 0, PathLength[path - 1] / kind.Speed);
            f.Owner = mine ? p.Uid.ToString() : "8888";
            f.Pond = Json(new
            {
                id = f.Id, fishId = type, curValue = PondValue, fishName = "养鱼池" + f.Id, catchCost = 100, costType = 1, pusherUid = f.Owner,
                pusherName = mine ? (string)p.Obj.Find("Name").Value : "鱼塘主", maxCatchTimes = 10, catchFailTimes = 0, size,
                canGetReward = reward ? 1 : 0, path,
            });
            Cast(GameMsg.FARM_FISH, new JsonMessage { Value = "[" + f.Pond + "]" });
        }

        void FarmDie(params int[] ids)
        {
            Array.ForEach(ids, id => fishes.Remove(id));
            Cast(GameMsg.FARM_DIE, new JsonMessage { Value = Json(ids.Select(id => new { id })) });
        }

        /// <summary>A robot player (no link) at the highest free seat; the timer fires for it.</summary>
        void AddBot()
        {
            short seat = Enumerable.Range(0, Seats).Select(i => (short)(Seats - 1 - i))
                .First(i => !Players.Values.Concat(bots).Any(x => x.Seat == i));
            Player bot = NewPlayer(900 + seat);
            bot.Obj.Set("SeatID", 1, seat);
            bot.Obj.Set("Name", 7, "机器人" + seat);
            bot.Obj.Set("IsNew", 4, false);
            bots.Add(bot);
            Broadcast(Msg.LOAD_OBJECT, Load(bot.Obj));
        }

        void AddGold(Player p, long delta)
        {
            SetProp(p.Obj, "Gold", 3, (long)p.Obj.Find("Gold").Value + delta);
        }

        void SetProp(Obj o, string name, short type, object value)
        {
            Broadcast(Msg.CHANGE_PROP, new PropertySync { ObjectId = o.Id, Count = 1, Data = ByteString.CopyFrom(Blob.Props(o.Set(name, type, value))) });
        }

        /// <summary>A game message to every player online but except.</summary>
        void Cast(int msgid, IMessage message, Player except = null)
        {
            foreach (Player o in Online.Where(o => o != except))
            {
                o.Conn.Send(Msg.CUSTOME_MSG, new CustomMsg { Msgid = msgid, Data = message.ToByteString() });
            }
        }

        static void Custom(Player p, int msgid, string json)
        {
            p.Conn.Send(Msg.CUSTOME_MSG, new CustomMsg { Msgid = msgid, Data = new JsonMessage { Value = json }.ToByteString() });
        }

        static string Json(object o)
        {
            return JsonSerializer.Serialize(o, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        /// <summary>
        /// The game verbs of /admin/push: spawn (type, path, flag; flag=6 summons), formation (fmt), fishdead (id,
        /// default the oldest fish; drop=id:count,...), skillkill (n), sync (froze=1),
        /// unfreeze, farm (type, mine=0|1, reward=0|1, size, path), farmdie (id, or ids a,b,… in one message), farmclear,
        /// bot, botprop (name, value, type: a robot's property), botleave, syncfire (angle, bullet), bomb (n), tinder
        /// (level), skillinit (type 1|2|3, angle), skillresult (type, gold), gold (value). seat= picks the seat (a
        /// player's or robot's); it defaults to the player's, for syncfire, skillinit and the robot verbs to the first
        /// robot's.
        /// </summary>
        partial void PushGame(Player p, string what, Dictionary<string, string> q, ref bool done)
        {
            done = true;
            Func<string, int, int> arg = (k, d) => q.ContainsKey(k) ? int.Parse(q[k]) : d;
            Player seat = q.ContainsKey("seat") ? Online.Concat(bots).First(x => x.Seat == arg("seat", 0)) : p;
            Player other = q.ContainsKey("seat") ? seat : bots.FirstOrDefault() ?? p;
            switch (what)
            {
                case "spawn":
                    Spawn(arg("type", SpawnCycle[spawned % SpawnCycle.Length]), arg("path", 0), 1, arg("flag", 0));
                    break;
                case "formation":
                    StartFormation(arg("fmt", 1));
                    break;
                case "fishdead":
                    Kill(seat, new List<Fish> { fishes[arg("id", Oldest(1).DefaultIfEmpty(-1).First())] }, Arg(q, "drop", null));
                    break;
                case "skillkill":
                    SkillKill(seat, Oldest(arg("n", 3)), 0);
                    break;
                case "sync":
                    SyncFish(p, null, Arg(q, "froze", "0") == "1");
                    break;
                case "unfreeze":
                    Cast(GameMsg.UNFREEZE, new JsonMessage());
                    break;
                case "farm":
                    Farm(p, arg("type", 164), Arg(q, "mine", "1") == "1", Arg(q, "reward", "0") == "1", arg("size", 1), arg("path", 1));
                    break;
                case "farmdie":
                    FarmDie(q.ContainsKey("id") ? q["id"].Split(',').Select(int.Parse).ToArray() : new[] { fishes.Values.First(f => f.Owner != null).Id });
                    break;
                case "farmclear":
                    fishes.Values.Where(f => f.Owner != null && f.Owner != p.Uid.ToString()).ToList().ForEach(f => fishes.Remove(f.Id));
                    Cast(GameMsg.FARM_CLEAR, new JsonMessage());
                    break;
                case "bot":
                    AddBot();
                    break;
                case "botprop":
                    SetProp(other.Obj, q["name"], short.Parse(Arg(q, "type", "2")), q["value"]);
                    break;
                case "botleave":
                    bots.Remove(other);
                    Broadcast(Msg.DELETE_OBJECT, new DeleteObject { ObjectId = other.Obj.Id });
                    break;
                case "syncfire":
                    Cast(GameMsg.S2C_SYNC_FIRE, new SyncFire { Seatid = other.Seat, Angle = arg("angle", 0), Bulletid = arg("bullet", 0) });
                    break;
                case "bomb":
                    Cast(GameMsg.S2C_ON_USE_BOMB, Bomb(seat, Oldest(arg("n", 3))));
                    break;
                case "tinder":
                    Tinder(seat, arg("level", 1));
                    break;
                case "skillinit":
                    Cast(GameMsg.S2C_SKILL_INIT, new FishSkillInitData
                    {
                        Type = arg("type", 3),
                        JsonData = arg("type", 3) == 3 ? Json(new { seatId = other.Seat, posList = new[] { new { x = -200, y = 100 }, new { x = 200, y = -100 } } })
                            : Json(new { seatId = other.Seat, angle = arg("angle", 0), backRow = false, isOpenOrRefresh = true, isGunLive = true }),
                    });
                    break;
                case "skillresult":
                    Cast(GameMsg.S2C_SKILL_RESULT, new FishSkillKillFish { SeatId = seat.Seat, Type = arg("type", 1), Gold = arg("gold", 1000) });
                    break;
                case "gold":
                    AddGold(seat, long.Parse(Arg(q, "value", "100000")) - (long)seat.Obj.Find("Gold").Value);
                    break;
                default:
                    done = false;
                    break;
            }
        }
    }
}
