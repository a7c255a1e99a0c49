using System.Collections.Generic;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Network;
using SimpleJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the skill fish's cannons (功能炮) a gun takes for a while: the TongBao (TBSkillCannon) and XuKong
/// (XKSkillCannon) cannons, and the rabbit's, which is this class itself (the rabbit's bombs are EffectMgr's).
/// </summary>
public class BaseFunctionCannon : MonoBehaviour
{
    /// <summary>
    /// The number the cannon shows: the XuKong meter, the rabbit's gold.
    /// </summary>
    public Text numText;
    /// <summary>
    /// The skill (FishSkillType) and the owning seat, 0-based (GunMgr.panelGunList's index).
    /// </summary>
    [HideInInspector]
    public int skillType;
    [HideInInspector]
    public int seatId;
    /// <summary>
    /// True on the local player's own cannon.
    /// </summary>
    [HideInInspector]
    public bool isPlayer;

    /// <summary>
    /// The cannon is put on the gun: it gets ready.
    /// </summary>
    public virtual void Equip()
    {
        if (numText != null)
        {
            numText.text = "";
        }
    }

    /// <summary>
    /// The skill is used (GunBehaviour.UseSkillCannonSkill).
    /// </summary>
    public virtual void Use(float angle, bool backRow, bool isOpenOrRefresh, bool isGunLive)
    {
    }

    /// <summary>
    /// Tells the other seats (through the server, S2C_SKILL_INIT) the skill's use.
    /// </summary>
    public void SendToServeinit(float angle, bool backRow, bool isOpenOrRefresh, bool isGunLive)
    {
        JsonObject jo = new JsonObject();
        jo["seatId"] = seatId;
        jo["angle"] = angle;
        jo["backRow"] = backRow;
        jo["isOpenOrRefresh"] = isOpenOrRefresh;
        jo["isGunLive"] = isGunLive;
        MB_Singleton<NetManager>.Get().FishSkillInitToS(skillType, jo);
    }

    /// <summary>
    /// Reports the fish the skill hit (the list may be empty).
    /// </summary>
    public void SendToServeKillFish(List<int> fishIds)
    {
        MB_Singleton<NetManager>.Get().FishSkillCommitToS(skillType, fishIds);
    }

    /// <summary>
    /// The skill is over: the local player's gun can fire normally again, and the seat's gun takes the
    /// cannon off.
    /// </summary>
    public void OnSkillEnd()
    {
        GunMgr gunMgr = GunMgr.Get();
        if (isPlayer)
        {
            gunMgr.bIsEquipFuncCannon = false;
            gunMgr.bCanuseFuncFishSkill = false;
            gunMgr.bIsFiringPeriod = false;
            gunMgr.funcFuncSkillType = 0;
        }
        if (gunMgr.panelGunList[seatId] != null)
        {
            gunMgr.panelGunList[seatId].ResetSkillGun();
        }
    }
}
