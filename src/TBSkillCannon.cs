using System.Collections.Generic;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using NorvaBex.GameClient.Network;
using UnityEngine;

/// <summary>
/// The TongBao (通宝龟, FishSkillType.Eat) cannon: it owns the bouncing TBBullentBehaviour and reports the fish the
/// projectile hits.
/// </summary>
public class TBSkillCannon : BaseFunctionCannon
{
    // TODO(issue 5): drive the projectile's states (TBBullentBehaviour.Init, ShowRotateEffect, ShowPrepareFireEffect,
    // ShowFiringEffect, isRotate, isPrepareFiring, Fire) from GunBehaviour.UseSkillCannonSkill.

    /// <summary>The local player's projectile hit a fish: report it as a skill kill.</summary>
    public void BulletHitFish(Vector3 bulletPos, GameObject fishObj)
    {
        FishBehaviour fish = FishMgr.Get() != null ? FishMgr.Get().GetFishByObj(fishObj) : null;
        if (fish == null || fish.isDead || fish.isDying)
        {
            return;
        }
        MB_Singleton<NetManager>.Get().FishSkillCommitToS((int)FishSkillType.Eat, new List<int> { fish.fishIndex });
    }
}
