/*
 * Keeps the client's live set of fish for a shooting table and reacts to every server message
 * about them. Handlers registered in Start spawn fish singly, in timed formations and groups, or
 * as pond fish, and they also kill, bomb, freeze, sweep and resync them. Each spawn takes an
 * instance from the SpawnPool, gets a FishMovement from FishPathMgr and is entered in both
 * fishMapWithId and fishMapWithObj. Each despawn path shown here removes it from both maps and
 * returns its movement. A static per-type FishInfo table, filled once, supplies prefab names,
 * speeds, group indices and sort layers. Deaths fan out into screen shakes, lucky disks, score
 * labels and drops, and a boss death can hold the drop back until a Lua animation finishes.
 */
using DG.Tweening;
using NorvaBex.GameClient.Network;
using PathologicalGames;
using SimpleJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
	/// <summary>
	/// Scene-level singleton for fish. Other managers reach it through Get(), and the network
	/// handlers below are bound to this instance, so only one should be alive at a time.
	/// </summary>
	public class FishMgr : MonoBehaviour
	{

    /// <summary>
    /// Set in Awake. Get() returns null before that, and the create and die handlers test it before
    /// touching any fish.
    /// </summary>
    private static FishMgr instance;

    /// <summary>
    /// Primary registry keyed by the fish index the server assigns. It is kept in step with
    /// fishMapWithObj: each spawn adds to both maps and each despawn path removes from both.
    /// Dictionary.Add throws on a duplicate key, so every spawn must use an index that is not yet
    /// present.
    /// </summary>
    private Dictionary<int, FishBehaviour> fishMapWithId = new Dictionary<int, FishBehaviour>();
    /// <summary>
    /// Reverse lookup from a spawned GameObject to its behaviour, used by GetFishByObj for
    /// collision hits. It holds the same fish as fishMapWithId.
    /// </summary>
    private Dictionary<GameObject, FishBehaviour> fishMapWithObj = new Dictionary<GameObject, FishBehaviour>();
    /// <summary>
    /// Static, so it is shared by every instance and by the static GetFishNameByType.
    /// InitFishInfoMap fills it once. A FishType with no entry here cannot be spawned by any create
    /// method.
    /// </summary>
    private static Dictionary<FishType, FishInfo> fishInfoMap = new Dictionary<FishType, FishInfo>();
    /// <summary>
    /// The pool named "FishXuLie". It is fetched in Start, so no spawn may run before Start.
    /// Prefabs are looked up in it by FishInfo.name.
    /// </summary>
    private SpawnPool fishPool;
    /// <summary>
    /// Per-type rolling counter read by GetFishOrder, so fish of the same type get distinct sort
    /// orders.
    /// </summary>
    private Dictionary<FishType, int> fishOrderDic = new Dictionary<FishType, int>();

    /// <summary>
    /// True while a formation or fish tide is active. It is passed to the local gun's HuoZHongMask,
    /// and CreateFish resets it when a batch arrives whose flag is not 6.
    /// </summary>
    [HideInInspector]
    public bool isYuChaoCome = false;

    /// <summary>
    /// Raised when a formation message arrives.
    /// </summary>
    public bool isLock = false;
    #region 鱼雷特效相关
    private List<GameObject> YuLeiBoomEffect = new List<GameObject>();
    #endregion

    private Transform popUIRoot;
    private Transform bgUIRoot;
    private Transform effectRoot;

    public List<string> temp = new List<string>();

    /// <summary>
    /// Index of the last boss whose death animation was started. PlayBosFishDieAnimBeforeDrop uses
    /// it to ignore a repeated death of the same fish.
    /// </summary>
    private int lastFishIndex = 0;

    /// <summary>
    /// Runs before Start. It resolves the UI roots and seeds the fish table, so GetFishNameByType
    /// and the table lookups work as soon as the object is awake.
    /// </summary>
    private void Awake()
    {
        // Published first so that other components' Awake or Start calls can already reach this
        // manager.
        instance = this;
        // GameObject.Find returns null when the path is absent, so a missing canvas object makes
        // the .transform access throw and stops the rest of Awake.
        popUIRoot = GameObject.Find("CanvasTop/PopUIRoot/PopUI").transform;
        bgUIRoot = GameObject.Find("CanvasGS/BGUIRoot").transform;
        effectRoot = GameObject.Find("CanvasGS/EffectRoot").transform;

        // The main role's seat decides the effect canvas orientation. A seat id above 1 turns it
        // 180 degrees about Z. Seats 0 and 1, or a missing value that defaults to 0, get an
        // explicit identity rotation, so a reused canvas never keeps a flip from before.
        if (NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0) > 1)
        {
            effectRoot.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
        else
        {
            effectRoot.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }

        // Filling the table here means spawn calls never find it empty. The call is a no-op if the
        // map is already populated.
        InitFishInfoMap();
    }

    /// <summary>
    /// Returns null before Awake has run.
    /// </summary>
    public static FishMgr Get()
    {
        return instance;
    }

    /// <summary>
    /// The pool is resolved before the handlers are registered. No spawn message can therefore
    /// reach CreateFish or CreateFormation while fishPool is still null.
    /// </summary>
    private void Start()
    {
        fishPool = PoolManager.Pools["FishXuLie"];

        RegisterNetMsg();
    }

    /// <summary>
    /// Binds each server message id to its handler. The same ids must be unregistered in OnDestroy,
    /// so adding a handler here needs a matching UnRegMsg there.
    /// </summary>
    private void RegisterNetMsg()
    {
        // New fish batches, both single and group.
        MB_Singleton<NetManager>.Get().RegMsg((int)NetManager.S2CMsgDef.S2C_OUT_FISH, CreateFish);
        // A formation replaces the normal fish on screen.
        MB_Singleton<NetManager>.Get().RegMsg((int)NetManager.S2CMsgDef.S2C_FORMATION, CreateFormation);
        // Deaths from ordinary hits.
        MB_Singleton<NetManager>.Get().RegMsg((int)NetManager.S2CMsgDef.S2C_FISH_DEAD, FishDie);
        // Deaths caused by a seat's skill, which also award a lucky disk.
        MB_Singleton<NetManager>.Get().RegMsg(29, FishDieBySkill);
        // Fish sync between clients. The message either asks for a snapshot of this client's fish
        // or delivers one.
        MB_Singleton<NetManager>.Get().RegMsg(62, EnterInSyncFish);

        // Ends the freeze on all fish.
        MB_Singleton<NetManager>.Get().RegMsg(63, FroenOver);

        // Pond fish handlers: spawn or update, death, and clearing of other owners' pond fish.
        MB_Singleton<NetManager>.Get().RegMsg(65, CreateFarmFish);
        MB_Singleton<NetManager>.Get().RegMsg(66, FarmFishDie);
        MB_Singleton<NetManager>.Get().RegMsg(68, ClearAllFarmFish);
    }

    /// <summary>
    /// Mirrors RegisterNetMsg id for id, so that the NetManager stops calling into a destroyed
    /// manager.
    /// </summary>
    private void OnDestroy()
    {
        MB_Singleton<NetManager>.Get().UnRegMsg((int)NetManager.S2CMsgDef.S2C_OUT_FISH);
        MB_Singleton<NetManager>.Get().UnRegMsg((int)NetManager.S2CMsgDef.S2C_FORMATION);
        MB_Singleton<NetManager>.Get().UnRegMsg((int)NetManager.S2CMsgDef.S2C_FISH_DEAD);
        MB_Singleton<NetManager>.Get().UnRegMsg(29);
        MB_Singleton<NetManager>.Get().UnRegMsg(62);

        MB_Singleton<NetManager>.Get().UnRegMsg(63);

        MB_Singleton<NetManager>.Get().UnRegMsg(65);
        MB_Singleton<NetManager>.Get().UnRegMsg(66);
        MB_Singleton<NetManager>.Get().UnRegMsg(68);
    }

    /// <summary>
    /// Handler for message 63. It restores normal speed and state on every registered fish, then
    /// tells Lua to set the frozen effect to 0.
    /// </summary>
    private void FroenOver(byte[] data)
    {
        SetFrozen(false);
        GlobalCSharpCallLua.Get().SetFrozenEffect(0);
    }

    /// <summary>
    /// Returns null when no fish has that index, so callers must null-check.
    /// </summary>
    public Transform GetFishTfById(int fishId)
    {
        if (fishMapWithId.ContainsKey(fishId))
        {
            return fishMapWithId[fishId].transform;
        }

        return null;
    }

    /// <summary>
    /// Sends message 110 with the pond fish index as a decimal string inside a JsonMessage.
    /// </summary>
    public void FarmFishGetReward(int fishIndex)
    {

        var msg = new JsonMessage();
        msg.Value = fishIndex.ToString();
        // The protobuf stream buffers its output. Flush must run before ToArray, or the array can
        // miss the tail of the encoded message.
        using (var stream = new System.IO.MemoryStream())
        {
            var os = new Google.Protobuf.CodedOutputStream(stream);
            msg.WriteTo(os);
            os.Flush();
            var buffer = stream.ToArray();
            MB_Singleton<NetManager>.Get().SendMsg(110, buffer);
        }
    }

    #region 新的鱼创建相关代码
    /// <summary>
    /// Handles both sides of a sync. With type 1 another client asks for a snapshot, and this
    /// client replies on message 102 with every live fish. With type 2 this client receives a
    /// snapshot and rebuilds the listed fish. Any other type value does nothing.
    /// </summary>
    private void EnterInSyncFish(byte[] data)
    {
        JsonMessage msg = JsonMessage.Parser.ParseFrom(data);

        SimpleJson.JsonObject jsonObject = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(msg.Value);

        int type = Utilss.GetInt(jsonObject, "type", -1);

        // Logs the whole decoded object, so each sync appears in the console.
        Debug.Log("EnterInSyncFish ==>> " + jsonObject);

        if (type == 1)
        {
            // The requester's uid is echoed back, so the server can route the reply. -1 is used
            // when the field is absent.
            int senduId = Utilss.GetInt(jsonObject, "uid", -1);
            SimpleJson.JsonObject replyJson = new SimpleJson.JsonObject();
            replyJson.Add("uid", senduId);
            SimpleJson.JsonArray fishInfos = new SimpleJson.JsonArray();
            // Each registered fish is reported by its map key, its type, its path id and how far
            // it has travelled along the path. A fish without a movement reports distance 0.
            foreach (KeyValuePair<int, FishBehaviour> item in fishMapWithId)
            {
                FishBehaviour fishBehaviour = item.Value;
                // A pooled object destroyed behind the map's back compares equal to null under
                // Unity's overloaded == operator. Such an entry is left out instead of failing on
                // PathId.
                if (fishBehaviour == null)
                {
                    continue;
                }
                int path = fishBehaviour.PathId;
                float distance = fishBehaviour.fishMovement == null ? 0 : fishBehaviour.fishMovement.cursor.Distance;

                SimpleJson.JsonObject fishinfo = new SimpleJson.JsonObject();

                fishinfo.Add("id", item.Key);
                fishinfo.Add("type", fishBehaviour.fishType);
                fishinfo.Add("path", path);
                fishinfo.Add("distance", distance);

                fishInfos.Add(fishinfo);
            }
            replyJson.Add("infos", fishInfos);

            var msg2 = new JsonMessage();
            msg2.Value = replyJson.ToString();
            using (var stream = new System.IO.MemoryStream())
            {
                var os = new Google.Protobuf.CodedOutputStream(stream);
                msg2.WriteTo(os);
                os.Flush();
                var buffer = stream.ToArray();
                MB_Singleton<NetManager>.Get().SendMsg(102, buffer);
            }
        }
        else if (type == 2)
        {
            // The "fishs" array and "froze" flag come from the fish owner's snapshot.
            JsonArray fishs = Utilss.GetArray(jsonObject, "fishs");
            bool frozen = Utilss.GetBool(jsonObject, "froze");

            for (int i = 0; i < fishs.Count; ++i)
            {
                JsonObject fish = (JsonObject)fishs[i];
                int fishIndex = Utilss.GetInt(fish, "id", -1);
                int fishType = Utilss.GetInt(fish, "type", -1);
                int pathId = Utilss.GetInt(fish, "path", -1);
                // Entries without a path id cannot be placed on a path and are skipped. Their
                // indices stay unregistered here.
                if (pathId == -1)
                {
                    continue;
                }

                float distance = Utilss.GetFloat(fish, "distance", 0);
                // The final false suppresses boss announcements and transporter effects, since
                // these fish are being restored rather than newly arriving. A fish whose index
                // already exists makes CreateSingleFish return null, so a resend causes no
                // duplicates. Distance 0 leaves the fish at its path start.
                FishBehaviour fishBehaviour = CreateSingleFish(fishType, fishIndex, pathId, distance, false);
                // When the snapshot says the room is frozen, each restored fish is slowed and the
                // frozen screen effect is switched on. The Lua call repeats once per restored
                // fish.
                if (fishBehaviour != null && frozen)
                {
                    if (fishBehaviour.fishMovement != null) fishBehaviour.fishMovement.SetSpeed(frozen);
                    GlobalCSharpCallLua.Get().SetFrozenEffect(1);
                }
            }
        }

    }
    #endregion

    #region 养鱼池
    /// <summary>
    /// Handler for message 65. It decodes a JSON array of pond fish records into FarmFishInfo
    /// objects and spawns or refreshes each one. Numeric fields that are missing become -1.
    /// </summary>
    private void CreateFarmFish(byte[] data)
    {
        // Messages that arrive before Awake, or after the instance is cleared, are dropped.
        if (instance == null)
        {
            return;
        }


        JsonMessage msg = JsonMessage.Parser.ParseFrom(data);

        Debug.Log("CreateFarmFishs!!!!!!!!! ==>> " + msg.Value);

        SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)SimpleJson.SimpleJson.DeserializeObject(msg.Value);
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            SimpleJson.JsonObject jsonObject = (SimpleJson.JsonObject)jsonArray[i];

            FarmFishInfo info = new FarmFishInfo();

            info.fishId = Utilss.GetInt(jsonObject, "id", -1);
            // The record's "fishId" field holds the fish type, while "id" above is the pond fish's
            // own index.
            info.fishType = Utilss.GetInt(jsonObject, "fishId", -1);
            info.fishValue = Utilss.GetInt(jsonObject, "curValue", -1);
            info.fishName = Utilss.GetString(jsonObject, "fishName");
            info.Cost = Utilss.GetInt(jsonObject, "catchCost", -1);
            info.costType = Utilss.GetInt(jsonObject, "costType", -1);
            info.masterId = Utilss.GetString(jsonObject, "pusherUid");
            info.masterName = Utilss.GetString(jsonObject, "pusherName");
            info.fishAllTimes = Utilss.GetInt(jsonObject, "maxCatchTimes", -1);
            info.fishCatchTimes = Utilss.GetInt(jsonObject, "catchFailTimes", -1);
            info.fishSize = Utilss.GetInt(jsonObject, "size", -1);
            // Only the value 1 enables the reward. A missing field reads -1 and so counts as
            // false.
            info.canGetReward = (Utilss.GetInt(jsonObject, "canGetReward", -1) == 1) ? true : false;
            int pathId = Utilss.GetInt(jsonObject, "path", -1);

            CreateSingleFarmFish(info, pathId);
        }
    }

    /// <summary>
    /// Spawns a pond fish, or refreshes one that already exists. The return value is null both
    /// after a refresh and for an unknown type, so only a non-null result means a new fish was
    /// created.
    /// </summary>
    public FishBehaviour CreateSingleFarmFish(FarmFishInfo _info, int pathId)
    {
        // A known index is updated in place. Only value, name, size, failed catch count and reward
        // flag are copied; cost, owner and the other fields keep their first values.
        // UpdateFarmFishInfo then refreshes the display. The component lookup assumes the
        // registered fish carries a FarmFishBehaviour.
        if (fishMapWithId.ContainsKey(_info.fishId))
        {
            FarmFishBehaviour farmFishCS = fishMapWithId[_info.fishId].transform.GetComponent<FarmFishBehaviour>();
            farmFishCS.m_farmFishInfo.fishValue = _info.fishValue;
            farmFishCS.m_farmFishInfo.fishName = _info.fishName;
            farmFishCS.m_farmFishInfo.fishSize = _info.fishSize;
            farmFishCS.m_farmFishInfo.fishCatchTimes = _info.fishCatchTimes;
            farmFishCS.m_farmFishInfo.canGetReward = _info.canGetReward;

            farmFishCS.UpdateFarmFishInfo();
            return null;
        }
        FishInfo fishInfo = null;
        fishInfoMap.TryGetValue((FishType)_info.fishType, out fishInfo);
        if (fishInfo == null)
        {
            return null;
        }

        // The pool's prefab dictionary is keyed by FishInfo.name. A name missing from the pool
        // throws KeyNotFoundException here, before anything is spawned or registered.
        Transform poolPrefab = fishPool.prefabs[fishInfo.name];
        Transform poolTransform = fishPool.transform;

        Transform fishTf = fishPool.Spawn(poolPrefab, poolTransform);

        FarmFishBehaviour fishCS = fishTf.GetComponent<FarmFishBehaviour>();
        fishCS.SetInfo(_info, fishInfo, pathId);

        // A pond fish whose path cannot be resolved is still registered, but it has no movement
        // and does not move.
        FishMovement fishMovement = FishPathMgr.Get().SetFishMovement(fishCS, pathId);

        if (fishMovement != null)
        {
            fishCS.SetFishMovement(fishMovement);

            fishMovement.StartMove(fishInfo.speed);
        }

        fishMapWithId.Add(_info.fishId, fishCS);
        fishMapWithObj.Add(fishTf.gameObject, fishCS);

        return fishCS;
    }

    //被回收剔除
    public void RefreshFarmFishPool()
    {
        // The keys are copied into a second dictionary first. Removing entries from fishMapWithId
        // while enumerating it would throw InvalidOperationException.
        Dictionary<int, FishBehaviour> newfishMapWithId = new Dictionary<int, FishBehaviour>();

        foreach (KeyValuePair<int, FishBehaviour> item in fishMapWithId)
        {
            newfishMapWithId[item.Key] = item.Value;
        }

        foreach (KeyValuePair<int, FishBehaviour> item in newfishMapWithId)
        {
            FarmFishBehaviour fishCS = item.Value.transform.GetComponent<FarmFishBehaviour>();
            // Fish owned by the main role stay, and every other pond fish is despawned; other fish are not pond fish.
            if (fishCS != null && fishCS.m_farmFishInfo.masterId != NetObjMgr.Instance.GetMainRole().GetString("Uid"))
            {
                // The status label is returned to its own pool before the fish itself is
                // despawned.
                if (fishCS.m_fishStatusTf)
                {
                    FishScoreMgr.Get().DespawnPrefab(fishCS.m_fishStatusTf);
                }

                fishPool.Despawn(item.Value.transform);
                FishPathMgr.Get().DespawnSingleMovement(item.Value.fishMovement);

                fishMapWithId.Remove(fishCS.fishIndex);
                fishMapWithObj.Remove(item.Value.gameObject);
            }
        }
    }

    /// <summary>
    /// Handler for message 66. Each array entry names a pond fish index to kill through the fish's
    /// own Die.
    /// </summary>
    private void FarmFishDie(byte[] data)
    {
        if (instance == null)
        {
            return;
        }

        JsonMessage msg = JsonMessage.Parser.ParseFrom(data);

        Debug.Log("FarmFishDie!!!!!!!!! ==>> " + msg.Value);

        JsonArray jsonArray = (JsonArray)SimpleJson.SimpleJson.DeserializeObject(msg.Value);
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            JsonObject jsonObject = (JsonObject)jsonArray[i];
            int fishId = Utilss.GetInt(jsonObject, "id", -1);

            var fish = GetFishById(fishId);
            if (fish == null)
            {
                Debug.LogError("鱼池没有此id：" + fishId);
                // An unknown id is skipped; the rest of the array still dies.
                continue;
            }

            fish.Die();
        }
    }
    #endregion

    /// <summary>
    /// Handler for message 68. Whatever the payload, it removes every pond fish the main role does
    /// not own.
    /// </summary>
    private void ClearAllFarmFish(byte[] data)
    {
        RefreshFarmFishPool();
    }

    /// <summary>
    /// Called from Lua when a pond fish is tapped. If the fish still exists, the catch panel opens
    /// with that fish's data. If it does not, the fish has already left the map, so a two-second
    /// notice is shown instead.
    /// </summary>
    public void LuaCatchFarmFish(int fishId)
    {
        if (fishMapWithId.ContainsKey(fishId))
        {
            FarmFishBehaviour farmFishCS = fishMapWithId[fishId].transform.GetComponent<FarmFishBehaviour>();
            SimpleJson.JsonObject replyJson = new SimpleJson.JsonObject();
            replyJson["uiName"] = "CatchFishInfoPanel";
            replyJson["parm1"] = FarmFishGameMgr.Get().GetFarmFishData(farmFishCS.m_farmFishInfo);
            GlobalCSharpCallLua.Get().CLOpenUIAsyncOfS(replyJson.ToString());
        }
        else
        {
            Util.ShowReconnectPanel(true, "这条鱼已经被其他人捕捞或主人回收啦", 2.0f);
        }
    }


    /// <summary>
    /// Starts the fish over on its current path with a fresh movement at its table speed. The new
    /// movement is attached before the old one is returned to FishPathMgr, so the fish never points
    /// at a despawned movement.
    /// </summary>
    public void RestCirculatePath(FishBehaviour fishCS)
    {
        int oldPathID = fishCS.PathId;
        FishMovement oldFishMovement = fishCS.fishMovement;

        FishMovement newFishMovement = FishPathMgr.Get().SetFishMovement(fishCS, oldPathID);
        fishCS.SetFishMovement(newFishMovement);

        newFishMovement.StartMove(fishCS.fishInfo.speed);

        FishPathMgr.Get().DespawnSingleMovement(oldFishMovement);
    }

    #region 创建鱼
    /// <summary>
    /// Handler for new fish batches. Fishtype, Fishindex and Pathid are parallel lists read at
    /// position i for each of the Count entries.
    /// </summary>
    private void CreateFish(byte[] data)
    {
        if (instance == null)
        {
            return;
        }

        OutFish msg = OutFish.Parser.ParseFrom(data);

        for (int i = 0; i < msg.Count; i++)
        {
            // Types 51 through 78 inclusive are group types. They expand into a timed formation
            // starting at the given index, and the message's path id is ignored for them.
            if (msg.Fishtype[i] >= 51 && msg.Fishtype[i] <= 78)
            {
                CreateGroupFish(msg.Fishtype[i], msg.Fishindex[i]);
            }
            else
            {
                // An index already on the table, or a type missing from the table, yields null.
                // Such an entry gets neither the summon effect nor the boss banner.
                FishBehaviour fishBehaviour = CreateSingleFish(msg.Fishtype[i], msg.Fishindex[i], msg.Pathid[i], 0f);
                if (fishBehaviour == null)
                    continue;

                // Flag 6 is the batch the code logs as a summon. Each summoned fish runs its
                // OnSummon hook and gets a SummonBuff effect placed over it.
                if (msg.Flag == 6)
                {
                    Debug.Log("summon fish type:" + msg.Fishtype[i] + " ,path id:" + msg.Pathid[i]);

                    Transform fishTf = fishBehaviour.transform;
                    fishBehaviour.OnSummon();

                    var prefabPath = "Assets/DevHere/ZZPrefabs/Skills/SummonBuff.prefab";
                    var prefab = Context.Game.Loader.LoadAsset<GameObject>(prefabPath, false);
                    // The effect lives on the UI canvas, so the fish's world position is converted
                    // to screen coordinates before SetUIPos places it.
                    Vector3 screenPos = Camera.main.WorldToScreenPoint(fishTf.position);
                    GameObject obj = Instantiate<GameObject>(prefab, this.effectRoot);
                    obj.GetComponent<SkillEffect>().SetUIPos(screenPos);

                }

                // 显示boss来袭提示
                int BossId = 141;
                // Types 141 to 147 map to banner indices 1 to 7. For example, type 143 gives 143 -
                // 141 + 1 = 3.
                if (fishBehaviour != null && msg.Fishtype[i] >= BossId && msg.Fishtype[i] <= 147)
                {
                    int index = msg.Fishtype[i] - BossId + 1;
                    // 显示boss来袭
                    GlobalCSharpCallLua.Get().ShowFuncFishAppear(index);
                }
            }
        }

        //当鱼潮不是召唤来的
        if (msg.Flag != 6)
        {
            //当鱼潮不是导致的时候开启火种锁定
            isYuChaoCome = false;
            GunMgr gunMgr = GunMgr.Get();
            // myGun 0 means the local seat has no gun, and the guard keeps myGun - 1 from indexing
            // -1. Seat guns are 1-based here.
            if (gunMgr != null && gunMgr.myGun != 0)
            {
                gunMgr.panelGunList[gunMgr.myGun - 1].HuoZHongMask(isYuChaoCome);
            }
        }
    }
    #endregion

    #region 鱼阵
    /// <summary>
    /// Handler for the formation message. Non-boss fish are swept and bubbles cleared before the
    /// formation's own fish are scheduled. A boss on screen, belongType 4, survives the sweep.
    /// </summary>
    private void CreateFormation(byte[] data)
    {
        DespawnAllFish2();

        // 清除气泡界面
        QiPaoMgr.Get().DespawnAll();

        Debug.Log("鱼潮来袭！！！！！！！！！！！！！！！！！！！！！");
        isYuChaoCome = true;
        isLock = true;

        Formation msg = Formation.Parser.ParseFrom(data);

        // Formation ids are 1-based. CreateFormation subtracts 1 before reading the table.
        CreateFormation(msg.Fmt);
    }
    #endregion

    #region 鱼死亡
    /// <summary>
    /// Parses a FishDead message and hands it to the public overload.
    /// </summary>
    private void FishDie(byte[] data)
    {
        FishDead msg = FishDead.Parser.ParseFrom(data);
        if (msg != null)
        {
            FishDie(msg);
        }
    }

    /// <summary>
    /// Kills every listed fish that is still registered, then awards the skill's score. The prize
    /// text is shown only when the killing seat is the main role's. The lucky disk is queued for
    /// any seat.
    /// </summary>
    public void FishDieBySkill(byte[] data)
    {
        SkillKillFish msg = SkillKillFish.Parser.ParseFrom(data);

        // The seat is made 1-based here. ZhuanFan subtracts 1 again, so the gun panel used is
        // panelGunList[Seatid], the same index FishDie uses.
        int LuckyDiskPosId = msg.Seatid + 1;

        for (int i = 0; i < msg.DeadFish.Count; ++i)
        {
            FishBehaviour fish = GetFishById(msg.DeadFish[i]);
            if (fish == null)
            {
                continue;
            }

            fish.Die();
        }

        // Both sides are shifted by one, so this is simply a comparison of the message seat with
        // the main role's seat.
        if(LuckyDiskPosId == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0) + 1)
                StartCoroutine(CreatePrizeFont(0, false, msg.Score));

        StartCoroutine(ZhuanFan(LuckyDiskPosId, msg.Score));
    }
    /// <summary>
    /// WaitForSeconds(0) defers the prize text to a later frame instead of showing it inside the
    /// network callback.
    /// </summary>
    IEnumerator CreatePrizeFont(int bet, bool hasBoss, int score)
    {
        yield return new WaitForSeconds(0);
        MB_Singleton<PrizeFontMgr>.Get().CreatePrizeFont(bet, hasBoss, score);
    }

    /// <summary>
    /// After 0.8 seconds the score is queued on the seat's lucky disk. The disk is only shown if it
    /// is not already playing, so disks arriving close together queue up rather than restart.
    /// </summary>
    IEnumerator ZhuanFan(int seatid, int score)
    {
        yield return new WaitForSeconds(.8f);
        GunMgr.Get().panelGunList[seatid - 1].AddLuckyDisk(new LuckyDiskInfo(score, 10, false), 0);
        if (!GunMgr.Get().panelGunList[seatid - 1].isShowingLuckyDisk)
        {
            GunMgr.Get().panelGunList[seatid - 1].ShowLuckyDisk();
        }

    }
    #endregion

    #region 鱼阵恢复
    /// <summary>
    /// Rebuilds a formation that began pastTime seconds ago, for a client joining mid-formation.
    /// Each sub is shifted so that already spawned fish are skipped and the remaining ones keep
    /// their original timing. fishFormationId is 1-based.
    /// </summary>
    public void RecoveryFromation(int fishFormationId, float pastTime)
    {
        PathFormationData fishFormationData = FishPathMgr.GetPathFormationData(fishFormationId - 1);

        // Copies, so the shared table keeps its schedule for later formations.
        PathFormationSub[] pathFormationSubs = System.Array.ConvertAll(fishFormationData.subs, sub => sub.Copy());

        for (int i = 0; i < pathFormationSubs.Length; ++i)
        {
            // A sub that has not started yet only needs its start delay shortened by the time
            // already spent.
            if (pastTime <= pathFormationSubs[i].delay)
            {
                pathFormationSubs[i].delay -= pastTime;
            }
            else
            {
                // A non-positive interval would make the division below meaningless, so 0.75 s is
                // used in its place.
                if (pathFormationSubs[i].interval <= 0)
                {
                    pathFormationSubs[i].interval = 0.75f;
                }
                // The fish spawned before pastTime, counted from the sub's own delay. Example:
                // delay 1.0 s, pastTime 4.0 s and interval 0.75 give 4 fish already spawned, so
                // spawning resumes at the fifth.
                pathFormationSubs[i].pastFishCount = (int)Mathf.Ceil((pastTime - pathFormationSubs[i].delay) / pathFormationSubs[i].interval);

                // Once a sub's whole run lies in the past, the count is capped at fishCount. The
                // test below then starts no coroutine for it.
                if (pathFormationSubs[i].pastFishCount > pathFormationSubs[i].fishCount)
                {
                    pathFormationSubs[i].pastFishCount = pathFormationSubs[i].fishCount;
                }
                // The wait until the next fish's own time in an uninterrupted run.
                pathFormationSubs[i].delay += pathFormationSubs[i].pastFishCount * pathFormationSubs[i].interval - pastTime;
            }
        }

        // Fish indices are numbered across the whole formation in sub order. Keeping the same
        // numbering as a live run lets restored fish match the indices the server uses.
        int startIndex = 0;
        for (int i = 0; i < pathFormationSubs.Length; ++i)
        {
            // Only subs with fish still to spawn start a coroutine. Every sub advances startIndex,
            // as in CreateFormation.
            if (pathFormationSubs[i].pastFishCount >= 0 && pathFormationSubs[i].pastFishCount < pathFormationSubs[i].fishCount)
            {
                StartCoroutine(RecoverySub(pathFormationSubs[i], startIndex));
            }

            startIndex += pathFormationSubs[i].fishCount;
        }
    }

    /// <summary>
    /// Like GenerateSub, but it resumes at pastFishCount, so each restored fish keeps the index it
    /// would have had in an uninterrupted run.
    /// </summary>
    private IEnumerator RecoverySub(PathFormationSub subInfo, int startIndex)
    {
        yield return new WaitForSeconds(subInfo.delay);

        for (int i = subInfo.pastFishCount; i < subInfo.fishCount; ++i)
        {
            // Only the first type in the sub's fishes array is spawned. Every fish of a sub has
            // the same type.
            CreateFormationFish(subInfo.fishes[0], startIndex + i, subInfo);

            yield return new WaitForSeconds(subInfo.interval);
        }

        yield return null;
    }
    #endregion




    #region 创建鱼初始化数据方法
    /// <summary>
    /// Static lookup that seeds the table on demand, so it can run before any manager has awoken.
    /// It returns an empty string for an unknown type. A positive speed is written into the shared
    /// FishInfo, which changes the speed of every later spawn of that type, not just one fish.
    /// </summary>
    public static string GetFishNameByType(int fishType, float speed)
    {
        InitFishInfoMap();

        FishInfo fishInfo = null;

        if (!fishInfoMap.TryGetValue((FishType)fishType, out fishInfo))
        {
            return string.Empty;
        }

        if (speed > 0)
        {
            fishInfo.speed = speed;
        }

        return fishInfo.name;
    }

    /// <summary>
    /// The Count check means the table is filled once per process. It stays filled across scenes,
    /// since the map is static. Each entry is built from a FishInfo constructor whose first string
    /// is the type's name.
    /// </summary>
    private static void InitFishInfoMap()
    {
        if (fishInfoMap.Count > 0)
        {
            return;
        }
        // Plain fish keyed by FishType. Entries can repeat strings and numbers of other entries;
        // the 海神 and 至尊 boss variants further down, for instance, reuse the strings of their base
        // bosses.
        fishInfoMap[FishType.小刺豚] = new FishInfo("小刺豚", FishType.Unknown, 0, 1, 0, 2, new Vector2(6.6f, 5.0f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.黄鳊鱼] = new FishInfo("黄鳊鱼", FishType.Unknown, 0, 1, 1, 3, new Vector2(6.68f, 5.07f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.蓝鳊鱼] = new FishInfo("蓝鳊鱼", FishType.Unknown, 0, 1, 2, 4, new Vector2(6.68f, 5.08f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大耳鱼] = new FishInfo("大耳鱼", FishType.Unknown, 0, 1, 3, 5, new Vector2(6.77f, 5.19f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.小丑鱼] = new FishInfo("小丑鱼", FishType.Unknown, 0, 1, 4, 6, new Vector2(6.68f, 5.09f), 1.1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.紫鳊鱼] = new FishInfo("紫鳊鱼", FishType.Unknown, 0, 1, 5, 8, new Vector2(6.71f, 5.10f), 1.1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.孔雀鱼] = new FishInfo("孔雀鱼", FishType.Unknown, 0, 1, 6, 10, new Vector2(6.79f, 5.18f), 1.1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.蓝鲷鱼] = new FishInfo("蓝鲷鱼", FishType.Unknown, 0, 2, 7, 12, new Vector2(6.970f, 5.360f), 1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.熊猫鱼] = new FishInfo("熊猫鱼", FishType.Unknown, 0, 2, 8, 14, new Vector2(7.030f, 5.430f), 1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.河豚] = new FishInfo("河豚", FishType.Unknown, 0, 2, 9, 16, new Vector2(6.960f, 5.33f), 1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.马夫鱼] = new FishInfo("马夫鱼", FishType.Unknown, 0, 2, 10, 18, new Vector2(7.050f, 5.450f), 1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.飞鱼] = new FishInfo("飞鱼", FishType.Unknown, 0, 2, 11, 20, new Vector2(7.05f, 5.46f), 1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鲇鱼] = new FishInfo("鲇鱼", FishType.Unknown, 0, 2, 12, 25, new Vector2(7.13f, 5.52f), 1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.长嘴鱼] = new FishInfo("长嘴鱼", FishType.Unknown, 0, 2, 13, 30, new Vector2(7.08f, 5.49f), 1f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.剑鱼] = new FishInfo("剑鱼", FishType.Unknown, 0, 3, 14, 60, new Vector2(7.7f, 6.1f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.魔鬼鱼] = new FishInfo("魔鬼鱼", FishType.Unknown, 0, 3, 15, 60, new Vector2(7.41f, 5.81f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.海豚] = new FishInfo("海豚", FishType.Unknown, 0, 3, 16, 60, new Vector2(7.82f, 6.23f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.美人鱼] = new FishInfo("美人鱼", FishType.Unknown, 0, 3, 17, 80, new Vector2(7.90f, 6.31f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.锯鳐] = new FishInfo("锯鳐", FishType.Unknown, 0, 3, 18, 100, new Vector2(8.24f, 6.65f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鲨鱼] = new FishInfo("鲨鱼", FishType.Unknown, 0, 3, 19, 120, new Vector2(8.22f, 6.63f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.章鱼] = new FishInfo("章鱼", FishType.Unknown, 0, 3, 19, 120, new Vector2(8.22f, 6.63f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.水母] = new FishInfo("水母", FishType.Unknown, 0, 3, 19, 120, new Vector2(8.22f, 6.63f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.安康鱼] = new FishInfo("安康鱼", FishType.Unknown, 0, 4, 20, 300, new Vector2(9.65f, 8.03f), 0.3f, string.Empty, string.Empty, "ankangSkelet", 3f);
        fishInfoMap[FishType.海马将军] = new FishInfo("海马将军", FishType.Unknown, 0, 4, 21, 500, new Vector2(9.25f, 7.6f), 0.3f, "voice_05", "voice_06", "haimaSkelet", 1.65f);
        fishInfoMap[FishType.朱雀] = new FishInfo("朱雀", FishType.Unknown, 0, 4, 22, 600, new Vector2(8.6f, 7f), 0.3f, "voice_29", "voice_30", "ZhuqueSkelet", 1.9f);
        fishInfoMap[FishType.沉船舰长] = new FishInfo("沉船舰长", FishType.Unknown, 0, 4, 23, 800, new Vector2(9.4f, 7.81f), 0.2f, "voice_03", "voice_04", "chenchuangjianzhangSkelet", 1.1f);
        fishInfoMap[FishType.至尊海马将军] = new FishInfo("至尊海马将军", FishType.Unknown, 0, 4, 21, 500, new Vector2(9.25f, 7.6f), 0.3f, "voice_05", "voice_06", "haimaSkelet", 1.65f);
        fishInfoMap[FishType.至尊朱雀] = new FishInfo("至尊朱雀", FishType.Unknown, 0, 4, 22, 600, new Vector2(8.6f, 7f), 0.3f, "voice_29", "voice_30", "ZhuqueSkelet", 1.9f);
        fishInfoMap[FishType.至尊沉船舰长] = new FishInfo("至尊沉船舰长", FishType.Unknown, 0, 4, 23, 800, new Vector2(9.4f, 7.81f), 0.2f, "voice_03", "voice_04", "chenchuangjianzhangSkelet", 1.1f);
        fishInfoMap[FishType.螃蟹] = new FishInfo("螃蟹", FishType.Unknown, 0, 4, 24, 1000, new Vector2(8.25f, 6.59f), 0.3f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.冰霜灵狐] = new FishInfo("冰霜灵狐", FishType.Unknown, 0, 4, 41, 2, new Vector2(8.25f, 6.59f), 0.3f, "voice_23", "voice_24", string.Empty, 2.5f);
        fishInfoMap[FishType.烈焰灵狐] = new FishInfo("烈焰灵狐", FishType.Unknown, 0, 4, 42, 3, new Vector2(8.25f, 6.59f), 0.3f, "voice_07", "voice_08", string.Empty, 2.5f);
        fishInfoMap[FishType.雷霆灵狐] = new FishInfo("雷霆灵狐", FishType.Unknown, 0, 4, 43, 4, new Vector2(8.25f, 6.59f), 0.3f, "voice_13", "voice_14", string.Empty, 2.5f);
        fishInfoMap[FishType.至尊冰霜灵狐] = new FishInfo("至尊冰霜灵狐", FishType.Unknown, 0, 4, 41, 2, new Vector2(8.25f, 6.59f), 0.3f, "voice_23", "voice_24", string.Empty, 2.5f);
        fishInfoMap[FishType.至尊烈焰灵狐] = new FishInfo("至尊烈焰灵狐", FishType.Unknown, 0, 4, 42, 3, new Vector2(8.25f, 6.59f), 0.3f, "voice_07", "voice_08", string.Empty, 2.5f);
        fishInfoMap[FishType.至尊雷霆灵狐] = new FishInfo("至尊雷霆灵狐", FishType.Unknown, 0, 4, 43, 4, new Vector2(8.25f, 6.59f), 0.3f, "voice_13", "voice_14", string.Empty, 2.5f);
        fishInfoMap[FishType.霸王蟹] = new FishInfo("霸王蟹", FishType.Unknown, 0, 4, 90, 9999, new Vector2(9.65f, 8.03f), 0.3f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.金猪] = new FishInfo("金猪", FishType.Unknown, 0, 4, 90, 9999, new Vector2(9.65f, 8.03f), 0.3f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.银龙] = new FishInfo("银龙", FishType.Unknown, 0, 4, 90, 9999, new Vector2(9.65f, 8.03f), 0.3f, "voice_25", "voice_26", "yinlongSkelet", 5f);
        fishInfoMap[FishType.银龙加强版] = new FishInfo("银龙加强版", FishType.Unknown, 0, 4, 90, 9999, new Vector2(9.65f, 8.03f), 0.3f, "voice_25", "voice_26", "yinlongSkelet", 5f);
        fishInfoMap[FishType.金龙] = new FishInfo("金龙", FishType.Unknown, 0, 4, 90, 9999, new Vector2(9.65f, 8.03f), 0.3f, "voice_11", "voice_12", "jinglongSkelet", 5f);
        fishInfoMap[FishType.金龙加强版] = new FishInfo("金龙加强版", FishType.Unknown, 0, 4, 90, 9999, new Vector2(9.65f, 8.03f), 0.3f, "voice_11", "voice_12", "jinglongSkelet", 5f);
        fishInfoMap[FishType.金龙最强版] = new FishInfo("金龙最强版", FishType.Unknown, 0, 4, 90, 9999, new Vector2(9.65f, 8.03f), 0.3f, "voice_11", "voice_12", "jinglongSkelet", 5f);
        fishInfoMap[FishType.机甲狂鲨] = new FishInfo("机甲狂鲨", FishType.Unknown, 0, 4, 41, 800, new Vector2(8f, 6.4f), 0.3f, "voice_09", "voice_10", "jijiakuangshaSkelet", 2.5f);
        fishInfoMap[FishType.章鱼博士] = new FishInfo("章鱼博士", FishType.Unknown, 0, 4, 42, 300, new Vector2(9.65f, 8.03f), 0.3f, "voice_27", "voice_28", "zhangyuboshiSkelet", 2f);
        fishInfoMap[FishType.人鱼女皇] = new FishInfo("人鱼女皇", FishType.Unknown, 0, 4, 43, 500, new Vector2(9.25f, 7.6f), 0.3f, "voice_19", "voice_20", "renyunvhuangSkelet", 1.6f);
        fishInfoMap[FishType.玄武] = new FishInfo("玄武", FishType.Unknown, 0, 4, 44, 600, new Vector2(8.6f, 7f), 0.3f, "voice_21", "voice_22", "xuanwuSkelet", 1.6f);
        fishInfoMap[FishType.牛魔王] = new FishInfo("牛魔王", FishType.Unknown, 0, 4, 45, 800, new Vector2(9.4f, 7.81f), 0.2f, "voice_15", "voice_16", "niumowangSkelet", 2.4f);
        fishInfoMap[FishType.雷龙] = new FishInfo("雷龙", FishType.Unknown, 0, 4, 46, 800, new Vector2(9.4f, 7.81f), 0.3f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.金安康鱼] = new FishInfo("金安康鱼", FishType.Unknown, 0, 6, 29, 120, new Vector2(7.8f, 6.2f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.金魔鬼鱼] = new FishInfo("金魔鬼鱼", FishType.Unknown, 0, 6, 30, 120, new Vector2(8.02f, 6.42f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.黄金锯鳐] = new FishInfo("黄金锯鳐", FishType.Unknown, 0, 6, 31, 120, new Vector2(8.17f, 6.58f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.黄金鲨鱼] = new FishInfo("黄金鲨鱼", FishType.Unknown, 0, 6, 32, 150, new Vector2(8.21f, 5.585f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.远古神龟] = new FishInfo("远古神龟", FishType.Unknown, 0, 6, 33, 200, new Vector2(8f, 6.4f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.机甲安康鱼] = new FishInfo("机甲安康鱼", FishType.Unknown, 0, 3, 34, 35, new Vector2(7.8f, 6.2f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.机甲魔鬼鱼] = new FishInfo("机甲魔鬼鱼", FishType.Unknown, 0, 3, 35, 40, new Vector2(8.02f, 6.42f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.机甲锯鳐] = new FishInfo("机甲锯鳐", FishType.Unknown, 0, 3, 36, 80, new Vector2(8.17f, 6.58f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.机甲鲨鱼] = new FishInfo("机甲鲨鱼", FishType.Unknown, 0, 3, 37, 100, new Vector2(8.21f, 5.585f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.同类小刺豚] = new FishInfo("同类小刺豚", FishType.小刺豚, 0, 8, 34, 50, new Vector2(7.44f, 4.64f), 0.8f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.同类黄鳊鱼] = new FishInfo("同类黄鳊鱼", FishType.黄鳊鱼, 0, 8, 35, 50, new Vector2(7.44f, 4.64f), 0.8f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.同类蓝鳊鱼] = new FishInfo("同类蓝鳊鱼", FishType.蓝鳊鱼, 0, 8, 36, 50, new Vector2(7.44f, 4.64f), 0.8f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.同类大耳鱼] = new FishInfo("同类大耳鱼", FishType.大耳鱼, 0, 8, 37, 50, new Vector2(7.44f, 4.64f), 0.8f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.同类小丑鱼] = new FishInfo("同类小丑鱼", FishType.小丑鱼, 0, 8, 38, 50, new Vector2(7.44f, 4.64f), 0.8f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.同类紫鳊鱼] = new FishInfo("同类紫鳊鱼", FishType.紫鳊鱼, 0, 8, 39, 50, new Vector2(7.44f, 4.64f), 0.8f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.同类孔雀鱼] = new FishInfo("同类孔雀鱼", FishType.孔雀鱼, 0, 8, 40, 50, new Vector2(7.44f, 4.64f), 0.8f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大三元小刺豚] = new FishInfo("大三元小刺豚", FishType.Unknown, 0, 7, 41, 9, new Vector2(7.9f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大三元大耳鱼] = new FishInfo("大三元大耳鱼", FishType.Unknown, 0, 7, 42, 18, new Vector2(7.9f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大三元蓝鲷鱼] = new FishInfo("大三元蓝鲷鱼", FishType.Unknown, 0, 7, 43, 30, new Vector2(7.9f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大三元马夫鱼] = new FishInfo("大三元马夫鱼", FishType.Unknown, 0, 7, 44, 54, new Vector2(7.9f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大四喜小刺豚] = new FishInfo("大四喜小刺豚", FishType.Unknown, 0, 9, 45, 12, new Vector2(7.9f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大四喜大耳鱼] = new FishInfo("大四喜大耳鱼", FishType.Unknown, 0, 9, 46, 24, new Vector2(7.9f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大四喜蓝鲷鱼] = new FishInfo("大四喜蓝鲷鱼", FishType.Unknown, 0, 9, 47, 40, new Vector2(7.9f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.大四喜马夫鱼] = new FishInfo("大四喜马夫鱼", FishType.Unknown, 0, 9, 48, 72, new Vector2(7.9f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.能量鱼] = new FishInfo("能量鱼", FishType.Unknown, 0, 11, 48, 72, new Vector2(7.9f, 5.2f), 0.8f, string.Empty, string.Empty, string.Empty, 0);
        // The 鱼组 entries carry a group number from 1 to 28 in their third argument, and
        // CreateGroupFish reads fishInfo.groupIndex - 1 to fetch their formation data.
        fishInfoMap[FishType.鱼组1] = new FishInfo("鱼组1", FishType.鱼组1, 1, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组2] = new FishInfo("鱼组2", FishType.鱼组2, 2, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组3] = new FishInfo("鱼组3", FishType.鱼组3, 3, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组4] = new FishInfo("鱼组4", FishType.鱼组4, 4, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组5] = new FishInfo("鱼组5", FishType.鱼组5, 5, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组6] = new FishInfo("鱼组6", FishType.鱼组6, 6, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组7] = new FishInfo("鱼组7", FishType.鱼组7, 7, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组8] = new FishInfo("鱼组8", FishType.鱼组8, 8, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组9] = new FishInfo("鱼组9", FishType.鱼组9, 9, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组10] = new FishInfo("鱼组10", FishType.鱼组10, 10, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组11] = new FishInfo("鱼组11", FishType.鱼组11, 11, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组12] = new FishInfo("鱼组12", FishType.鱼组12, 12, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组13] = new FishInfo("鱼组13", FishType.鱼组13, 13, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组14] = new FishInfo("鱼组14", FishType.鱼组14, 14, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组15] = new FishInfo("鱼组15", FishType.鱼组15, 15, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组16] = new FishInfo("鱼组16", FishType.鱼组16, 16, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组17] = new FishInfo("鱼组17", FishType.鱼组17, 17, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组18] = new FishInfo("鱼组18", FishType.鱼组18, 18, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组19] = new FishInfo("鱼组19", FishType.鱼组19, 19, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组20] = new FishInfo("鱼组20", FishType.鱼组20, 20, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组21] = new FishInfo("鱼组21", FishType.鱼组21, 21, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组22] = new FishInfo("鱼组22", FishType.鱼组22, 22, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组23] = new FishInfo("鱼组23", FishType.鱼组23, 23, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组24] = new FishInfo("鱼组24", FishType.鱼组24, 24, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组25] = new FishInfo("鱼组25", FishType.鱼组25, 25, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组26] = new FishInfo("鱼组26", FishType.鱼组26, 26, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组27] = new FishInfo("鱼组27", FishType.鱼组27, 27, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.鱼组28] = new FishInfo("鱼组28", FishType.鱼组28, 28, 10, 41, 9, new Vector2(8f, 5.2f), 0.7f, string.Empty, string.Empty, string.Empty, 0);
        // Several consecutive entries pass identical arguments apart from their names, so those
        // types behave the same everywhere this manager reads the table.
        fishInfoMap[FishType.一星龙珠] = new FishInfo("一星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.二星龙珠] = new FishInfo("二星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.四星龙珠] = new FishInfo("四星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.三星龙珠] = new FishInfo("三星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.五星龙珠] = new FishInfo("五星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.六星龙珠] = new FishInfo("六星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.七星龙珠] = new FishInfo("七星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊一星龙珠] = new FishInfo("至尊一星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊二星龙珠] = new FishInfo("至尊二星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊四星龙珠] = new FishInfo("至尊四星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊三星龙珠] = new FishInfo("至尊三星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊五星龙珠] = new FishInfo("至尊五星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊六星龙珠] = new FishInfo("至尊六星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊七星龙珠] = new FishInfo("至尊七星龙珠", FishType.Unknown, 0, 12, 0, 40, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.骰子] = new FishInfo("骰子", FishType.Unknown, 0, 13, 0, 50, new Vector2(7.02f, 5.42f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊骰子] = new FishInfo("至尊骰子", FishType.Unknown, 0, 13, 0, 50, new Vector2(7.02f, 5.42f), 0.6f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.火种] = new FishInfo("火种", FishType.Unknown, 0, 14, 0, 60, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.至尊火种] = new FishInfo("至尊火种", FishType.Unknown, 0, 14, 0, 60, new Vector2(7.02f, 5.42f), 1.2f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.深海鱼雷] = new FishInfo("深海鱼雷", FishType.Unknown, 0, 15, 60, 120, new Vector2(7.44f, 4.64f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.宝藏轮盘] = new FishInfo("宝藏轮盘", FishType.Unknown, 0, 16, 48, 56, new Vector2(7.9f, 5.2f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.星辉魔女] = new FishInfo("星辉魔女", FishType.Unknown, 0, 16, 48, 60, new Vector2(7.9f, 5.2f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.幸运贝壳] = new FishInfo("幸运贝壳", FishType.Unknown, 0, 16, 48, 124, new Vector2(7.9f, 5.2f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.欢乐套鱼] = new FishInfo("欢乐套鱼", FishType.Unknown, 0, 16, 48, 49, new Vector2(7.9f, 5.2f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.通宝龟] = new FishInfo("通宝龟", FishType.Unknown, 0, 16, 48, 125, new Vector2(7.9f, 5.2f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.虚空之眼] = new FishInfo("虚空之眼", FishType.Unknown, 0, 16, 48, 125, new Vector2(7.9f, 5.2f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.爆破兔] = new FishInfo("爆破兔", FishType.Unknown, 0, 16, 48, 125, new Vector2(7.9f, 5.2f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.火狐] = new FishInfo("火狐", FishType.Unknown, 0, 4, 41, 800, new Vector2(8f, 6.4f), 0.3f, "voice_07", "voice_08", "huohuSkelet", 2.5f);
        fishInfoMap[FishType.雷狐] = new FishInfo("雷狐", FishType.Unknown, 0, 4, 42, 800, new Vector2(8f, 6.4f), 0.3f, "voice_13", "voice_14", "leihuSkelet", 2.5f);
        fishInfoMap[FishType.雪狐] = new FishInfo("雪狐", FishType.Unknown, 0, 4, 43, 800, new Vector2(8f, 6.4f), 0.3f, "voice_23", "voice_24", "xuehuhuSkelet", 2.5f);
        fishInfoMap[FishType.海神章鱼博士] = new FishInfo("章鱼博士", FishType.Unknown, 0, 4, 44, 800, new Vector2(9.65f, 8.03f), 0.3f, "voice_27", "voice_28", "zhangyuboshiSkelet", 2f);
        fishInfoMap[FishType.海神人鱼女皇] = new FishInfo("人鱼女皇", FishType.Unknown, 0, 4, 45, 800, new Vector2(9.25f, 7.6f), 0.3f, "voice_19", "voice_20", "renyunvhuangSkelet", 1.6f);
        fishInfoMap[FishType.海神玄武] = new FishInfo("玄武", FishType.Unknown, 0, 4, 46, 800, new Vector2(8.6f, 7f), 0.3f, "voice_21", "voice_22", "xuanwuSkelet", 1.6f);
        fishInfoMap[FishType.海神牛魔王] = new FishInfo("牛魔王", FishType.Unknown, 0, 4, 47, 800, new Vector2(9.4f, 7.81f), 0.2f, "voice_15", "voice_16", "niumowangSkelet", 2.4f);
        fishInfoMap[FishType.海神银龙] = new FishInfo("银龙", FishType.Unknown, 0, 4, 90, 2000, new Vector2(9.65f, 8.03f), 0.3f, "voice_25", "voice_26", "yinlongSkelet", 5f);
        fishInfoMap[FishType.海神金龙] = new FishInfo("金龙", FishType.Unknown, 0, 4, 90, 2000, new Vector2(9.65f, 8.03f), 0.3f, "voice_11", "voice_12", "jinglongSkelet", 5f);
        fishInfoMap[FishType.白虎] = new FishInfo("白虎", FishType.Unknown, 0, 4, 37, 800, new Vector2(9.4f, 7.81f), 0.3f, "voice_01", "voice_02", "baihuSkelet", 2f);
        fishInfoMap[FishType.至尊人鱼女皇] = new FishInfo("人鱼女皇", FishType.Unknown, 0, 4, 35, 500, new Vector2(9.25f, 7.6f), 0.3f, "voice_19", "voice_20", "renyunvhuangSkelet", 1.6f);
        fishInfoMap[FishType.至尊玄武] = new FishInfo("玄武", FishType.Unknown, 0, 4, 36, 600, new Vector2(8.6f, 7f), 0.3f, "voice_21", "voice_22", "xuanwuSkelet", 1.6f);
        fishInfoMap[FishType.至尊牛魔王] = new FishInfo("牛魔王", FishType.Unknown, 0, 4, 37, 800, new Vector2(9.4f, 7.81f), 0.2f, "voice_15", "voice_16", "niumowangSkelet", 2.4f);
        // Pond fish types spawned through CreateSingleFarmFish.
        fishInfoMap[FishType.养鱼池金币鱼] = new FishInfo("养鱼池金币鱼", FishType.Unknown, 0, 15, 2, 120, new Vector2(7.24f, 4.8f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.养鱼池魔晶鱼1] = new FishInfo("养鱼池魔晶鱼1", FishType.Unknown, 0, 15, 6, 120, new Vector2(7.24f, 4.8f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
        fishInfoMap[FishType.养鱼池魔晶鱼2] = new FishInfo("养鱼池魔晶鱼2", FishType.Unknown, 0, 15, 10, 120, new Vector2(7.24f, 4.8f), 0.5f, string.Empty, string.Empty, string.Empty, 0);
    }
    #endregion

    #region 创建单一鱼
    /// <summary>
    /// Moves the boss onto the desk's current BossPath with a fresh movement. Nothing happens when
    /// no desk exists. The old movement is returned only after the new one is running.
    /// </summary>
    public void RestBossAttackPath(FishBehaviour boss)
    {
        if (NetObjMgr.Instance.GetDesk() == null)
        {
            return;
        }
        int pathid = NetObjMgr.Instance.GetDesk().GetInt("BossPath");
        FishMovement oldFishMovement = boss.fishMovement;
        FishMovement newFishMovement = FishPathMgr.Get().SetFishMovement(boss, pathid);
        boss.SetFishMovement(newFishMovement);
        newFishMovement.StartMove(boss.fishInfo.speed);

        FishPathMgr.Get().DespawnSingleMovement(oldFishMovement);
    }

    /// <summary>
    /// Spawns the desk's boss and places it route units along its path. The type is 20 plus the
    /// desk's BossType, so BossType 3 gives type 23. The boss always takes index 1, which must not
    /// already be registered.
    /// </summary>
    public FishBehaviour CreateBossFish(float route)
    {
        int fishType = 20 + NetObjMgr.Instance.GetDesk().GetInt("BossType");
        int fishIndex = 1;
        int roadid = NetObjMgr.Instance.GetDesk().GetInt("BossPath");

        FishInfo fishInfo = null;
        fishInfoMap.TryGetValue((FishType)fishType, out fishInfo);

        if (fishInfo == null)
        {
            return null;
        }

        Transform poolPrefab = fishPool.prefabs[fishInfo.name];
        Transform poolTransform = fishPool.transform;

        Transform fishTf = fishPool.Spawn(poolPrefab, poolTransform);

        FishBehaviour fishCS = fishTf.GetComponent<FishBehaviour>();
        // The boss is hidden at once and stays hidden for one second, while its movement and
        // position are already set.
        fishCS.gameObject.SetActive(false);
        fishCS.SetInfo(fishType, fishIndex, fishInfo, roadid);

        FishMovement fishMovement = FishPathMgr.Get().SetFishMovement(fishCS, roadid);

        fishCS.SetFishMovement(fishMovement);
        fishMovement.StartMove(fishInfo.speed);

        fishMapWithId.Add(fishIndex, fishCS);
        fishMapWithObj.Add(fishTf.gameObject, fishCS);

        // The route value can exceed one lap. Taking it modulo the path length folds it back onto
        // the path: route 2500 on a path of length 1000 places the boss at 500.
        float pathLenth = FishPathMgr.Get().GetPathPointData(roadid).length;

        float syncDistance = route % pathLenth; // calc distance.
        fishMovement.SetMove(syncDistance);

        StartCoroutine(ShowBossBattleBoss(fishCS));

        return fishCS;
    }

    /// <summary>
    /// Reveals the boss one second after it was spawned hidden.
    /// </summary>
    IEnumerator ShowBossBattleBoss(FishBehaviour fish)
    {
        yield return new WaitForSeconds(1f);
        fish.gameObject.SetActive(true);
    }

    /// <summary>
    /// Spawns a single fish from the pool on a numbered path. It returns null for an index already
    /// in use or a type missing from the table. A positive distance starts the fish partway along
    /// its path instead of at the start. When flag is false, as in a sync restore, the boss
    /// announcement and transporter display are skipped.
    /// </summary>
    public FishBehaviour CreateSingleFish(int fishType, int fishIndex, int pathId, float distance, bool flag = true)
    {
        // Checked before spawning, so a repeated index costs no pool object.
        if (fishMapWithId.ContainsKey(fishIndex))
        {
            return null;
        }

        FishInfo fishInfo = null;
        fishInfoMap.TryGetValue((FishType)fishType, out fishInfo);
        if (fishInfo == null)
        {
            return null;
        }

        Transform poolPrefab = fishPool.prefabs[fishInfo.name];
        Transform poolTransform = fishPool.transform;

        Transform fishTf = fishPool.Spawn(poolPrefab, poolTransform);

        FishBehaviour fishCS = fishTf.GetComponent<FishBehaviour>();
        fishCS.SetInfo(fishType, fishIndex, fishInfo, pathId);

        FishMovement fishMovement = FishPathMgr.Get().SetFishMovement(fishCS, pathId);

        if (fishMovement != null)
        {
            fishCS.SetFishMovement(fishMovement);

            fishMovement.StartMove(fishInfo.speed);

            // Only a positive distance is applied, so 0 keeps the start of the path.
            if (distance > 0)
            {
                fishMovement.cursor.Distance = distance;
            }
        }

        fishMapWithId.Add(fishIndex, fishCS);
        fishMapWithObj.Add(fishTf.gameObject, fishCS);

        if (flag)
        {
            // These types trigger the boss arrival sequence in Lua.
            if ((fishType == 21 || fishType == 22 || fishType == 23 || fishType == 24 || fishType == 25)
                || (fishType == 131)
                || (fishType >= 102 && fishType <= 109)
                || (fishType >= 135 && fishType <= 138)
                || (fishType >= 148 && fishType <= 160)
            )
            {
                GlobalCSharpCallLua.Get().BossCome(fishCS.fishType, 0, fishInfo);
            }

            // Every fish gets this call. The argument is true only for types 79, 80, 81, 119, 120
            // and 121, so the other types receive false.
            fishCS.showTransporter(fishType == 79 || fishType == 80 || fishType == 81
                         || fishType == 119
                         || fishType == 120
                         || fishType == 121
             );
        }
        return fishCS;
    }
    #endregion

    #region 创建鱼阵
    /// <summary>
    /// Expands a group fish into its formation. Group number n reads group data n - 1, and each sub
    /// of that data is scheduled in turn. An unknown type or missing group data spawns nothing.
    /// </summary>
    public void CreateGroupFish(int fishType, int fishIndex)
    {
        FishInfo fishInfo = null;
        fishInfoMap.TryGetValue((FishType)fishType, out fishInfo);
        if (fishInfo == null)
        {
            return;
        }

        PathFormationData fishFormationData = FishPathMgr.GetGroupData(fishInfo.groupIndex - 1);
        if (fishFormationData == null)
        {
            return;
        }

        PathFormationSub[] pathFormationSubs = fishFormationData.subs;

        // The group's fish are numbered after the server's index. With fishIndex 100 and subs of 4
        // and 4 fish they become 101–104 and 105–108, and the index 100 itself is not registered.
        int startIndex = fishIndex + 1;

        for (int i = 0; i < pathFormationSubs.Length; ++i)
        {
            StartCoroutine(GenerateSub(pathFormationSubs[i], startIndex));

            startIndex += pathFormationSubs[i].fishCount;
        }
    }

    /// <summary>
    /// Schedules every sub of formation formationIndex (1-based) with indices numbered from 0
    /// across all subs. Subs of 5 and 3 fish get 0–4 and 5–7.
    /// </summary>
    public void CreateFormation(int formationIndex)
    {
        PathFormationData fishFormationData = FishPathMgr.GetPathFormationData(formationIndex - 1);
        PathFormationSub[] pathFormationSubs = fishFormationData.subs;

        int startIndex = 0;

        for (int i = 0; i < pathFormationSubs.Length; ++i)
        {
            // The local gun's lock is released before the formation fish appear. The call runs
            // once per sub.
            GunMgr.Get().SelfUnLockFish();

            StartCoroutine(GenerateSub(pathFormationSubs[i], startIndex));

            startIndex += pathFormationSubs[i].fishCount;
        }
    }

    /// <summary>
    /// Waits for the sub's delay, then spawns one fish every interval seconds. The coroutines die
    /// with StopAllCoroutines, so DespawnAllFish cancels fish still pending. DespawnAllFish2 does
    /// not.
    /// </summary>
    private IEnumerator GenerateSub(PathFormationSub subInfo, int startIndex)
    {
        yield return new WaitForSeconds(subInfo.delay);

        for (int i = 0; i < subInfo.fishCount; ++i)
        {
            CreateFormationFish(subInfo.fishes[0], startIndex + i, subInfo);

            yield return new WaitForSeconds(subInfo.interval);
        }

        yield return null;
    }

    /// <summary>
    /// Spawns one formation fish on the sub's own curve and at the sub's speed, not the table
    /// speed. The path id is set to -1. The fish is entered with Dictionary.Add, so an index
    /// already present throws here after the pool object was spawned.
    /// </summary>
    public FishBehaviour CreateFormationFish(int fishType, int fishIndex, PathFormationSub pathFormationSub)
    {
        FishInfo fishInfo = null;
        fishInfoMap.TryGetValue((FishType)fishType, out fishInfo);
        if (fishInfo == null)
        {
            return null;
        }

        Transform poolPrefab = fishPool.prefabs[fishInfo.name];
        Transform poolTransform = fishPool.transform;

        Transform fishTf = fishPool.Spawn(poolPrefab, poolTransform);

        FishBehaviour fishCS = fishTf.GetComponent<FishBehaviour>();
        fishCS.SetInfo(fishType, fishIndex, fishInfo, -1);

        FishMovement fishMovement = FishPathMgr.Get().SetFishMovement(fishCS, pathFormationSub);

        fishCS.SetFishMovement(fishMovement);

        fishMovement.StartMove(pathFormationSub.moveSpeed);

        fishMapWithId.Add(fishIndex, fishCS);
        fishMapWithObj.Add(fishTf.gameObject, fishCS);

        return fishCS;
    }
    #endregion

    #region 开始死亡动画
    /// <summary>
    /// Plays out one FishDead message. Each listed fish still registered gets shakes, drop tips,
    /// lucky disks, its type-specific death, a drop and a score label. Fish already gone are
    /// skipped silently.
    /// </summary>
    public void FishDie(FishDead fishDead)
    {
        Vector3 p1 = Vector3.zero;

        Vector3 p2 = Vector3.zero;

        bool flag = false;

        // bet and hasBoss accumulate across the whole message. dropAction captures the variables,
        // not their values, so a drop delayed by a boss animation sees the totals as they stand
        // after the loop.
        int bet = 0;
        bool hasBoss = false;
        for (int i = 0; i < fishDead.Fishes.Count; ++i)
        {
            DieFishInfo dieFishInfo = fishDead.Fishes[i];
            FishBehaviour fish = GetFishById(dieFishInfo.Fishindex);
            if (fish == null)
            {
                continue;
            }

            p1 = fish.transform.position;

            p2 = Camera.main.WorldToScreenPoint(p1);

            // Screen pixels are rescaled to canvas units. With canvasWidth 1920 on a
            // 960-pixel-wide screen, x 480 becomes 960.
            p2.x = p2.x * ResolutionMgr.Get().canvasWidth / Screen.width;

            p2.y = p2.y * ResolutionMgr.Get().canvasHeight / Screen.height;

            bet += dieFishInfo.Bet;

            // Screen shakes play only for the main role's own kills: big for belongType 4 and 6,
            // small for 3, 7, 8, 9, 14 and 16.
            if (fishDead.Seatid == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
            {
                if (fish.belongType == 4 || fish.belongType == 6)
                {
                    GlobalCSharpCallLua.Get().ShakeScene("big");
                }

                if (fish.belongType == 3 || fish.belongType == 7 || fish.belongType == 8 || fish.belongType == 9 || fish.belongType == 14 || fish.belongType == 16)
                {
                    GlobalCSharpCallLua.Get().ShakeScene("small");
                }
            }

            // flag becomes true if any drop of any fish so far was the vattack item. From then on
            // it marks later lucky disks and score labels of this message as crits.
            if (dieFishInfo.Drop != null)
            {
                for (int j = 0; j < dieFishInfo.Drop.Count; j++)
                {
                    if (dieFishInfo.Drop[j].Itemid == "item_skill_vattack")
                    {
                        flag = true;
                    }

                    if (dieFishInfo.Drop[j].Itemid == "item_huozhong" && fishDead.Seatid == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
                    {
                        FishDieEffectMgr.Get().SpawnHuoZHongEffect(fish.transform.position);
                    }

                    if (dieFishInfo.Drop[j].Itemid == "item_debris_ChuXi" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_GoldenStorm" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_ankangyu" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_eyu" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_hudieyu" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_moguiyu" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_normal_bomb" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_missile" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_nbomb" ||
                        dieFishInfo.Drop[j].Itemid == "item_debris_hbomb" ||
                        dieFishInfo.Drop[j].Itemid == "item_thunder_dragon_scales")
                    {
                        // Fragment tips go to the killer only. The PlayerPrefs value 2 is written
                        // after the tip, so ShowDropTips sees it next time and each item's tip
                        // appears once per PlayerPrefs store.
                        if (fishDead.Seatid == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
                        {
                            ShowDropTips(dieFishInfo.Drop[j].Itemid, dieFishInfo.Drop[j].Count);
                            PlayerPrefs.SetInt(dieFishInfo.Drop[j].Itemid, 2);
                        }
                    }
                }
            }

            // These belong types feed the killer's lucky disk. showType maps 4→0, 6→1, 7→2, 8→3
            // and 9→4.
            if (fish.belongType == 4 || fish.belongType == 6 || fish.belongType == 7 || fish.belongType == 8 || fish.belongType == 9)
            {
                int showType = 1;
                switch (fish.belongType)
                {
                    case 4:
                        showType = 0;
                        break;
                    case 6:
                        showType = 1;
                        break;
                    case 7:
                        showType = 2;
                        break;
                    case 8:
                        showType = 3;
                        break;
                    case 9:
                        showType = 4;
                        break;
                }

                if (GunMgr.Get() != null)
                {
                    // A boss with a death animation adds no disk entry here; only fish without one
                    // add their positive score.
                    if (GetBossFishDieAnimType(fish) == -1)
                    {
                        long moneyCount = dieFishInfo.Score;

                        if (moneyCount > 0)
                        {
                            // panelGunList is indexed by the zero-based seat id here, as in
                            // ShowLuckyDisk and ZhuanFan.
                            GunMgr.Get().panelGunList[fishDead.Seatid].AddLuckyDisk(new LuckyDiskInfo(moneyCount, showType, flag), 0);
                        }
                    }

                    if (!GunMgr.Get().panelGunList[fishDead.Seatid].isShowingLuckyDisk)
                    {
                        GunMgr.Get().panelGunList[fishDead.Seatid].ShowLuckyDisk();
                    }
                }
            }
            // belongType 11 dies with an effect shown only to its killer. The continue skips the
            // drop and the score label for it.
            if (fish.belongType == 11)
            {
                fish.Die();
                if (fishDead.Seatid == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
                {
                    FishDieEffectMgr.Get().SpawnFishDieEffect(fish.transform.position);
                }
                continue;
            }
            else if (fish.belongType == 12 || fish.belongType == 13)
            {
                fish.Die();
                FishDieEffectMgr.Get().SpawnQiPaoEffect(fish.transform.position);
            }
            else if (fish.belongType == 14) // 金火种
            {
                fish.Die();
                if (fishDead.Seatid == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
                {
                    FishDieEffectMgr.Get().SpawnQiPaoEffect(fish.transform.position);
                }
            }
            else if (fish.belongType == 8)
            {
                DieBySameBomb(fishDead.Seatid, fish, fishDead.Score);
                continue;
            }
            else if (fish.belongType == 15) //养鱼池
            {
                fish.Die();
                // Type 139 pond fish also play the YULEI boom at its local position and show the
                // message score on a disk with description type 16.
                if (fish.fishType == 139)
                {
                    MB_Singleton<EffectMgr>.Get().CreateEffect(fish.gameObject.transform.localPosition, EffectType.EFFECT_YULEI_BOOM);
                    int desType = 16;
                    ShowLuckyDisk(fishDead.Seatid, fishDead.Score, desType, flag);
                }
            }
            else
            {
                if (fish.belongType == 4)
                {
                    // A belongType 4 death marks the message as containing a boss, which is one
                    // condition for the drop's flag2.
                    hasBoss = true;
                    // Types 102 to 106 get two effects offset one unit left and right. Other
                    // bosses get one centred effect.
                    if (fish.fishType >= 102 && fish.fishType <= 106)
                    {
                        EffectMgr.Get().CreateEffect(fish.transform.position + new Vector3(-1, 0, 0), EffectType.BossBonusFishDieEffect);
                        EffectMgr.Get().CreateEffect(fish.transform.position + new Vector3(1, 0, 0), EffectType.BossBonusFishDieEffect);
                    }
                    else
                    {
                        EffectMgr.Get().CreateEffect(fish.transform.position, EffectType.BossBonusFishDieEffect);
                    }
                }
                else if (fish.belongType == 6)
                {
                    EffectMgr.Get().CreateEffect(fish.transform.position, EffectType.BossBonusFishDieEffect);
                }

                fish.Die();
            }

            Action dropAction = () =>
            {
                DropItemMgr dropItemMgr = MB_Singleton<DropItemMgr>.Get();

                if (dropItemMgr != null)
                {
                    bool flag2 = false;

                    if (fishDead.Seatid == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
                    {
                        // The prize font flag needs all of: the main role's kill, a message score
                        // above 10000, accumulated bet above 100, a boss among the fish so far, a
                        // desk whose Type is not 8, and a PrizeFontMgr present.
                        if (fishDead.Score > 10000 && bet > 100 && hasBoss)
                        {
                            NetObject desk = NetObjMgr.Instance.GetDesk();

                            if (desk != null && desk.GetInt("Type") != 8 && MB_Singleton<PrizeFontMgr>.Get() != null)
                            {
                                flag2 = true;
                            }
                        }
                    }

                    dropItemMgr.CreateDropItem(fishDead.Seatid, fish.transform.position, dieFishInfo, flag2, fishDead.Score);
                }
            };

            // Assumes a desk exists. Desk types 0–3, 9–15 and 17 allow boss death animations.
            int currLevelType = NetObjMgr.Instance.GetDesk().GetInt("Type");
            bool hasDieAnim = ((currLevelType >= 0 && currLevelType <= 3) || (currLevelType >= 9 && currLevelType <= 11) || (currLevelType >= 12 && currLevelType <= 15) || (currLevelType == 17));
            int animType = GetBossFishDieAnimType(fish);
            // For a fish with an animation code, the drop waits until PlayBosFishDieAnimBeforeDrop
            // has finished the animation. Otherwise it runs at once. The score label below appears
            // immediately either way.
            if (hasDieAnim && animType != -1)
            {
                StartCoroutine(PlayBosFishDieAnimBeforeDrop(dieFishInfo.Fishindex, animType, dieFishInfo.Score, fishDead.Seatid, dropAction));
            }
            else
                dropAction();
            if (MB_Singleton<FishScoreMgr>.Get() != null)
            {
                long moneyCount = dieFishInfo.Score;
                if (moneyCount > 0)
                {
                    MB_Singleton<FishScoreMgr>.Get().CreateFishScore(fishDead.Seatid, p2, moneyCount, flag);
                }
            }
        }
    }

    /// <summary>
    /// Shows one tip per fragment item, and nothing once that item's PlayerPrefs value is 2.
    /// Thunder dragon scales go to their own Lua popup. Every other listed item passes its fixed
    /// text to ShowDropTips.
    /// </summary>
    void ShowDropTips(string itemid, int count)
    {
        if (PlayerPrefs.GetInt(itemid) == 2)
        {
            return;
        }

        if (itemid == "item_thunder_dragon_scales")
        {
            GlobalCSharpCallLua.Get().ShowLeilongDropTips(count);
            return;
        }

        string str = "";

        switch (itemid)
        {
            case "item_debris_ChuXi":
                {
                    str = "击杀金猪BOSS有概率掉落神龙戏珠炮台碎片,集齐100个神龙戏珠炮台碎片可合成1个永久的神龙戏珠炮台";
                }
                break;
            case "item_debris_GoldenStorm":
                {
                    str = "击杀灵狐有概率掉落九尾幻灵炮台碎片,集齐100个九尾幻灵炮台碎片可合成1个永久的九尾幻灵炮台";
                }
                break;
            case "item_debris_ankangyu":
                {
                    str = "集齐100个碎片可在鱼王争霸房间内召唤一个强大BOSS,最高可获得110万金币，1个中级三叉戟";
                }
                break;
            case "item_debris_eyu":
                {
                    str = "集齐100个碎片可在鱼王争霸房间内召唤一个强大BOSS,最高可获得2200万金币，3个高级三叉戟";
                }
                break;
            case "item_debris_hudieyu":
                {
                    str = "集齐100个碎片可在鱼王争霸房间内召唤一个强大BOSS,最高可获得1.3亿金币，2个至尊三叉戟";
                }
                break;
            case "item_debris_moguiyu":
                {
                    str = "集齐100个碎片可在鱼王争霸房间内召唤一个强大BOSS,最高可获得10.5亿金币，8个传说三叉戟";
                }
                break;
            case "item_debris_normal_bomb":
                {
                    str = "集齐10个中级三叉戟碎片可合成1个中级三叉戟，在游戏中使用该三叉戟可获得12万-18万金币";
                }
                break;
            case "item_debris_missile":
                {
                    str = "集齐10个高级三叉戟碎片可合成1个高级三叉戟，在游戏中使用该三叉戟可获得40万-60万金币";
                }
                break;
            case "item_debris_nbomb":
                {
                    str = "集齐10个至尊三叉戟碎片可合成1个至尊三叉戟，在游戏中使用该三叉戟可获得200万-300万金币";
                }
                break;
            case "item_debris_hbomb":
                {
                    str = "集齐10个传说三叉戟碎片可合成1个传说三叉戟，在游戏中使用该三叉戟可获得450万-550万金币";
                }
                break;
        }

        // An item not in the switch would pass an empty string. FishDie only calls this for items
        // the switch covers.
        GlobalCSharpCallLua.Get().ShowDropTips(itemid, str, count);
    }
    #endregion

    #region 动物死了之后掉落展示
    /// <summary>
    /// Queues the score on the zero-based seat's disk and starts playback if none is running.
    /// </summary>
    private void ShowLuckyDisk(int seatId, long score, int desType, bool isCrit)
    {
        GunMgr gunMgr = GunMgr.Get();
        gunMgr.panelGunList[seatId].AddLuckyDisk(new LuckyDiskInfo(score, desType, isCrit), 0);
        if (!gunMgr.panelGunList[seatId].isShowingLuckyDisk)
        {
            gunMgr.panelGunList[seatId].ShowLuckyDisk();
        }
    }

    //播放boss鱼死亡动画
    private IEnumerator PlayBosFishDieAnimBeforeDrop(int fishIndex, int animType, long moneyCount, int gunID, Action dropAction)
    {
        //同一帧出现多次同一条鱼的死亡，则一次有效
        if (lastFishIndex != 0 && lastFishIndex == fishIndex)
            yield break;

        // Lua opens the animation and returns its total length. The drop is held back for that
        // many seconds.
        float totalAnimTime = GlobalCSharpCallLua.Get().openAndPlayFishDieAnim(animType, moneyCount, gunID);
        lastFishIndex = fishIndex;
        yield return new WaitForSeconds(totalAnimTime);

        if (dropAction != null)
        {
            dropAction();
        }
    }
    #endregion

    #region 死亡动画结束

    /// <summary>
    /// Kills every listed fish that is still registered. Bomb type 11 adds a HUOZHONG effect for
    /// 1.8 at each fish. The default -1 kills without it.
    /// </summary>
    public void FishDieByBomb(OnUseBomb onUseBomb, int bombType = -1)
    {
        for (int i = 0; i < onUseBomb.Fishindex.Count; ++i)
        {
            FishBehaviour fish = GetFishById(onUseBomb.Fishindex[i]);
            if (fish != null)
            {
                if (bombType == 11)
                {
                    MB_Singleton<EffectMgr>.Get().CreatePrefab(fish.transform.position, EffectType.HUOZHONG_DIEFISH, 1.8f);
                }
                fish.Die();
            }


        }
    }


    /// <summary>
    /// Maps a boss type to the Lua death animation code, or -1 when the type has none. Variants
    /// share the base boss's code, so 海神银龙 and 银龙 both give 102.
    /// </summary>
    public int GetBossFishDieAnimType(FishBehaviour fish)
    {
        FishType type = (FishType)fish.fishType;
        int animType = -1;

        switch (type)
        {
            case FishType.银龙:
                animType = 102;
                break;
            case FishType.银龙加强版:
                animType = 102;
                break;
            case FishType.金龙:
                animType = 104;
                break;
            case FishType.金龙加强版:
                animType = 104;
                break;
            case FishType.金龙最强版:
                animType = 104;
                break;
            case FishType.章鱼博士:
                animType = 135;
                break;
            case FishType.人鱼女皇:
                animType = 136;
                break;
            case FishType.玄武:
                animType = 137;
                break;
            case FishType.牛魔王:
                animType = 138;
                break;
            case FishType.海神章鱼博士:
                animType = 135;
                break;
            case FishType.海神人鱼女皇:
                animType = 136;
                break;
            case FishType.海神玄武:
                animType = 137;
                break;
            case FishType.海神牛魔王:
                animType = 138;
                break;
            case FishType.海神银龙:
                animType = 102;
                break;
            case FishType.海神金龙:
                animType = 104;
                break;
            case FishType.至尊人鱼女皇:
                animType = 136;
                break;
            case FishType.至尊玄武:
                animType = 137;
                break;
            case FishType.至尊牛魔王:
                animType = 138;
                break;
            default:
                break;
        }

        return animType;
    }
    #endregion

    #region 大龙炮
    /// <summary>
    /// Kills the hit fish and then every live, on-screen fish whose fishType equals its
    /// contactFishType. A chain effect links each one to the source, and the full score is shown at
    /// each fish. An unknown contactFishType stops after the first fish, with no score label shown.
    /// </summary>
    public void DieBySameBomb(int seatId, FishBehaviour fish, long score)
    {
        fish.DieBySameBomb();
        fish.DieBySameBomb();
        //将其转换为屏幕上的坐标
        Vector3 p = Camera.main.WorldToScreenPoint(fish.transform.position);

        // Converts screen pixels to canvas units, the same way as in FishDie.
        p.x = p.x * ResolutionMgr.Get().canvasWidth / Screen.width;

        p.y = p.y * ResolutionMgr.Get().canvasHeight / Screen.height;

        FishInfo fishInfo = null;
        fishInfoMap.TryGetValue((FishType)fish.contactFishType, out fishInfo);
        if (fishInfo == null)
        {
            return;
        }

        FishScoreMgr.Get().CreateFishScore(seatId, p, score, false);

        foreach (KeyValuePair<int, FishBehaviour> item in fishMapWithId)
        {
            // Fish already dying, dead, hidden or off screen are left out, so they are neither
            // chained nor scored twice.
            if (item.Value.gameObject.activeInHierarchy && !item.Value.isOutScreen
                && !item.Value.isDying && !item.Value.isDead && item.Value.fishType == fish.contactFishType)
            {
                MB_Singleton<SameBombMgr>.Get().CreateSameBomb(fish.transform.position, item.Value);
                item.Value.DieBySameBomb();

                p = Camera.main.WorldToScreenPoint(item.Value.transform.position);
                p.x = p.x * ResolutionMgr.Get().canvasWidth / Screen.width;
                p.y = p.y * ResolutionMgr.Get().canvasHeight / Screen.height;
                FishScoreMgr.Get().CreateFishScore(seatId, p, score, false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Sets the freeze state on every registered fish, and its speed where it has a movement. The
    /// same call is used to freeze and to thaw.
    /// </summary>
    public void SetFrozen(bool bFrozen)
    {
        foreach (KeyValuePair<int, FishBehaviour> item in fishMapWithId)
        {
            FishBehaviour fishBehaviour = item.Value;
            fishBehaviour.SetFrozen(bFrozen);
            if (fishBehaviour.fishMovement != null)
            {
                fishBehaviour.fishMovement.SetSpeed(bFrozen);
            }
        }
    }

    /// <summary>
    /// Applies a speed to every fish except bosses (belongType 4) and fish without a movement.
    /// </summary>
    public void SetAllFishSpeed(float speed)
    {
        foreach (KeyValuePair<int, FishBehaviour> fish in fishMapWithId)
        {
            if (fish.Value.belongType == 4)
            {
                continue;
            }
            if (fish.Value.fishMovement != null)
                fish.Value.fishMovement.SetSpeed(speed);
        }
    }

    /// <summary>
    /// Starts a fish tide: it marks the tide, updates the local gun's mask, plays the arrival sound
    /// and pushes every non-boss fish to speed 10 so the screen clears.
    /// </summary>
    public void FishTideCome()
    {
        isYuChaoCome = true;
        if (GunMgr.Get() != null && GunMgr.Get().myGun != 0)
        {
            GunMgr.Get().panelGunList[GunMgr.Get().myGun - 1].HuoZHongMask(isYuChaoCome);
        }
        GlobalCSharpCallLua.Get().PlayAudio("fisharraycome");
        SetAllFishSpeed(10);
    }


    /// <summary>
    /// Returns one fish to the pool and removes it from both maps and from FishPathMgr. A boss's
    /// removal also stops both boss tracks.
    /// </summary>
    public void DespawnSingleFish(FishBehaviour fishBeaviour)
    {
        if (fishBeaviour.belongType == 4)
        {
            GlobalCSharpCallLua.Get().StopBGM("bossBgm0");
            GlobalCSharpCallLua.Get().StopBGM("bossBgm1");
        }
        fishPool.Despawn(fishBeaviour.transform);

        fishMapWithId.Remove(fishBeaviour.fishIndex);
        fishMapWithObj.Remove(fishBeaviour.gameObject);
        FishPathMgr.Get().DespawnSingleMovement(fishBeaviour.fishMovement);

    }

    /// <summary>
    /// Full reset. StopAllCoroutines first cancels pending formation spawns, delayed disks and boss
    /// animations, so none can spawn into or reference the cleared maps. Invoke calls such as
    /// ResetAutoAndSuoDing are not coroutines and still fire.
    /// </summary>
    public void DespawnAllFish()
    {
        StopAllCoroutines();
        foreach (var item in fishMapWithId)
        {
            if (item.Value.belongType == 4)
            {
                GlobalCSharpCallLua.Get().StopBGM("bossBgm0");
                GlobalCSharpCallLua.Get().StopBGM("bossBgm1");
            }
            fishPool.Despawn(item.Value.transform);

            FishPathMgr.Get().DespawnSingleMovement(item.Value.fishMovement);
        }
        // The maps are cleared after the loop, since removing entries inside the foreach would
        // throw.
        fishMapWithObj.Clear();

        fishMapWithId.Clear();
        YuLeiBoomEffect.Clear();
    }

    /// <summary>
    /// Sweeps every fish except bosses (belongType 4). Keys are collected first and removed
    /// afterwards, so neither dictionary changes while it is being enumerated. Coroutines keep
    /// running, so formation subs already scheduled go on spawning.
    /// </summary>
    public void DespawnAllFish2()
    {

        List<int> ids = new List<int>();
        List<GameObject> ids2 = new List<GameObject>();

        foreach (var item in fishMapWithId)
        {
            if (item.Value.belongType != 4)
            {
                fishPool.Despawn(item.Value.transform);
                FishPathMgr.Get().DespawnSingleMovement(item.Value.fishMovement);
                ids.Add(item.Key);
            }

        }

        foreach (var y in ids)
        {
            fishMapWithId.Remove(y);
        }

        foreach (var item in fishMapWithObj)
        {
            if (item.Value.belongType != 4)
            {
                ids2.Add(item.Key);
            }

        }

        foreach (var y in ids2)
        {
            fishMapWithObj.Remove(y);
        }
    }
    #region 长鱼获取和碰撞
    /// <summary>
    /// Returns null for an unknown index.
    /// </summary>
    public FishBehaviour GetFishById(int fishId)
    {
        FishBehaviour fish = null;

        fishMapWithId.TryGetValue(fishId, out fish);

        return fish;
    }

    /// <summary>
    /// Returns null when the object is not a registered fish.
    /// </summary>
    public FishBehaviour GetFishByObj(GameObject obj)
    {
        FishBehaviour fish = null;

        fishMapWithObj.TryGetValue(obj, out fish);

        return fish;
    }

    /// <summary>
    /// Returns a draw order for a new fish. A per-type counter steps 0, 2, … 98, 100 and then wraps
    /// to 0, and the type's sortLayer × 200 is added. With sortLayer 3 the orders run from 600 to
    /// 700, so a layer's fish never overlap the next layer's band.
    /// </summary>
    public int GetFishOrder(FishType fishType)
    {
        int cur = 0;
        if (fishOrderDic.TryGetValue(fishType, out cur))
        {
            if (cur < 99)
            {
                cur = cur + 2;
            }
            else
            {
                cur = 0;
            }
        }
        else
        {
            cur = 0;
        }

        fishOrderDic[fishType] = cur;

        FishInfo fishInfo = null;

        if (fishInfoMap.TryGetValue(fishType, out fishInfo))
        {
            cur = fishInfo.sortLayer * 200 + cur;
        }
        return cur;
    }
    #endregion

    #region 使用技能&碰撞检测
    /// <summary>
    /// Fires a gun skill for the seat. Skins 1 and 5 use the rectangle test and report the hits at
    /// once. Every other skin uses the sector test, which reports its own hits. The gun state is
    /// reset 4.5 seconds later.
    /// </summary>
    public void UseSkill(int seatid, Vector3 gunPos, Vector3 firePos, int pifuId)
    {
        if (pifuId == 1 || pifuId == 5)
        {
            List<int> fishIndexs = RectangleCollider(seatid, gunPos, firePos, SkinIndexMgr.Get().gunMall[seatid - 1].posX);
            GunMgr.Get().HitFishToService(-1, fishIndexs.Count, fishIndexs);
        }
        else
        {
            ShanXingCoiilder(seatid, gunPos, firePos);
        }

        // Invoke finds the method by name, so renaming ResetAutoAndSuoDing would make this call
        // silently do nothing.
        Invoke("ResetAutoAndSuoDing", 4.5f);
    }

    /// <summary>
    /// Returns the gun to normal firing after a skill. Auto fire continues only if it was already
    /// on. When serverTime is above 0, the lock moves to the live fish with the highest rate and is
    /// reported to the server.
    /// </summary>
    public void ResetAutoAndSuoDing()
    {
        GunMgr.Get().banTouch.SetActive(false);
        GunMgr.Get().bCanFire = true;
        GunMgr.Get().bUseSkill = false;
        Debug.LogWarning("ResetAutoAndSuoDing, not using skill");
        GunMgr.Get().bRatateBySkill = false;
        if (!GunMgr.Get().isAuto)
        {
            GunMgr.Get().StopFaPao();
        }

        if (GunMgr.Get().serverTime <= 0)
        {
            return;
        }

        // With no fish on screen the lock's first check unlocks, and the unlock searches each second.
        FishBehaviour fish = SelectRateMaxFish();
        GunMgr.Get().SelfOnLockFish(fish);

        if (fish != null) GunMgr.Get().LockFishToService(fish.fishIndex);

        SetSuoDing(false);
    }

    /// <summary>
    /// Returns the indices of fish inside a strip ahead of the gun. For each fish it splits the
    /// gun-to-fish distance into a sideways part (sin of the angle) and a forward part (cos). At
    /// distance 10 and 30 degrees these are 5 and about 8.66, so the fish is hit when xDistance
    /// exceeds 5.
    /// </summary>
    public List<int> RectangleCollider(int seatid, Vector3 gunPos, Vector3 firePos, float xDistance)
    {
        List<FishBehaviour> fishes = new List<FishBehaviour>();
        List<int> fishIndexs = new List<int>();

        //遍历所有鱼
        foreach (var item in fishMapWithId)
        {
            //获取鱼的位置
            Vector3 fishPos = (item.Value).gameObject.transform.position;
            // Only the fish's z is flattened. gunPos and firePos are expected to lie in the same
            // plane already.
            fishPos.z = 0;

            //计算鱼与枪管的直线距离
            float distance1 = Vector3.Distance(gunPos, fishPos);

            //计算枪管与发射方向的向量
            Vector3 gunVector = firePos - gunPos;
            //计算枪管与鱼的向量
            Vector3 gunToFishVector = fishPos - gunPos;

            //计算枪管与发射方向的向量夹角
            float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(gunVector.normalized, gunToFishVector.normalized), -1f, 1f)) * Mathf.Rad2Deg;//弧度=》角度

            //sin = 对边距离比斜边
            float xDistance1 = Mathf.Sin((Mathf.PI / 180) * angle) * distance1;
            //cos = 临边距离比斜边
            float yDistance1 = Mathf.Cos((Mathf.PI / 180) * angle) * distance1;

            // Only fish ahead of the gun (angle below 90°) count.
            if (xDistance1 < xDistance && yDistance1 > 0) //横向的距离小于固定的距离
            {
                fishes.Add(item.Value);
                fishIndexs.Add(item.Value.fishIndex);
            }
        }
        // The indices are only returned. The caller reports them.
        return fishIndexs;
    }

    /// <summary>
    /// Rabbit skill hit test. data holds x and y offsets from the screen centre. On a 1920×1080
    /// screen, x 100 and y −50 give the screen point (1060, 490), which is converted to world
    /// space. Every fish closer than distan takes damage.
    /// </summary>
    public void CircleCollider(string data, float distan)
    {
        JsonObject skillInfo = SimpleJson.SimpleJson.DeserializeObject(data) as JsonObject;
        Vector3 endPos = Camera.main.ScreenToWorldPoint(new Vector3(Utilss.GetFloat(skillInfo, "x") + Screen.width * 0.5f, Utilss.GetFloat(skillInfo, "y") + Screen.height * 0.5f, 0.0f));
        List<FishBehaviour> fishes = new List<FishBehaviour>();
        List<int> fishIndexs = new List<int>();
        //遍历所有鱼
        foreach (var item in fishMapWithId)
        {
            Vector3 fishPos = (item.Value).gameObject.transform.position;
            fishPos.z = 0;
            endPos.z = 0;
            float distance = Vector3.Distance(endPos, fishPos);
            if (distance < distan)
            {
                fishes.Add(item.Value);
                fishIndexs.Add(item.Value.fishIndex);
                item.Value.TakeDamage();
            }
        }

        // The rabbit skill reports every fish inside the circle, even when the list is empty.
        MB_Singleton<NetManager>.Get().FishSkillCommitToS((int)FishSkillType.Rabbit, fishIndexs);
    }

    /// <summary>
    /// Sector hit test for the seat's skin. A fish counts when it is closer than the skin's
    /// distance and within its angle of the fire direction on either side, so an angle of 30 covers
    /// a 60-degree wedge. The result goes to the server with owner passed through.
    /// </summary>
    public void ShanXingCoiilder(int seatid, Vector3 gunPos, Vector3 firePos, long owner = -1)
    {
        List<FishBehaviour> fishes = new List<FishBehaviour>();//扇形碰撞的鱼集合
        List<int> fishIndexs = new List<int>();

        //遍历所有鱼
        foreach (var item in fishMapWithId)
        {
            //获取鱼的位置
            Vector3 fishPos = (item.Value).gameObject.transform.position;
            fishPos.z = 0;

            //计算鱼与枪管的直线距离
            float distance1 = Vector3.Distance(gunPos, fishPos);

            //计算枪管与发射方向的向量
            Vector3 gunVector = firePos - gunPos;
            //计算枪管与鱼的向量
            Vector3 gunToFishVector = fishPos - gunPos;

            //计算枪管与发射方向的向量夹角
            float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(gunVector.normalized, gunToFishVector.normalized), -1f, 1f)) * Mathf.Rad2Deg;//弧度=》角度

            //计算鱼到枪管的距离小于扇形的半径，而且处于扇形的角度范围内
            if (distance1 < SkinIndexMgr.Get().gunMall[seatid - 1].distance && angle < SkinIndexMgr.Get().gunMall[seatid - 1].angle)
            {
                fishes.Add(item.Value);
                fishIndexs.Add(item.Value.fishIndex);
            }
        }

        GunMgr.Get().HitFishToService(-1, fishes.Count, fishIndexs, owner);
    }

    /// <summary>
    /// Picks the live, on-screen fish with the highest rate, or null when none remains. The loop
    /// carries the larger of each adjacent pair forward in temp, so on a tie the earlier fish wins.
    /// Rates 5, 9, 9 give the fish at position 1.
    /// </summary>
    public FishBehaviour SelectRateMaxFish()
    {
        FishBehaviour maxFish = null;
        List<FishBehaviour> temp = new List<FishBehaviour>();

        foreach (var fish in fishMapWithId)
        {
            if (!fish.Value.isDead && !fish.Value.isDying && !fish.Value.isOutScreen)
                temp.Add(fish.Value);
        }

        if (temp.Count == 1)
        {
            maxFish = temp[0];
            return maxFish;
        }

        for (int i = 1; i < temp.Count; i++)
        {
            if (temp[i].rate > temp[i - 1].rate)
            {
                maxFish = temp[i];
            }
            else
            {
                temp[i] = temp[i - 1];
                maxFish = temp[i];
            }

        }
        return maxFish;
    }

    /// <summary>
    /// Hides the lock marker on every registered fish.
    /// </summary>
    public void NoSuoDing()
    {
        foreach (var fish in fishMapWithId)
        {
            fish.Value.suodingObj.SetActive(false);
        }
    }

    /// <summary>
    /// With true, a marker is shown on each fish of rate 60 or more, and markers already showing
    /// stay on. With false, a fish keeps its marker only if some gun's lockFish is that fish. The
    /// inner loop breaks at the first match, so a later gun locking elsewhere cannot hide it again.
    /// </summary>
    public void SetSuoDing(bool bSuoDing)
    {
        foreach (var fish in fishMapWithId)
        {
            if (bSuoDing)
            {
                if (fish.Value.rate >= 60)
                {
                    fish.Value.suodingObj.SetActive(true);
                }
            }
            else
            {
                GunBehaviour[] gunBehaviours = GunMgr.Get().panelGunList;
                foreach (GunBehaviour item in gunBehaviours)
                {
                    if (item != null)
                    {

                        if (item.lockFish == null)
                        {
                            fish.Value.suodingObj.SetActive(false);
                        }
                        else if (item.lockFish == fish.Value)
                        {
                            fish.Value.suodingObj.SetActive(true);
                            break;
                        }
                        else
                        {
                            fish.Value.suodingObj.SetActive(false);
                        }
                    }

                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Deactivates the effect object two seconds later. It is not returned to any pool.
    /// </summary>
    IEnumerator HideYuLeiBoomEffect(GameObject go)
    {
        yield return new WaitForSeconds(2);
        go.SetActive(false);
    }
}
}
