using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Google.Protobuf;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using NorvaBex.GameClient.Network;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A seat's gun ("DownUI/Gun1", "DownUI/Gun2", "UpUI/Gun3", "UpUI/Gun4" under GunMgr; GunMgr.panelGunList holds
/// them by 0-based seat): the barrel's aim, firing, locking, the lucky disk, the tinder button and the skill
/// cannons. Its parts are set in the scene; the upper guns are turned 180 degrees, so a seat's angle (the barrel's
/// local z angle, 0 = away from its own edge) is the same number on every client.
/// </summary>
public class GunBehaviour : MonoBehaviour
{
    const float LuckyDiskTime = 3f;
    const float NormalCannonMove = 0.3f;

    /// <summary>
    /// The display slot 1..4 (the GunN object); 3 and 4 are the upper guns, which face down.
    /// </summary>
    public int posIndex;
    /// <summary>
    /// The rotating barrel (the normal cannon); its local z angle is the gun's angle.
    /// </summary>
    public GameObject gunObj;
    /// <summary>
    /// The muzzle point.
    /// </summary>
    public Transform firePosition;
    /// <summary>
    /// The lucky disk shown for a big kill, and its score.
    /// </summary>
    public GameObject luckyDisk;
    public Text luckyDiskText;
    /// <summary>
    /// The tinder (火种) button, its count and the mask over it.
    /// </summary>
    public GameObject huoZhongObj;
    public Text huoZhongText;
    public GameObject huoZhongMask;
    /// <summary>
    /// The battery skill's button.
    /// </summary>
    public GameObject skillAnNiu;
    /// <summary>
    /// The bet per shot shown on the gun.
    /// </summary>
    public Text gunValueText;
    /// <summary>
    /// The looks: auto fire, the lock marker (on the locked fish), the battery skill, the dice, the rage
    /// form, a skill from Lua (its id) and the trial auto fire (its time left).
    /// </summary>
    public GameObject autoEffect;
    public GameObject lockObj;
    public GameObject skillVfx;
    public GameObject touziObj;
    public GameObject rageObj;
    public Text skillText;
    public Text trialAutoText;
    /// <summary>
    /// The skill fish's cannons the seat can take (hidden on the gun until then; the rabbit's is a plain
    /// BaseFunctionCannon).
    /// </summary>
    public TBSkillCannon tbCannon;
    public XKSkillCannon xkCannon;
    public BaseFunctionCannon robbitCannon;

    /// <summary>
    /// The skill cannon the gun holds while a skill fish's skill is equipped.
    /// </summary>
    [HideInInspector]
    public BaseFunctionCannon skillCannon;
    /// <summary>
    /// The 1-based gun number (SeatID + 1).
    /// </summary>
    [HideInInspector]
    public int index;
    [HideInInspector]
    public int uid;
    [HideInInspector]
    public bool isSelf;
    [HideInInspector]
    public GunUserBehaviour gunUserInfo;
    /// <summary>
    /// The bet per shot.
    /// </summary>
    [HideInInspector]
    public int curGunValue;
    /// <summary>
    /// The barrel's current angle (local z, degrees).
    /// </summary>
    [HideInInspector]
    public float rotateAngel;
    [HideInInspector]
    public bool bIsLocking;
    [HideInInspector]
    public FishBehaviour lockFish;
    /// <summary>
    /// The fish a hosted seat follows ("FolowTarget").
    /// </summary>
    [HideInInspector]
    public FishBehaviour followFish;
    [HideInInspector]
    public bool isShowingLuckyDisk;

    NetObject player;
    int rageState;
    readonly Queue<LuckyDiskInfo> luckyDisks = new Queue<LuckyDiskInfo>();
    BaseFunctionCannon[] cannons;
    Vector3 normalPos;
    Action robbitArrived;
    bool robbitMine;
    int robbitGold;
    int robbitResults;

    /// <summary>
    /// The seat's player (null when the seat is empty).
    /// </summary>
    public NetObject uidObj
    {
        get { return player; }
    }

    /// <summary>
    /// The rage (变身) multiplier, 0 when none.
    /// </summary>
    public int RageState
    {
        get { return rageState; }
    }

    void Awake()
    {
        normalPos = gunObj.transform.localPosition;
        cannons = new BaseFunctionCannon[] { null, tbCannon, xkCannon, robbitCannon };
    }

    /// <summary>
    /// Follows the seat player's bet ("BulletValue").
    /// </summary>
    public void InitHandle()
    {
        NetObjMgr.Instance.UnReg("BulletValue", OnBulletValue);
        NetObjMgr.Instance.RegProChanged("BulletValue", OnBulletValue);
    }

    void OnBulletValue(NetObject obj, string name)
    {
        if (obj == player)
        {
            SetGunValue(obj.GetInt("BulletValue"));
        }
    }

    void OnDestroy()
    {
        NetObjMgr.Instance.UnReg("BulletValue", OnBulletValue);
    }

    /// <summary>
    /// Seats the player (null empties the seat): the gun shows only while it has a player.
    /// </summary>
    public void Set(int uid, NetObject player)
    {
        this.uid = uid;
        this.player = player;
        if (player != null)
        {
            SetGunValue(player.GetInt("BulletValue"));
        }
        gameObject.SetActive(player != null);
    }

    void SetGunValue(int value)
    {
        curGunValue = value;
        if (gunValueText != null)
        {
            gunValueText.text = value.ToString();
        }
    }

    public void Clear()
    {
        player = null;
        uid = 0;
        UnLockFish();
        followFish = null;
        bIsLocking = false;
        CloseLuckyDisk();
    }

    /// <summary>
    /// While a fish is locked the barrel keeps turning to it and the lock marker sits on it.
    /// </summary>
    void Update()
    {
        bool locked = lockFish != null && lockFish.gameObject.activeInHierarchy && !lockFish.isDead && !lockFish.isDying;
        if (locked)
        {
            AimAt(lockFish.transform.position);
            lockObj.transform.position = lockFish.transform.position;
        }
        lockObj.SetActive(locked);
    }

    /// <summary>
    /// Aims the barrel at the touched screen point; the new angle.
    /// </summary>
    public float CaculateGunDirection(PointerEventData eventData)
    {
        Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));
        AimAt(target);
        return rotateAngel;
    }

    /// <summary>
    /// Turns the barrel towards a world point (0 degrees = up the screen, counter-clockwise positive, in
    /// the barrel's parent's frame) from the seat's place (the barrel's pivot when it is not moved away).
    /// </summary>
    void AimAt(Vector3 target)
    {
        Vector3 from = transform.TransformPoint(normalPos);
        float worldAngle = Mathf.Atan2(-(target.x - from.x), target.y - from.y) * Mathf.Rad2Deg;
        Transform parent = gunObj.transform.parent;
        float angle = worldAngle - (parent != null ? parent.eulerAngles.z : 0);
        rotateAngel = ((angle % 360) + 540) % 360 - 180;
        gunObj.transform.localEulerAngles = new Vector3(0, 0, rotateAngel);
    }

    /// <summary>
    /// Fires one shot: gunId is 1-based, angle the barrel's angle (isBackRow: the seat is across the table,
    /// which the upper guns' turn already gives); isMine false for other seats' shots replayed from the server, with
    /// their bulletId (0 = none). The local player's shot is told to the server (C2S_FIRE) with its bullet id.
    /// </summary>
    public void DoFire(int gunId, float angle, bool isBackRow, bool isMine = true, int bulletId = 0)
    {
        rotateAngel = angle;
        gunObj.transform.localEulerAngles = new Vector3(0, 0, angle);
        int id = BulletMgr.Get().Fire(this, gunId, isMine, bulletId);
        if (isMine)
        {
            SyncFire fire = new SyncFire { Seatid = gunId - 1, Angle = angle, Bulletid = id };
            NetManager.Get().SendMsg((int)Cmd.C2S_FIRE, fire.ToByteArray());
        }
    }

    /// <summary>
    /// Steps the bet down to the largest of steps ('_'-separated, ascending) the coins cover; false
    /// when none fits.
    /// </summary>
    public bool ChangeCurGunValue(int coin, string steps)
    {
        int best = -1;
        foreach (string s in steps.Split('_'))
        {
            int v;
            if (int.TryParse(s, out v) && v <= coin && v > best)
            {
                best = v;
            }
        }
        if (best < 0)
        {
            return false;
        }
        StepGunValue(best);
        return true;
    }

    /// <summary>
    /// The Huolong room: the bet goes back to the room's minimum.
    /// </summary>
    public void ChangeCurGunValueHuolong(int minBV)
    {
        StepGunValue(minBV);
    }

    /// <summary>
    /// The player's own step-down: shown at once and told to the server, whose "BulletValue" then follows it.
    /// </summary>
    void StepGunValue(int value)
    {
        SetGunValue(value);
        NetManager.Get().SendMsg((int)Cmd.C2S_CHANGE_BULLET_VALUE, new JsonMessage { Value = value.ToString() }.ToByteArray());
    }

    public void SetRageState(int state)
    {
        rageState = state;
        rageObj.SetActive(state > 0);
    }

    /// <summary>
    /// Locks the fish: the barrel turns to it at once and follows it (Update); the gun is locking until
    /// UnLockFish (GunMgr unlocks other seats' guns by this when their shots come unlocked).
    /// </summary>
    public void LockFish(FishBehaviour fish)
    {
        lockFish = fish;
        if (fish != null)
        {
            bIsLocking = true;
            AimAt(fish.transform.position);
        }
    }

    public void UnLockFish()
    {
        lockFish = null;
        bIsLocking = false;
        lockObj.SetActive(false);
    }

    /// <summary>
    /// A hosted seat's aim follows the fish: the barrel turns to it at once.
    /// </summary>
    public void FollowFish(FishBehaviour fish)
    {
        followFish = fish;
        if (fish != null)
        {
            AimAt(fish.transform.position);
        }
    }

    public void ShowAutoEffect(bool show)
    {
        autoEffect.SetActive(show);
    }

    /// <summary>
    /// The battery (skin) skill's effect, shown while the skill plays.
    /// </summary>
    public void PlaySkillVFX()
    {
        skillVfx.SetActive(true);
        CancelInvoke("HideSkillVFX");
        Invoke("HideSkillVFX", 1.5f);
    }

    void HideSkillVFX()
    {
        skillVfx.SetActive(false);
    }

    /// <summary>
    /// Shakes (or stops) the dice.
    /// </summary>
    public void setShakeTouzi(bool shake)
    {
        touziObj.SetActive(shake);
    }

    /// <summary>
    /// A skill of the seat's player (from Lua) shows on the gun until it stops.
    /// </summary>
    public void OnUseSkill(string skillId)
    {
        skillText.text = skillId;
        skillText.gameObject.SetActive(true);
    }

    public void OnStopSkill(string skillId)
    {
        if (skillText.text == skillId)
        {
            skillText.gameObject.SetActive(false);
        }
    }

    public void OnTrialAutoFire(bool trial)
    {
        trialAutoText.gameObject.SetActive(trial);
    }

    /// <summary>
    /// The trial auto fire's time left.
    /// </summary>
    public void OnTrialAutoFireTimer(string time)
    {
        trialAutoText.text = time;
    }

    // the lucky disk

    /// <summary>
    /// Queues a lucky disk (the second argument is always 0).
    /// </summary>
    public void AddLuckyDisk(LuckyDiskInfo info, int arg)
    {
        luckyDisks.Enqueue(info);
    }

    /// <summary>
    /// Shows the next queued lucky disk for LuckyDiskTime, then the next one; the disk closes when the
    /// queue is empty.
    /// </summary>
    public void ShowLuckyDisk()
    {
        if (luckyDisks.Count == 0)
        {
            CloseLuckyDisk();
            return;
        }
        LuckyDiskInfo info = luckyDisks.Dequeue();
        isShowingLuckyDisk = true;
        luckyDisk.SetActive(true);
        luckyDiskText.text = (info.isCrit ? "暴击 " : "") + info.score;
        CancelInvoke("ShowLuckyDisk");
        Invoke("ShowLuckyDisk", LuckyDiskTime);
    }

    public void CloseLuckyDisk()
    {
        luckyDisks.Clear();
        isShowingLuckyDisk = false;
        CancelInvoke("ShowLuckyDisk");
        luckyDisk.SetActive(false);
    }

    // the tinder button

    /// <summary>
    /// Shows the tinder button with the tinder count.
    /// </summary>
    public void ShowHuoZhong(int count)
    {
        huoZhongObj.SetActive(count > 0);
        huoZhongText.text = count.ToString();
    }

    /// <summary>
    /// Masks the tinder button (during a fish tide) or unmasks it.
    /// </summary>
    public void HuoZHongMask(bool mask)
    {
        huoZhongMask.SetActive(mask);
    }

    // the skill cannons

    /// <summary>
    /// Flies the skill cannon of type (FishSkillType) from `from` (the fish) to `to` (the gun) in n seconds
    /// and calls onArrived when it is there; the rabbit comes through EffectMgr's smoke, which puts it in place
    /// (InstantiateRobbitCannon).
    /// </summary>
    public void CreateSkillCannonMove(int type, int n, Vector3 from, Vector3 to, Action onArrived, bool isMine)
    {
        if (type == (int)FishSkillType.Rabbit)
        {
            robbitArrived = onArrived;
            robbitMine = isMine;
            StartCoroutine(EffectMgr.Get().CreateRobbitYan(from, to, this, isMine));
            return;
        }
        TakeCannon(type, isMine, from).transform.DOMove(to, n).OnComplete(() =>
        {
            if (onArrived != null)
            {
                onArrived();
            }
        });
    }

    /// <summary>
    /// The seat's cannon of type put at pos, shown and made ready.
    /// </summary>
    BaseFunctionCannon TakeCannon(int type, bool isMine, Vector3 pos)
    {
        skillCannon = cannons[type];
        skillCannon.skillType = type;
        skillCannon.seatId = index - 1;
        skillCannon.isPlayer = isMine;
        skillCannon.transform.position = pos;
        skillCannon.transform.localEulerAngles = Vector3.zero;
        skillCannon.gameObject.SetActive(true);
        skillCannon.Equip();
        robbitGold = 0;
        return skillCannon;
    }

    /// <summary>
    /// Without skillCannon, the normal cannon moves down out of the skill cannon's way; at the skill's end
    /// (the skill cannon given) it comes back up. onDone runs when the move is over. Both callers pass b true.
    /// </summary>
    public void MoveUpDownNormalCannon(bool b, Action onDone = null, Transform skillCannon = null)
    {
        Vector3 to = skillCannon == null ? normalPos + Vector3.down * 1.5f : normalPos;
        gunObj.transform.DOKill();
        gunObj.transform.DOLocalMove(to, NormalCannonMove).OnComplete(() =>
        {
            if (onDone != null)
            {
                onDone();
            }
        });
    }

    /// <summary>
    /// Uses the equipped skill cannon: Eat fires the TongBao projectile, Missile opens, refreshes or aims
    /// the beam. The local player's calls pass angle 0: the aim is the barrel's. A seat across the table is back
    /// row. Another seat's skill that arrives before its cannon is put on the gun at once and used a frame later,
    /// once the cannon's parts have started (their Start resets them).
    /// </summary>
    public void UseSkillCannonSkill(int type, bool isMine, bool backRow, float angle, bool isOpenOrRefresh, bool isGunLive)
    {
        BaseFunctionCannon cannon = cannons[type];
        backRow = backRow || posIndex >= 3;
        if (!cannon.gameObject.activeSelf)
        {
            if (isGunLive)
            {
                TakeCannon(type, isMine, transform.TransformPoint(normalPos));
                StartCoroutine(UseNextFrame(cannon, angle, backRow, isOpenOrRefresh));
            }
            return;
        }
        if (isMine)
        {
            angle = rotateAngel;
            GunMgr.Get().bIsFiringPeriod = true;
        }
        cannon.Use(angle, backRow, isOpenOrRefresh, isGunLive);
    }

    IEnumerator UseNextFrame(BaseFunctionCannon cannon, float angle, bool backRow, bool isOpenOrRefresh)
    {
        yield return null;
        cannon.Use(angle, backRow, isOpenOrRefresh, true);
    }

    /// <summary>
    /// Takes the skill cannon off the gun (stopping its flight in, so it does not arrive) and brings the
    /// normal cannon back.
    /// </summary>
    public void ResetSkillGun()
    {
        if (skillCannon != null)
        {
            skillCannon.transform.DOKill();
            skillCannon.gameObject.SetActive(false);
            skillCannon = null;
        }
        gunObj.transform.DOKill();
        gunObj.transform.localPosition = normalPos;
    }

    /// <summary>
    /// A rabbit skill's result (any seat): the cannon shows the gold won so far; 2 s after the last
    /// result the skill ends.
    /// </summary>
    public IEnumerator RobbitNumUpdate(int gold)
    {
        if (!robbitCannon.gameObject.activeSelf)
        {
            yield break;
        }
        robbitGold += gold;
        int result = ++robbitResults;
        robbitCannon.numText.text = robbitGold.ToString();
        yield return new WaitForSeconds(2f);
        if (result == robbitResults && robbitCannon.gameObject.activeSelf)
        {
            robbitCannon.OnSkillEnd();
        }
    }

    /// <summary>
    /// The rabbit cannon's firing: it swells for a moment.
    /// </summary>
    public IEnumerator RobbitFashe()
    {
        robbitCannon.transform.localScale = Vector3.one * 1.2f;
        yield return new WaitForSeconds(0.3f);
        robbitCannon.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Puts the rabbit cannon (type 3) at pos when its smoke clears: the skill is there.
    /// </summary>
    public void InstantiateRobbitCannon(int type, Vector3 pos)
    {
        TakeCannon(type, robbitMine, pos);
        if (robbitArrived != null)
        {
            robbitArrived();
            robbitArrived = null;
        }
    }
}
