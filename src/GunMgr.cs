/*
 * Runs the four seat guns of a table: it maps each player's seat to an on-screen gun slot, turns
 * background clicks and presses into local shots, fish locks and skill aiming, and replays other
 * seats' shots and skills from server messages. Awake publishes the single instance, Start
 * registers the network handlers and finds the child objects, and InitGun must run once the
 * connection and main role exist so that myGun, indexList and panelGunList are filled. Most input
 * paths then index panelGunList[myGun - 1]. Repeating fire runs through InvokeRepeating on
 * OnClickFire, which the auto, lock, crazy and skill flags start, restart or cancel. Outgoing
 * requests are protobuf messages written to a byte array and handed to NetManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Network;
using NorvaBex.GameClient.Fish;
using NorvaBex;

/// <summary>
/// Most public members assume InitGun has already set myGun, because they read panelGunList[myGun -
/// 1]; with myGun still 0 that index is -1, so only the methods that test myGun first are usable
/// before InitGun.
/// </summary>
[XLua.CSharpCallLua]
public class GunMgr : MonoBehaviour
{
    static readonly float deltaAngle = 10f;

    // 房间类型
    private const int RoomTypeTinder = 3;
    /// <summary>
    /// These values are compared with the desk's "Type" property and are also used as indexes into
    /// minGunLimit and gunValueAdjust, so both arrays need a slot for every type up to 17.
    /// </summary>
    private const int RoomTypeHuolong = 6;
    private const int RoomTypeArena = 7;
    private const int RoomTypeCrystal = 8;
    private const int RoomTypeDragonKing = 11;
    /// <summary>
    /// RoomTypeBombCoinMin and RoomTypeBombCoinMax form an inclusive range, types 12 to 15, in
    /// which firing and locking are paid from the BombCoin property instead of Gold.
    /// </summary>
    private const int RoomTypeBombCoinMin = 12;
    private const int RoomTypeBombCoinMax = 15;
    private const int RoomTypeNoTinder = 16;
    private const int RoomTypeDiamond = 17;

    /// <summary>
    /// Set by Awake and returned by Get; if more than one GunMgr awakes, the last one wins.
    /// </summary>
    private static GunMgr instance;
    /// <summary>
    /// Rebuilt by InitGun from the players found in seats 0 to 3 and emptied by ClearGunInfo.
    /// </summary>
    private List<NetObject> gunPlayerTable = new List<NetObject>();
    [HideInInspector]
    public int myGun;//自己使用的炮台 gun id

    [HideInInspector]
    public int[] indexList = new int[4] { 1, 2, 3, 4 };
    /// <summary>
    /// Indexed by room type, this gives the minimum coin needed to fire or to take a lock in that
    /// room. Example: type 12 needs 1000 BombCoin. OnClickFire overwrites the Huolong (6) and
    /// Crystal (8) entries with the desk's MinBV.
    /// </summary>
    private int[] minGunLimit = new int[18] { 1, 50, 1000, 10000, 1, 300, 1000, 0, 100, 1000, 1000, 1000, 1000, 5000, 10000, 50000, 1, 50000 };
    /// <summary>
    /// Indexed by room type, each entry is an underscore-separated ladder of gun values that is
    /// passed to ChangeCurGunValue when the player's coin falls below the current gun value. Slots
    /// 7 (Arena) and 8 (Crystal) are empty, and OnClickFire does not reach ChangeCurGunValue for
    /// those two room types.
    /// </summary>
    private string[] gunValueAdjust = new string[18] {
        "1_2_3_4_5_6_7_8_9_10_15_20_25_30_35_40_45_50",
        "50_60_70_80_90_100_200_300_400_500_600_700_800_900_1000",
        "1000_2000_3000_4000_5000_6000_7000_8000_9000_10000",
        "10000_15000_20000_25000_30000_35000_40000_45000_50000",
        "1000_2000_3000_4000_5000_6000_7000_8000_9000_10000_15000_20000_25000_30000_35000_40000_45000_50000_55000_60000_65000_70000_75000_80000_85000_90000_95000_100000",
        "300_400_500_600_700_800_900_1000",
        "1000_2000_3000_4000_5000_6000_7000_8000_9000_10000_15000_20000_25000_30000_35000_40000_45000_50000_55000_60000_65000_70000_75000_80000_85000_90000_95000_100000",
        string.Empty,
        string.Empty,
        "1000_2000_3000_4000_5000_6000_7000_8000_9000_10000_15000_20000_25000_30000_35000_40000_45000_50000_55000_60000_65000_70000_75000_80000_85000_90000_95000_100000",
        "1000_2000_3000_4000_5000_6000_7000_8000_9000_10000_15000_20000_25000_30000_35000_40000_45000_50000_55000_60000_65000_70000_75000_80000_85000_90000_95000_100000",
        "1000_1500_2000_2500_3000_3500_4000_4500_5000",
        "5000_5500_6000_6500_7000_7500_8000_8500_9000_9500_10000",
        "10000_15000_20000_25000_30000_35000_40000_45000_50000",
        "50000_55000_60000_65000_70000_75000_80000_85000_90000_95000_100000",
        "1_2_3_4_5_6_7_8_9_10_15_20_25_30_35_40_45_50",
        "1_2_3_4_5_6_7_8_9_10_15_20_25_30_35_40_45_50",
        "50000_55000_60000_65000_70000_75000_80000_85000_90000_95000_100000"
    };


    [HideInInspector]
    public GameObject[] gunObjTable = new GameObject[4];//炮列表
    [HideInInspector]
    public GameObject[] waitJiaRuObj = new GameObject[4];
    [HideInInspector]
    public GunBehaviour[] panelGunList = new GunBehaviour[4];

    /// <summary>
    /// Optional child. DelGun hides it whenever any player leaves.
    /// </summary>
    public GameObject paobeiObj;

    /// <summary>
    /// Grows by frame time in Update; its only use is the click throttle in OnBackGroundClick.
    /// </summary>
    float fapaoTimers = 0f;//发炮倒计时的计时器
    /// <summary>
    /// Holds the fapaoTimers value of the last accepted click, so two clicks 0.2 seconds or less
    /// apart count once.
    /// </summary>
    float fireJiangeTimer = 0f; //发炮间隔计时器
    [HideInInspector]
    public bool bUseSkill = false;
    [HideInInspector]
    public bool bCanFire = true;//能发炮时为true

    [HideInInspector]
    public int isLock;//0解锁1锁定
    [HideInInspector]
    public FishBehaviour lockFish;//锁定的鱼
    [HideInInspector]
    public bool isAuto;//是否自动发炮


    [HideInInspector]
    public bool isInCrazyState;//是否处于疯狂状态
    //计时自动瞄准
    [HideInInspector]
    public long serverTime;//练习自动发炮剩余时间
    [HideInInspector]
    public FishBehaviour lastLockFish;
    /// <summary>
    /// A single slot shared by RobotLock and RobotSearchFish; a second RobotLock call made while a
    /// search is pending replaces the seat to serve.
    /// </summary>
    int robotLockSeat;//RobotLock 等鱼的座位


    [HideInInspector]
    public float tempAngle;//技能释放的角度

    [HideInInspector]
    public bool bRatateBySkill;

    [HideInInspector]
    public GameObject backGround;
    [HideInInspector]
    public Button toggleAutoBtn;
    [HideInInspector]
    public GameObject autoSelectImg;
    [HideInInspector]
    public GameObject banTouch;
    [HideInInspector]
    public Button theWay;

    [HideInInspector]
    public Transform SpiritScore;

    [HideInInspector]
    public GameObject pochan;

    //功能炮当前技能类型
    [HideInInspector]
    public int funcFuncSkillType = 0;
    //是否装备功能炮的标志
    [HideInInspector]
    public bool bIsEquipFuncCannon = false;
    //功能炮是否可以发射技能的标志
    [HideInInspector]
    public bool bCanuseFuncFishSkill = false;

    //是否正在发炮期间,发炮时将此值置为true，发射技能炮的时候，需要等待发炮结束后再将此值再置为false，发射技能炮
    [HideInInspector]
    public bool bIsFiringPeriod = false;

    /// <summary>
    /// The gun that fires reads its own RageState from panelGunList, not this field; OnClickFire
    /// multiplies the cost by that value.
    /// </summary>
    private int m_rageState = 0;	// 变身状态，用于炮的外观
    public int RageState
    {
        set { m_rageState = value; }
        get { return m_rageState; }
    }

    /// <summary>
    /// Returns null until some GunMgr has run Awake.
    /// </summary>
    public static GunMgr Get()
    {
        return GunMgr.instance;
    }

    void Awake()
    {
        GunMgr.instance = this;
    }
    /// <summary>
    /// Hides the touch blocker and registers the player add, remove and "FolowTarget" callbacks
    /// each time the component is enabled. OnDisable passes delegates for the same methods to
    /// UnReg.
    /// </summary>
    void OnEnable()
    {
        if (banTouch != null)
        {
            banTouch.gameObject.SetActive(false);
        }
        InitHandle();
    }
    /// <summary>
    /// Net message handlers are registered once per component lifetime and removed in OnDestroy.
    /// InitStatus looks up the child objects here, after Awake has already published the instance.
    /// </summary>
    void Start()
    {
        RegisterNetMsg();
        InitStatus();
    }
    //注册网络事件
    private void RegisterNetMsg()
    {
        NetManager.Get().RegMsg((int)Cmd.S2C_SYNC_FIRE, HandleS2C_SYNC_FIRE);
        NetManager.Get().RegMsg((int)Cmd.S2C_ON_USE_BOMB, HandleS2C_OnUseBomb);
        NetManager.Get().RegMsg((int)Cmd.S2C_START_USE_TINDER, HandleS2C_StartUseTinder);
        NetManager.Get().RegMsg((int)Cmd.S2C_ON_USE_TINDER, HandleS2C_OnUseTinder);
        NetManager.Get().RegMsg((int)Cmd.S2C_BATTERY_Skill, HandleS2C_BatterySkill);

        NetManager.Get().RegMsg((int)Cmd.S2C_SKILL_INIT, HandleS2C_SkillInit);
        NetManager.Get().RegMsg((int)Cmd.S2C_SKILL_RESULT, HandleS2C_SkillResult);
    }


    /// <summary>
    /// Called from Lua. These three entry points differ only in the skill type they pass on: Eat,
    /// Missile or Rabbit.
    /// </summary>
    public void HandleS2C_TongBaoFishInfo(XLua.LuaTable fishSkillInfo)
    {
        HandleS2C_FuncFishInfo((int)FishSkillType.Eat, fishSkillInfo);
    }

    public void HandleS2C_XuKongFishInfo(XLua.LuaTable fishSkillInfo)
    {
        HandleS2C_FuncFishInfo((int)FishSkillType.Missile, fishSkillInfo);
    }

    public void HandleS2C_RobbitFishInfo(XLua.LuaTable fishSkillInfo)
    {
        HandleS2C_FuncFishInfo((int)FishSkillType.Rabbit, fishSkillInfo);
    }


    /// <summary>
    /// Moves a function cannon onto the gun at the seat given by the Lua table ("seatId" is 0-based
    /// and indexes panelGunList, so that seat must hold a gun). For the local player it first
    /// claims the cannon state, ignoring a second cannon while one is equipped or ready, and it
    /// unlocks skill use only when the move callback fires. Other seats get the animation without
    /// any state change.
    /// </summary>
    private void HandleS2C_FuncFishInfo(int type, XLua.LuaTable fishSkillInfo)
    {
        int seatId = 0;
        int fishIndex = 0;
        fishSkillInfo.Get<string, int>("seatId", out seatId);
        fishSkillInfo.Get<string, int>("fishIndex", out fishIndex);

        // A fish that isn't here leaves the gun as it was.
        FishBehaviour fish = FishMgr.Get().GetFishById(fishIndex);
        if (fish == null)
        {
            return;
        }

        bool isMine = false;
        if (NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0) == seatId)
        {
            isMine = true;
        }

        if (isMine)
        {
            if (bCanuseFuncFishSkill || bIsEquipFuncCannon)
            {
                return;
            }
            bIsEquipFuncCannon = true;
            bCanuseFuncFishSkill = false;
            bIsFiringPeriod = false;
            bRatateBySkill = true;
        }

        var gunBehaviour = panelGunList[seatId];
        Vector3 gunPos = gunBehaviour.gunObj.transform.position;
        Vector3 fishPos = fish.transform.position;

        // 如果是轨道炮，需要增加高度偏移
        if (type == (int)FishSkillType.Missile)
        {
            // A Missile cannon does not fly to the fish. Its target is a point 2 units above the
            // gun for posIndex 3 or 4 and 2 units below it otherwise. Example: a gun at y = -4
            // with posIndex 1 gets a target at y = -6.
            int offset = gunBehaviour.posIndex == 3 || gunBehaviour.posIndex == 4 ? 2 : -2;
            fishPos = new Vector3(gunPos.x, gunPos.y + offset, 0);
        }

        // The callback runs after the move finishes. Only there does the local player's skill
        // become usable and gun turning come back to normal aiming.
        gunBehaviour.CreateSkillCannonMove(type, 2, fishPos, gunPos, () =>
        {
            if (isMine)
            {
                funcFuncSkillType = type;
                bCanuseFuncFishSkill = true;
                bRatateBySkill = false;
            }
        }, isMine);

        // 弹出普通炮
        gunBehaviour.MoveUpDownNormalCannon(true);
    }

    // 初始化功能炮炮台
    public void InitSkillCannon()
    {
        // Clears the local function cannon flags and resets the skill gun on every seat that has
        // one, for example before a new round of function fish.
        bIsEquipFuncCannon = false;
        bCanuseFuncFishSkill = false;
        bIsFiringPeriod = false;
        for (int i = 0; i < panelGunList.Length; i++)
        {
            if (panelGunList[i] != null)
            {
                panelGunList[i].ResetSkillGun();
            }
        }
    }
    // 初始化功能炮炮台(新版本)
    private void HandleS2C_SkillInit(byte[] data)
    {
        FishSkillInitData msg = FishSkillInitData.Parser.ParseFrom(data);

        JsonObject json = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(msg.JsonData);
        int seatId = Utilss.GetInt(json, "seatId");
        // 如果是发起时的座位，不重复处理
        if (seatId == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
        {
            return;
        }

        switch (msg.Type)
        {
            case (int)FishSkillType.Eat:
            case (int)FishSkillType.Missile:
                {
                    bool end = Utilss.GetBool(json, "end");
                    if (end)
                    {
                        break;
                    }

                    float angle = Utilss.GetFloat(json, "angle");
                    bool backRow = Utilss.GetBool(json, "backRow");
                    bool isOpenOrRefresh = Utilss.GetBool(json, "isOpenOrRefresh");
                    bool isGunLive = Utilss.GetBool(json, "isGunLive");

                    panelGunList[seatId].UseSkillCannonSkill(msg.Type, false, backRow, angle, isOpenOrRefresh, isGunLive);
                    break;
                }

            case (int)FishSkillType.Rabbit:
                EffectMgr.Get().CreatRobbitBombs(Utilss.GetArray(json, "posList").ToString(), seatId);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Delays the coin effect for a seat by 1.5 seconds; it has to be started with StartCoroutine.
    /// </summary>
    private IEnumerator IE_PlayBoomFishCoin(int seatId, int gold)
    {
        yield return new WaitForSeconds(1.5f);
        EffectMgr.Get().PlayBoomFishCoin(seatId, gold);
    }


    // 功能炮个计结果
    private void HandleS2C_SkillResult(byte[] data)
    {
        FishSkillKillFish msg = FishSkillKillFish.Parser.ParseFrom(data);

        if (NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0) == msg.SeatId)
        {
            if (msg.Type != (int)FishSkillType.Rabbit)
            {
                MB_Singleton<GlobalCSharpCallLua>.Get().OpenGameFishGain(msg.Type + 4, msg.Gold);
            }
        }

        if (msg.Type == (int)FishSkillType.Rabbit)
        {
            StartCoroutine(GunMgr.Get().panelGunList[msg.SeatId].RobbitNumUpdate(msg.Gold));
        }
    }

    /// <summary>
    /// Every seat's shots arrive here; FiredHandler skips the local seat because OnClickFire
    /// already drew that shot.
    /// </summary>
    private void HandleS2C_SYNC_FIRE(byte[] data)
    {
        SyncFire msg = SyncFire.Parser.ParseFrom(data);
        GunMgr.Get().FiredHandler(msg);
    }

    void HandleS2C_OnUseBomb(byte[] data)
    {
        OnUseBomb msg = OnUseBomb.Parser.ParseFrom(data);
        PropMgr.Get().UseBombHandler2(msg);
    }

    /// <summary>
    /// The tinder result reuses the OnUseBomb message layout but goes to a different PropMgr
    /// handler.
    /// </summary>
    void HandleS2C_OnUseTinder(byte[] data)
    {
        OnUseBomb msg = OnUseBomb.Parser.ParseFrom(data);
        PropMgr.Get().UseHuoZHongHandler(msg);
    }

    void HandleS2C_StartUseTinder(byte[] data)
    {
        OnStartTinder msg = OnStartTinder.Parser.ParseFrom(data);
        EffectMgr.Get().ShowTinder(msg);
    }

    /// <summary>
    /// Battery skill sync for any seat goes to UseSkillHandler, which delays seats marked with
    /// "Overtaker".
    /// </summary>
    void HandleS2C_BatterySkill(byte[] data)
    {
        SyncBatterySkill msg = SyncBatterySkill.Parser.ParseFrom(data);
        GunMgr.Get().UseSkillHandler(msg);
    }

    // Update is called once per frame
    void Update()
    {
        fapaoTimers += Time.deltaTime;
    }



    /// <summary>
    /// Binds the fixed child hierarchy. The four guns, the four placeholders, Bg and Gun1/Pochan
    /// must exist, because .gameObject is read on each lookup. PaobeiSelect, the auto toggle,
    /// BanTouch and TheWay are optional and skipped when absent. Slot order here must match the
    /// slot numbers in indexList.
    /// </summary>
    public void InitStatus()
    {
        gunObjTable[0] = transform.Find("DownUI/Gun1").gameObject;
        gunObjTable[1] = transform.Find("DownUI/Gun2").gameObject;
        gunObjTable[2] = transform.Find("UpUI/Gun3").gameObject;
        gunObjTable[3] = transform.Find("UpUI/Gun4").gameObject;

        Transform paobeiTrans = transform.Find("PaobeiSelect");
        if (paobeiTrans != null)
        {
            paobeiObj = paobeiTrans.gameObject;
        }
        waitJiaRuObj[0] = transform.Find("DownUI/NotHave1").gameObject;
        waitJiaRuObj[1] = transform.Find("DownUI/NotHave2").gameObject;
        waitJiaRuObj[2] = transform.Find("UpUI/NotHave3").gameObject;
        waitJiaRuObj[3] = transform.Find("UpUI/NotHave4").gameObject;

        backGround = transform.Find("Bg").gameObject;

        pochan = transform.Find("DownUI/Gun1/Pochan").gameObject;
        Transform togglerTrans = transform.Find("DownUI/Down/ToggleAuto/Mask/Icon");
        if (togglerTrans != null)
        {
            toggleAutoBtn = togglerTrans.GetComponent<Button>();
            toggleAutoBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnAutoValueChange));
        }

        Transform banTouchTrans = transform.Find("BanTouch");
        if (banTouchTrans != null)
        {
            banTouch = banTouchTrans.gameObject;
            banTouch.SetActive(false);
        }

        Transform theWayTrans = transform.Find("TheWay");
        if (theWayTrans != null)
        {
            theWay = transform.Find("TheWay").GetComponent<Button>();
            theWay.onClick.AddListener(CloseZhiYin);
            Utilss.SetActive(theWay, false);
        }


        SpiritScore = transform.Find("SpiritScore");


        // Clicks and pointer-down events on the background are the only sources of manual fire,
        // lock and skill aiming in this class.
        UGUIClickListener.Get(backGround).onClick = OnBackGroundClick;
        UGUIClickListener.Get(backGround).onPointerDown = OnBackGroundPress;
    }
    //发放火种数量
    public void InitHuoZHongAnNiu()
    {
        Record record = NetObjMgr.Instance.GetMainRole().GetRecord("ScoreItemsRec");
        if (record == null)
        {
            return;
        }
        //龙王房间
        int roomType = NetObjMgr.Instance.GetDesk().GetInt("Type");
        int count = 0;
        for (int i = 0; i < record.GetValues().Count; i++)
        {
            if (roomType == RoomTypeDragonKing)
            {
                if (record.GetVal(i, 0) != null && record.GetVal(i, 0).ToString() == "item_huozhong_s")
                {
                    count = (int)record.GetVal(i, 1);
                }
            }
            else if (roomType == RoomTypeTinder)
            {
                if (record.GetVal(i, 0) != null && record.GetVal(i, 0).ToString() == "item_huozhong")
                {
                    count = (int)record.GetVal(i, 1);
                }
            }
        }
        //先将炮的显示数据关掉
        panelGunList[myGun - 1].huoZhongObj.SetActive(false);
        if (count > 0)
        {
            ShowHuoZHong(count);
        }
    }
    public void InitHandle()
    {
        NetObjMgr.Instance.RegAddObj(new Action<NetObject>(AddGun));
        NetObjMgr.Instance.RegDelObj(new Action<NetObject>(DelGun));
        // "FolowTarget" is spelled this way to match the property name that FollowTarget reads.
        NetObjMgr.Instance.RegProChanged("FolowTarget", new Action<NetObject, string>(FollowTarget));
    }
    void OnDisable()
    {
        NetObjMgr.Instance.UnReg(new Action<NetObject>(AddGun));
        NetObjMgr.Instance.UnReg(new Action<NetObject>(DelGun));
        NetObjMgr.Instance.UnReg("FolowTarget", new Action<NetObject, string>(FollowTarget));
    }
    /// <summary>
    /// Removes the seven handlers from RegisterNetMsg. The NetObjMgr callbacks are handled
    /// separately in OnDisable.
    /// </summary>
    void OnDestroy()
    {
        NetManager.Get().UnRegMsg((int)Cmd.S2C_SYNC_FIRE);
        NetManager.Get().UnRegMsg((int)Cmd.S2C_ON_USE_BOMB);
        NetManager.Get().UnRegMsg((int)Cmd.S2C_ON_USE_TINDER);
        NetManager.Get().UnRegMsg((int)Cmd.S2C_BATTERY_Skill);
        NetManager.Get().UnRegMsg((int)Cmd.S2C_START_USE_TINDER);

        NetManager.Get().UnRegMsg((int)Cmd.S2C_SKILL_INIT);
        NetManager.Get().UnRegMsg((int)Cmd.S2C_SKILL_RESULT);
    }

    /// <summary>
    /// Rebuilds the whole table from the current seats. It does nothing until the network reports
    /// ConnectSuccess and a main role exists. It hides all four guns, computes myGun and indexList,
    /// binds every present player to its slot, and then sets up the tinder button unless the room
    /// is the no-tinder type.
    /// </summary>
    public void InitGun()
    {
        if (NetManager.Get().netStatus != NorvaBex.GameClient.Network.NetStatus.ConnectSuccess || NetObjMgr.Instance.GetMainRole() == null)
        {
            return;
        }
        gunPlayerTable.Clear();

        for (int i = 0; i < gunObjTable.Length; ++i)
        {
            gunObjTable[i].SetActive(false);
        }

        //调整顺序
        myGun = NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0) + 1;
        // Seats are looked up as 0 to 3; empty seats are just skipped, so gunPlayerTable holds
        // only present players.
        for (short j = 0; j <= 3; j++)
        {
            NetObject user = NetObjMgr.Instance.GetPlayerBySeatId(j);
            if (user != null)
            {
                gunPlayerTable.Add(user);
            }
        }

        //没人情况应该是 1 2 3 4
        //自己是3号或4号时顺序为 3 4 1 2

        if (myGun > 2)//显示器为位置3,4 1,2
        {
            indexList = new int[4] { 3, 4, 1, 2 };
        }
        else
        {
            indexList = new int[4] { 1, 2, 3, 4 };
        }

        // In Diamond rooms the empty-seat placeholders stay hidden. In other rooms all four are
        // shown here and occupied slots hide theirs in the loop below.
        bool isActive = NetObjMgr.Instance.GetDesk().GetInt("Type") == RoomTypeDiamond ? false : true;      // 将“等待加入”的bubble置灰

        for (int j = 0; j <= 3; j++)
        {
            waitJiaRuObj[j].SetActive(isActive);
        }

        // Example: with myGun 3, a player with SeatID 0 has gunIndex 1, indexList[0] = 3, and so
        // is drawn by gunObjTable[2]. It is still stored in panelGunList[0], because that list is
        // keyed by seat.
        for (int i = 0; i < gunPlayerTable.Count; ++i)
        {
            int gunIndex = gunPlayerTable[i].GetShort("SeatID", 0) + 1;
            int playerUid = gunPlayerTable[i].GetInt("Uid");

            int indexPos = indexList[gunIndex - 1];
            GameObject gunObj = gunObjTable[indexPos - 1];
            GunBehaviour gunBehaviour = gunObj.GetComponent<GunBehaviour>();

            gunBehaviour.InitHandle();
            gunBehaviour.index = gunIndex;
            gunBehaviour.uid = playerUid;
            gunBehaviour.Set(playerUid, gunPlayerTable[i]);

            panelGunList[gunIndex - 1] = gunBehaviour;

            waitJiaRuObj[indexPos - 1].gameObject.SetActive(false);

            GameObject gunUserObj = gunObjTable[indexPos - 1].transform.Find("UserInfo").gameObject;
            GunUserBehaviour gunUserBehaviour = gunUserObj.GetComponent<GunUserBehaviour>();

            gunUserBehaviour.InitHandle();
            gunUserBehaviour.index = gunIndex;
            gunUserBehaviour.uid = playerUid;
            gunUserBehaviour.SetGunUserInfo(playerUid, gunPlayerTable[i]);

            panelGunList[gunIndex - 1].gunUserInfo = gunUserBehaviour;
            // Only the local player's seat is marked isSelf; AddGun does not set this flag.
            panelGunList[gunIndex - 1].isSelf = (gunIndex - 1) == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0);
        }

        //判断是否有火种按钮
        NetObject desk = NetObjMgr.Instance.GetDesk();
        if (desk == null)
        {
            return;
        }

        int roomType = desk.GetInt("Type");
        if (roomType != RoomTypeNoTinder)
        {
            InitHuoZHongAnNiu();
        }

    }

    /// <summary>
    /// Binds one newly joined player like one pass of the InitGun loop and also resets that gun's
    /// skill cannon. It uses the indexList from the last InitGun, and it ignores players with no
    /// "Uid" value.
    /// </summary>
    public void AddGun(NetObject player)
    {
        if (player == null || player.GetValue("Uid") == null)
        {
            return;
        }
        int gunIndex = player.GetShort("SeatID", 0) + 1;
        int playerUid = player.GetInt("Uid");

        int indexPos = indexList[gunIndex - 1];
        GameObject gunObj = gunObjTable[indexPos - 1];
        if (gunObj == null)
        {
            return;
        }
        GunBehaviour gunBehaviour = gunObj.GetComponent<GunBehaviour>();

        gunBehaviour.InitHandle();
        gunBehaviour.index = gunIndex;
        gunBehaviour.uid = playerUid;
        gunBehaviour.Set(playerUid, player);
        panelGunList[gunIndex - 1] = gunBehaviour;

        waitJiaRuObj[indexPos - 1].gameObject.SetActive(false);

        GameObject gunUserObj = gunObjTable[indexPos - 1].transform.Find("UserInfo").gameObject;
        GunUserBehaviour gunUserBehaviour = gunUserObj.GetComponent<GunUserBehaviour>();
        gunUserBehaviour.InitHandle();
        gunUserBehaviour.index = gunIndex;
        gunUserBehaviour.uid = playerUid;
        gunUserBehaviour.SetGunUserInfo(playerUid, player);

        panelGunList[gunIndex - 1].gunUserInfo = gunUserBehaviour;

        panelGunList[gunIndex - 1].ResetSkillGun();
    }
    /// <summary>
    /// A leaving player's gun is detached with Set(uid, null), but its panelGunList entry stays.
    /// Seat-based lookups such as FollowTarget therefore still find a gun object, and the slot's
    /// placeholder is shown again.
    /// </summary>
    public void DelGun(NetObject player)
    {
        if (player == null)
        {
            return;
        }
        int gunIndex = player.GetShort("SeatID", 0) + 1;
        int playerUid = player.GetInt("Uid");
        if (panelGunList[gunIndex - 1] == null)
        {
            return;
        }
        panelGunList[gunIndex - 1].Set(playerUid, null);

        if (paobeiObj != null)
        {
            paobeiObj.SetActive(false);
        }
        waitJiaRuObj[indexList[gunIndex - 1] - 1].gameObject.SetActive(true);
    }
    /// <summary>
    /// The order matters: ClearSkill and CloseAuto read panelGunList[myGun - 1], so they run before
    /// the entries are nulled. Only seats that have both a gun and user info are cleared, hidden
    /// and removed, and then every slot object is hidden.
    /// </summary>
    public void ClearAllGuns()
    {
        ClearSkill();
        CloseAuto();
        ClearGunInfo();
        for (int i = 0; i < panelGunList.Length; ++i)
        {
            if ((panelGunList[i] != null) && (panelGunList[i].gunUserInfo != null))
            {
                panelGunList[i].Clear();
                panelGunList[i].gunUserInfo.Clear();

                panelGunList[i].gameObject.SetActive(false);
                panelGunList[i] = null;
            }
        }

        for (int j = 0; j < 4; j++)
        {
            gunObjTable[j].gameObject.SetActive(false);
        }

        lastLockFish = null;
    }
    /// <summary>
    /// Hides the guide button and both of its inner guide steps, so the next time it is shown it
    /// starts with both steps hidden.
    /// </summary>
    public void CloseZhiYin()
    {
        Utilss.SetActive(theWay, false);
        theWay.transform.Find("TheWay2/guide1").gameObject.SetActive(false);
        theWay.transform.Find("TheWay2/guide2").gameObject.SetActive(false);
    }
    /// <summary>
    /// Ends any skill aiming, allows firing again, stops a pending PlaySkillCooldown invoke and
    /// hides the local skill button if present.
    /// </summary>
    public void ClearSkill()
    {
        bUseSkill = false;
        Debug.LogWarning("ClearSkill, not using skill");
        bCanFire = true;
        CancelInvoke("PlaySkillCooldown");
        if (panelGunList[myGun - 1] != null && panelGunList[myGun - 1].skillAnNiu != null)
        {
            panelGunList[myGun - 1].skillAnNiu.SetActive(false);
        }
    }
    /// <summary>
    /// Stops every local fire loop: auto mode, manual repeat, the lock and its once-a-second
    /// OnLockFire check. A pending SearchFish repeat is not cancelled here.
    /// </summary>
    public void CloseAuto()
    {
        panelGunList[myGun - 1].ShowAutoEffect(false);
        isAuto = false;
        if (IsInvoking("OnClickFire"))
        {
            CancelInvoke("OnClickFire");
        }
        isLock = 0;
        lockFish = null;
        CancelInvoke("OnLockFire");
    }
    /// <summary>
    /// Passes the count to the local gun once InitGun has set myGun; it logs an error if that seat
    /// has no gun.
    /// </summary>
    public void ShowHuoZHong(int count)
    {
        if (myGun != 0)
        {
            if (panelGunList[myGun - 1] == null)
            {
                Debug.LogError("gunNull: " + (myGun - 1));
                return;
            }
            panelGunList[myGun - 1].ShowHuoZhong(count);
        }
    }
    /// <summary>
    /// Throttles clicks. Example: after an accepted click at fapaoTimers 5.00, a click at 5.10
    /// (difference 0.10) is dropped, and one at 5.25 is accepted and becomes the new reference.
    /// Accepted clicks either fire or lock, or aim the skill while bUseSkill is set.
    /// </summary>
    public void OnBackGroundClick(PointerEventData eventData)
    {
        if (fapaoTimers - fireJiangeTimer <= 0.2f)
        {
            return;
        }
        fireJiangeTimer = fapaoTimers;

        //屏蔽3个倍数按钮指引
        MB_Singleton<GlobalCSharpCallLua>.Get().ChongZhiAnNiu();

        //头像隐藏
        if (GameObject.Find("Btn") != null)
        {
            GameObject.Find("Btn").SetActive(false);
        }

        if (!bUseSkill)
        {
            OnBackGroundTouch(0, eventData);
        }
        else
        {
            SetAngleByUseSkill(eventData);
        }
    }
    /// <summary>
    /// Pointer down maps to touch type 1 and release to type 2, unless a skill is being aimed.
    /// </summary>
    public void OnBackGroundPress(bool press, PointerEventData eventData)
    {
        if (bUseSkill)
        {
            SetAngleByUseSkill(eventData);
        }
        else
        {
            int touchType = press ? 1 : 2;
            OnBackGroundTouch(touchType, eventData);
        }
    }
    /// <summary>
    /// Type 0 is a click. It becomes a lock attempt while the local gun is locking or lock time
    /// remains (serverTime &gt; 0), and a single shot otherwise. Types 1 and 2 are press and
    /// release.
    /// </summary>
    public void OnBackGroundTouch(int touchType, PointerEventData eventData)
    {
        if (touchType == 0)
        {
            if ((panelGunList[myGun - 1].bIsLocking) || serverTime > 0)
            {
                OnDoubleClick(eventData);
            }
            else
            {
                OnSingleClick(eventData);
            }
        }
        else
        {
            bool press = touchType == 1 ? true : false;

            OnPress(press, eventData);
        }
    }
    /// <summary>
    /// Turns the gun toward the touch unless a function cannon is equipped but not yet usable.
    /// While the skill cannon is visible, a click only triggers the Eat skill when it is ready and
    /// never fires normally. Without it, a click fires one shot unless auto mode already fires.
    /// </summary>
    public void OnSingleClick(PointerEventData eventData)
    {
        if (NetObjMgr.Instance.GetMainRole() == null)
        {
            return;
        }
        int myGunIndex = myGun - 1;

        if ((false == bIsEquipFuncCannon) || bCanuseFuncFishSkill)
        {
            panelGunList[myGunIndex].CaculateGunDirection(eventData);
        }

        BaseFunctionCannon switchCannon = panelGunList[myGunIndex].skillCannon;
        if (switchCannon != null && switchCannon.gameObject.activeInHierarchy)
        {
            if (bCanuseFuncFishSkill && funcFuncSkillType == (int)FishSkillType.Eat)
            {
                panelGunList[myGunIndex].UseSkillCannonSkill(funcFuncSkillType, true, false, 0, false, true);
            }
        }
        else
        {
            if ((false == isAuto))
            {
                OnClickFire();
            }
        }
    }
    /// <summary>
    /// Locks the fish under the touch point. The player must first hold at least the room's minimum
    /// in BombCoin or Gold. A 2D circle cast of radius 0.2 on "Layer8" picks the live, on-screen
    /// fish with the highest rate, then a 3D sphere cast may lock the fish it hits, and that second
    /// lock replaces the first. Each lock is applied locally and sent to the server.
    /// </summary>
    public void OnDoubleClick(PointerEventData eventData)
    {
        //长时间没发射炮弹，那么锁定则不能超出每门炮最大值 
        long clientCoin = NetObjMgr.Instance.GetMainRole().GetLong("Gold");
        long clientBc = NetObjMgr.Instance.GetMainRole().GetLong("BombCoin");
        int tempGunLimit = minGunLimit[NetObjMgr.Instance.GetDesk().GetInt("Type")];
        int roomType = NetObjMgr.Instance.GetDesk().GetInt("Type");
        if (roomType >= RoomTypeBombCoinMin && roomType <= RoomTypeBombCoinMax)
        {
            if (tempGunLimit > clientBc)
            {
                return;
            }
        }
        else
        {
            if (tempGunLimit > clientCoin)
            {
                return;
            }
        }

        // Converts screen pixels to world units around the screen center. Example: on a 1920 x
        // 1080 screen, a touch at (1460, 540) gives (5.0, 0) before the canvas and limit scaling
        // on the next line.
        Vector2 rayPos = new Vector2((eventData.position.x - Screen.width * 0.5f) * 0.01f, (eventData.position.y - Screen.height * 0.5f) * 0.01f);
        rayPos = new Vector2(rayPos.x * ResolutionMgr.Get().canvasWidth / Screen.width * ResolutionMgr.Get().curLimitX / ResolutionMgr.Get().limitX, rayPos.y * ResolutionMgr.Get().canvasHeight / Screen.height * ResolutionMgr.Get().adaptionScaleY);
        RaycastHit2D[] hits = Physics2D.CircleCastAll(rayPos, 0.2f, Vector2.zero, 0f, LayerMask.GetMask("Layer8"));

        if (hits != null)
        {
            FishBehaviour maxFish = null;
            for (int i = 0; i < hits.Length; ++i)
            {
                var obj = hits[i].collider.gameObject;

                FishBehaviour fish = FishMgr.Get().GetFishByObj(obj);
                if ((fish != null) && (!fish.isDead) && (!fish.isOutScreen) && (!fish.isDying))
                {
                    if (maxFish == null)
                    {
                        maxFish = fish;
                    }
                    else if (fish.rate > maxFish.rate)
                    {
                        maxFish = fish;
                    }
                }
            }

            if (maxFish != null)
            {
                SelfOnLockFish(maxFish);
                LockFishToService(maxFish.fishIndex);
                FishMgr.Get().SetSuoDing(false);
            }
        }
        RaycastHit hit;
        Physics.SphereCast(rayPos, 0.2f, Vector3.forward, out hit, Mathf.Infinity, LayerMask.GetMask("Layer8"));

        if (hit.transform != null)
        {
            FishBehaviour maxFish = null;

            GameObject tempObj = hit.collider.gameObject;
            while (true)
            {
                // The collider may sit on a child object, so the walk climbs parents until it
                // reaches one carrying FishBehaviour or the root.
                if (tempObj.transform.GetComponent<FishBehaviour>() == null)
                {
                    // The walk stops at the root when no ancestor carries FishBehaviour.
                    if (tempObj.transform.parent != null)
                    {
                        tempObj = tempObj.transform.parent.transform.gameObject;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            FishBehaviour fish = FishMgr.Get().GetFishByObj(tempObj);

            if ((fish != null) && (!fish.isDead) && (!fish.isOutScreen) && (!fish.isDying))
            {
                if (maxFish == null)
                {
                    maxFish = fish;
                }
                else if (fish.rate > maxFish.rate)
                {
                    maxFish = fish;
                }
            }

            if (maxFish != null)
            {
                SelfOnLockFish(maxFish);
                LockFishToService(maxFish.fishIndex);
                FishMgr.Get().SetSuoDing(false);
            }
        }
    }
    /// <summary>
    /// Presses are ignored while a lock is held. Otherwise the gun turns toward the touch when
    /// allowed, and outside auto mode a press starts repeating fire after 0.2 seconds while a
    /// release stops it. When the Missile skill is ready, a press opens it and a release closes it.
    /// </summary>
    public void OnPress(bool press, PointerEventData eventData)
    {
        if (NetObjMgr.Instance.GetMainRole() == null)
        {
            return;
        }
        if (isLock == 1)
        {
            return;
        }


        if ((false == bIsEquipFuncCannon) || bCanuseFuncFishSkill)
        {
            panelGunList[myGun - 1].CaculateGunDirection(eventData);
        }

        if (isAuto)
        {
            return;
        }

        if (press)
        {
            if (bCanuseFuncFishSkill && funcFuncSkillType == (int)FishSkillType.Missile)
            {
                UseXuKongSkill(true, false, 0, true, true);
            }

            // Checking IsInvoking keeps a second press from stacking another repeating OnClickFire
            // on top of the running one.
            if (!IsInvoking("OnClickFire"))
            {
                var rate = isInCrazyState ? 0.1f : 0.2f;
                InvokeRepeating("OnClickFire", 0.2f, rate);
            }
        }
        else
        {
            CancelInvoke("OnClickFire");
            if (bCanuseFuncFishSkill && funcFuncSkillType == (int)FishSkillType.Missile)
            {
                UseXuKongSkill(true, false, 0, false, true);
            }
        }
    }
    public void StopFaPao()
    {
        CancelInvoke("OnClickFire");
    }

    /// <summary>
    /// Always runs on the local gun with the current funcFuncSkillType, regardless of the isMine
    /// value passed in.
    /// </summary>
    private void UseXuKongSkill(bool isMine, bool isBackRow, float angle, bool isOpenOrRefresh, bool isGunLive)
    {
        int myGunIndex = myGun - 1;

        panelGunList[myGunIndex].UseSkillCannonSkill(funcFuncSkillType, isMine, isBackRow, angle, isOpenOrRefresh, isGunLive);
    }

    /// <summary>
    /// Fires one local shot if the bullet cap, skill, function cannon and desk checks pass and the
    /// player can pay. Arena rooms only need ArenaCoin above 0. BombCoin and Diamond rooms pay from
    /// the smaller of BombCoin and the displayed gold, and drop the gun value to fit. Other rooms
    /// multiply the cost by RageState. Example: type 2 with rage 2 needs 2000, and coin 2500
    /// against gun value 2000 (4000 with rage) drops the value.
    /// </summary>
    public void OnClickFire()
    {
        NetObject user = NetObjMgr.Instance.GetMainRole();
        if (user == null)
        {
            return;
        }


        //判断当前炮是否达到上限
        //到达, 直接返回
        if (BulletMgr.Get().CheckFireEnable(myGun) == false)
        {
            return;
        }

        if (bUseSkill)
        {
            return;
        }

        if (!bCanFire)
        {
            return;
        }
        if (bIsEquipFuncCannon)
        {
            return;
        }

        int rate = 1;
        if (panelGunList[myGun - 1].RageState > 0)
        {
            rate *= panelGunList[myGun - 1].RageState;
        }

        long coin = user.GetLong("Gold");

        // Huolong and Crystal rooms take their minimum from the desk's MinBV each shot and store
        // it in minGunLimit, so the lock checks elsewhere use the same value afterwards.
        int minBV = 0;			// 房间最低炮值，火龙房间和水晶炮台房间炮台数值不是固定的
        var desk = NetObjMgr.Instance.GetDesk();
        if (desk == null)
        {
            return;
        }

        int type = NetObjMgr.Instance.GetDesk().GetInt("Type");
        if (type == RoomTypeHuolong || type == RoomTypeCrystal)
        {
            minBV = desk.GetInt("MinBV");
            minGunLimit[type] = minBV;
        }

        int needCoin = minGunLimit[type];
        // This local, not the isLock field, is passed to DoFire, so it is false on every path
        // here.
        bool isLock = false;
        long dpCoin = user.GetLong("ArenaCoin");
        if (type == RoomTypeArena)
        {
            if (dpCoin > 0)
            {
                panelGunList[myGun - 1].DoFire(myGun, panelGunList[myGun - 1].rotateAngel, isLock);
            }
            else
            {
                this.CloseAuto();
                return;
            }
        }
        else if (type >= RoomTypeBombCoinMin && type <= RoomTypeBombCoinMax || type == RoomTypeDiamond)
        {
            long bombCoin = user.GetLong("BombCoin");
            if (panelGunList[myGun - 1].gunUserInfo != null)
            {
                coin = System.Math.Min(bombCoin, panelGunList[myGun - 1].gunUserInfo.curGoldNum);
            }
            if (coin >= needCoin)
            {
                //钻石炮台的炮值总是需要调整的
                if (coin < panelGunList[myGun - 1].curGunValue)
                {
                    //小于当前炮，自动调整
                    panelGunList[myGun - 1].ChangeCurGunValue(int.Parse(coin.ToString()), gunValueAdjust[type]);
                }

                panelGunList[myGun - 1].DoFire(myGun, panelGunList[myGun - 1].rotateAngel, isLock);
            }
            else
            {
                this.CloseAuto();
                MB_Singleton<GlobalCSharpCallLua>.Get().OpenUI("PropsConvertPanel");
            }
        }
        else if (coin >= needCoin * rate)
        {
            coin = System.Math.Min(coin, panelGunList[myGun - 1].gunUserInfo.curGoldNum);
            if (coin >= needCoin * rate)
            {
                if (coin < panelGunList[myGun - 1].curGunValue * rate)
                {
                    if (type == RoomTypeCrystal)     // 水晶炮台的炮值不需要调整
                    {
                        OnFireFailed();
                        return;
                    }
                    else if (type == RoomTypeHuolong)     // 火龙房间的炮值不需要调整
                    {
                        panelGunList[myGun - 1].ChangeCurGunValueHuolong(minBV);
                        Debug.LogError("火龙房间最低炮值为：" + minBV);
                    }
                    else
                    {
                        if (!panelGunList[myGun - 1].ChangeCurGunValue(int.Parse(coin.ToString()), gunValueAdjust[type]))
                        {
                            OnFireFailed();
                            return;
                        }
                    }
                }
                panelGunList[myGun - 1].DoFire(myGun, panelGunList[myGun - 1].rotateAngel, isLock);
            }
            else
            {
                OnFireFailed();
            }
        }
        else
        {
            OnFireFailed();
        }
    }

    /// <summary>
    /// Every failed payment ends auto fire and the lock through CloseAuto before offering more
    /// coins.
    /// </summary>
    void OnFireFailed()
    {
        this.CloseAuto();
        string roomType = NetObjMgr.Instance.GetDesk().GetValue("Type").ToString();
        int playerVip = NetObjMgr.Instance.GetMainRole().GetInt("VipLevel");
        string t = "room" + roomType;
        string v = "vip" + playerVip;
        ShowLingSaveMoney();
    }

    /// <summary>
    /// Example: with DayReliefCount 2 and Gold 100 the relief panel opens; with DayReliefCount 3
    /// the purchase dialog appears instead, whatever the gold.
    /// </summary>
    public void ShowLingSaveMoney()
    {
        int bulinCount = NetObjMgr.Instance.GetMainRole().GetInt("DayReliefCount");
        long playerCoin = NetObjMgr.Instance.GetMainRole().GetLong("Gold");
        if (bulinCount < 3 && playerCoin < 4000000)
        {
            MB_Singleton<GlobalCSharpCallLua>.Get().OpenSaveMoneyPanel();
        }
        else
        {
            MB_Singleton<GlobalCSharpCallLua>.Get().ShowDialog("您的金币不足，是否前往购买!", false, "确定", "取消", () =>
            {
                MB_Singleton<GlobalCSharpCallLua>.Get().PayLeader();

            }, null, false, false, "GameCtrl:ShowReliefDialog");
        }
    }
    /// <summary>
    /// Starts auto fire directly, without the item and VIP checks that OnAutoValueChange applies.
    /// If no fish is locked, it first tries an automatic lock.
    /// </summary>
    public void OnAutoGunLimit()
    {
        if (isAuto)
        {
            return;
        }
        panelGunList[myGun - 1].ShowAutoEffect(true);
        isAuto = true;
        if (lockFish == null)
        {
            AutoSuoDing();
        }
        float erate = isInCrazyState ? 0.1f : 0.2f;
        InvokeRepeating("OnClickFire", 0.2f, erate);
    }
    /// <summary>
    /// Leaves a running OnClickFire alone while lock time remains (serverTime &gt; 0), so locked
    /// firing continues after auto mode ends.
    /// </summary>
    public void StopAutoGunLimit()
    {
        if (isAuto)
        {
            panelGunList[myGun - 1].ShowAutoEffect(false);
            isAuto = false;
            if (IsInvoking("OnClickFire") && serverTime <= 0)
            {
                CancelInvoke("OnClickFire");
            }
        }
    }
    /// <summary>
    /// Toggles auto fire from the button; it is ignored while a function cannon is equipped.
    /// Turning it on is asynchronous: the current server time is requested and
    /// JudgeUseTiYanKaCallBack decides.
    /// </summary>
    public void OnAutoValueChange()
    {
        if (bIsEquipFuncCannon)
        {
            return;
        }
        if (isAuto)
        {
            panelGunList[myGun - 1].ShowAutoEffect(false);
            isAuto = false;

            if (IsInvoking("OnClickFire") && serverTime <= 0)   // 如果已经在发炮就提前结束发炮过程
            {
                CancelInvoke("OnClickFire");
            }
        }
        else
        {
            NetManager.Get().RequestServerTime(delegate (long severtime)
            {
                JudgeUseTiYanKaCallBack(severtime);
            });
        }
    }
    /// <summary>
    /// In auto-test mode, auto fire starts at once. Otherwise, a player below VIP level 3 whose
    /// AutoFireEnd is already past must own an auto-fire item: with none, the trial card panel
    /// opens, and with any, the selection panel opens. Everyone else starts auto fire, locking a
    /// fish first if none is locked.
    /// </summary>
    public void JudgeUseTiYanKaCallBack(long severTime)
    {

        if (MB_Singleton<GlobalCSharpCallLua>.Get().IsAutoTest)
        {

            panelGunList[myGun - 1].ShowAutoEffect(true);
            isAuto = true;
            if (lockFish == null)
            {
                AutoSuoDing();
            }
            float erate = isInCrazyState ? 0.1f : 0.2f;
            InvokeRepeating("OnClickFire", 0.2f, erate);
        }
        else
        {
            int vipLevel = NetObjMgr.Instance.GetMainRole().GetInt("VipLevel");
            long autoFireEnd = NetObjMgr.Instance.GetMainRole().GetLong("AutoFireEnd");
            if (severTime > autoFireEnd && vipLevel < 3)
            {
                int py1hCount = NetObjMgr.Instance.GetItem("item_autofile_1h") == null ? 0 : NetObjMgr.Instance.GetItem("item_autofile_1h").GetInt("Count");
                int py3hCount = NetObjMgr.Instance.GetItem("item_autofile_3h") == null ? 0 : NetObjMgr.Instance.GetItem("item_autofile_3h").GetInt("Count");
                int py1dCount = NetObjMgr.Instance.GetItem("item_autofile_1d") == null ? 0 : NetObjMgr.Instance.GetItem("item_autofile_1d").GetInt("Count");
                if (py1hCount <= 0 && py3hCount <= 0 && py1dCount <= 0)
                {
                    MB_Singleton<GlobalCSharpCallLua>.Get().OpenUI("TiYanKaPanel");
                }
                else
                {
                    MB_Singleton<GlobalCSharpCallLua>.Get().OpenUI("AutoGunPanel");
                }
            }
            else
            {
                panelGunList[myGun - 1].ShowAutoEffect(true);
                isAuto = true;
                if (lockFish == null)
                {
                    AutoSuoDing();
                }
                float erate = isInCrazyState ? 0.1f : 0.2f;
                InvokeRepeating("OnClickFire", 0.2f, erate);
            }
        }
    }

    /// <summary>
    /// A running loop is restarted with no delay at the new 0.1 or 0.2 second interval. Outside
    /// auto mode, nothing starts unless a manual loop was already running.
    /// </summary>
    public void SetCrazy(bool isCrazy)
    {
        //处于疯狂状态能够加速
        isInCrazyState = isCrazy;
        if (isAuto)
        {
            CancelInvoke("OnClickFire");
            var erate = isInCrazyState ? 0.1f : 0.2f;
            InvokeRepeating("OnClickFire", 0, erate);
        }
        else
        {
            if (IsInvoking("OnClickFire"))
            {
                CancelInvoke("OnClickFire");
                var rate = isInCrazyState ? 0.1f : 0.2f;
                InvokeRepeating("OnClickFire", 0, rate);
            }
        }
    }

    /// <summary>
    /// Recomputes indexList from myGun the same way InitGun does, then turns the local gun toward
    /// the touch and stores the angle in tempAngle. It returns 0 without turning while a function
    /// cannon is still moving in.
    /// </summary>
    public float SetAngleByUseSkill(PointerEventData eventData)
    {
        if (myGun > 2)
        {
            indexList = new int[4] { 3, 4, 1, 2 };
        }
        else
        {
            indexList = new int[4] { 1, 2, 3, 4 };
        }

        if (bRatateBySkill)
        {
            return 0;
        }
        float angle = panelGunList[myGun - 1].CaculateGunDirection(eventData);

        tempAngle = angle;
        return angle;
    }
    /// <summary>
    /// Blocks further touches through banTouch, plays the effect and sends the skill request at
    /// once. The gun and muzzle positions are captured now with z set to 0, and FishMgr applies the
    /// skill after one second using the equipped skin's gun index plus one.
    /// </summary>
    public void UseSkill(float angle)
    {
        if (NetObjMgr.Instance.GetMainRole() == null)
        {
            return;
        }
        if (banTouch != null)
        {
            banTouch.SetActive(true);
        }

        panelGunList[myGun - 1].PlaySkillVFX();
        UseSkillToService(angle);

        Vector3 gunPos = panelGunList[myGun - 1].gunObj.transform.position;
        gunPos.z = 0;
        Vector3 firePos = panelGunList[myGun - 1].firePosition.transform.position;
        firePos.z = 0;
        int curPiFu = SkinIndexMgr.Get().GunIndexBySkinId[NetObjMgr.Instance.GetMainRole().GetInt("BatteryInUse")] + 1;
        StartCoroutine(WaitHitFish(gunPos, firePos, curPiFu));
    }

    private IEnumerator WaitHitFish(Vector3 gunPos, Vector3 firePos, int curPiFu)
    {
        yield return new WaitForSeconds(1f);
        FishMgr.Get().UseSkill(myGun, gunPos, firePos, curPiFu);
    }

    /// <summary>
    /// Stores the remaining lock time and updates the gun's locking flag. While time remains, it
    /// relocks the previous fish if it is still alive, on screen and active and the player has the
    /// room's minimum; otherwise it picks the highest-rate fish.
    /// </summary>
    public void SuoDingTimer(long timer)
    {
        serverTime = timer;
        SuoDingPaoTime();
        if (serverTime > 0)
        {
            //锁定上一个还存在就直接锁定，否则重新选择最优
            if (lastLockFish != null && !lastLockFish.isDead && !lastLockFish.isOutScreen && !lastLockFish.isDying && lastLockFish.gameObject.activeSelf && lastLockFish.gameObject.activeInHierarchy)
            {
                long clientCoin = NetObjMgr.Instance.GetMainRole().GetLong("Gold");
                long clientBc = NetObjMgr.Instance.GetMainRole().GetLong("BombCoin");
                int roomType = NetObjMgr.Instance.GetDesk().GetInt("Type");
                int tempGunLimit = minGunLimit[NetObjMgr.Instance.GetDesk().GetInt("Type")];
                if (roomType >= RoomTypeBombCoinMin && roomType <= RoomTypeBombCoinMax)
                {
                    if (clientBc >= tempGunLimit)
                    {
                        SelfOnLockFish(lastLockFish);
                        LockFishToService(lastLockFish.fishIndex);
                        FishMgr.Get().SetSuoDing(false);
                    }
                }
                else
                {
                    if (clientCoin >= tempGunLimit)
                    {
                        SelfOnLockFish(lastLockFish);
                        LockFishToService(lastLockFish.fishIndex);
                        FishMgr.Get().SetSuoDing(false);
                    }
                }
            }
            else
            {
                AutoSuoDing();
            }
        }
    }
    /// <summary>
    /// The gun counts as locking only while lock time remains and the player holds the room's
    /// minimum in BombCoin (types 12 to 15) or Gold (other rooms).
    /// </summary>
    public void SuoDingPaoTime()
    {
        if (myGun == 0)
        {
            return;
        }

        if (panelGunList[myGun - 1] == null)
        {
            return;
        }

        //条件是服务器读秒，且金币大于封顶金币
        long clientCoin = NetObjMgr.Instance.GetMainRole().GetLong("Gold");
        long clientBc = NetObjMgr.Instance.GetMainRole().GetLong("BombCoin");
        if (NetObjMgr.Instance.GetDesk() == null)
        {
            return;
        }
        int tempGunLimit = minGunLimit[NetObjMgr.Instance.GetDesk().GetInt("Type")];
        int roomType = NetObjMgr.Instance.GetDesk().GetInt("Type");
        if (roomType >= RoomTypeBombCoinMin && roomType <= RoomTypeBombCoinMax)
        {
            if (serverTime > 0 && clientBc >= tempGunLimit)
            {
                panelGunList[myGun - 1].bIsLocking = true;
            }
            else
            {
                panelGunList[myGun - 1].bIsLocking = false;
            }
        }
        else
        {
            if (serverTime > 0 && clientCoin >= tempGunLimit)
            {
                panelGunList[myGun - 1].bIsLocking = true;
            }
            else
            {
                panelGunList[myGun - 1].bIsLocking = false;
            }
        }
    }
    /// <summary>
    /// seatid is used directly as the 0-based seat index.
    /// </summary>
    public void showHideTouzi(long seatid, bool flag)
    {
        if (panelGunList[seatid] == null)
        {
            return;
        }
        panelGunList[seatid].setShakeTouzi(flag);
    }
    /// <summary>
    /// Locks the highest-rate fish only while lock time remains and the player holds the room
    /// minimum in the matching currency. The lock is applied locally and sent to the server.
    /// </summary>
    public void AutoSuoDing()
    {
        if (NetObjMgr.Instance.GetMainRole() == null)
        {
            return;
        }
        //条件是服务器读秒，且金币大于封顶金币
        long clientCoin = NetObjMgr.Instance.GetMainRole().GetLong("Gold");
        long clientBc = NetObjMgr.Instance.GetMainRole().GetLong("BombCoin");
        if (NetObjMgr.Instance.GetDesk() == null)
        {
            return;
        }
        int tempGunLimit = minGunLimit[NetObjMgr.Instance.GetDesk().GetInt("Type")];
        int roomType = NetObjMgr.Instance.GetDesk().GetInt("Type");
        if (roomType >= RoomTypeBombCoinMin && roomType <= RoomTypeBombCoinMax)
        {
            if (serverTime > 0 && clientBc >= tempGunLimit)
            {
                FishBehaviour maxFish = FishMgr.Get().SelectRateMaxFish();
                if (maxFish != null)
                {
                    SelfOnLockFish(maxFish);
                    LockFishToService(maxFish.fishIndex);
                    FishMgr.Get().SetSuoDing(false);
                }
            }
        }
        else
        {
            if (serverTime > 0 && clientCoin >= tempGunLimit)
            {
                FishBehaviour maxFish = FishMgr.Get().SelectRateMaxFish();
                if (maxFish != null)
                {
                    SelfOnLockFish(maxFish);
                    LockFishToService(maxFish.fishIndex);
                    FishMgr.Get().SetSuoDing(false);
                }
            }
        }
    }
    /// <summary>
    /// Records the fish in lastLockFish as well, so SuoDingTimer can return to it later. The server
    /// is not told here; callers send LockFishToService themselves.
    /// </summary>
    public void SelfOnLockFish(FishBehaviour fish)
    {
        lastLockFish = fish;
        isLock = 1;
        lockFish = fish;
        panelGunList[myGun - 1].LockFish(fish);
        // OnLockFire checks every second and re-arms fire at the target. It stops by unlocking
        // once the fish dies or leaves the screen; a new lock replaces the running loop.
        CancelInvoke("OnLockFire");
        InvokeRepeating("OnLockFire", 0f, 1f);
    }
    /// <summary>
    /// Runs once a second while a lock is held. Each live check restarts OnClickFire with no delay
    /// at the current interval, and a dead, dying, off-screen or inactive target ends the lock.
    /// </summary>
    public void OnLockFire()
    {
        if (bUseSkill)
        {
            return;
        }
        if (lockFish != null && !lockFish.isDead && !lockFish.isOutScreen && !lockFish.isDying && lockFish.gameObject.activeSelf)
        {
            CancelInvoke("OnClickFire");
            var erate = isInCrazyState ? 0.1f : 0.2f;
            InvokeRepeating("OnClickFire", 0, erate);
        }
        else
        {
            SelfUnLockFish();
        }
    }
    /// <summary>
    /// Drops the local lock and stops firing unless auto mode is on. While lock time remains and
    /// neither the "BatterySkill" property nor bUseSkill is set, it locks the next highest-rate
    /// fish if the player can pay. If no fish is found, SearchFish retries every second.
    /// </summary>
    public void SelfUnLockFish()
    {
        if (NetObjMgr.Instance.GetMainRole() == null)
        {
            return;
        }
        if (myGun == 0)
        {
            return;
        }
        isLock = 0;
        lockFish = null;
        CancelInvoke("OnLockFire");
        if (!isAuto)
        {
            CancelInvoke("OnClickFire");
        }
        if (panelGunList[myGun - 1] == null)
        {
            return;
        }

        panelGunList[myGun - 1].UnLockFish();
        if (serverTime > 0)
        {
            object btSkill = NetObjMgr.Instance.GetMainRole().GetValue("BatterySkill");
            if ((bool)btSkill)
            {
                return;
            }
            //有技能不锁定
            if (bUseSkill)
            {
                return;
            }
            //条件是服务器读秒，且金币大于封顶金币
            long clientCoin = NetObjMgr.Instance.GetMainRole().GetLong("Gold");
            long clientBc = NetObjMgr.Instance.GetMainRole().GetLong("BombCoin");
            int tempGunLimit = minGunLimit[NetObjMgr.Instance.GetDesk().GetInt("Type")];
            int roomType = NetObjMgr.Instance.GetDesk().GetInt("Type");
            if (roomType >= RoomTypeBombCoinMin && roomType <= RoomTypeBombCoinMax)
            {
                if (serverTime <= 0 || tempGunLimit > clientBc)
                {
                    return;
                }
            }
            else
            {
                if (serverTime <= 0 || tempGunLimit > clientCoin)
                {
                    return;
                }
            }
            FishBehaviour maxFish = FishMgr.Get().SelectRateMaxFish();
            if (maxFish != null)
            {
                SelfOnLockFish(maxFish);
                LockFishToService(maxFish.fishIndex);
                FishMgr.Get().SetSuoDing(false);
            }
            else
            {
                if (serverTime > 0)
                {
                    InvokeRepeating("SearchFish", 1f, 1f);
                }
            }
        }
    }
    /// <summary>
    /// Retries each second until a fish is locked or the lock time runs out, and cancels itself in
    /// both cases.
    /// </summary>
    public void SearchFish()
    {
        if (serverTime > 0)
        {
            FishBehaviour maxFish = FishMgr.Get().SelectRateMaxFish();
            if (maxFish != null)
            {
                SelfOnLockFish(maxFish);
                LockFishToService(maxFish.fishIndex);
                FishMgr.Get().SetSuoDing(false);
                CancelInvoke("SearchFish");
            }
        }
        else
        {
            CancelInvoke("SearchFish");
        }
    }
    /// <summary>
    /// Locks the given seat's gun for display only; nothing is sent. When there is no fish,
    /// RobotSearchFish retries every second for that seat.
    /// </summary>
    public void RobotLock(int seatId)
    {
        if (FishMgr.Get() == null)
            return;

        FishBehaviour maxFish = FishMgr.Get().SelectRateMaxFish();
        if (maxFish != null)
        {
            panelGunList[seatId].LockFish(maxFish);
            FishMgr.Get().SetSuoDing(false);
        }
        else
        {
           robotLockSeat = seatId;
           InvokeRepeating("RobotSearchFish", 1f, 1f);
        }
    }
    public void RobotSearchFish()
    {
        FishBehaviour maxFish = FishMgr.Get().SelectRateMaxFish();
        if (maxFish != null)
        {
            panelGunList[robotLockSeat].LockFish(maxFish);
            FishMgr.Get().SetSuoDing(false);
            CancelInvoke("RobotSearchFish");
        }
    }
    /// <summary>
    /// Handles changes to a player's "FolowTarget" property. A positive fish id makes that seat's
    /// gun follow the fish if both exist, and any other value clears the follow.
    /// </summary>
    void FollowTarget(NetObject player, string cb)
    {
        int fishId = player.GetInt("FolowTarget");
        if (fishId > 0)
        {
            if (FishMgr.Get() == null)
                return;

            FishBehaviour fish = FishMgr.Get().GetFishById(fishId);
            if (fish != null && panelGunList[player.GetShort("SeatID", 0)] != null)
            {
                panelGunList[player.GetShort("SeatID", 0)].followFish = fish;
            }
        }
        else
        {
            if (panelGunList[player.GetShort("SeatID", 0)] != null)
            {
                panelGunList[player.GetShort("SeatID", 0)].followFish = null;
            }
        }
    }

    /// <summary>
    /// Replays a shot from another seat. Example: for the player with myGun 1, a message from
    /// Seatid 2 gives gunId 3, which sits in the back row. Seats with an "Overtaker" value aim at
    /// their follow fish and, while LockEnd is above 0, keep or choose a lock; with no fish to
    /// lock, the shot is dropped. Otherwise the LockFish property decides between a lock and the
    /// sent angle. A bulletId of 0 calls DoFire without an id.
    /// </summary>
    public void FiredHandler(SyncFire msg)
    {
        int gunId = msg.Seatid + 1;//0 1 2 3
        float angle = msg.Angle;
        int bulletId = msg.Bulletid;

        bool isBackRow = false;
        if (myGun == 1 || myGun == 2)
        {
            if (gunId == 3 || gunId == 4)
            {
                isBackRow = true;
            }
        }
        else
        {
            if (gunId == 1 || gunId == 2)
            {
                isBackRow = true;
            }
        }
        if (gunId == myGun)//自己
        {
            return;
        }
        if (panelGunList[gunId - 1] == null)
        {
            return;
        }
        if (panelGunList[gunId - 1].gunObj == null)
        {
            return;
        }

        //判断该炮是否达到发弹上限
        //达到上限，返回
        if (BulletMgr.Get().CheckFireEnable(gunId) == false)
        {
            return;
        }

        NetObject p = panelGunList[gunId - 1].uidObj;
        int lockFish1 = p.GetInt("LockFish");
        long lockEnd = p.GetLong("LockEnd");
        object overtaker = p.GetValue("Overtaker");
        if (overtaker != null)
        {
            FishBehaviour followFish = panelGunList[gunId - 1].followFish;
            if (followFish != null && !followFish.isDead && !followFish.isOutScreen && !followFish.isDying)
            {
                panelGunList[gunId - 1].FollowFish(followFish);
                angle = panelGunList[gunId - 1].rotateAngel;
            }
            else
            {
                if (panelGunList[gunId - 1].followFish != null)
                {
                    panelGunList[gunId - 1].followFish = null;
                }
                panelGunList[gunId - 1].gunObj.transform.localEulerAngles = new Vector3(0, 0, angle);
            }

            if (lockEnd > 0)
            {
                if (FishMgr.Get() == null)
                    return;

                FishBehaviour selectFish = panelGunList[gunId - 1].lockFish;
                if (selectFish != null && !selectFish.isDead && !selectFish.isOutScreen && !selectFish.isDying)
                {

                }
                else
                {
                    panelGunList[gunId - 1].UnLockFish();
                    selectFish = FishMgr.Get().SelectRateMaxFish();
                }
                if (selectFish != null)
                {
                    panelGunList[gunId - 1].LockFish(selectFish);
                    FishMgr.Get().SetSuoDing(false);
                    angle = panelGunList[gunId - 1].rotateAngel;
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (panelGunList[gunId - 1].bIsLocking)
                {
                    panelGunList[gunId - 1].UnLockFish();
                }
            }
        }
        else if (lockFish1 != -1)
        {
            if (FishMgr.Get() == null)
                return;

            FishBehaviour fish = FishMgr.Get().GetFishById(lockFish1);
            if (fish != null)
            {
                panelGunList[gunId - 1].LockFish(fish);
                FishMgr.Get().SetSuoDing(false);
            }
            else
            {
                panelGunList[gunId - 1].UnLockFish();
                FishMgr.Get().SetSuoDing(false);
                panelGunList[gunId - 1].gunObj.transform.localEulerAngles = new Vector3(0, 0, angle);
            }
        }
        else
        {
            if (panelGunList[gunId - 1].bIsLocking)
            {
                panelGunList[gunId - 1].UnLockFish();
            }
            panelGunList[gunId - 1].gunObj.transform.localEulerAngles = new Vector3(0, 0, angle);
        }
        if (bulletId == 0)
        {
            panelGunList[gunId - 1].DoFire(gunId, angle, isBackRow, false);
        }
        else
        {
            panelGunList[gunId - 1].DoFire(gunId, angle, isBackRow, false, bulletId);
        }
    }
    /// <summary>
    /// Replays a battery skill for a seat. Seats with an "Overtaker" value wait three seconds and
    /// also run the fan-shaped hit test in RobotWaitUseSkill. Other seats only turn the gun and
    /// play the effect.
    /// </summary>
    public void UseSkillHandler(SyncBatterySkill msg)
    {
        int gunId = msg.Seatid + 1;//0 1 2 3
        float angle = msg.Angle;
        if (panelGunList[gunId - 1] == null)
        {
            return;
        }
        NetObject user = NetObjMgr.Instance.GetPlayerBySeatId((short)(gunId - 1));
        object overtaker = user.GetValue("Overtaker");
        if (overtaker != null)
        {
            StartCoroutine(RobotWaitUseSkill(gunId, user, angle));
        }
        else
        {
            panelGunList[gunId - 1].gunObj.transform.localEulerAngles = new Vector3(0, 0, angle);
            panelGunList[gunId - 1].PlaySkillVFX();
        }
    }
    IEnumerator RobotWaitUseSkill(int seatId, NetObject player, float angle)
    {
        yield return new WaitForSeconds(3f);

        panelGunList[seatId - 1].gunObj.transform.localEulerAngles = new Vector3(0, 0, angle);
        panelGunList[seatId - 1].PlaySkillVFX();
        Vector3 gunPos = panelGunList[seatId - 1].gunObj.transform.position;
        gunPos.z = 0;
        Vector3 firePos = panelGunList[seatId - 1].firePosition.transform.position;
        firePos.z = 0;

        FishMgr.Get().ShanXingCoiilder(seatId, gunPos, firePos, player.m_objid);
    }
    /// <summary>
    /// Reports which fish a bullet hit. The Robot field is filled only when an owner other than the
    /// default -1 is passed. The message is written through a CodedOutputStream into a MemoryStream
    /// and flushed before its bytes are read.
    /// </summary>
    public void HitFishToService(int bulletid, int count, List<int> fishsId, long owner = -1)
    {
        var send = new HitFish();//发送
        if (owner != -1)
        {
            send.Robot = owner;
        }
        send.Bulletid = bulletid;
        send.Count = count;
        for (int i = 0; i < fishsId.Count; ++i)
        {
            send.Fishindex.Add(fishsId[i]);
        }
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        Google.Protobuf.CodedOutputStream outStream = new Google.Protobuf.CodedOutputStream(ms);
        send.WriteTo(outStream);
        outStream.Flush();
        byte[] bdata = ms.ToArray();
        NetManager.Get().SendMsg((int)Cmd.C2S_ON_HIT_FISH, bdata);
    }
    /// <summary>
    /// Tells the server which fish index the local gun now locks, using the same serialization
    /// pattern as HitFishToService.
    /// </summary>
    public void LockFishToService(int fishIndex)
    {
        var send = new LockFish();
        send.Fishindex = fishIndex;
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        Google.Protobuf.CodedOutputStream outStream = new Google.Protobuf.CodedOutputStream(ms);
        send.WriteTo(outStream);
        outStream.Flush();
        byte[] bdata = ms.ToArray();
        NetManager.Get().SendMsg((int)Cmd.C2S_LOCK_FISH, bdata);
    }
    public void UseSkillToService(float angle)
    {
        //发起技能请求
        var send = new UseBatterySkill();
        send.Angle = angle;
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        Google.Protobuf.CodedOutputStream outStream = new Google.Protobuf.CodedOutputStream(ms);
        send.WriteTo(outStream);
        outStream.Flush();
        byte[] bdata = ms.ToArray();
        NetManager.Get().SendMsg((int)Cmd.C2S_USE_BATTERY, bdata);
    }
    /// <summary>
    /// The request is sent only in Tinder or Dragon King rooms, each with its own command id; in
    /// other rooms the message is built but not sent.
    /// </summary>
    public void UseHuoZhongToService(int count)
    {
        var send = new UseTinder();//发送
        send.Count = count;
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        Google.Protobuf.CodedOutputStream outStream = new Google.Protobuf.CodedOutputStream(ms);
        send.WriteTo(outStream);
        outStream.Flush();
        byte[] bdata = ms.ToArray();
        int roomType = NetObjMgr.Instance.GetDesk().GetInt("Type");
        if (roomType == RoomTypeTinder)
        {
            NetManager.Get().SendMsg((int)Cmd.C2S_USE_TINDER, bdata);
        }
        else if (roomType == RoomTypeDragonKing)
        {
            NetManager.Get().SendMsg((int)Cmd.S2C_USE_TINDER, bdata);
        }
    }
    //清洁非自己信息
    public void ClearGunInfo()
    {
        gunPlayerTable.Clear();
        CloseAuto();
        for (int i = 0; i < panelGunList.Length; ++i)
        {
            if (panelGunList[i] != null)
            {
                panelGunList[i].CloseLuckyDisk();
            }
        }
    }


    /// <summary>
    /// The seat is 0-based and must be within 0 to 3; empty seats are ignored, as in OnStopSkill
    /// and SetRageState.
    /// </summary>
    public void OnUseSkill(int seatId, string skillId)
    {
        if (seatId < 0 || seatId >= panelGunList.Length)
            return;

        if (panelGunList[seatId] != null)
        {
            panelGunList[seatId].OnUseSkill(skillId);
        }
    }
    public void OnStopSkill(int seatId, string skillId)
    {
        if (seatId < 0 || seatId >= panelGunList.Length)
            return;

        if (panelGunList[seatId] != null)
        {
            panelGunList[seatId].OnStopSkill(skillId);
        }
    }

    public void SetRageState(int seatId, int rageState)
    {
        if (seatId < 0 || seatId >= panelGunList.Length)
            return;

        if (panelGunList[seatId] != null)
        {
            panelGunList[seatId].SetRageState(rageState);
        }
    }

    /// <summary>
    /// Acts only when myGun is between 1 and 4, that is after InitGun has placed the local player.
    /// </summary>
    public void OnTrialAutoFire(bool bTrial)
    {
        if (myGun > 0 && myGun < 5)
        {
            panelGunList[myGun - 1].OnTrialAutoFire(bTrial);
        }
    }

    public void OnTrialAutoFireTimer(string strTime)
    {
        if (myGun > 0 && myGun < 5)
        {
            panelGunList[myGun - 1].OnTrialAutoFireTimer(strTime);
        }
    }
}
