using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace NorvaBex.GameClient.Network
{
    /// <summary>
    /// The game's TCP link. A frame is a 4-byte big-endian length of the rest, a 4-byte big-endian
    /// message id, then the payload. Once the gate's key is installed (NetVerify.NeedVerify and
    /// DataEncrypt), payloads are sent encrypted and their id carries EncryptedFlag; a frame that
    /// arrives with the flag is decrypted before onData. Connecting and reading run on a
    /// background thread, so the callbacks come from that thread.
    /// </summary>
    public class ClientSocket
    {
        public const int EncryptedFlag = 0x40000000;

        public LogControl logCtrl;
        public Action<bool> onConnect;
        public Action<int, byte[]> onData;
        public Action<Exception> onException;

        TcpClient client;
        NetworkStream stream;
        readonly object sendLock = new object();
        volatile bool closed;

        public void Connect(string ip, int port)
        {
            client = new TcpClient();
            TcpClient c = client;
            Thread thread = new Thread(() =>
            {
                try
                {
                    c.Connect(ip, port);
                    stream = c.GetStream();
                }
                catch (Exception)
                {
                    if (!closed && onConnect != null) onConnect(false);
                    return;
                }
                if (onConnect != null) onConnect(true);
                ReadLoop(stream);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        void ReadLoop(NetworkStream s)
        {
            try
            {
                byte[] head = new byte[4];
                while (!closed)
                {
                    ReadFull(s, head);
                    int length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(head, 0));
                    if (length < 4) throw new IOException("bad frame length " + length);
                    byte[] body = new byte[length];
                    ReadFull(s, body);
                    int msgid = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(body, 0));
                    byte[] payload = new byte[length - 4];
                    Array.Copy(body, 4, payload, 0, payload.Length);
                    if ((msgid & EncryptedFlag) != 0)
                    {
                        msgid &= ~EncryptedFlag;
                        DataEncrypt.Apply(payload);
                    }
                    if (onData != null) onData(msgid, payload);
                }
            }
            catch (Exception ex)
            {
                Fail(ex);
            }
        }

        static void ReadFull(NetworkStream s, byte[] buf)
        {
            int read = 0;
            while (read < buf.Length)
            {
                int n = s.Read(buf, read, buf.Length - read);
                if (n <= 0) throw new IOException("connection closed by the server");
                read += n;
            }
        }

        /// <summary>
        /// Thread-safe; data may be null. Nothing is sent before the link is up.
        /// </summary>
        public void Send(int msgid, byte[] data)
        {
            lock (sendLock)
            {
                if (stream == null || closed) return;
                byte[] payload = data == null ? new byte[0] : (byte[])data.Clone();
                if (NetVerify.NeedVerify && DataEncrypt.Apply(payload))
                {
                    msgid |= EncryptedFlag;
                }
                byte[] frame = new byte[8 + payload.Length];
                BitConverter.GetBytes(IPAddress.HostToNetworkOrder(4 + payload.Length)).CopyTo(frame, 0);
                BitConverter.GetBytes(IPAddress.HostToNetworkOrder(msgid)).CopyTo(frame, 4);
                payload.CopyTo(frame, 8);
                try
                {
                    stream.Write(frame, 0, frame.Length);
                }
                catch (Exception ex)
                {
                    Fail(ex);
                }
            }
        }

        void Fail(Exception ex)
        {
            if (closed) return;
            Close();
            if (onException != null) onException(ex);
        }

        public void Close()
        {
            closed = true;
            if (client != null) client.Close();
        }
    }

    /// <summary>
    /// Handed to each ClientSocket by NetManager.
    /// </summary>
    public class LogControl
    {
    }
}
