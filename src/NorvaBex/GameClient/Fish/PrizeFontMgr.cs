namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The big prize text shown to the local player for a skill kill (and, through FishMgr's check, the big-prize
    /// flag of a boss kill).
    /// </summary>
    public class PrizeFontMgr : MB_Singleton<PrizeFontMgr>
    {
        void Awake()
        {
            SetInstance(this);
        }

        public void CreatePrizeFont(int bet, bool hasBoss, int score)
        {
            // TODO(issue 4/5): show the prize font with score (bet and hasBoss pick its look).
        }
    }
}
