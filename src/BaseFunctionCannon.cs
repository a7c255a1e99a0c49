using UnityEngine;

/// <summary>
/// Base of the skill fish's cannons (功能炮) a gun takes for a while: the TongBao (TBSkillCannon) and XuKong
/// (XKSkillCannon) cannons.
/// </summary>
public class BaseFunctionCannon : MonoBehaviour
{
    /// <summary>The owning seat, 0-based (GunMgr.panelGunList's index).</summary>
    [HideInInspector]
    public int seatId;
    /// <summary>True on the local player's own cannon.</summary>
    [HideInInspector]
    public bool isPlayer;

    /// <summary>The skill is over: the local player's gun can fire normally again.</summary>
    public virtual void OnSkillEnd()
    {
        if (isPlayer && GunMgr.Get() != null)
        {
            GunMgr gunMgr = GunMgr.Get();
            gunMgr.bIsEquipFuncCannon = false;
            gunMgr.bCanuseFuncFishSkill = false;
            gunMgr.bIsFiringPeriod = false;
            gunMgr.funcFuncSkillType = 0;
        }
        // TODO(issue 5): put the seat's gun back (GunBehaviour.ResetSkillGun / its normal cannon).
    }
}
