using System.Collections.Generic;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Network;
using SimpleJson;

/// <summary>
/// The XuKong (虚空之眼, FishSkillType.Missile) cannon: it owns the XKBullentBehaviour beam, shows its power meter
/// and tells the server of the beam's state and the fish it hits.
/// </summary>
public class XKSkillCannon : BaseFunctionCannon
{
    // TODO(issue 5): drive the beam's states (XKBullentBehaviour.StartFire, PlayEffect(1), ShowContinuousEffect,
    // ShowRestEffect, ShowchuchangEffect) from GunBehaviour.UseSkillCannonSkill.

    /// <summary>The power meter, 0..100 percent.</summary>
    public void SetPowerShow(int percent)
    {
        // TODO(issue 5): show percent on the meter.
    }

    /// <summary>Tells the other seats (through the server, S2C_SKILL_INIT) the beam's state.</summary>
    public void SendToServeinit(float angle, bool backRow, bool isOpenOrRefresh, bool isGunLive)
    {
        JsonObject jo = new JsonObject();
        jo["seatId"] = NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0);
        jo["angle"] = angle;
        jo["backRow"] = backRow;
        jo["isOpenOrRefresh"] = isOpenOrRefresh;
        jo["isGunLive"] = isGunLive;
        MB_Singleton<NetManager>.Get().FishSkillInitToS((int)FishSkillType.Missile, jo);
    }

    /// <summary>Reports the fish in the beam (every 0.3 s, the list may be empty).</summary>
    public void SendToServeKillFish(List<int> fishIds)
    {
        MB_Singleton<NetManager>.Get().FishSkillCommitToS((int)FishSkillType.Missile, fishIds);
    }
}
