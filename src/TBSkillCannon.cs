using System.Collections;
using System.Collections.Generic;
using NorvaBex.GameClient.Fish;
using UnityEngine;

/// <summary>
/// The TongBao (通宝龟, FishSkillType.Eat) cannon: it owns the bouncing TBBullentBehaviour, fires it once, and
/// reports the fish the projectile hits.
/// </summary>
public class TBSkillCannon : BaseFunctionCannon
{
    public TBBullentBehaviour bullet;
    bool used;

    /// <summary>
    /// The projectile sits in the cannon, idling.
    /// </summary>
    public override void Equip()
    {
        used = false;
        bullet.transform.localPosition = Vector3.zero;
        bullet.gameObject.SetActive(true);
        bullet.Init();
    }

    /// <summary>
    /// The one shot: the local player's is told to the other seats; it is prepared for a second, then
    /// fired at angle.
    /// </summary>
    public override void Use(float angle, bool backRow, bool isOpenOrRefresh, bool isGunLive)
    {
        if (used)
        {
            return;
        }
        used = true;
        if (isPlayer)
        {
            SendToServeinit(angle, false, isOpenOrRefresh, isGunLive);
        }
        StartCoroutine(Fire(angle, backRow));
    }

    IEnumerator Fire(float angle, bool backRow)
    {
        bullet.isPrepareFiring = true;
        bullet.ShowPrepareFireEffect();
        yield return new WaitForSeconds(1f);
        bullet.ShowFiringEffect();
        bullet.Fire(angle, backRow);
    }

    /// <summary>
    /// The local player's projectile hit a fish: report it as a skill kill.
    /// </summary>
    public void BulletHitFish(Vector3 bulletPos, GameObject fishObj)
    {
        FishBehaviour fish = FishMgr.Get() != null ? FishMgr.Get().GetFishByObj(fishObj) : null;
        if (fish == null || fish.isDead || fish.isDying)
        {
            return;
        }
        SendToServeKillFish(new List<int> { fish.fishIndex });
    }
}
