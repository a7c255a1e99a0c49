/// <summary>
/// The skill fish's skills (功能炮): the message type of FishSkillInitData/FishSkillCommitData/FishSkillKillFish.
/// </summary>
public enum FishSkillType
{
    None = 0,
    /// <summary>
    /// 通宝龟: the bouncing TongBao cannon.
    /// </summary>
    Eat = 1,
    /// <summary>
    /// 虚空之眼: the XuKong beam.
    /// </summary>
    Missile = 2,
    /// <summary>
    /// 爆破兔: the rabbit bombs.
    /// </summary>
    Rabbit = 3,
}
