/*
 * Spawns and retires short-lived visual effects from the pooled "Effect" set. EffectMgr maps an
 * EffectType to a prefab name and spawns it. Effects made by CreateEffect carry an Effect
 * component that moves itself to the given point and despawns after 2 s, while CreatePrefab times
 * its own despawn with a coroutine. The rabbit-bomb chain parses screen offsets from JSON, reports
 * them through NetManager when the seat is the main role's, then spawns one bomb per offset.
 * ShowTinder lays out one to four explosions by skill name, and FarmFishInfo is a plain record of
 * fields.
 */
using PathologicalGames;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace NorvaBex.GameClient.Fish
{
    public class Effect : MonoBehaviour
    {
        public void SetInfo(Vector3 pos)
        {
            transform.position = pos;
            // HideEffect is scheduled by its name as a string, so renaming that method would stop
            // the 2 s despawn without any compile error.
            Invoke("HideEffect", 2f);
        }

        void HideEffect()
        {
           EffectMgr.Get().DespawnEffect(transform);
        }

        void OnDespawned()
        {
            // PoolManager sends OnDespawned when the instance returns to the pool. Cancelling here
            // keeps a still-pending HideEffect from despawning the instance after it has been
            // reused.
            CancelInvoke("HideEffect");
        }

    }

    /// <summary>
    /// Registered in Awake, but effectPool is only fetched in Start, so CreateEffect and the other
    /// spawners need Start to have run.
    /// </summary>
    public class EffectMgr : MB_Singleton<EffectMgr>
    {
        SpawnPool effectPool;
        private void Awake()
        {
            SetInstance(this, false);
        }

        void Start()
        {
            effectPool = PoolManager.Pools["Effect"];
            Init();
        }

        /// <summary>
        /// Caps four prefabs, each with FIFO recycling: VFX_fish_die and RobbitBomb at 5,
        /// VFX_HuoZhong_Boom_1 at 4, and VFX_hedan_boom at 1, so a new hedan blast takes over the
        /// one still playing. Other prefabs keep the pool's own settings.
        /// </summary>
        public void Init()
        {
            Transform effectPrefab = effectPool.prefabs["VFX_fish_die"];
            PrefabPool pool = effectPool.GetPrefabPool(effectPrefab);
            SetPoolPara(pool, true, 5, true);

            effectPrefab = effectPool.prefabs["VFX_HuoZhong_Boom_1"];
            pool = effectPool.GetPrefabPool(effectPrefab);
            SetPoolPara(pool, true, 4, true);

            effectPrefab = effectPool.prefabs["VFX_hedan_boom"];
            pool = effectPool.GetPrefabPool(effectPrefab);
            SetPoolPara(pool, true, 1, true);

            effectPrefab = effectPool.prefabs["RobbitBomb"];
            pool = effectPool.GetPrefabPool(effectPrefab);
            SetPoolPara(pool, true, 5, true);
        }

        void SetPoolPara(PrefabPool pool, bool limitInstances, int limitAmount, bool limitFIFO)
        {
            pool.limitInstances = limitInstances;
            pool.limitAmount = limitAmount;
            pool.limitFIFO = limitFIFO;
        }
         
        /// <summary>
        /// The five EFFECT_HEDAN_BOM_n types share VFX_hedan_boom_01. The spawned prefab must carry
        /// an Effect component, which places it at pos and despawns it 2 s later.
        /// </summary>
        public void CreateEffect(Vector3 pos, EffectType effectType)
        {
            string effectName = string.Empty;
            switch (effectType)
            {
                case EffectType.BossBonusFishDieEffect:
                    effectName = "VFX_fish_die";
                    break;
                case EffectType.EFFECT_HUOZHONG:
                    effectName = "VFX_HuoZhong_Boom_1";
                    break;
                case EffectType.EFFECT_HEDAN_BOM:
                    effectName = "VFX_hedan_boom";
                    break;
                case EffectType.EFFECT_TONGBAOGUI_DEAD:
                    effectName = "Tongbaogui_siwangeffect";
                    break;
                case EffectType.EFFECT_TONGBAOGUI_HITFISH:
                    effectName = "Tongbaogui_jishaeffect";
                    break;
                case EffectType.EFFECT_TONGBAOGUI_PENGZHUANG:
                    effectName = "Tongbaogui_pengzhuangeffect";
                    break;
                case EffectType.EFFECT_ROBBITYAN:
                    effectName = "Baopotu_yidongeffect";
                    break;
                case EffectType.EFFECT_HEDAN_BOM_1:
                    effectName = "VFX_hedan_boom_01";
                    break;
                case EffectType.EFFECT_HEDAN_BOM_2:
                    effectName = "VFX_hedan_boom_01";
                    break;
                case EffectType.EFFECT_HEDAN_BOM_3:
                    effectName = "VFX_hedan_boom_01";
                    break;
                case EffectType.EFFECT_HEDAN_BOM_4:
                    effectName = "VFX_hedan_boom_01";
                    break;
                case EffectType.EFFECT_HEDAN_BOM_5:
                    effectName = "VFX_hedan_boom_01";
                    break;
                case EffectType.EFFECT_YULEI_BOOM:
                    effectName = "VFX_yulei_boom";
                    break;
                default:
                    effectName = string.Empty;
                    break;
            }

            if (effectName == string.Empty)
            {
                Debug.LogError(string.Format("effectType[{0}] not found", effectType.ToString()));
            }

            Transform effectPrefab = effectPool.prefabs[effectName];
            Transform root = effectPool.transform;
            Transform t = effectPool.Spawn(effectPrefab, root);
            Effect effect = t.GetComponent<Effect>();
            effect.SetInfo(pos);
        }

        /// <summary>
        /// Only EFFECT_ROBBITYAN and HUOZHONG_DIEFISH are mapped here. The instance is returned
        /// with its despawn already scheduled after destoryTime seconds, so the caller need not
        /// despawn it.
        /// </summary>
        public Transform CreatePrefab(Vector3 pos, EffectType effectType, float destoryTime)
        {
            string effectName = string.Empty;
            switch (effectType)
            {
                case EffectType.EFFECT_ROBBITYAN:
                    effectName = "Baopotu_yidongeffect";
                    break;
                case EffectType.HUOZHONG_DIEFISH:
                    effectName = "HuoZhongDieFish";
                    break;
                default:
                    effectName = string.Empty;
                    break;
            }

            if (effectName == string.Empty)
            {
                Debug.LogError(string.Format("effectType[{0}] not found", effectType.ToString()));
            }

            Transform effectPrefab = effectPool.prefabs[effectName];
            Transform root = effectPool.transform;
            Transform t = effectPool.Spawn(effectPrefab, root);
            t.transform.position = pos;
            StartCoroutine(DelayDespawnEffect(t, destoryTime));
            return t;
        }

        /// <summary>
        /// Runs as a coroutine on EffectMgr, so disabling or destroying this object stops it and
        /// leaves the instance spawned.
        /// </summary>
        public IEnumerator DelayDespawnEffect(Transform trans, float time)
        {
            yield return new WaitForSeconds(time);
            effectPool.Despawn(trans);
        }

        /// <summary>
        /// data must be a JSON array of objects with x, y and z; seatId indexes GunMgr's
        /// panelGunList directly. Only the main role's seat sends posList and seatId through
        /// FishSkillInitToS as the Rabbit skill. The bombs themselves play for every seat.
        /// </summary>
        public void CreatRobbitBombs(string data,int seatId)
        {
            SimpleJson.JsonArray lists = SimpleJson.SimpleJson.DeserializeObject(data) as SimpleJson.JsonArray;
            bool Mine = seatId == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0);
            StartCoroutine(GunMgr.Get().panelGunList[seatId].RobbitFashe());
            //同步发送
            if (Mine)
            {
                SimpleJson.JsonObject Btypelist = new SimpleJson.JsonObject();
                Btypelist["posList"] = lists;
                Btypelist["seatId"] = NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0);
                MB_Singleton<Network.NetManager>.Get().FishSkillInitToS((int)FishSkillType.Rabbit, Btypelist);
            }
            StartCoroutine(RobbitEffect(lists,Mine));
        }
        /// <summary>
        /// Waits 3 s, then spawns one RobbitBomb per entry every 0.5 s, with the sound after each
        /// wait, so n entries take 3 + 0.5 n seconds. x and y are pixel offsets from the screen
        /// centre: on a 1920 by 1080 screen, x -100 and y 50 give screen point (860, 590). A
        /// missing key reads as 0, and z goes to ScreenToWorldPoint as the distance from the
        /// camera.
        /// </summary>
        public IEnumerator RobbitEffect(SimpleJson.JsonArray ja,bool Mine)
        {
            yield return new WaitForSeconds(3);
            for (int i = 0; i < ja.Count; i++)
            {
                SimpleJson.JsonObject node = SimpleJson.SimpleJson.DeserializeObject(ja[i].ToString()) as SimpleJson.JsonObject;
                Transform effectPrefab = effectPool.prefabs["RobbitBomb"];
                Transform root = effectPool.transform;
                Transform t = effectPool.Spawn(effectPrefab, root);
                t.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Utilss.GetFloat(node, "x", 0) + Screen.width * 0.5f, Utilss.GetFloat(node, "y", 0) + Screen.height * 0.5f, Utilss.GetFloat(node, "z", 0)));
                t.GetComponent<RobbitBomb>().StartAni(Mine, node.ToString());
                yield return new WaitForSeconds(0.5f);
                GlobalCSharpCallLua.Get().PlayAudio("tuzi02");
            }
        }
        /// <summary>
        /// Timeline: smoke at startPos lasting 2 s; at 1.5 s, smoke at targetPos lasting 0.8 s; at
        /// 2 s, the gun's rabbit cannon at targetPos; at 2.5 s, the RobbitSelectPos UI opens for
        /// the main role only.
        /// </summary>
        public IEnumerator CreateRobbitYan(Vector3 startPos,Vector3 targetPos,GunBehaviour gunB,bool mine)
        {
            CreatePrefab(startPos, EffectType.EFFECT_ROBBITYAN, 2);
            GlobalCSharpCallLua.Get().PlayAudio("tuzi01");
            yield return new WaitForSeconds(1.5f);
            CreatePrefab(targetPos, EffectType.EFFECT_ROBBITYAN, 0.8f);
            GlobalCSharpCallLua.Get().PlayAudio("tuzi01");
            yield return new WaitForSeconds(0.5f);
            gunB.InstantiateRobbitCannon(3, targetPos);
            yield return new WaitForSeconds(0.5f);
            if (mine)
            {
                GlobalCSharpCallLua.Get().OpenUI("RobbitSelectPos", false, false);
            }
        }
        /// <summary>
        /// Called by Effect after its 2 s, and usable for any transform spawned from effectPool.
        /// </summary>
        public void DespawnEffect(Transform trans)
        {
            effectPool.Despawn(trans);
        }

        /// <summary>
        /// The coins of a skill's gold for seat seatId (0-based); GunMgr's IE_PlayBoomFishCoin calls it 1.5 s after
        /// a result. They are DropItemMgr's burst of coins from the screen centre, flying to the seat's gun.
        /// </summary>
        public void PlayBoomFishCoin(int seatId, int gold)
        {
            MB_Singleton<DropItemMgr>.Get().UnlockDropCoin(seatId, Vector3.zero, gold);
        }

        /// <summary>
        /// The skill name picks how many VFX_HuoZhong_Boom_1 blasts appear along the vertical axis.
        /// skill_tinder1 places one at 0, skill_tinder2 at +1 and -1, skill_tinder3 at -1, 0 and
        /// +1, and skill_tinder4 at -3, -1, +1 and +3. Four blasts just fit the cap of 4 set in
        /// Init, and any other name shows nothing.
        /// </summary>
        public void ShowTinder(OnStartTinder InStartTinder)
        {
            int Seatid = InStartTinder.Seatid + 1;
            switch (InStartTinder.Skill)
            {
                case "skill_tinder1":
                    CreateEffect(Vector3.zero, EffectType.EFFECT_HUOZHONG);
                    GlobalCSharpCallLua.Get().PlayAudio("huozhong1");
                    break;
                case "skill_tinder2":
                    CreateEffect(Vector3.up * 1, EffectType.EFFECT_HUOZHONG);
                    CreateEffect(Vector3.up * -1, EffectType.EFFECT_HUOZHONG);
                    GlobalCSharpCallLua.Get().PlayAudio("huozhong2");
                    break;
                case "skill_tinder3":
                    CreateEffect(Vector3.up * 1, EffectType.EFFECT_HUOZHONG);
                    CreateEffect(Vector3.zero, EffectType.EFFECT_HUOZHONG);
                    CreateEffect(Vector3.up * -1, EffectType.EFFECT_HUOZHONG);
                    GlobalCSharpCallLua.Get().PlayAudio("huozhong3");
                    break;
                case "skill_tinder4":
                    CreateEffect(Vector3.up * 3, EffectType.EFFECT_HUOZHONG);
                    CreateEffect(Vector3.up * -1, EffectType.EFFECT_HUOZHONG);
                    CreateEffect(Vector3.up * 1, EffectType.EFFECT_HUOZHONG);
                    CreateEffect(Vector3.up * -3, EffectType.EFFECT_HUOZHONG);
                    GlobalCSharpCallLua.Get().PlayAudio("huozhong4");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replays ShowTinder's four layouts on keys E, B, F and D, in that order.
        /// </summary>
        void TestHuoZhong()
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                CreateEffect(Vector3.zero, EffectType.EFFECT_HUOZHONG);
                GlobalCSharpCallLua.Get().PlayAudio("huozhong1");
            }

            if (Input.GetKeyDown(KeyCode.B))
            {
                CreateEffect(Vector3.up * 1, EffectType.EFFECT_HUOZHONG);
                CreateEffect(Vector3.up * -1, EffectType.EFFECT_HUOZHONG);
                GlobalCSharpCallLua.Get().PlayAudio("huozhong2");
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                CreateEffect(Vector3.up * 1, EffectType.EFFECT_HUOZHONG);
                CreateEffect(Vector3.zero, EffectType.EFFECT_HUOZHONG);
                CreateEffect(Vector3.up * -1, EffectType.EFFECT_HUOZHONG);
                GlobalCSharpCallLua.Get().PlayAudio("huozhong3");
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                CreateEffect(Vector3.up * 3, EffectType.EFFECT_HUOZHONG);
                CreateEffect(Vector3.up * -1, EffectType.EFFECT_HUOZHONG);
                CreateEffect(Vector3.up * 1, EffectType.EFFECT_HUOZHONG);
                CreateEffect(Vector3.up * -3, EffectType.EFFECT_HUOZHONG);
                GlobalCSharpCallLua.Get().PlayAudio("huozhong4");
            }
        }

        void TestHeDan()
        {
            // Key A spawns one VFX_hedan_boom at the world origin.
            if (Input.GetKeyDown(KeyCode.A))
            {
                CreateEffect(Vector3.zero, EffectType.EFFECT_HEDAN_BOM);
            }
        }

        void Update()
        {
        }
    }

    /// <summary>
    /// Public fields only, with no checks; any field left unset keeps the C# default of zero, null
    /// or false.
    /// </summary>
    public class FarmFishInfo
    {
        /// <summary>
        /// 鱼价格
        /// </summary>
        public int fishValue;
        /// <summary>
        /// 购买方式
        /// </summary>
        public int costType;
        /// <summary>
        /// 花费金额
        /// </summary>
        public int Cost;
        /// <summary>
        /// 主人id
        /// </summary>
        public string masterId;
        /// <summary>
        /// 主人名字
        /// </summary>
        public string masterName;
        /// <summary>
        /// 鱼名字
        /// </summary>
        public string fishName;
        /// <summary>
        /// 鱼种类
        /// </summary>
        public int fishType;
        /// <summary>
        /// 鱼是第几条
        /// </summary>
        public int fishId;
        /// <summary>
        /// 鱼被购买时间
        /// </summary>
        public long fishPutTime;
        /// <summary>
        /// 鱼持续时间
        /// </summary>
        public long fishDuration;
        /// <summary>
        /// 鱼的最大次数
        /// </summary>
        public int fishAllTimes;
        /// <summary>
        /// 鱼的被捕获次数
        /// </summary>
        public int fishCatchTimes;
        /// <summary>
        /// 鱼的大小
        /// </summary>
        public int fishSize;

        public bool canGetReward;
    }
}
