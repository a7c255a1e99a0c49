// Stand-in for the game's servers: the gate (the table, login, objects, admin pushes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Google.Protobuf;

namespace ServerStub
{
    /// <summary>A logged-in account at the table; its state outlives the link (reconnect).</summary>
    sealed class Player
    {
        public int Uid;
        public Obj Obj;
        public Conn Conn;
        /// <summary>Viewports by viewid, their items by position.</summary>
        public readonly Dictionary<int, Dictionary<int, Obj>> Views = new Dictionary<int, Dictionary<int, Obj>>();

        public short Seat
        {
            get { return (short)Obj.Find("SeatID").Value; }
        }
    }

    /// <summary>
    /// The gate: one table with a desk and up to four seats. On connect it sends the key; C2S_ENTER_GAME
    /// and C2S_LOGIN (reconnect) check the login server's token, answer S2C_LOGIN_RES and load the
    /// desk, the player, the others at the table and the player's viewport. Heartbeats get the
    /// server time; custom messages go to CustomHandlers (unknown ids are echoed back); requests
    /// go to RequestHandlers (unknown ids echo their data).
    /// </summary>
    sealed partial class Room
    {
        public const int Seats = 4, BagView = 1;

        public readonly object Sync = new object();
        public readonly Obj Desk = new Obj { Id = 1, Type = 2 };
        public readonly Dictionary<int, Player> Players = new Dictionary<int, Player>();
        public readonly Dictionary<int, Action<Player, byte[]>> CustomHandlers = new Dictionary<int, Action<Player, byte[]>>();
        public readonly Dictionary<int, Func<Player, byte[], byte[]>> RequestHandlers = new Dictionary<int, Func<Player, byte[], byte[]>>();
        public volatile bool AnswerHeartbeat = true;
        /// <summary>The player who logged in last: the admin pushes' default target.</summary>
        public Player Last;
        readonly StubServer server;

        public Room(StubServer server)
        {
            this.server = server;
            Desk.Set("Type", 2, server.RoomType);
            Desk.Set("MinBV", 2, 10);
            RequestHandlers[Msg.C2S_SERVER_TIME] = (p, data) => new ServerTime { Time = StubServer.Now() }.ToByteArray();
            InitGame();
        }

        /// <summary>Registers the fish and gun messages' handlers (written with those messages).</summary>
        partial void InitGame();

        /// <summary>After a player entered the game (Room.Game.cs).</summary>
        partial void Entered(Player p);

        /// <summary>The game's admin verbs (Room.Game.cs); done tells whether what was one of them.</summary>
        partial void PushGame(Player p, string what, Dictionary<string, string> q, ref bool done);

        public IEnumerable<Player> Online
        {
            get { return Players.Values.Where(p => p.Conn != null); }
        }

        public void Broadcast(int id, IMessage message)
        {
            foreach (Player p in Online)
            {
                p.Conn.Send(id, message);
            }
        }

        public void Serve(Conn c)
        {
            c.Key = RandomNumberGenerator.GetBytes(16);
            c.Send(Msg.S2C_TELL_KEY, c.Key);
            Player player = null;
            int id;
            byte[] data;
            while (c.Read(out id, out data))
            {
                try
                {
                    player = Handle(c, player, id, data) ?? player;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("[gate] message " + id + ": " + ex.Message);
                }
            }
            c.Close();
            lock (Sync)
            {
                if (player != null && player.Conn == c)
                {
                    player.Conn = null;
                    Broadcast(Msg.DELETE_OBJECT, new DeleteObject { ObjectId = player.Obj.Id });
                }
            }
        }

        Player Handle(Conn c, Player player, int id, byte[] data)
        {
            switch (id)
            {
                case Msg.C2S_ENTER_GAME:
                case Msg.C2S_LOGIN:
                    return Enter(c, Login.Parser.ParseFrom(data));
                case Msg.C2S_HEART_BEAT:
                    if (AnswerHeartbeat)
                    {
                        c.Send(Msg.S2C_HEART_BEAT, Encoding.UTF8.GetBytes(StubServer.Now().ToString()));
                    }
                    break;
                case Msg.C2S_CUSTOME_MSG:
                    if (player != null)
                    {
                        CustomMsg msg = CustomMsg.Parser.ParseFrom(data);
                        Action<Player, byte[]> handler;
                        lock (Sync)
                        {
                            if (CustomHandlers.TryGetValue(msg.Msgid, out handler))
                            {
                                handler(player, msg.Data.ToByteArray());
                            }
                            else
                            {
                                c.Send(Msg.CUSTOME_MSG, msg);
                            }
                        }
                    }
                    break;
                case Msg.C2S_REQUEST_MSG:
                    if (player != null)
                    {
                        RequestMsg req = RequestMsg.Parser.ParseFrom(data);
                        Func<Player, byte[], byte[]> answer;
                        byte[] result;
                        lock (Sync)
                        {
                            result = RequestHandlers.TryGetValue(req.Msgid, out answer) ? answer(player, req.Data.ToByteArray()) : req.Data.ToByteArray();
                        }
                        c.Send(Msg.RESPONSE_MSG, new ResponseMsg { Reqid = req.Reqid, Data = ByteString.CopyFrom(result) });
                    }
                    break;
            }
            return null;
        }

        Player Enter(Conn c, Login login)
        {
            if (!server.Accounts.CheckToken(login.Token, login.Uid))
            {
                c.Send(Msg.S2C_LOGIN_RES, new LoginRes { Code = 1, Uid = login.Uid });
                return null;
            }
            lock (Sync)
            {
                Player p;
                if (!Players.TryGetValue(login.Uid, out p))
                {
                    p = NewPlayer(login.Uid);
                }
                List<short> taken = Online.Where(o => o != p).Select(o => o.Seat).ToList();
                if (taken.Contains(p.Seat))
                {
                    short free = Enumerable.Range(0, Seats).Select(i => (short)i).FirstOrDefault(i => !taken.Contains(i), (short)-1);
                    if (free < 0)
                    {
                        c.Send(Msg.S2C_LOGIN_RES, new LoginRes { Code = 2, Uid = login.Uid });
                        return null;
                    }
                    p.Obj.Set("SeatID", 1, free);
                }
                Players[p.Uid] = p;
                if (p.Conn != null && p.Conn != c)
                {
                    p.Conn.Close();
                }
                p.Conn = c;
                Last = p;
                Console.WriteLine("[gate] uid " + p.Uid + " at seat " + p.Seat);
                c.Send(Msg.S2C_LOGIN_RES, new LoginRes { Code = 0, Uid = p.Uid });
                c.Send(Msg.LOAD_OBJECT, Load(Desk));
                c.Send(Msg.LOAD_OBJECT, Load(p.Obj));
                foreach (Player other in Online.Where(o => o != p))
                {
                    c.Send(Msg.LOAD_OBJECT, Load(other.Obj));
                    other.Conn.Send(Msg.LOAD_OBJECT, Load(p.Obj));
                }
                foreach (KeyValuePair<int, Dictionary<int, Obj>> view in p.Views)
                {
                    SendView(p, view.Key);
                }
                p.Obj.Set("IsNew", 4, false);
                Entered(p);
                return p;
            }
        }

        Player NewPlayer(int uid)
        {
            Obj o = new Obj { Id = 10000 + uid, Type = 1 };
            o.Set("Uid", 2, uid);
            o.Set("SeatID", 1, 0);
            o.Set("Name", 7, "玩家" + uid);
            o.Set("Gold", 3, 100000);
            o.Set("BombCoin", 3, 0);
            o.Set("ArenaCoin", 3, 0);
            o.Set("BulletValue", 2, 10);
            o.Set("VipLevel", 2, 0);
            o.Set("DayReliefCount", 2, 0);
            o.Set("AutoFireEnd", 3, 0);
            o.Set("LockFish", 2, -1);
            o.Set("LockEnd", 3, 0);
            o.Set("FolowTarget", 2, -1);
            o.Set("BatteryInUse", 2, 0);
            o.Set("BatterySkill", 4, false);
            o.Set("IsNew", 4, true);
            Rec items = new Rec { Name = "ScoreItemsRec", Types = new short[] { 7, 2 } };
            items.Rows.Add(new object[] { "item_huozhong", 3 });
            items.Rows.Add(new object[] { "item_huozhong_s", 1 });
            o.Recs.Add(items);
            Player p = new Player { Uid = uid, Obj = o };
            p.Views[BagView] = new Dictionary<int, Obj> { { 0, Item("item_autofile_1h", 1) } };
            return p;
        }

        static Obj Item(string id, int count)
        {
            Obj item = new Obj();
            item.Set("ID", 7, id);
            item.Set("Count", 2, count);
            return item;
        }

        static LoadObject Load(Obj o)
        {
            return new LoadObject { ObjectId = o.Id, Type = o.Type, Data = ByteString.CopyFrom(Blob.Object(o)) };
        }

        void SendView(Player p, int viewid)
        {
            p.Conn.Send(Msg.ADD_VIEWPORT, new AddViewport { Viewid = viewid, ObjectId = p.Obj.Id, Data = ByteString.CopyFrom(Blob.Object(new Obj())) });
            foreach (KeyValuePair<int, Obj> item in p.Views[viewid])
            {
                p.Conn.Send(Msg.LOAD_VIEWPORT_ITEM, new LoadVpitem { Viewid = viewid, Pos = item.Key, Data = ByteString.CopyFrom(Blob.Object(item.Value)) });
            }
        }

        public void CloseAll()
        {
            lock (Sync)
            {
                foreach (Player p in Online.ToList())
                {
                    p.Conn.Close();
                }
            }
        }

        /// <summary>
        /// The admin path: changes the state and pushes the change to the clients. q["what"] is one of
        /// prop, addrow, delrow, setval, clear, delobj (object: obj=desk, default the
        /// player's own), addvp, delvp, additem, delitem, itemprop (the player's viewports), custom,
        /// drop, heartbeat (on=0|1), and the game verbs of Room.Game.cs. The player is the last one logged in.
        /// </summary>
        public string Push(Dictionary<string, string> q)
        {
            string what = Arg(q, "what", null);
            if (what == "heartbeat")
            {
                AnswerHeartbeat = Arg(q, "on", "1") != "0";
                return "ok";
            }
            lock (Sync)
            {
                Player p = Last;
                if (p == null || p.Conn == null)
                {
                    throw new ArgumentException("no player online");
                }
                Obj o = Arg(q, "obj", "main") == "desk" ? Desk : p.Obj;
                int viewid = int.Parse(Arg(q, "viewid", BagView.ToString()));
                int pos = int.Parse(Arg(q, "pos", "0"));
                switch (what)
                {
                    case "prop":
                        {
                            Prop pr = SetProp(o, q);
                            Broadcast(Msg.CHANGE_PROP, new PropertySync { ObjectId = o.Id, Count = 1, Data = ByteString.CopyFrom(Blob.Props(pr)) });
                            break;
                        }
                    case "addrow":
                        {
                            Rec r = o.Rec(q["name"]);
                            string[] parts = q["values"].Split(',');
                            object[] row = r.Types.Select((t, i) => Blob.Convert(t, parts[i])).ToArray();
                            int at = Math.Min(int.Parse(Arg(q, "row", r.Rows.Count.ToString())), r.Rows.Count);
                            r.Rows.Insert(at, row);
                            Broadcast(Msg.ADD_ROW, new RecAddRow { ObjectId = o.Id, Name = r.Name, Row = at, Data = ByteString.CopyFrom(Blob.Row(r.Types, row)) });
                            break;
                        }
                    case "delrow":
                        {
                            Rec r = o.Rec(q["name"]);
                            int at = int.Parse(q["row"]);
                            r.Rows.RemoveAt(at);
                            Broadcast(Msg.DEL_ROW, new RecDelRow { ObjectId = o.Id, Name = r.Name, Row = at });
                            break;
                        }
                    case "setval":
                        {
                            Rec r = o.Rec(q["name"]);
                            int at = int.Parse(q["row"]), col = int.Parse(q["col"]);
                            object v = Blob.Convert(r.Types[col], q["value"]);
                            r.Rows[at][col] = v;
                            Broadcast(Msg.SET_ROW, new RecSetVal { ObjectId = o.Id, Name = r.Name, Row = at, Col = col, Data = ByteString.CopyFrom(Blob.Cell(r.Types[col], v)) });
                            break;
                        }
                    case "clear":
                        {
                            Rec r = o.Rec(q["name"]);
                            r.Rows.Clear();
                            Broadcast(Msg.CLEAR, new RecSetVal { ObjectId = o.Id, Name = r.Name });
                            break;
                        }
                    case "delobj":
                        Broadcast(Msg.DELETE_OBJECT, new DeleteObject { ObjectId = o.Id });
                        break;
                    case "addvp":
                        p.Views[viewid] = new Dictionary<int, Obj>();
                        SendView(p, viewid);
                        break;
                    case "delvp":
                        p.Views.Remove(viewid);
                        p.Conn.Send(Msg.REMOVE_VIEWPORT, new RemoveViewport { Viewid = viewid });
                        break;
                    case "additem":
                        {
                            Obj item = Item(q["id"], int.Parse(Arg(q, "count", "1")));
                            p.Views[viewid][pos] = item;
                            p.Conn.Send(Msg.LOAD_VIEWPORT_ITEM, new LoadVpitem { Viewid = viewid, Pos = pos, Data = ByteString.CopyFrom(Blob.Object(item)) });
                            break;
                        }
                    case "delitem":
                        p.Views[viewid].Remove(pos);
                        p.Conn.Send(Msg.REMOVE_VIEWPORT_ITEM, new RemoveVpitem { Viewid = viewid, Pos = pos });
                        break;
                    case "itemprop":
                        {
                            Prop pr = SetProp(p.Views[viewid][pos], q);
                            p.Conn.Send(Msg.CHANGE_VIEWPORT_ITEM, new SyncVpitemPro { Viewid = viewid, Pos = pos, Count = 1, Data = ByteString.CopyFrom(Blob.Props(pr)) });
                            break;
                        }
                    case "custom":
                        {
                            byte[] data = q.ContainsKey("b64") ? Convert.FromBase64String(q["b64"]) : Encoding.UTF8.GetBytes(Arg(q, "data", ""));
                            p.Conn.Send(Msg.CUSTOME_MSG, new CustomMsg { Msgid = int.Parse(q["msgid"]), Data = ByteString.CopyFrom(data) });
                            break;
                        }
                    case "drop":
                        p.Conn.Close();
                        break;
                    default:
                        bool done = false;
                        PushGame(p, what, q, ref done);
                        if (!done)
                        {
                            throw new ArgumentException("unknown what=" + what);
                        }
                        break;
                }
                return "ok";
            }
        }

        /// <summary>Sets name=value with type= (default: the property's type, else int or string).</summary>
        static Prop SetProp(Obj o, Dictionary<string, string> q)
        {
            string name = q["name"], value = q["value"];
            Prop old = o.Find(name);
            int n;
            short type = q.ContainsKey("type") ? short.Parse(q["type"]) : old != null ? old.Type : int.TryParse(value, out n) ? (short)2 : (short)7;
            return o.Set(name, type, value);
        }

        static string Arg(Dictionary<string, string> q, string key, string def)
        {
            string v;
            return q.TryGetValue(key, out v) ? v : def;
        }
    }
}
