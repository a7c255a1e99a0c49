// Stand-in for the game's servers: one program on 127.0.0.1 that is the content server, the login
// server (HTTP, one port) and the entry and gate TCP servers (ClientSocket's framing).
//   dotnet run --project stubs/Server -- [--http 18080] [--entry 16001] [--gate 16002]
//       [--channels 1|2] [--bind] [--maintenance] [--room <desk Type>]
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ServerStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (StubServer server = StubServer.Start(args))
            {
                Console.WriteLine("[server] http " + server.BaseUrl + ", entry 127.0.0.1:" + server.EntryPort +
                    ", gate 127.0.0.1:" + server.GatePort + " (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    /// <summary>The servers, started together; tests may run one in-process and Dispose it.</summary>
    public sealed partial class StubServer : IDisposable
    {
        public int HttpPort = 18080, EntryPort = 16001, GatePort = 16002;
        /// <summary>Channels in serverlist.txt (1 or 2).</summary>
        public int Channels = 1;
        /// <summary>logintype.txt's "bind".</summary>
        public bool Bind;
        /// <summary>The login endpoints answer the maintenance code while set.</summary>
        public volatile bool Maintenance;
        /// <summary>The desk's "Type" (room type).</summary>
        public int RoomType = 1;

        internal readonly Accounts Accounts = new Accounts();
        internal Room Room;
        HttpListener http;
        TcpListener entry, gate;

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + HttpPort; }
        }

        public static StubServer Start(string[] args)
        {
            StubServer s = new StubServer();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--http": s.HttpPort = int.Parse(args[++i]); break;
                    case "--entry": s.EntryPort = int.Parse(args[++i]); break;
                    case "--gate": s.GatePort = int.Parse(args[++i]); break;
                    case "--channels": s.Channels = int.Parse(args[++i]); break;
                    case "--room": s.RoomType = int.Parse(args[++i]); break;
                    case "--bind": s.Bind = true; break;
                    case "--maintenance": s.Maintenance = true; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            s.Room = new Room(s);
            s.http = new HttpListener();
            s.http.Prefixes.Add(s.BaseUrl + "/");
            s.http.Start();
            s.entry = Listen(s.EntryPort, s.ServeEntry);
            s.gate = Listen(s.GatePort, s.Room.Serve);
            Background(s.HttpLoop);
            return s;
        }

        public void Dispose()
        {
            http.Close();
            entry.Stop();
            gate.Stop();
            Room.CloseAll();
        }

        static TcpListener Listen(int port, Action<Conn> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Background(() =>
            {
                try
                {
                    while (true)
                    {
                        Conn conn = new Conn(listener.AcceptTcpClient());
                        Background(() => serve(conn));
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            });
            return listener;
        }

        internal static void Background(ThreadStart run)
        {
            Thread t = new Thread(run);
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>The entry only tells the client where the gate is.</summary>
        void ServeEntry(Conn c)
        {
            int id;
            byte[] data;
            while (c.Read(out id, out data))
            {
                if (id == Msg.ASK_CLIENTADDR)
                {
                    c.Send(Msg.S2C_TELL_CLIENTADDR, new AllocGate { Addr = "127.0.0.1", Port = GatePort });
                }
            }
            c.Close();
        }

        internal static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
