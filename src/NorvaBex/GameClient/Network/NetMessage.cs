/*
 * Plain data carriers for network traffic, each pairing an integer msgid with a raw byte payload.
 * ResponseMsgInfo and RequestMsgInfo add a reqid. The response constructor sets only reqid and
 * data, leaving msgid at 0, and RequestMsgInfo is filled field by field after its empty
 * constructor.
 */
namespace NorvaBex.GameClient.Network
{
    public class NetMessage
    {
        public int msgid;
        public byte[] data;

        public NetMessage(int msgid, byte[] data)
        {
            this.msgid = msgid;
            this.data = data;
        }
    }

    public class CustomMsgInfo
    {
        public int msgid;
        public byte[] data;

        public CustomMsgInfo(int msgid, byte[] data)
        {
            this.msgid = msgid;
            this.data = data;
        }

        public CustomMsgInfo() { }
    }

    //The result of query
    public class ResponseMsgInfo
    {
        public int reqid;
        public int msgid;
        public byte[] data;

        public ResponseMsgInfo(int reqid, byte[] data)
        {
            this.reqid = reqid;
            this.data = data;
        }
    }
    //Query command
    public class RequestMsgInfo
    {
        public int reqid;
        public int msgid;
        public byte[] data;

        public RequestMsgInfo() { }
    }
}
