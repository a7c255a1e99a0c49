namespace NorvaBex.GameClient.Network
{
    /// <summary>
    /// Transport-level message ids of ClientSocket frames (the servers' stand-in uses the same
    /// numbers). CONNECT_RESULT and DISCONNECT are made on the client only; 999 is the id
    /// NetManager.ExceptionHandler queues. The last three are game-level ids carried inside
    /// CustomMsg / RequestMsg, not frame ids.
    /// </summary>
    public enum InnerMsgDef
    {
        // client -> server
        ASK_CLIENTADDR = 1,
        C2S_LOGIN = 2,
        C2S_ENTER_GAME = 3,
        C2S_HEART_BEAT = 4,
        C2S_CUSTOME_MSG = 5,
        C2S_REQUEST_MSG = 6,

        // server -> client
        S2C_TELL_CLIENTADDR = 101,
        S2C_TELL_KEY = 102,
        S2C_HEART_BEAT = 103,
        S2C_LOGIN_RES = 104,
        CUSTOME_MSG = 105,
        RESPONSE_MSG = 106,
        S2C_NETLOG = 107,
        LOAD_OBJECT = 110,
        DELETE_OBJECT = 111,
        CHANGE_PROP = 112,
        ADD_VIEWPORT = 113,
        REMOVE_VIEWPORT = 114,
        LOAD_VIEWPORT_ITEM = 115,
        REMOVE_VIEWPORT_ITEM = 116,
        CHANGE_VIEWPORT_ITEM = 117,
        ADD_ROW = 118,
        DEL_ROW = 119,
        SET_ROW = 120,
        CLEAR = 121,

        // made on the client
        CONNECT_RESULT = 998,
        DISCONNECT = 999,

        // game-level ids inside the envelopes
        C2S_FISH_SKILL_INIT = 201,
        C2S_FISH_SKILL_COMMIT = 202,
        C2S_SERVER_TIME = 203,
    }

    public enum NetStatus
    {
        None,
        Connecting,
        ConnectSuccess,
        ConnectFailed,
    }
}
