// Stand-in for the game's servers: the frame ids and ClientSocket's framing on the server side.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;
using Google.Protobuf;

namespace ServerStub
{
    /// <summary>Frame ids; the same numbers as the client's InnerMsgDef.</summary>
    static class Msg
    {
        public const int ASK_CLIENTADDR = 1, C2S_LOGIN = 2, C2S_ENTER_GAME = 3, C2S_HEART_BEAT = 4,
            C2S_CUSTOME_MSG = 5, C2S_REQUEST_MSG = 6;
        public const int S2C_TELL_CLIENTADDR = 101, S2C_TELL_KEY = 102, S2C_HEART_BEAT = 103, S2C_LOGIN_RES = 104,
            CUSTOME_MSG = 105, RESPONSE_MSG = 106;
        public const int LOAD_OBJECT = 110, DELETE_OBJECT = 111, CHANGE_PROP = 112, ADD_VIEWPORT = 113,
            REMOVE_VIEWPORT = 114, LOAD_VIEWPORT_ITEM = 115, REMOVE_VIEWPORT_ITEM = 116, CHANGE_VIEWPORT_ITEM = 117,
            ADD_ROW = 118, DEL_ROW = 119, SET_ROW = 120, CLEAR = 121;
        // game-level ids inside CustomMsg / RequestMsg
        public const int C2S_FISH_SKILL_INIT = 201, C2S_FISH_SKILL_COMMIT = 202, C2S_SERVER_TIME = 203;
    }

    /// <summary>
    /// One TCP link in ClientSocket's framing: int32 BE length of the rest, int32 BE id, payload.
    /// With Key set (the gate), frames whose id has EncryptedFlag carry the payload XORed with the
    /// key; once the client sends such a frame, every frame sent back is encrypted too.
    /// </summary>
    sealed class Conn
    {
        public const int EncryptedFlag = 0x40000000;

        public byte[] Key;
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly object sendLock = new object();
        volatile bool peerEncrypts;

        public Conn(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Send(int id, IMessage message)
        {
            Send(id, message.ToByteArray());
        }

        public void Send(int id, byte[] payload)
        {
            payload = payload == null ? new byte[0] : (byte[])payload.Clone();
            lock (sendLock)
            {
                if (peerEncrypts)
                {
                    Xor(payload);
                    id |= EncryptedFlag;
                }
                byte[] frame = new byte[8 + payload.Length];
                BinaryPrimitives.WriteInt32BigEndian(frame, 4 + payload.Length);
                BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), id);
                payload.CopyTo(frame, 8);
                try
                {
                    stream.Write(frame, 0, frame.Length);
                }
                catch (Exception)
                {
                    Close();
                }
            }
        }

        /// <summary>Reads one frame; false when the link is closed or broken.</summary>
        public bool Read(out int id, out byte[] payload)
        {
            id = 0;
            payload = null;
            try
            {
                byte[] head = ReadFull(4);
                int length = BinaryPrimitives.ReadInt32BigEndian(head);
                if (length < 4)
                {
                    return false;
                }
                byte[] body = ReadFull(length);
                id = BinaryPrimitives.ReadInt32BigEndian(body);
                payload = new byte[length - 4];
                Array.Copy(body, 4, payload, 0, payload.Length);
                if ((id & EncryptedFlag) != 0 && Key != null)
                {
                    id &= ~EncryptedFlag;
                    Xor(payload);
                    peerEncrypts = true;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        byte[] ReadFull(int n)
        {
            byte[] buf = new byte[n];
            int read = 0;
            while (read < n)
            {
                int got = stream.Read(buf, read, n - read);
                if (got <= 0)
                {
                    throw new IOException("closed");
                }
                read += got;
            }
            return buf;
        }

        void Xor(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= Key[i % Key.Length];
            }
        }

        public void Close()
        {
            client.Close();
        }
    }
}
