using System;
using System.Collections;
using System.Collections.Generic;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A seat's gun ("DownUI/Gun1", "DownUI/Gun2", "UpUI/Gun3", "UpUI/Gun4" under GunMgr; GunMgr.panelGunList holds
/// them by 0-based seat): the barrel's aim, firing, locking, the lucky disk, the tinder button and the skill
/// cannons. Its parts are set in the scene.
/// </summary>
public class GunBehaviour : MonoBehaviour
{
    /// <summary>The display slot 1..4 (the GunN object); 3 and 4 are the upper guns, which face down.</summary>
    public int posIndex;
    /// <summary>The rotating barrel; its local z angle is the gun's angle.</summary>
    public GameObject gunObj;
    /// <summary>The muzzle point.</summary>
    public Transform firePosition;
    /// <summary>The lucky disk shown for a big kill.</summary>
    public GameObject luckyDisk;
    /// <summary>The tinder (火种) button.</summary>
    public GameObject huoZhongObj;
    /// <summary>The battery skill's button.</summary>
    public GameObject skillAnNiu;
    /// <summary>The skill cannon the gun holds while a skill fish's skill is equipped.</summary>
    public BaseFunctionCannon skillCannon;

    /// <summary>The 1-based gun number (SeatID + 1).</summary>
    [HideInInspector]
    public int index;
    [HideInInspector]
    public int uid;
    [HideInInspector]
    public bool isSelf;
    [HideInInspector]
    public GunUserBehaviour gunUserInfo;
    /// <summary>The bet per shot.</summary>
    [HideInInspector]
    public int curGunValue;
    /// <summary>The barrel's current angle (local z, degrees).</summary>
    [HideInInspector]
    public float rotateAngel;
    [HideInInspector]
    public bool bIsLocking;
    [HideInInspector]
    public FishBehaviour lockFish;
    /// <summary>The fish a hosted seat follows ("FolowTarget").</summary>
    [HideInInspector]
    public FishBehaviour followFish;
    [HideInInspector]
    public bool isShowingLuckyDisk;

    NetObject player;
    int rageState;
    readonly Queue<LuckyDiskInfo> luckyDisks = new Queue<LuckyDiskInfo>();

    /// <summary>The seat's player (null when the seat is empty).</summary>
    public NetObject uidObj
    {
        get { return player; }
    }

    /// <summary>The rage (变身) multiplier, 0 when none.</summary>
    public int RageState
    {
        get { return rageState; }
    }

    public void InitHandle()
    {
        // TODO(issue 5): follow the seat player's properties the gun shows (its bet "BulletValue", rage, skin).
    }

    /// <summary>Seats the player (null empties the seat): the gun shows only while it has a player.</summary>
    public void Set(int uid, NetObject player)
    {
        this.uid = uid;
        this.player = player;
        if (player != null)
        {
            curGunValue = player.GetInt("BulletValue");
        }
        gameObject.SetActive(player != null);
    }

    public void Clear()
    {
        player = null;
        uid = 0;
        lockFish = null;
        followFish = null;
        bIsLocking = false;
        CloseLuckyDisk();
    }

    /// <summary>Aims the barrel at the touched screen point; the new angle.</summary>
    public float CaculateGunDirection(PointerEventData eventData)
    {
        Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));
        AimAt(target);
        return rotateAngel;
    }

    /// <summary>Turns the barrel towards a world point (0 degrees = up the screen, counter-clockwise positive, in
    /// the barrel's parent's frame).</summary>
    void AimAt(Vector3 target)
    {
        if (gunObj == null)
        {
            return;
        }
        Vector3 from = gunObj.transform.position;
        float worldAngle = Mathf.Atan2(-(target.x - from.x), target.y - from.y) * Mathf.Rad2Deg;
        Transform parent = gunObj.transform.parent;
        rotateAngel = worldAngle - (parent != null ? parent.eulerAngles.z : 0);
        gunObj.transform.localEulerAngles = new Vector3(0, 0, rotateAngel);
    }

    /// <summary>Fires one shot: gunId is 1-based, angle the barrel's angle; isMine false for other seats' shots
    /// replayed from the server, with their bulletId (0 = none).</summary>
    public void DoFire(int gunId, float angle, bool isBackRow, bool isMine = true, int bulletId = 0)
    {
        rotateAngel = angle;
        if (gunObj != null)
        {
            gunObj.transform.localEulerAngles = new Vector3(0, 0, angle);
        }
        BulletMgr.Get().Fire(this, gunId, angle, isBackRow, isMine, bulletId);
        // TODO(issue 5): the fire look and sound; the local player's shot is told to the server.
    }

    /// <summary>Steps the bet down to the largest of steps ('_'-separated, ascending) the coins cover; false
    /// when none fits.</summary>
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
        curGunValue = best;
        return true;
    }

    /// <summary>The Huolong room: the bet goes back to the room's minimum.</summary>
    public void ChangeCurGunValueHuolong(int minBV)
    {
        curGunValue = minBV;
    }

    public void SetRageState(int state)
    {
        rageState = state;
        // TODO(issue 5): the rage form's look.
    }

    /// <summary>Locks the fish: the barrel turns to it at once.</summary>
    public void LockFish(FishBehaviour fish)
    {
        lockFish = fish;
        if (fish != null)
        {
            AimAt(fish.transform.position);
        }
        // TODO(issue 5): show the lock line/marker and keep aiming at the fish while it is locked.
    }

    public void UnLockFish()
    {
        lockFish = null;
        // TODO(issue 5): hide the lock line/marker.
    }

    /// <summary>A hosted seat's aim follows the fish: the barrel turns to it at once.</summary>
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
        // TODO(issue 5): show or hide the auto-fire effect.
    }

    /// <summary>The battery (skin) skill's effect.</summary>
    public void PlaySkillVFX()
    {
        // TODO(issue 5): play the skin skill's effect.
    }

    /// <summary>Shakes (or stops) the dice.</summary>
    public void setShakeTouzi(bool shake)
    {
        // TODO(issue 5): the dice shake.
    }

    public void OnUseSkill(string skillId)
    {
        // TODO(issue 5): the skill's look on this gun.
    }

    public void OnStopSkill(string skillId)
    {
        // TODO(issue 5): end the skill's look on this gun.
    }

    public void OnTrialAutoFire(bool trial)
    {
        // TODO(issue 5): show the trial auto-fire state.
    }

    public void OnTrialAutoFireTimer(string time)
    {
        // TODO(issue 5): show the trial auto-fire time left.
    }

    // the lucky disk

    /// <summary>Queues a lucky disk (the second argument is always 0).</summary>
    public void AddLuckyDisk(LuckyDiskInfo info, int arg)
    {
        luckyDisks.Enqueue(info);
    }

    /// <summary>Shows the next queued lucky disk.</summary>
    public void ShowLuckyDisk()
    {
        if (luckyDisks.Count == 0)
        {
            return;
        }
        isShowingLuckyDisk = true;
        if (luckyDisk != null)
        {
            luckyDisk.SetActive(true);
        }
        // TODO(issue 4/5): show the dequeued disk's score (by its type and crit), hide it after its time, then show
        // the next queued one; isShowingLuckyDisk stays true until the queue is empty.
    }

    public void CloseLuckyDisk()
    {
        luckyDisks.Clear();
        isShowingLuckyDisk = false;
        if (luckyDisk != null)
        {
            luckyDisk.SetActive(false);
        }
    }

    // the tinder button

    /// <summary>Shows the tinder button with the tinder count.</summary>
    public void ShowHuoZhong(int count)
    {
        if (huoZhongObj != null)
        {
            huoZhongObj.SetActive(count > 0);
        }
        // TODO(issue 5): show count on the button.
    }

    /// <summary>Masks the tinder button (during a fish tide) or unmasks it.</summary>
    public void HuoZHongMask(bool mask)
    {
        // TODO(issue 5): the mask over the tinder button.
    }

    // the skill cannons

    /// <summary>Flies the skill cannon of type (FishSkillType) from `from` (the fish) to `to` (the gun) and calls
    /// onArrived when it is there.</summary>
    public void CreateSkillCannonMove(int type, int n, Vector3 from, Vector3 to, Action onArrived, bool isMine)
    {
        // TODO(issue 5): the cannon's flight (for Rabbit through EffectMgr.CreateRobbitYan); for now it is there at
        // once.
        if (onArrived != null)
        {
            onArrived();
        }
    }

    /// <summary>Moves the normal cannon out of (or back into) the way of the skill cannon, then calls onDone.</summary>
    public void MoveUpDownNormalCannon(bool b, Action onDone = null, Transform skillCannon = null)
    {
        // TODO(issue 5): the normal cannon's move; for now onDone runs at once.
        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>Uses the equipped skill cannon: Eat fires the TongBao projectile, Missile opens, refreshes or aims
    /// the beam.</summary>
    public void UseSkillCannonSkill(int type, bool isMine, bool backRow, float angle, bool isOpenOrRefresh, bool isGunLive)
    {
        // TODO(issue 5): Missile → XKBullentBehaviour.StartFire(angle, backRow, isOpenOrRefresh, isGunLive); Eat →
        // TBBullentBehaviour.Fire(angle, backRow); the local player's calls pass angle 0, so the aim comes from
        // rotateAngel.
    }

    /// <summary>Takes the skill cannon off the gun.</summary>
    public void ResetSkillGun()
    {
        if (skillCannon != null)
        {
            skillCannon.gameObject.SetActive(false);
        }
        // TODO(issue 5): bring the normal cannon back.
    }

    /// <summary>Shows the rabbit skill's gold.</summary>
    public IEnumerator RobbitNumUpdate(int gold)
    {
        // TODO(issue 5): show gold on the rabbit cannon.
        yield break;
    }

    /// <summary>The rabbit cannon's firing animation.</summary>
    public IEnumerator RobbitFashe()
    {
        // TODO(issue 5): the rabbit cannon's fire animation.
        yield break;
    }

    /// <summary>Puts the rabbit cannon (type 3) at pos.</summary>
    public void InstantiateRobbitCannon(int type, Vector3 pos)
    {
        // TODO(issue 5): create the rabbit cannon at pos.
    }
}
