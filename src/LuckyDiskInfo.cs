/// <summary>
/// One lucky-disk (转盘) display queued on a gun: the score won and how it is shown.
/// </summary>
public class LuckyDiskInfo
{
    public long score;
    /// <summary>
    /// 0..4 for the boss, gold, 大三元, 同类 and 大四喜 kills, 10 a skill kill, 16 the torpedo.
    /// </summary>
    public int type;
    /// <summary>
    /// A critical kill (an item_skill_vattack drop).
    /// </summary>
    public bool isCrit;

    public LuckyDiskInfo(long score, int type, bool isCrit)
    {
        this.score = score;
        this.type = type;
        this.isCrit = isCrit;
    }
}
