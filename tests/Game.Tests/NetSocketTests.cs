/*
 * Exercises ClientSocket against a loopback TcpListener that the test plays as the peer. Open
 * connects, accepts the peer side and consumes the connect event. The socket callbacks push
 * strings into events, and Next takes them one at a time with a five-second limit, so assertions
 * follow the order the socket raised them. Frame builds the wire format by hand: a big-endian
 * length covering the 4-byte id plus the payload, then the big-endian id and the payload. The
 * constructor and Dispose both reset the DataEncrypt key and NetVerify.NeedVerify, which are
 * shared state, so encryption from one test cannot leak into another.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NorvaBex.GameClient.Network;
using UnityEngine;
using Xunit;

/// <summary>ClientSocket's framing, encryption and errors, and DataEncrypt's key, against a raw TCP peer.</summary>
public class NetSocketTests : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly BlockingCollection<string> events = new BlockingCollection<string>();

    public NetSocketTests()
    {
        Frames.Reset();
        new DataEncrypt().KeyReset();
        NetVerify.NeedVerify = false;
        listener.Start();
    }

    public void Dispose()
    {
        listener.Stop();
        new DataEncrypt().KeyReset();
        NetVerify.NeedVerify = false;
    }

    ClientSocket Open(out NetworkStream peer)
    {
        ClientSocket socket = new ClientSocket();
        socket.onConnect = ok => events.Add("connect " + ok);
        socket.onData = (id, data) => events.Add(id + ":" + Encoding.UTF8.GetString(data));
        socket.onException = ex => events.Add("exception");
        socket.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        // Accepting after Connect works because the started listener queues the incoming
        // connection.
        Task<TcpClient> accept = listener.AcceptTcpClientAsync();
        Assert.True(accept.Wait(5000), "no connection");
        peer = accept.Result.GetStream();
        peer.ReadTimeout = 5000;
        Assert.Equal("connect True", Next());
        return socket;
    }

    string Next()
    {
        string e;
        Assert.True(events.TryTake(out e, 5000), "no socket event");
        return e;
    }

    static byte[] Frame(int id, byte[] payload)
    {
        // For example, Frame(7, "split") has length 4 + 5 = 9, so its header bytes are 00 00 00 09
        // 00 00 00 07.
        byte[] head = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(4 + payload.Length))
            .Concat(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(id))).ToArray();
        return head.Concat(payload).ToArray();
    }

    static byte[] Read(NetworkStream peer, int n)
    {
        byte[] buf = new byte[n];
        peer.ReadExactly(buf);
        return buf;
    }

    [Fact]
    public void FramesSplitOrJoinedInTcpReadsArriveWhole()
    {
        ClientSocket socket = Open(out NetworkStream peer);
        // One byte at a time with a pause spreads a frame over many reads. The next write joins
        // two frames, one of them empty, in a single read, and the socket must deliver all three
        // whole.
        foreach (byte b in Frame(7, Encoding.UTF8.GetBytes("split")))
        {
            peer.WriteByte(b);
            Thread.Sleep(1);
        }
        peer.Write(Frame(8, Encoding.UTF8.GetBytes("one")).Concat(Frame(9, new byte[0])).ToArray());
        Assert.Equal(new[] { "7:split", "8:one", "9:" }, new[] { Next(), Next(), Next() });

        // A null payload goes out as an empty frame of just the 8 header bytes.
        socket.Send(5, null);
        Assert.Equal(Frame(5, new byte[0]), Read(peer, 8));
        socket.Close();
    }

    [Fact]
    public void PayloadsUseTheGatesKeyBothWaysAndABadKeyInstallsNone()
    {
        DataEncrypt crypto = new DataEncrypt();
        byte[] key = Enumerable.Range(1, DataEncrypt.KeySize).Select(i => (byte)i).ToArray();
        Assert.False(crypto.DecryptKey(new byte[5]));
        // The 5-byte key was refused and none is installed, so Apply reports false.
        Assert.False(DataEncrypt.Apply(new byte[3]));
        Assert.True(crypto.DecryptKey(key));
        NetVerify.NeedVerify = true;
        ClientSocket socket = Open(out NetworkStream peer);

        // With NeedVerify on, the id carries EncryptedFlag and each payload byte is XORed with the
        // key from its first byte, so zeros become 1, 2, 3. The length 4 + 3 makes the frame 11
        // bytes.
        socket.Send(5, new byte[] { 0, 0, 0 });
        Assert.Equal(Frame(5 | ClientSocket.EncryptedFlag, new byte[] { 1, 2, 3 }), Read(peer, 11));
        // Incoming frames flagged the same way are XORed back, and the reported id has the flag
        // removed.
        peer.Write(Frame(8 | ClientSocket.EncryptedFlag, new byte[] { (byte)('h' ^ 1), (byte)('i' ^ 2) }));
        Assert.Equal("8:hi", Next());
        socket.Close();
    }

    [Fact]
    public void APeerClosingIsReportedOnceButOwnCloseIsSilent()
    {
        ClientSocket socket = Open(out NetworkStream peer);
        // The peer closing raises onException once, and a later Send raises nothing; the final
        // TryTake confirms no second event.
        peer.Close();
        Assert.Equal("exception", Next());
        socket.Send(5, null);

        socket = Open(out peer);
        // Closing twice, and the peer closing after the client's own Close, report nothing.
        socket.Close();
        socket.Close();
        peer.Close();
        socket.Send(5, null);

        // A free port with no listener makes Connect report onConnect(false).
        new ClientSocket { onConnect = ok => events.Add("connect " + ok) }.Connect("127.0.0.1", GameWorld.FreePort());
        Assert.Equal("connect False", Next());
        Assert.False(events.TryTake(out _, 100), "a second report");
    }
}
