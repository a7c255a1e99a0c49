/// <summary>
/// Custom message ids of the gun code (carried in CustomMsg through NetManager.SendMsg/RegMsg). S2C_SYNC_FIRE is 3
/// (NetManager.S2CMsgDef); the others are kept clear of FishMgr's ids (0, 1, 4, 29, 62, 63, 65,
/// 66, 68, 102, 110) and of the envelope ids 201..203.
/// </summary>
public enum Cmd
{
    C2S_ON_HIT_FISH = 2,
    S2C_SYNC_FIRE = 3,
    C2S_LOCK_FISH = 5,
    C2S_USE_BATTERY = 6,
    C2S_USE_TINDER = 7,
    /// <summary>
    /// Sent (not received) by GunMgr.UseHuoZhongToService in the DragonKing room.
    /// </summary>
    S2C_USE_TINDER = 8,
    S2C_ON_USE_BOMB = 9,
    S2C_START_USE_TINDER = 10,
    S2C_ON_USE_TINDER = 11,
    S2C_BATTERY_Skill = 12,
    S2C_SKILL_INIT = 13,
    S2C_SKILL_RESULT = 14,
    /// <summary>
    /// The local player's shot (a SyncFire: its seat, angle and bullet id), which the server passes on to the
    /// other seats as S2C_SYNC_FIRE.
    /// </summary>
    C2S_FIRE = 15,
    /// <summary>
    /// The local player's own step-down of the bet (a JsonMessage holding the new value), which the server
    /// sets as the player's "BulletValue".
    /// </summary>
    C2S_CHANGE_BULLET_VALUE = 16,
}
