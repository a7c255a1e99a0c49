using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using System.Linq;
using Google.Protobuf;

namespace NorvaBex.GameClient.Network {
    /// <summary>
    /// A single instance is registered in Awake; the login flow, socket, handler tables and
    /// heartbeat state all live on this one component, so a second copy would compete for the same
    /// session.
    /// </summary>
    public class NetManager : MB_Singleton<NetManager> {
        /// <summary>
        /// Set by Handle_HeartBeat to Util.DateDiff between the server time carried in a heartbeat
        /// payload and the local clock; it changes only when that payload parses as a long.
        /// </summary>
        public long SLTime;
        /// <summary>
        /// Replaced on every Connect by InitNet, which does not close the previous instance itself;
        /// ConnectGate and StartLogin close the old link first via CloseNet or Close.
        /// </summary>
        ClientSocket tcpClient;
        /// <summary>
        /// Key state for the current link: CloseNet resets it, and Handle_ClientKey loads a new key
        /// from S2C_TELL_KEY before the game login is sent.
        /// </summary>
        public DataEncrypt _pCrypto;
        /// <summary>
        /// Next request id for Request; it starts at 0 and grows by one per call, and each id is
        /// the key under which the response callback waits.
        /// </summary>
        int reqId = 0;
        /// <summary>
        /// Gate port from the last AllocGate reply; Reconnect reuses it together with m_gateAddr.
        /// </summary>
        int m_gatePort;

        /// <summary>
        /// Result codes of the HTTP login endpoints; GetLoginFailedPrompt maps them to prompts, and
        /// the values are not contiguous, so a new code needs its own case there or it gets the
        /// default text.
        /// </summary>
        public enum LoginAccountResult{
            LoginAccountResult_Success = 0,
            LoginAccountResult_Failed = 1,
            LoginAccountResult_Mismatch = 2,
            LoginAccountResult_NoAccount = 3,
            LoginAccountResult_NotInWhiteList = 9,              ///< 玩家不在白名单中
            LoginAccountResult_Maintenance = 10,                 ///<维护中
            LoginAccountResult_deviceLimit = 100,               ///<设备,mac限登  
            LoginAccountResult_decodeError = -1,                 ///<数据解密错误  
            LoginAccountResult_tryAgain = -2,                    ///<再尝试连接请求  
            LoginAccountResult_wrongChannel = 4,                 ///<登录的渠道不对
        };

        /// <summary>
        /// Read by ExceptionHandler, which reacts only in ConnectSuccess; Connect sets Connecting,
        /// HandleConnect sets success or failure, and CloseNet sets None.
        /// </summary>
        [HideInInspector] public NetStatus netStatus = NetStatus.None;
        bool isApplicationPause = false;
        /// <summary>
        /// Consecutive heartbeat ticks that found the last reply too old; HeartBeatTimeOut
        /// tolerates three of them and raises a disconnect on the next.
        /// </summary>
        int heartBeatTimeOutCount = 0;

        /// <summary>
        /// One-shot result callback for the link being opened: Connect overwrites it and
        /// Handle_ConnectResult clears it after invoking it once.
        /// </summary>
        public Action<bool> onConnect;
        /// <summary>
        /// Called when the user picks the reconnect button in the dialog shown by
        /// Handle_Disconnect.
        /// </summary>
        public Action onDisconnect;
        public Action onLogin;
        /// <summary>
        /// Signature shared by the two login hooks below; the Action&lt;int&gt; receives a failure
        /// code from whatever code is assigned to the hook.
        /// </summary>
        public delegate void RequestLoginV(string userName, string passWorld, Action<int> HintLoginFailCal);
        public RequestLoginV requestLoginV2;
        public RequestLoginV requestPhoneRegister;
        [Obsolete]
        public Action<byte[]> onLoginRes;

        #region 数据
        string ip = "";
        int port = -1;
        /// <summary>
        /// Token from the HTTP login response; it is sent in the Login message both by EnterGame
        /// and by the reconnect path of Handle_ClientKey.
        /// </summary>
        string m_token = string.Empty;
        /// <summary>
        /// Uid from the HTTP login response; OnLoadObj compares each loaded object's Uid with it to
        /// find the player's own role.
        /// </summary>
        int m_uid = -1;
        /// <summary>
        /// Gate host from AllocGate; ConnectGate connects to it both after the entry handshake and
        /// on Reconnect.
        /// </summary>
        string m_gateAddr = string.Empty;
        /// <summary>
        /// Set by ConnectGate; it decides whether Handle_ClientKey sends C2S_LOGIN directly and
        /// which failure UI the gate connect callback shows.
        /// </summary>
        bool reconnecting = false;            //  重连中
        /// <summary>
        /// When false, a successful gate connect does not start the heartbeat timer, so no
        /// heartbeat timeout can occur.
        /// </summary>
        [NonSerialized] public bool autoHeartBeat = true;
        #endregion

        #region 重连

        /// <summary>
        /// True from the start of a gate connect until its result callback runs, whether that
        /// result is success or failure.
        /// </summary>
        public bool NeedReconnect { get; set; } = false;
        /// <summary>
        /// Set by StartLogin and StartLoginEx; while true the current socket stays open and
        /// ChannelLoginResult hands the passport to BindChannel instead of logging in.
        /// </summary>
        public bool IsBind { get; set; } = false;
        /// <summary>
        /// Set to true only when StartLogin or StartLoginEx choose the channel quick login path,
        /// and reset to false at the start of each.
        /// </summary>
        public bool IsChannelQuickLoginA { get; set; } = false; 
        public bool IsChannelQuickLoginB { get; set; } = false;
         
        /// <summary>
        /// Length of the reconnect countdown in Update ticks of about one second each, starting
        /// from Handle_Disconnect.
        /// </summary>
        int maxReconnectTime = 30;//  重连次数
        int curReconnectCount = 0;
        /// <summary>
        /// Fractional seconds carried between frames; Update subtracts one per countdown step so
        /// leftover time is kept.
        /// </summary>
        float curReconnectDelta = 0;


        #endregion

        #region 初始化
        /// <summary>
        /// Order matters: the instance is registered, the crypto object exists before any key can
        /// arrive, and the inner handlers are in the table before Update dispatches the first
        /// queued message.
        /// </summary>
        void Awake() {
            SetInstance(this, false);
            _pCrypto = new DataEncrypt();
            Init();
            RegInnerMsgHandlers();
        }

        public string GetHostAddr(string str)
        {
            System.Net.IPAddress ip;
            //如果输入的地址是IP地址
            if (System.Net.IPAddress.TryParse(str, out ip))
            {
                //直接使用
                return ip.ToString();
            }
            else
            {
                //否则作为域名解析
                string ipStr = string.Empty;
                System.Net.IPHostEntry ipHostEntry = System.Net.Dns.GetHostEntry(str);
                if (ipHostEntry.AddressList.Length >= 1)
                {
                    System.Net.IPAddress ipAddress = ipHostEntry.AddressList[0];
                    ipStr = ipAddress.ToString();
                }
                return ipStr;
            }
        }

        //编辑器模式下，Config文件如果改过需要手动关闭socket重新读取
        public void EditorClose() {
            // Stops every coroutine on this component, including pending login requests, then
            // feeds a synthetic exception through ExceptionHandler, which produces a disconnect
            // only if the link is in ConnectSuccess.
            if (tcpClient != null) {
                StopAllCoroutines();
                ExceptionHandler(new Exception("EditorClose"));
            }
        }

        /// <summary>
        /// Closes the socket when the component goes away; the heartbeat timer is not stopped here.
        /// </summary>
        protected override void OnDestroy() {
            if (tcpClient != null) {
                tcpClient.Close();
            }
        }

        /// <summary>
        /// The connection result comes back asynchronously: the socket calls HandleConnect, which
        /// queues CONNECT_RESULT, and Update then runs Handle_ConnectResult, which invokes cb once.
        /// </summary>
        public void Connect(string ip, int port, Action<bool> cb) {
            this.ip = ip;
            this.port = port;
            this.onConnect = cb;

            // InitNet stops any heartbeat and builds a fresh socket wired to this component's
            // callbacks before the status changes.
            InitNet();
            // Connecting is set before the socket starts, so an exception raised during the
            // attempt is ignored by ExceptionHandler and only the connect result reports it.
            netStatus = NetStatus.Connecting;
            tcpClient.Connect(this.ip, this.port);
        }

        /// <summary>
        /// Reuses the gate address from the last AllocGate and marks the attempt as a reconnect, so
        /// after the key arrives the stored token is sent straight away as C2S_LOGIN.
        /// </summary>
        public void Reconnect() {
            ConnectGate(true);
        }


        #endregion

        #region 添加消息处理
        public enum S2CMsgDef
        { //服务器到客户端消息
          S2C_OUT_FISH = 0, //!< 创建鱼
          S2C_FISH_DEAD = 1,
          S2C_SYNC_FIRE = 3,
          S2C_FORMATION = 4,
        };
        /// <summary>
        /// Shared between producer threads and Update; every access in this class goes through
        /// lock(netMsgQueue).
        /// </summary>
        readonly Queue<NetMessage> netMsgQueue = new Queue<NetMessage>();
        /// <summary>
        /// Inner message id to handler; filled by RegInnerMsgHandlers and RegInnerMsg, where the
        /// first registration for an id wins.
        /// </summary>
        readonly Dictionary<int, Action<byte[]>> netMsgHandlerDic = new Dictionary<int, Action<byte[]>>();
        /// <summary>
        /// Inner id of a CUSTOME_MSG envelope to handler; Handle_Custom looks up the id carried
        /// inside the envelope, not the outer message id.
        /// </summary>
        readonly Dictionary<int, Action<byte[]>> customMsgHandlerDic = new Dictionary<int, Action<byte[]>>();
        /// <summary>
        /// Request id to response callback, filled by Request and read by Handle_Response.
        /// </summary>
        readonly Dictionary<int, Action<byte[]>> requestMsgHanlderMap = new Dictionary<int, Action<byte[]>>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException for an id already present, so replacing a
        /// handler needs UnRegMsg first.
        /// </summary>
        public void RegMsg(int msgid, Action<byte[]> action) {
            customMsgHandlerDic.Add(msgid, action);
        }

        /// <summary>
        /// Removing an id that is not registered does nothing.
        /// </summary>
        public void UnRegMsg(int msgid) {
            if (customMsgHandlerDic.ContainsKey(msgid)) {
                customMsgHandlerDic.Remove(msgid);
            }
        }

        /// <summary>
        /// Unlike RegMsg, a duplicate id is ignored silently and the handler already stored stays
        /// in place.
        /// </summary>
        public void RegInnerMsg(int msgid, Action<byte[]> action) {
            if (netMsgHandlerDic.ContainsKey(msgid)) {
            } else {
                netMsgHandlerDic.Add(msgid, action);
            }
        }

        public void RegInnerMsg(InnerMsgDef msgid, Action<byte[]> action) {
            RegInnerMsg((int)msgid, action);
        }
        #endregion

        #region 发送消息
        /// <summary>
        /// Wraps the payload in a CustomMsg envelope and sends it as C2S_CUSTOME_MSG; a null
        /// payload leaves Data at its protobuf default.
        /// </summary>
        public void SendMsg(int msgid, byte[] data) {
            CustomMsg customMsg = new CustomMsg();
            customMsg.Msgid = msgid;
            if (data != null) {
                customMsg.Data = Google.Protobuf.ByteString.CopyFrom(data);
            }
            SendInnerMsg((int)InnerMsgDef.C2S_CUSTOME_MSG, customMsg.ToByteArray());
        }

        /// <summary>
        /// The id is taken with post-increment, so three calls use 0, 1 and 2. The callback is
        /// stored before sending, so a fast reply can already find it; an existing entry under the
        /// same id is overwritten.
        /// </summary>
        public void Request(int msgid, byte[] data, Action<byte[]> callback) {
            RequestMsg requestMsg = new RequestMsg();
            requestMsg.Reqid = reqId++;
            requestMsg.Msgid = msgid;
            if (data != null) {
                requestMsg.Data = Google.Protobuf.ByteString.CopyFrom(data);
            }
            requestMsgHanlderMap[requestMsg.Reqid] = callback;
            SendInnerMsg((int)InnerMsgDef.C2S_REQUEST_MSG, requestMsg.ToByteArray());
        }

        /// <summary>
        /// Used from the main loop and from the heartbeat timer thread; before the first Connect
        /// there is no socket, so the message is logged and dropped.
        /// </summary>
        public void SendInnerMsg(int msgid, byte[] data) {
            if (tcpClient != null) {
                tcpClient.Send(msgid, data);
            } else {
                Debug.LogError("not have Net");
            }

        }

        public void SendInnerMsgV2(InnerMsgDef msgid, byte[] data) {
            SendInnerMsg((int)msgid, data);
        }
        #endregion

        #region 部分方法
        /// <summary>
        /// The null check keeps repeated calls from starting a second copy of the coroutine.
        /// </summary>
        void Init() {
            if (netMsgCoroutine == null) {
                netMsgCoroutine = StartCoroutine(NetMsgCoroutine());
            }
        }

        /// <summary>
        /// The heartbeat is stopped first so a timer from the previous link does not send on the
        /// new one; the socket's connect, data and exception events all lead back into this class.
        /// </summary>
        void InitNet() {
            StopHeartBeat();
            tcpClient = new ClientSocket();
            tcpClient.logCtrl = logCtrl;
            tcpClient.onConnect = HandleConnect;
            tcpClient.onData = HandlePacketData;
            tcpClient.onException = ExceptionHandler;
        }

        /// <summary>
        /// Setting the status to None first means ExceptionHandler ignores failures reported
        /// afterwards, so closing on purpose produces no DISCONNECT; the key reset makes the next
        /// link wait for a fresh S2C_TELL_KEY.
        /// </summary>
        public void CloseNet() {
            netStatus = NetStatus.None;
            _pCrypto.KeyReset();
            StopHeartBeat();
            if (tcpClient != null) {
                tcpClient.Close();
            }
        }

        /// <summary>
        /// Drops queued messages that have not been dispatched yet, including a pending
        /// CONNECT_RESULT or DISCONNECT.
        /// </summary>
        public void ClearMsg() {
            lock (netMsgQueue) {
                netMsgQueue.Clear();
            }
        }

        /// <summary>
        /// Closes the socket and stops the heartbeat timer so neither keeps running as the
        /// application exits.
        /// </summary>
        void OnApplicationQuit() {
            if (tcpClient != null) {
                tcpClient.Close();
            }
            StopHeartBeat();
        }

        void OnApplicationPause(bool pause) {
            isApplicationPause = pause;
        }

        /// <summary>
        /// Only a link that was fully connected produces a disconnect; a failure while still
        /// connecting is reported through HandleConnect instead.
        /// </summary>
        void ExceptionHandler(Exception ex) {
            if (netStatus == NetStatus.ConnectSuccess) {
                // Closing first sets the status to None, so further exceptions from the same
                // broken link raise no second DISCONNECT.
                CloseNet();
                // The exception text is encoded with Encoding.Default, the same encoding
                // Handle_Disconnect uses to decode it for the log.
                byte[] data = System.Text.Encoding.Default.GetBytes(ex.Message);
                HandlePacketData((int)InnerMsgDef.DISCONNECT, data);
            }
        }

        /// <summary>
        /// 连接之后的返回值
        /// </summary>
        void Handle_ConnectResult(byte[] data) {
            // Byte value 1 means connected, as written by HandleConnect; the callback is cleared
            // after use, so a later CONNECT_RESULT with no new Connect does nothing.
            if (onConnect != null) {
                bool ret = data[0] == 1;
                onConnect.Invoke(ret);
                onConnect = null;
            }
        }

        IEnumerator IE_SelectTimer() {
            // Suspends until SwitchCraftMgr's allOk predicate returns true, checked once per frame
            // by WaitUntil.
            yield return new WaitUntil(MB_Singleton<SwitchCraftMgr>.Get().allOk);
        }

        /// <summary>
        /// The payload is JSON text; type 0 goes to Debug.Log, 1 to Debug.LogError and 2 to
        /// Debug.LogWarning, and any other type prints nothing.
        /// </summary>
        void Handle_NetLog(byte[] data) {
            string logString = System.Text.Encoding.Default.GetString(data);
          
            NetLogMsg log = SimpleJson.SimpleJson.DeserializeObject<NetLogMsg>(logString);
            if (log.type == 0) {
                Debug.Log(log.msg);
            } else if (log.type == 1) {
                Debug.LogError(log.msg);
            } else if (log.type == 2) {
                Debug.LogWarning(log.msg);
            }
        }

        /// <summary>
        /// 断开回调
        /// </summary>
        void Handle_Disconnect(byte[] data) {
            // Reached from ExceptionHandler with the exception message and from HeartBeatTimeOut
            // with a fixed text, both encoded with Encoding.Default.
            string reason = System.Text.Encoding.Default.GetString(data);

            Debug.LogError("Handle_Disconnect : " + reason);

            // 展现重连界面
            curReconnectCount = maxReconnectTime;
            // Clearing the accumulator makes the first countdown step come a full second after the
            // dialog opens; curReconnectCount above is set to maxReconnectTime, 30.
            curReconnectDelta = 0;
            // For a heartbeat timeout the socket is still open at this point and is closed here;
            // for a socket failure CloseNet has already run once.
            CloseNet();

            // When the current desk object's Type property is 16, AssetsUpdater's couldContinue is
            // turned off before the dialog opens.
            NetObject desk = NetObjMgr.Instance.GetDesk();
            if (desk != null) {
                int room_type = desk.GetInt("Type");
                if (room_type == 16) {
                    AssetsUpdater obj = AssetsUpdater.Instance();
                    if (obj != null) {
                        obj.couldContinue = false;
                    }
                }
            }

            // The countdown value is passed to the dialog; Update keeps it in step through
            // AlertDialog.updateBtnInfo. Choosing reconnect runs onDisconnect, and the other
            // button returns to the login screen.
            AlertDialog.ShowQuestionTimeOut("您的网络不是很稳定，请选择？", "重连", "返回登录", (bool select) => {
                if (select) {
                    if (onDisconnect != null) {
                        onDisconnect();
                    }
                } else {
                    MB_Singleton<GlobalCSharpCallLua>.Get().GoBackLogin();
                }
            }, curReconnectCount);
        }
        #endregion

        #region 网络回调注册
        /// <summary>
        /// Because RegInnerMsg keeps the first handler for an id, later registrations by other code
        /// for these ids have no effect.
        /// </summary>
        void RegInnerMsgHandlers() {
            RegInnerMsg((int)InnerMsgDef.S2C_TELL_CLIENTADDR, OnClientAddrRes);
            RegInnerMsg((int)InnerMsgDef.CUSTOME_MSG, Handle_Custom);
            RegInnerMsg((int)InnerMsgDef.RESPONSE_MSG, Handle_Response);
            RegInnerMsg((int)InnerMsgDef.S2C_HEART_BEAT, Handle_HeartBeat);
            RegInnerMsg((int)InnerMsgDef.DISCONNECT, Handle_Disconnect);
            RegInnerMsg((int)InnerMsgDef.CONNECT_RESULT, Handle_ConnectResult);
            RegInnerMsg((int)InnerMsgDef.S2C_TELL_KEY, Handle_ClientKey);
            RegInnerMsg((int)InnerMsgDef.S2C_LOGIN_RES, OnLoginRes);
            RegInnerMsg((int)InnerMsgDef.S2C_NETLOG, Handle_NetLog);
            RegInnerMsg((int)InnerMsgDef.LOAD_OBJECT, OnLoadObj);
            RegInnerMsg((int)InnerMsgDef.DELETE_OBJECT, OnDeleteObj);
            RegInnerMsg((int)InnerMsgDef.CHANGE_PROP, OnSyncPro);
            RegInnerMsg((int)InnerMsgDef.ADD_VIEWPORT, OnAddViewport);
            RegInnerMsg((int)InnerMsgDef.REMOVE_VIEWPORT, OnRemoveViewport);
            RegInnerMsg((int)InnerMsgDef.LOAD_VIEWPORT_ITEM, OnLoadVpitem);
            RegInnerMsg((int)InnerMsgDef.REMOVE_VIEWPORT_ITEM, OnRemoveVpitem);
            RegInnerMsg((int)InnerMsgDef.CHANGE_VIEWPORT_ITEM, OnSyncVpitemPro);
            RegInnerMsg((int)InnerMsgDef.ADD_ROW, OnAddRow);
            RegInnerMsg((int)InnerMsgDef.DEL_ROW, OnDelRow);
            RegInnerMsg((int)InnerMsgDef.SET_ROW, OnSetRow);
            RegInnerMsg((int)InnerMsgDef.CLEAR, OnClearRec);//清空纪录
        }
        #endregion

        #region 设置代理账户

        /// <summary>
        /// Logs in again with the current account while keeping the socket open; with IsBind set,
        /// ChannelLoginResult passes the passport to BindChannel.
        /// </summary>
        public void Bind() {
            Debug.LogError("-------------startBind----------");
            //使用当前账号登陆
            PanelProgressCircle.Get().Show();
            StartLogin(false,true);
        }

        /// <summary>
        /// Same as Bind but through StartLoginEx with a login type, and without showing the
        /// progress circle here.
        /// </summary>
        public void BindEx(int loginType) {
            StartLoginEx(loginType, false, true);
        }
        #endregion

        #region 发送服务器Log

        /// <summary>
        /// Posts the form to NotifyServerUrl and only logs an error message together with the flag;
        /// nothing is retried.
        /// </summary>
        IEnumerator AsyncNotifyServer(WWWForm InForm, string InFlag)
        {
            WWW PostResult = new WWW(App.Get().NotifyServerUrl, InForm);
            yield return PostResult;
            if (PostResult.error != null)
            {
                Debug.Log("Notify Server Error: " + PostResult.error + "; Error flag: " + InFlag);
            }
        }

        public void PostNotifyToServer(string InType, string InDesc, string InFlag)
        {
        }
        #endregion

        #region 登陆
        /// <summary>
        /// Chooses the login path: a channel SDK login when IsChannel and GAME_HAS_LOGIN are true
        /// and isquick is false; otherwise a channel quick login when GAME_HAS_LOGIN is true;
        /// otherwise stored credentials or a device quick login. Example: IsChannel false and
        /// GAME_HAS_LOGIN true goes to ChannelQuickLogin even when isquick is false.
        /// </summary>
        public void StartLogin(bool isquick,bool isBind) {

            // Each "t_" PlayerPrefs key is set to 1 after its first use, so this step's analytics
            // event is sent once per stored preferences rather than once per login.
            if (PlayerPrefs.GetInt("t_StartLogin", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程4-开始登陆流程");
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程4-开始登陆流程", "NetManager.StartLogin");
                PlayerPrefs.SetInt("t_StartLogin", 1);
            }


            IsBind = isBind;
            IsChannelQuickLoginA = false;
            // A bind runs on top of the live session, so only a non-bind login drops the current
            // socket.
            if (tcpClient != null && !IsBind) {
                tcpClient.Close();
            }
            if (SDKManager.Instance().IsChannel && SDKManager.Instance().GAME_HAS_LOGIN && !isquick) {
                ChannelLogin();
            } else if (SDKManager.Instance().GAME_HAS_LOGIN) {
                IsChannelQuickLoginA = true;
                ChannelQuickLogin();
            } else {
                // If either stored value is missing or empty, QuickLogin first obtains a password
                // for the device-derived name and then calls Login.
                string account = PlayerPrefs.GetString("fastAccount", string.Empty);
                string passwd = PlayerPrefs.GetString("fastPwd", string.Empty);
                if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(passwd)) {
                    QuickLogin();
                } else {
                    Login(account, passwd);
                }
            }
        }

        /// <summary>
        /// Same decision as StartLogin, except that the channel SDK path passes loginType to
        /// ChannelLoginEx; the other two paths ignore loginType.
        /// </summary>
        public void StartLoginEx(int loginType, bool isquick, bool isBind) {
            IsBind = isBind;
            IsChannelQuickLoginA = false;

            if (PlayerPrefs.GetInt("t_StartLoginEx", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程4-开始登陆流程");
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程4-开始登陆流程", "NetManager.StartLoginEx");
                PlayerPrefs.SetInt("t_StartLoginEx", 1);
            }


            if (tcpClient != null && !IsBind) {
                tcpClient.Close();
            }
            if (SDKManager.Instance().IsChannel && SDKManager.Instance().GAME_HAS_LOGIN && !isquick) {
                ChannelLoginEx(loginType);
            } else if (SDKManager.Instance().GAME_HAS_LOGIN) {
                IsChannelQuickLoginA = true;
                ChannelQuickLogin();
            } else {
                string account = PlayerPrefs.GetString("fastAccount", string.Empty);
                string passwd = PlayerPrefs.GetString("fastPwd", string.Empty);
                if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(passwd)) {
                    QuickLogin();
                } else {
                    Login(account, passwd);
                }
            }
        }

        public void Login(string account, string passwd)
        {
            if (PlayerPrefs.GetInt("t_Login", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程5-账号密码登录");
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程5-账号密码登录", "NetManager.Login");
                PlayerPrefs.SetInt("t_Login", 1);
            }

            // Serialized into the data field of the form built by MakeWebForm; IE_Login posts it
            // and, on success, hands the reply to ConnectToServer.
            string args = SimpleJson.SimpleJson.SerializeObject(new SimpleJson.JsonObject {
                { "UN", account },
                { "PW", passwd },
                { "sdkType", SDKManager.Instance().GAME_SDK_TYPE },
                { "version", Application.version }
            });
            StartCoroutine(IE_Login(args));
        }

        /// <summary>
        /// time is DateTime.Now.Ticks on the local clock, counted in 100-nanosecond units, and data
        /// carries the JSON arguments built by the caller.
        /// </summary>
        WWWForm MakeWebForm(string args) {
            WWWForm form = new WWWForm();
            form.AddField("time", DateTime.Now.Ticks.ToString());
            form.AddField("sign", "");
            form.AddField("deviceID", AppData.DeviceId);
            form.AddField("data", args);
            return form;
        }

        /// <summary>
        /// Second stage of every login path: the HTTP reply must contain token and uid, and uid
        /// must parse as an int, or this throws before any socket is opened.
        /// </summary>
        void ConnectToServer(SimpleJson.JsonObject json)
        {
            if (PlayerPrefs.GetInt("t_ConnectToServer", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程10-连接Entry服务器");
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程10-连接Entry服务器", "NetManager.ConnectToServer");
                PlayerPrefs.SetInt("t_ConnectToServer", 1);
            }

            m_token = json["token"].ToString();
            m_uid = int.Parse(json["uid"].ToString());

            // GetHostAddr resolves the entry host synchronously on the calling thread before the
            // connect starts.
            string entryAddr = GetHostAddr(URLManager.Get().GetEntryAdd());
            int entryPort = URLManager.Get().GetEntryPort();
            // The entry link runs unverified; Handle_ClientKey switches verification on once the
            // gate sends its key.
            NetVerify.NeedVerify = false;
            Debug.Log("Connect entry addr = "+ entryAddr+ " port = "+ entryPort);
            // This callback runs during Update through Handle_ConnectResult, so listPostNotify is
            // touched only from the main loop.
            Connect(entryAddr, entryPort, (bool res) =>
            {
                if (res) {
                    listPostNotify.Add(PostNotify.NOTIFY_CON_SUCCESS);
                    // The reply, S2C_TELL_CLIENTADDR, is handled by OnClientAddrRes, which moves
                    // the session over to the gate.
                    SendInnerMsg((int)InnerMsgDef.ASK_CLIENTADDR, null);
                }
                else {
                    listPostNotify.Add(PostNotify.NOTIFY_CON_FAILED);
                    PanelProgressCircle.Get().Hide();
                    ShowDialog("连接服务器失败");
                }
            });
        }


        // 提交并验证邀请码
        public void TryToCheckProxy(string proxyId ,Action<int> cb)
        {
            StartCoroutine(IE_CheckProxy(proxyId , cb));
        }

        /// <summary>
        /// Posts the code to the back-end URL and reports through cb: on {"code":0,"msg":"12"} cb
        /// receives 12, while on {"code":5,...} the msg text is shown and cb receives 0, as it does
        /// after a network error. A msg that is not an integer makes Int32.Parse throw.
        /// </summary>
        IEnumerator IE_CheckProxy(string proxyId, Action<int> cb)
        {
            WWWForm form = new WWWForm();
            form.AddField("proxyId", proxyId);
            var www = new WWW(MB_Singleton<SwitchCraftMgr>.Get().GetBackUrl(), form);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError("CheckProxy: www.error " + www.error);
                PanelProgressCircle.Get().Hide();
                ShowDialog("非法的编号");
                cb(0);
            }
            else
            {
                // With a null cb the reply is not parsed and nothing is shown.
                if (cb != null)
                {
                    JsonObject joMsg = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(www.text);
                    int result = Int32.Parse(joMsg["code"].ToString());

                    if (result == 0)
                    {
                        int msgCode = Int32.Parse(joMsg["msg"].ToString());
                        cb(msgCode);
                    }
                    else
                    {
                        ShowDialog(joMsg["msg"].ToString());
                        cb(0);
                    }
                }
            }
        }
        #region 帐号密码登陆

        /// <summary>
        /// Posts to the login URL plus "/login"; result 0 passes the whole reply to
        /// ConnectToServer, and any other result is shown through GetLoginFailedPrompt, e.g. 2
        /// gives the account-password mismatch text.
        /// </summary>
        IEnumerator IE_Login(string args)
        {
            WWWForm form = MakeWebForm(args);
            var loginUrl = URLManager.Get().GetLoginUrl() + "/login";
            Debug.Log("login server:" + loginUrl);
            var www = new WWW(loginUrl, form);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError("Login: www.error " + www.error);
                PanelProgressCircle.Get().Hide();
                ShowDialog("连接登录服务器失败");
            }
            else
            {
                JsonObject joMsg = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(www.text);
                int result = Int32.Parse(joMsg["result"].ToString());
                if (result == 0)
                {
                    ConnectToServer(joMsg);
                }
                else
                {
                    Debug.LogError("Login: Login failed " + result);
                    PanelProgressCircle.Get().Hide();
                    ShowDialog(GetLoginFailedPrompt(joMsg));
                }
            }
        }


        /// <summary>
        /// The account name is characters 1 to 8 of DeviceId plus "_" plus GAME_CDN_URL: a DeviceId
        /// "abcdefghij" gives "bcdefghi_" followed by that value. DeviceId needs at least nine
        /// characters, or Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public void ChannelQuickLogin()
        {
            if (PlayerPrefs.GetInt("t_ChannelQuickLogin", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程5-开始渠道快速登陆");
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程5-开始渠道快速登陆", "NetManager.ChannelQuickLogin");
                PlayerPrefs.SetInt("t_ChannelQuickLogin", 1);
            }

            string phoneAccount = AppData.DeviceId.Substring(1, 8) + "_" + SDKManager.Instance().GAME_CDN_URL;
            StartCoroutine(IE_ChannelQuickLogin(phoneAccount));
        }

        /// <summary>
        /// Result 0 proceeds to ConnectToServer, result 1 restarts login as a non-quick, non-bind
        /// attempt, and any other value is shown through GetLoginFailedPrompt.
        /// </summary>
        public IEnumerator IE_ChannelQuickLogin(string userName) {
            SimpleJson.JsonObject json = new SimpleJson.JsonObject();
            json["UN"] = userName;
            json["CH"] = SDKManager.Instance().GAME_SDK_TYPE;
            json["version"] = Application.version;
            string imei = SDKManager.Instance().IMEI;
            // AppData.DeviceId is used only when IMEI equals string.Empty.
            json["deviceID"] = imei == string.Empty ? AppData.DeviceId : imei;

            string args = SimpleJson.SimpleJson.SerializeObject(json);
            WWWForm form = MakeWebForm(args);
            WWW result = new WWW(URLManager.Get().GetLoginUrl() + "/quickLogin/channel.js", form);
            yield return result;
            if (result.error != null) {
                Debug.LogError("Login: www.error " + result.error);
                PanelProgressCircle.Get().Hide();
                ShowDialog("连接登录服务器失败");
            } else {
                JsonObject table = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(result.text);
                int ret = Int32.Parse(table["result"].ToString());
                if (ret == 0) {
                    ConnectToServer(table);
                } else if (ret == 1) {
                    Debug.LogError("--------result == 1--------");

                    // For two GAME_SERVER_NAME values the restart goes through StartLoginEx with
                    // the sdkKind from the reply, which must be present and numeric; other names
                    // use StartLogin.
                    if (SDKManager.Instance().GAME_SERVER_NAME == "tencent" || SDKManager.Instance().GAME_SERVER_NAME == "tencentQMCJ") {
                        Debug.LogError("sdkKind: " + Int32.Parse(table["sdkKind"].ToString()));
                        StartLoginEx(Int32.Parse(table["sdkKind"].ToString()), false, false);
                    } else {
                        // Because isquick is now false, a channel build with IsChannel set moves
                        // on to the SDK login path.
                        StartLogin(false, false);
                    }
                } else {
                    Debug.LogError("Login: Login failed " + ret);
                    PanelProgressCircle.Get().Hide();
                    ShowDialog(GetLoginFailedPrompt(table));
                }
            }
        }

        /// <summary>
        /// Uses the same device-derived account name as ChannelQuickLogin, with the same
        /// nine-character minimum on DeviceId.
        /// </summary>
        public void QuickLogin()
        {
            if (PlayerPrefs.GetInt("t_QuickLogin", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程5-开始快速登陆");
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程5-开始快速登陆", "NetManager.QuickLogin");
                PlayerPrefs.SetInt("t_QuickLogin", 1);
            }

            string userName = AppData.DeviceId.Substring(1, 8) + "_" + SDKManager.Instance().GAME_CDN_URL;
            StartCoroutine(IE_QuickLogin(userName));
        }

        /// <summary>
        /// Two-step login: a result of 0 carries a password in data, and that name and password
        /// then go through the normal account login in Login.
        /// </summary>
        public IEnumerator IE_QuickLogin(string userName) {
            string args = SimpleJson.SimpleJson.SerializeObject(new JsonObject {
                { "UN", userName },
                { "CH", SDKManager.Instance().GAME_SDK_TYPE },
                { "version", Application.version }
            });
            WWWForm form = MakeWebForm(args);
            string loginUrl = URLManager.Get().GetLoginUrl() + "/quickLogin";
            Debug.Log(loginUrl);
            var www = new WWW(loginUrl, form);
            yield return www;
            if (www.error == null) {
                JsonObject joMsg = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(www.text);
                int result = Int32.Parse(joMsg["result"].ToString());
                if (result == 0) {
                    string passwd = joMsg["data"].ToString();
                    int isNew = Int32.Parse(joMsg["isNew"].ToString());
                    // isNew 1 makes the SDK log a REGISTER action before the login continues.
                    if (isNew == 1) {
                        SDKManager.Instance().logAction("REGISTER", "");
                    }
                    Login(userName, passwd);
                } else {
                    PanelProgressCircle.Get().Hide();
                    ShowDialog(GetLoginFailedPrompt(joMsg));
                }
            } else {
                Debug.LogError("Login: www.error " + www.error);
                PanelProgressCircle.Get().Hide();
                ShowDialog("连接登录服务器失败");
            }
        }
        #endregion

        #region 渠道登陆

        /// <summary>
        /// Only starts the SDK login; its outcome comes back later through ChannelLoginResult.
        /// </summary>
        public void ChannelLogin()
        {
            if (PlayerPrefs.GetInt("t_ChannelLogin", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程5-开始渠道登陆");
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程5-开始渠道登陆", "NetManager.ChannelLogin");
                PlayerPrefs.SetInt("t_ChannelLogin", 1);
            }

            if (SDKManager.Instance().GAME_HAS_LOGIN) {
                SDKManager.Instance().Login();
            }
        }

        public void ChannelLoginEx(int loginType) {
            if (SDKManager.Instance().GAME_HAS_LOGIN) {
                SDKManager.Instance().LoginEx(loginType);
            }
        }

        /// <summary>
        /// 渠道登录成功回调出来，预留给SDK的回调
        /// </summary>
        /// <param name="result"></param>
        public void ChannelLoginResult(string result)
        {
            if (PlayerPrefs.GetInt("t_ChannelLoginResult", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程7-渠道登录结果：" + result);
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程7-渠道登录结果：" + result, "NetManager.ChannelLoginResult");
                PlayerPrefs.SetInt("t_ChannelLoginResult", 1);
            }

            JsonObject loginData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(result);
            // The value comes from Utilss.GetInt with -1 passed as its fallback argument.
            int code = Utilss.GetInt(loginData, "code", -1);
            if (code != 0) {
                if (IsBind) {
                    PanelProgressCircle.Get().Hide();
                    MB_Singleton<GlobalCSharpCallLua>.Get().BindChannel(string.Empty);
                }
                else {
                    //其他登陆
                    if (code == 1254) {
                        MB_Singleton<GlobalCSharpCallLua>.Get().GoBackLogin();
                        PanelProgressCircle.Get().Hide();
                        return;
                    }
                    if (code == 2000 || code == 2001)
                    {
                        MB_Singleton<LandPanel>.Get().CheckNextLogin(true,false);
                    }
                    else if (code == 1004 || code == 1005)
                    {
                        MB_Singleton<LandPanel>.Get().CheckNextLogin(false,true);
                    }
                    else
                    {
                        MB_Singleton<LandPanel>.Get().CheckNextLogin(false, false);
                    }
                }
            }
            else {
                JsonObject json = new JsonObject();
                json["deviceID"] = SDKManager.Instance().IMEI;
                json["version"] = SDKManager.Instance().VersionName;
                json["sdkVersion"] = SDKManager.Instance().SDK_VERSION;
                json["checkInfo"] = loginData["extraInfo"];
                JsonObject login_j = new JsonObject();
                login_j["userId"] = Utilss.GetString(loginData, "userId");
                login_j["appname"] = SDKManager.Instance().GAME_SERVER_ID;
                login_j["channelId"] = SDKManager.Instance().GAME_SDK_TYPE;
                login_j["version"] = UnityEngine.Application.version;
                json["loginInfo"] = login_j;
                string passport = SimpleJson.SimpleJson.SerializeObject(json);

                if (IsBind) {
                    Debug.LogError("-----------------BindChannelLoginResult-------------------");
                    PanelProgressCircle.Get().Hide(); 
                    MB_Singleton<GlobalCSharpCallLua>.Get().BindChannel(passport);

                }
                else {
                    //尝试用passport登录
                    byte[] post_data = SuperUtils.GetUtf8Bytes(passport);
                    StartCoroutine(IE_ChannelLogin(post_data));
                }
            }
        }

        /// <summary>
        /// Headers for the raw JSON body of IE_ChannelLogin; the form posts elsewhere set their own
        /// content type.
        /// </summary>
        Dictionary<string, string> MakeWebHeader()
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Encoding", "UTF-8");
            headers.Add("Content-Type", "application/json");
            return headers;
        }

        /// <summary>
        /// Posts the passport to the login URL plus GAME_LOGIN_URL. The reply's extra field is
        /// itself a JSON string and is parsed a second time; a result of 0 sends the whole reply to
        /// ConnectToServer, so it must carry token and uid at top level.
        /// </summary>
        IEnumerator IE_ChannelLogin(byte[] postData)
        {
            if (PlayerPrefs.GetInt("t_IE_ChannelLogin", 0) == 0)
            {
                GameAnalytics.GetInstance().Event("登录流程8-向登录服务器发起SDK登录验证");
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程8-向登录服务器发起SDK登录验证", "NetManager.IE_ChannelLogin");
                PlayerPrefs.SetInt("t_IE_ChannelLogin", 1);
            }

            Dictionary<string, string> headers = MakeWebHeader();
            string loginUrl = URLManager.Get().GetLoginUrl() + SDKManager.Instance().GAME_LOGIN_URL;
            Debug.LogError(loginUrl);
            var wwwRequest = new WWW(loginUrl, postData, headers);

            yield return wwwRequest;
            if (wwwRequest.error == null) {
                JsonObject loginResult = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(wwwRequest.text);
                string content = loginResult["extra"].ToString();
                JsonObject extraData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(content);

                // The userId is read only after a substring test on the raw extra text finds the
                // word.
                if (content.Contains("userId")) {
                    SDKManager.Instance().ChannelUserId = extraData["userId"].ToString();
                }
                // Success and error share the key t_IE_ChannelLoginRes, so only whichever outcome
                // happens first is ever reported.
                if (PlayerPrefs.GetInt("t_IE_ChannelLoginRes", 0) == 0)
                {
                    GameAnalytics.GetInstance().Event("登录流程9-登录服务器登录结果");
                    PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程9-登录服务器登录结果" + wwwRequest.text, "NetManager.IE_ChannelLogin");
                    PlayerPrefs.SetInt("t_IE_ChannelLoginRes", 1);
                }

                int result = Int32.Parse(loginResult["result"].ToString());
                if (result == 0) {
                    ConnectToServer(loginResult);
                } else {
                    PanelProgressCircle.Get().Hide();
                    ShowDialog(GetLoginFailedPrompt(loginResult));
                }
            } else {
                if (PlayerPrefs.GetInt("t_IE_ChannelLoginRes", 0) == 0)
                {
                    GameAnalytics.GetInstance().Event("登录流程9-登录服务器登录出错");
                    PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程9-登录服务器登录出错" + wwwRequest.error, "NetManager.IE_ChannelLogin");
                    PlayerPrefs.SetInt("t_IE_ChannelLoginRes", 1);
                }

                Debug.LogError("wwwRequest.error: " + wwwRequest.error);
                PanelProgressCircle.Get().Hide();
                ShowDialog("连接登录服务器失败");
            }
        }
        #endregion

        #region 连接GATE
        /// <summary>
        /// Stores the gate address and port for this and any later Reconnect, then switches from
        /// the entry link to the gate as a fresh login.
        /// </summary>
        void OnClientAddrRes(byte[] data) {
            AllocGate alocGate = AllocGate.Parser.ParseFrom(data);
            m_gateAddr = alocGate.Addr;
            m_gatePort = alocGate.Port;

            Debug.Log("Login: OnClientAddrRes " + m_gateAddr + ":" + m_gatePort);
            if (PlayerPrefs.GetInt("t_OnClientAddrRes", 0) == 0)
            {
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程11-获取地址 " + m_gateAddr + ":" + m_gatePort, "NetManager.OnClientAddrRes");
                PlayerPrefs.SetInt("t_OnClientAddrRes", 1);
            }

            ConnectGate();
        }

        /// <summary>
        /// CloseNet sets the status to None before the entry link closes, so that close produces no
        /// DISCONNECT, and the gate connect starts right after it. On success the heartbeat starts,
        /// if enabled, and a reconnect closes its panel; on failure a reconnect offers only a
        /// return to login, while a first login shows a dialog.
        /// </summary>
        void ConnectGate(bool bReconnect = false) {
            this.reconnecting = bReconnect;
            if (PlayerPrefs.GetInt("t_ConnectGate", 0) == 0)
            {
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程12-连接Gate服务器", "NetManager.ConnectGate");
                PlayerPrefs.SetInt("t_ConnectGate", 1);
            }
            NetVerify.NeedVerify = false;
            NeedReconnect = true;
            Debug.Log("Connect gate addr = " + m_gateAddr + " port = " + m_gatePort);
            CloseNet();
            Connect(m_gateAddr, m_gatePort, (bool res) =>
            {
                NeedReconnect = false;
                if (res) {
                    listPostNotify.Add(PostNotify.NOTIFY_CON_GATE_SUCCESS);
                    if (autoHeartBeat) {
                        StartHeartBeat();
                    }

                    if (reconnecting) {
                        MB_Singleton<GlobalCSharpCallLua>.Get().CloseUI("ReconnectPanel");
                    }
                } else {
                    listPostNotify.Add(PostNotify.NOTIFY_CON_GATE_FAILED);
                    Debug.LogError("Login: Connect gate failed ");
                    if (reconnecting) {
                        MB_Singleton<GlobalCSharpCallLua>.Get().CloseUI("ReconnectPanel");
                        AlertDialog.ShowConfirm("连接服务器失败", () => {
                            MB_Singleton<GlobalCSharpCallLua>.Get().GoBackLogin();
                        });
                    }  else {
                        PanelProgressCircle.Get().Hide();
                        ShowDialog("连接服务器失败");
                    } 
                }
            });
        }

        /// <summary>
        /// Verification is switched on before the key is checked; if the key cannot be decrypted,
        /// only a log entry is written and no login is sent, so the session stalls on this link.
        /// </summary>
        void Handle_ClientKey(byte[] data) {
            NetVerify.NeedVerify = true;
            if (!_pCrypto.DecryptKey(data)) {
                if (PlayerPrefs.GetInt("t_Handle_ClientKey", 0) == 0)
                {
                    PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程13-解析秘钥失败", "NetManager.Handle_ClientKey");
                    PlayerPrefs.SetInt("t_Handle_ClientKey", 1);
                }
                Debug.LogError("Init verify failed.");
                return;
            }
            // Shares its key with the failure report above, so only the first outcome is recorded.
            if (PlayerPrefs.GetInt("t_Handle_ClientKey", 0) == 0)
            {
                PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程13-解析秘钥成功，游戏登录", "NetManager.Handle_ClientKey");
                PlayerPrefs.SetInt("t_Handle_ClientKey", 1);
            }

            //如果时重连，直接登录
            if (reconnecting) {
                // Reconnect path: the stored uid and token are resent as C2S_LOGIN with
                // Certification false, and no age or pay fields are set, unlike EnterGame.
                global::Login login = new global::Login();
                login.Uid = m_uid;
                login.Id = m_uid;
                login.Token = m_token;
                login.DeviceId = AppData.DeviceId;
                login.DeviceName = SystemInfo.deviceName;
                login.CliName = "WQFish";
                login.CliVer = Application.version;
                login.MacAddr = String.Empty;
                login.PhoneBrand = SDKManager.Instance().Manufacturer;
                login.PhoneModel = SDKManager.Instance().Model;
                login.Certification = false;

                SendInnerMsg((int)InnerMsgDef.C2S_LOGIN, login.ToByteArray());
            } else {
                // First-login path: asks the SDK for verified information; C2S_ENTER_GAME is sent
                // by EnterGame rather than here.
                AntiIndulgenceBefore();
            }
        }

        void AntiIndulgenceBefore() {
            SDKManager.Instance().GetVerifiedInfo();
        }

        /// <summary>
        /// Returns early when a main role already exists, so a second call after entering the game
        /// sends nothing. Example: age -99 with the verification switch off sends Age 18, while
        /// with the switch on -99 is sent as is.
        /// </summary>
        public void EnterGame(bool isCertification, int age)
        {

            if (NetObjMgr.Instance.GetMainRole() != null) {
                UnityEngine.Debug.LogError("已经登陆");
                return;
            }
            global::Login login = new global::Login();
            login.Uid = m_uid;
            login.Id = m_uid;
            login.Token = m_token;
            login.DeviceId = AppData.DeviceId;
            login.DeviceName = SystemInfo.deviceName;
            login.CliName = "WQFish";
            login.CliVer = Application.version;
            login.MacAddr = String.Empty;
            login.PhoneBrand = SDKManager.Instance().Manufacturer;
            login.PhoneModel = SDKManager.Instance().Model;
            login.Certification = isCertification;

            if (age == -99 && !MB_Singleton<SwitchCraftMgr>.Get().GetVerifiedInfoFlag()) {
                //实名关闭
                Debug.Log("游戏实名认证开关是关闭的");
                age = 18;
            }

            login.Age = age;
            login.TestPay = SDKManager.Instance().PayModule; 
            // The anti-indulgence type is chosen from the final age, after the -99 substitution,
            // before the message leaves.
            MB_Singleton<GlobalCSharpCallLua>.Get().JudgeAntiIndulgenceType(age);
            Debug.Log("phoneBrand: "+ login.PhoneBrand+",phoneModel: "+ login.PhoneModel+",age"+ login.Age);
            SendInnerMsg((int)InnerMsgDef.C2S_ENTER_GAME, login.ToByteArray());
        }


        /// <summary>
        /// On code 0 the progress circle is hidden and analytics is bound to the returned uid;
        /// other codes change nothing here.
        /// </summary>
        void OnLoginRes(byte[] data) {
            LoginRes loginRes = LoginRes.Parser.ParseFrom(data);
            if (loginRes.Code == 0) {
                PanelProgressCircle.Get().Hide();
                GameAnalytics.GetInstance().SetAccount(loginRes.Uid.ToString());
            }
            if (loginRes.Code != 0) { }
        }


        #endregion

        /// <summary>
        /// Forwards to the assigned hook; with no hook assigned nothing happens and cal is never
        /// called.
        /// </summary>
        public void RequestLoginV2(string userName, string password, Action<int> cal)
        {
            if(requestLoginV2 != null)
            {
                requestLoginV2(userName,password,cal);
            }
        }
        /// <summary>
        /// Same forwarding rule as RequestLoginV2, for the phone registration hook.
        /// </summary>
        public void RequestPhoneRegister(string userName, string password, Action<int> cal)
        {
            if(requestPhoneRegister != null)
            {
                requestPhoneRegister(userName, password, cal);
            }
        }

        public void GetSmsCode(string phoneNumber,int codeType)
        {
            StartCoroutine(RequestSmsCode(phoneNumber, codeType));
        }

        /// <summary>
        /// Posts phone and codeType to the login URL plus "/smsService" and shows one dialog per
        /// outcome: 0 for success, 3 and 4 with their own texts, and any other value or a network
        /// error as a failure.
        /// </summary>
        IEnumerator RequestSmsCode(string phoneNumber ,  int codeType)
        {
            string args = SimpleJson.SimpleJson.SerializeObject(new SimpleJson.JsonObject {
                { "phone", phoneNumber },
                { "codeType", codeType },
            }) ;
            WWWForm form = new WWWForm();
            form.AddField("data", args);
            WWW result = new WWW(URLManager.Get().GetLoginUrl()+"/smsService", form);
            yield return result;
            if (result.error != null) {
               AlertDialog.ShowConfirm("请求验证码失败，请稍后重试",null);
            }
            else {
                JsonObject table = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(result.text);
                int ret = Int32.Parse(table["result"].ToString());
                if (ret == 0) {
                    AlertDialog.ShowConfirm("获取验证码成功", null);
                }
                else if (ret == 3)
                {
                    AlertDialog.ShowConfirm("您当前的手机号已达绑定上限", null);
                }
                else if(ret == 4)
                {
                    AlertDialog.ShowConfirm("该账号未绑定手机号，请联系客服", null);
                }
                else {
                    AlertDialog.ShowConfirm("获取验证码失败", null);
                }
                yield break;
            }
        }

        #endregion

        #region 大对象加载
        /// <summary>
        /// The object is stored before any callback fires, so listeners can already find the main
        /// role or desk. An object whose Uid equals m_uid becomes the main role and is never taken
        /// as the desk, even if its type is TYPE_DESK; then the add notification, the property
        /// callbacks and every record's callback run in that order.
        /// </summary>
        void OnLoadObj(byte[] data) {
            LoadObject loadObj = LoadObject.Parser.ParseFrom(data);
            byte[] props = loadObj.Data.ToByteArray();

            NetObject obj = NetObjMgr.Instance.AddNetObj(loadObj.ObjectId, props);
            Debug.Log("OnLoadObj, uid is " + obj.GetInt("Uid") + ", ObjectId = " + loadObj.ObjectId + " ,object type = " + loadObj.Type);
            if (obj.GetInt("Uid") == m_uid) {
                obj.SetMain(true);
                NetObjMgr.Instance.SetMainRole(loadObj.ObjectId);
                // IsNew on the main role picks the SDK report: CREATE for a new role, LOGIN
                // otherwise.
                if (NetObjMgr.Instance.GetMainRole().GetBool("IsNew")) {
                    SDKManager.Instance().Report(SDKReportType.CREATE);
                } else {
                    SDKManager.Instance().Report(SDKReportType.LOGIN);
                }
            } else if (loadObj.Type == (int)ObjectType.TYPE_DESK) {
                NetObjMgr.Instance.SetDesk(loadObj.ObjectId);
            }
            NetObjMgr.Instance.CallAddObj(obj);
            obj.Properties.CallChangedCallBack();

            foreach (string key in obj.Records.Keys) {
                obj.Records[key].CallChangedCallBack();
            }
        }

        /// <summary>
        /// Listeners are told before removal so they can still read the object; removal is
        /// attempted even when the id was not found.
        /// </summary>
        void OnDeleteObj(byte[] data) {
            DeleteObject deleteObj = DeleteObject.Parser.ParseFrom(data);
            NetObject obj = NetObjMgr.Instance.GetNetObj(deleteObj.ObjectId);
            if (obj != null) {
                NetObjMgr.Instance.CallDelObj(obj);
            }
            NetObjMgr.Instance.RemoveNetObj(deleteObj.ObjectId);
        }
        #endregion

        #region 属性同步

        /// <summary>
        /// Applies a property delta of Count entries to a known object; updates for unknown ids are
        /// dropped silently.
        /// </summary>
        void OnSyncPro(byte[] data) {
            PropertySync propSync = PropertySync.Parser.ParseFrom(data);
            byte[] props = propSync.Data.ToByteArray();
            NetObject obj = NetObjMgr.Instance.GetNetObj(propSync.ObjectId);
            if (obj != null) {
                obj.Sync(propSync.Count, props);
            }
        }

        #endregion

        #region 视野列表
        /// <summary>
        /// Registers a viewport under Viewid, owned by ObjectId, with its initial data.
        /// </summary>
        void OnAddViewport(byte[] data) {
            AddViewport addVp = AddViewport.Parser.ParseFrom(data);
            byte[] props = addVp.Data.ToByteArray();

            NetObjMgr.Instance.AddViewPort(addVp.Viewid, addVp.ObjectId, props);
        }

        /// <summary>
        /// Removes the viewport registered under Viewid.
        /// </summary>
        void OnRemoveViewport(byte[] data) {
            RemoveViewport removeVp = RemoveViewport.Parser.ParseFrom(data);
            NetObjMgr.Instance.RemoveViewPort(removeVp.Viewid);
        }
        #endregion

        #region 视野列表子项
        /// <summary>
        /// Adds an item at Pos to the viewport named by Viewid, which must already be registered by
        /// an ADD_VIEWPORT message.
        /// </summary>
        void OnLoadVpitem(byte[] data) {
            LoadVpitem loadVpItem = LoadVpitem.Parser.ParseFrom(data);
            ViewPort v = NetObjMgr.Instance.GetViewPort(loadVpItem.Viewid);
            v.AddItem(loadVpItem.Pos, loadVpItem.Data.ToByteArray());
        }
        /// <summary>
        /// Removes the item at Pos from the viewport named by Viewid.
        /// </summary>
        void OnRemoveVpitem(byte[] data) {
            RemoveVpitem removeVpItem = RemoveVpitem.Parser.ParseFrom(data);
            ViewPort v = NetObjMgr.Instance.GetViewPort(removeVpItem.Viewid);
            v.RemoveItem(removeVpItem.Pos);
        }
        /// <summary>
        /// Applies a property delta of Count entries to the item at Pos in the named viewport.
        /// </summary>
        void OnSyncVpitemPro(byte[] data) {
            SyncVpitemPro syncVpItemPro = SyncVpitemPro.Parser.ParseFrom(data);
            ViewPort v = NetObjMgr.Instance.GetViewPort(syncVpItemPro.Viewid);
            ViewPortItem item = v.GetItem(syncVpItemPro.Pos);
            item.Sync(syncVpItemPro.Count, syncVpItemPro.Data.ToByteArray());
        }
        #endregion

        #region 纪录行
        /// <summary>
        /// A missing object or record is logged and the row is dropped; otherwise the row is added
        /// and the record's change callback fires.
        /// </summary>
        void OnAddRow(byte[] data) {
            RecAddRow addRow = RecAddRow.Parser.ParseFrom(data);
            NetObject obj = NetObjMgr.Instance.GetNetObj(addRow.ObjectId);
            if (obj == null) {
                UnityEngine.Debug.Log("OnAddRow obj == null, ObjectId = " + addRow.ObjectId);
                return;
            }
            Record rec = obj.GetRecord(addRow.Name);
            if (rec == null) {
                UnityEngine.Debug.Log("OnAddRow rec == null");

                return;
            }
            rec.AddRow(addRow.Row, addRow.Data.ToByteArray());
            rec.CallChangedCallBack();
        }

        /// <summary>
        /// Same lookup as OnAddRow, but a missing object or record is dropped without a log entry.
        /// </summary>
        void OnDelRow(byte[] data) {
            RecDelRow delRow = RecDelRow.Parser.ParseFrom(data);
            NetObject obj = NetObjMgr.Instance.GetNetObj(delRow.ObjectId);
            if (obj == null) {
                return;
            }
            Record rec = obj.GetRecord(delRow.Name);
            if (rec == null) {
                return;
            }
            rec.DelRow(delRow.Row);
            rec.CallChangedCallBack();
        }

        /// <summary>
        /// Sets one cell at Row and Col, then fires the record's change callback.
        /// </summary>
        void OnSetRow(byte[] data) {
            RecSetVal setRow = RecSetVal.Parser.ParseFrom(data);
            NetObject obj = NetObjMgr.Instance.GetNetObj(setRow.ObjectId);
            if (obj == null) {
                return;
            }
            Record rec = obj.GetRecord(setRow.Name);
            if (rec == null) {
                return;
            }
            rec.SetVal(setRow.Row, setRow.Col, setRow.Data.ToByteArray());
            rec.CallChangedCallBack();
        }

        /// <summary>
        /// Reuses the RecSetVal message but reads only ObjectId and Name; the whole record is
        /// emptied before its change callback fires.
        /// </summary>
        void OnClearRec(byte[] data) {
            RecSetVal setRow = RecSetVal.Parser.ParseFrom(data);
            NetObject obj = NetObjMgr.Instance.GetNetObj(setRow.ObjectId);
            if (obj == null) {
                return;
            }
            Record rec = obj.GetRecord(setRow.Name);
            if (rec == null) {
                return;
            }
            rec.ClearRecord();
            rec.CallChangedCallBack();
        }

        #endregion

        #region 消息孵化器

        /// <summary>
        /// Takes the lock once per message rather than once per drain, so producer threads can
        /// enqueue between two dispatches; null marks an empty queue.
        /// </summary>
        NetMessage GetNetMessage(Queue<NetMessage> queue) {
            lock (queue) {
                if (queue.Count == 0) {
                    return null;
                }
                return queue.Dequeue();
            }
        }

        Coroutine netMsgCoroutine;

        IEnumerator NetMsgCoroutine() {
            yield return null;
        }

        /// <summary>
        /// Stops the countdown in Update; after this the dialog's button receives no further
        /// updates.
        /// </summary>
        public void StopReconnectCount() {
            curReconnectCount = 0;
            curReconnectDelta = 0;
        }

        /// <summary>
        /// Connection outcomes recorded by the connect callbacks and reported once each from
        /// Update.
        /// </summary>
        enum PostNotify
        {
            UNKNOW = 0,
            NOTIFY_CON_SUCCESS = 1,
            NOTIFY_CON_FAILED = 2,
            NOTIFY_CON_GATE_SUCCESS = 3,
            NOTIFY_CON_GATE_FAILED = 4,
        }
        /// <summary>
        /// Filled by connect callbacks that run inside Update and emptied later in Update, so it is
        /// only used from the main loop.
        /// </summary>
        List<PostNotify> listPostNotify = new List<PostNotify>();

        /// <summary>
        /// Each frame does three things in order: report recorded connection outcomes, advance the
        /// reconnect countdown, and dispatch every queued message.
        /// </summary>
        void Update() {
            if (listPostNotify.Count > 0)
            {
                foreach (PostNotify notify in listPostNotify)
                {
                    switch (notify)
                    {
                        case PostNotify.NOTIFY_CON_SUCCESS:
                            {
                                if (PlayerPrefs.GetInt("t_NOTIFY_CON_SUCCESS", 0) == 0)
                                {
                                    PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程10-连接Entry服务器成功", "NOTIFY_CON_SUCCESS");
                                    PlayerPrefs.SetInt("t_NOTIFY_CON_SUCCESS", 1);
                                }
                                break;
                            }
                        case PostNotify.NOTIFY_CON_FAILED:
                            {
                                if (PlayerPrefs.GetInt("t_NOTIFY_CON_FAILED", 0) == 0)
                                {
                                    PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程10-连接Entry服务器失败", "NOTIFY_CON_FAILED");
                                    PlayerPrefs.SetInt("t_NOTIFY_CON_FAILED", 1);
                                }
                                break;
                            }
                        case PostNotify.NOTIFY_CON_GATE_SUCCESS:
                            {
                                if (PlayerPrefs.GetInt("t_NOTIFY_CON_GATE_SUCCESS", 0) == 0)
                                {
                                    PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程12-连接Gate服务器成功", "NOTIFY_CON_GATE_SUCCESS");
                                    PlayerPrefs.SetInt("t_NOTIFY_CON_GATE_SUCCESS", 1);
                                }
                                break;
                            }
                        case PostNotify.NOTIFY_CON_GATE_FAILED:
                            {
                                if (PlayerPrefs.GetInt("t_NOTIFY_CON_GATE_FAILED", 0) == 0)
                                {
                                    PostNotifyToServer(NotifyType.APP_LOGIN_START.ToString(), "登录流程12-连接Gate服务器失败", "NOTIFY_CON_GATE_FAILED");
                                    PlayerPrefs.SetInt("t_NOTIFY_CON_GATE_FAILED", 1);
                                }
                                break;
                            }
                    }
                }
                // Cleared after the loop, since removing entries while iterating the list would
                // throw.
                listPostNotify.Clear();
            }

            if (curReconnectCount > 0) {
                curReconnectDelta += Time.deltaTime;
                // Subtracting one instead of resetting keeps leftover time: at 0.4 s per frame the
                // sum goes 0.4, 0.8, 1.2, the count drops from 30 to 29 and 0.2 s carries over.
                // The strict comparison means exactly 1.0 waits one more frame.
                if (curReconnectDelta > 1) {
                    curReconnectCount--;
                    curReconnectDelta--;

                    AlertDialog.updateBtnInfo(false, curReconnectCount);
                }
            }
            NetMessage message = null;
            // Messages enqueued by handlers during this loop, such as a DISCONNECT or a log entry,
            // are dispatched in the same frame.
            while (true) {
                message = GetNetMessage(netMsgQueue);
                if (message != null) {
                    DispatchNetMessage(message);
                } else {
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up the inner handler table; an unknown id is logged and the message is discarded.
        /// </summary>
        void DispatchNetMessage(NetMessage netMessage) {
            Action<byte[]> action;
            if (netMsgHandlerDic.TryGetValue(netMessage.msgid, out action)) {
                action(netMessage.data);
            } else {
                Debug.LogError(string.Format("dispatch> unknown msgid:{0}" ,netMessage.msgid));
                netMsgHandlerDic.Remove(netMessage.msgid);
            }
        }

        /// <summary>
        /// Entry point for every producer: socket data, connect results, synthetic disconnects from
        /// the heartbeat thread and the static loggers. It only enqueues under the lock, leaving
        /// all handling to Update.
        /// </summary>
        void HandlePacketData(int msgid, byte[] data) {
            lock (netMsgQueue) {
                NetMessage message = new NetMessage(msgid, data);
                netMsgQueue.Enqueue(message);
            }
        }

        /// <summary>
        /// The status changes right away on the calling thread, so ExceptionHandler sees
        /// ConnectSuccess before the queued result reaches Handle_ConnectResult.
        /// </summary>
        void HandleConnect(bool value) {
            netStatus = value ? NetStatus.ConnectSuccess : NetStatus.ConnectFailed;
            byte[] data = new byte[1];
            data[0] = (value ? (byte)1 : (byte)0);
            HandlePacketData((int)InnerMsgDef.CONNECT_RESULT, data);
        }

        /// <summary>
        /// Unwraps the envelope and calls the handler for its inner id; unknown ids are ignored,
        /// and a null handler is removed without being called.
        /// </summary>
        void Handle_Custom(byte[] data) {
            CustomMsg customMsg = CustomMsg.Parser.ParseFrom(data);
            int msgId = customMsg.Msgid;
            if (customMsgHandlerDic.ContainsKey(msgId)) {
                if (customMsgHandlerDic[msgId] == null) {
                    customMsgHandlerDic.Remove(msgId);
                    return;
                }
                customMsgHandlerDic[msgId](customMsg.Data.ToByteArray());
            }
        }

        /// <summary>
        /// Matches the reply to its Request by Reqid; a reply with no stored callback is ignored.
        /// </summary>
        void Handle_Response(byte[] data) {
            ResponseMsg responseMsg = ResponseMsg.Parser.ParseFrom(data);
            int reqId = responseMsg.Reqid;
            if (requestMsgHanlderMap.ContainsKey(reqId)) {
                requestMsgHanlderMap[reqId](responseMsg.Data.ToByteArray());
            }
        }
        #endregion

        #region 心跳包监控
        //心跳包间隔时间
        int heartBeatInterval = 3000;

        /// <summary>
        /// The payload is expected as UTF-8 decimal text; when it parses, SLTime is updated, and
        /// the reply timing is reset either way.
        /// </summary>
        void Handle_HeartBeat(byte[] data) {
            string timeStr = System.Text.Encoding.UTF8.GetString(data);
            long servertime = 0;
            if (!string.IsNullOrEmpty(timeStr) && long.TryParse(timeStr, out servertime)) {
                DateTime server_dt = Util.ParseDateTime(servertime);
                SLTime = Util.DateDiff(server_dt, DateTime.Now);
            }
            ResetHeartBeat();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so SendHeartBeat and
        /// HeartBeatTimeOut run off the main loop and reach it only through the queue.
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// Time of the last heartbeat reply, or of the last tolerated late tick; ticks measure
        /// their lateness from here.
        /// </summary>
        DateTime lastTime;
        int timeOut;
        /// <summary>
        /// Time of the last tick; ResetHeartBeat compares the reply time with it.
        /// </summary>
        DateTime sendHeartBeatTime;

        /// <summary>
        /// Any running timer is disposed first, so only one timer ticks at a time. The timer
        /// repeats every heartBeatInterval, 3000 ms, and the lateness counters start again from
        /// zero.
        /// </summary>
        void StartHeartBeat(string args = null) {
            if (timer != null) {
                StopHeartBeat();
            }
            lastTime = System.DateTime.Now;
            timer = new System.Timers.Timer();

            timer.Interval = heartBeatInterval;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(SendHeartBeat);
            timer.Start();
            timeOut = 0;

            heartBeatTimeOutCount = 0;
        }

        /// <summary>
        /// Safe to call when no timer exists; it is called on every new connection and on every
        /// close.
        /// </summary>
        public void StopHeartBeat(string args = null) {
            if (timer != null) {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// timeOut is the time since the last reply or tolerated late tick. Example: start at t=0,
        /// tick at 3000 sends, a reply at 3050 sets lastTime to 3050, and the tick at 6000 measures
        /// 2950 and sends again; with no reply the tick at 6000 measures 6000 and goes to
        /// HeartBeatTimeOut.
        /// </summary>
        void SendHeartBeat(object source, System.Timers.ElapsedEventArgs e) {
            TimeSpan ts1 = DateTime.Now - lastTime;
            timeOut = (int)ts1.TotalMilliseconds;
            sendHeartBeatTime = DateTime.Now;
            bool sendBeat = true;

            // 排除网络波动提示
            if (timeOut > this.heartBeatInterval) {
                sendBeat = HeartBeatTimeOut();
            }

            if (sendBeat) {
                SendInnerMsg((int)InnerMsgDef.C2S_HEART_BEAT, null);
            }
        }

        /// <summary>
        /// A reply within half the interval, 1500 ms, of the last send clears the late-tick count;
        /// a slower reply only moves lastTime, so the count keeps building.
        /// </summary>
        void ResetHeartBeat() {
            System.DateTime current = DateTime.Now;
            TimeSpan ts = current - sendHeartBeatTime;
            if (ts.TotalMilliseconds < heartBeatInterval/2) {
                heartBeatTimeOutCount = 0;
            }
            timeOut = 0;
            lastTime = current;
        }

        /// <summary>
        /// While the SDK activity is showing, a late tick counts as a fresh reply. Otherwise the
        /// first three late ticks only move lastTime and raise the count; the fourth queues a
        /// DISCONNECT, stops the timer and returns false so no heartbeat is sent. With no replies
        /// at all this is roughly four ticks, about 12 seconds.
        /// </summary>
        bool HeartBeatTimeOut() {
            // 正在进入/离开SDK界面
            if (SDKManager.Instance().isInSDKActivity) {
                ResetHeartBeat();
                return true;
            }
            // 正常延长心跳包时间
            if (heartBeatTimeOutCount < 3) {
                lastTime = System.DateTime.Now;
                heartBeatTimeOutCount++;
                return true;
            }

            byte[] data = System.Text.Encoding.Default.GetBytes("HeartBeatTimeOut");
            HandlePacketData((int)InnerMsgDef.DISCONNECT, data);

            StopHeartBeat();

            return false;
        }


        /// <summary>
        /// A null or empty prompt shows nothing; others are logged as errors and shown in a confirm
        /// dialog.
        /// </summary>
        void ShowDialog(string prompt) {
            if (!string.IsNullOrEmpty(prompt))
            {
                Debug.LogError(prompt);
                AlertDialog.ShowConfirm(prompt,null);
            }
        }

        /// <summary>
        /// Result must be present and numeric or Int32.Parse throws. Success, 0, has no case and
        /// gets the default connection-failure text, as do unknown values; Maintenance shows
        /// mainInfo when the reply carries a non-empty one, so result 10 with mainInfo "x" returns
        /// "x".
        /// </summary>
        string GetLoginFailedPrompt(JsonObject json) {
            int result = Int32.Parse(json["result"].ToString());
            string content = string.Empty;
            switch ((LoginAccountResult)result) {
                case LoginAccountResult.LoginAccountResult_Failed: {
                        content = "登陆失败";
                    }
                    break;
                case LoginAccountResult.LoginAccountResult_Mismatch: {
                        content = "账号密码不匹配";
                    }
                    break;
                case LoginAccountResult.LoginAccountResult_NoAccount: {
                        content = "账号未注册";
                    }
                    break;
                case LoginAccountResult.LoginAccountResult_NotInWhiteList: {
                        content = "玩家不在白名单中，拒绝登陆";
                    }
                    break;
                case LoginAccountResult.LoginAccountResult_Maintenance: {
                        content = Utilss.GetString(json, "mainInfo", string.Empty).Equals(string.Empty) ? "服务器处于维护状态" : json["mainInfo"].ToString();
                    }
                    break;
                case LoginAccountResult.LoginAccountResult_deviceLimit: {
                        content = "设备限制";
                    }
                    break;  
                case LoginAccountResult.LoginAccountResult_decodeError: {
                        content = "数据解密错误";
                    }
                    break;
                case LoginAccountResult.LoginAccountResult_tryAgain: {
                        content = "再尝试连接";
                    }
                    break;
                case LoginAccountResult.LoginAccountResult_wrongChannel: {
                        content = "请登录正确的渠道"; 
                    }
                    break;
                default: {
                        content = "连接登录服务器失败";
                    }
                    break;
            }
            return content;
        }

        /// <summary>
        /// Goes through Request, so the reply arrives as a RESPONSE_MSG matched by request id; a
        /// null callback is allowed.
        /// </summary>
        public void RequestServerTime(Action<long> callback)
        {
            Request((int)InnerMsgDef.C2S_SERVER_TIME, null, (byte[] data) =>
            {
                ServerTime serverTime = ServerTime.Parser.ParseFrom(data);
                if (callback != null)
                {
                    callback(serverTime.Time);
                }
            });
        }

        /// <summary>
        /// The message is written through a CodedOutputStream into a MemoryStream; Flush must come
        /// before ToArray or bytes still in the stream's buffer would be missing. The bytes are
        /// then sent inside a CustomMsg envelope under the C2S_FISH_SKILL_INIT id.
        /// </summary>
        public void FishSkillInitToS(int type,JsonObject jo)
        {
            FishSkillInitData skillinitData = new FishSkillInitData();
            skillinitData.Type = type;
            skillinitData.JsonData = jo.ToString();
            MemoryStream tempStream = new MemoryStream();
            Google.Protobuf.CodedOutputStream codeOutput = new Google.Protobuf.CodedOutputStream(tempStream);
            skillinitData.WriteTo(codeOutput);
            codeOutput.Flush();
            byte[] byteArray = tempStream.ToArray();
            SendMsg((int)InnerMsgDef.C2S_FISH_SKILL_INIT, byteArray);
        }

        /// <summary>
        /// Copies the fish indices into the repeated field in list order, then serializes and sends
        /// the same way as FishSkillInitToS.
        /// </summary>
        public void FishSkillCommitToS(int type,List<int> fishsId)
        {
            FishSkillCommitData skillCommitData = new FishSkillCommitData();
            skillCommitData.Type = type;
            for (var i = 0; i < fishsId.Count; i++)
            {
                skillCommitData.FishIndex.Add(fishsId[i]);
            }
            MemoryStream tempStream = new MemoryStream();
            Google.Protobuf.CodedOutputStream codeOutput = new Google.Protobuf.CodedOutputStream(tempStream);
            skillCommitData.WriteTo(codeOutput);
            codeOutput.Flush();
            byte[] byteArray = tempStream.ToArray();
            SendMsg((int)InnerMsgDef.C2S_FISH_SKILL_COMMIT, byteArray);
        }

        /// <summary>
        /// true opens ReconnectPanel through the Lua bridge with the content text and fixed
        /// settings; false closes it.
        /// </summary>
        public void ShowTip(bool isShow , string content = "")
        {
            if (isShow)
            {
                SimpleJson.JsonObject jo = new SimpleJson.JsonObject();
                jo["uiName"] = "ReconnectPanel";
                jo["content"] = content;
                jo["time"] = 0;
                jo["isSelfHide"] = false;
                MB_Singleton<GlobalCSharpCallLua>.Get().CLOpenUIAsyncOfS(jo.ToString());
            }
            else
            {
                MB_Singleton<GlobalCSharpCallLua>.Get().CloseUI("ReconnectPanel");
            }
        }
        #endregion

        #region 客户端打印服务器日志
        /// <summary>
        /// Queues the text as an S2C_NETLOG entry with no type set, so it is printed by
        /// Handle_NetLog during the next Update rather than at the call; this requires
        /// NetManager._instance to be set.
        /// </summary>
        public static void Log(string msg) {
            string jsonLog = SimpleJson.SimpleJson.SerializeObject(new NetLogMsg() {
                msg = msg
            });
            byte[] data = System.Text.Encoding.Default.GetBytes(jsonLog);
            NetManager._instance.HandlePacketData((int)InnerMsgDef.S2C_NETLOG, data);
        }

        /// <summary>
        /// Same as Log with type 1, printed with Debug.LogError.
        /// </summary>
        public static void Error(string msg) {
            string jsonLog = SimpleJson.SimpleJson.SerializeObject(new NetLogMsg() {
                type = 1,
                msg = msg
            });
            byte[] data = System.Text.Encoding.Default.GetBytes(jsonLog);
            NetManager._instance.HandlePacketData((int)InnerMsgDef.S2C_NETLOG, data);
        }

        /// <summary>
        /// Same as Log with type 2, printed with Debug.LogWarning.
        /// </summary>
        public static void Warning(string msg) {
            string jsonLog = SimpleJson.SimpleJson.SerializeObject(new NetLogMsg() {
                type = 2,
                msg = msg
            });
            byte[] data = System.Text.Encoding.Default.GetBytes(jsonLog);
            NetManager._instance.HandlePacketData((int)InnerMsgDef.S2C_NETLOG, data);
        }
        #endregion

        #region 日志系统
        /// <summary>
        /// Set by its field initializer when the component is constructed, and handed to each new
        /// ClientSocket in InitNet.
        /// </summary>
        public LogControl logCtrl = new LogControl();
        #endregion
    }
}
