using NorvaBex.GameClient.Fish;

/// <summary>
/// The results of the props (bombs and tinder) the server announces.
/// </summary>
public class PropMgr : Singleton<PropMgr>
{
    public static PropMgr Get()
    {
        return Instance;
    }

    /// <summary>
    /// A bomb's result (S2C_ON_USE_BOMB): its fish die.
    /// </summary>
    public void UseBombHandler2(OnUseBomb msg)
    {
        FishMgr.Get().FishDieByBomb(msg);
    }

    /// <summary>
    /// A tinder's result (S2C_ON_USE_TINDER): its fish die with the tinder effect (bomb type 11).
    /// </summary>
    public void UseHuoZHongHandler(OnUseBomb msg)
    {
        FishMgr.Get().FishDieByBomb(msg, 11);
    }
}
