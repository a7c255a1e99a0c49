namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The bubbles (气泡) on the screen; a fish tide clears them.
    /// </summary>
    public class QiPaoMgr
    {
        static QiPaoMgr instance;

        public static QiPaoMgr Get()
        {
            if (instance == null)
            {
                instance = new QiPaoMgr();
            }
            return instance;
        }

        /// <summary>Clears the bubble UI.</summary>
        public void DespawnAll()
        {
            // TODO(issue 4/5): despawn every bubble on the screen (the ones FishDieEffectMgr.SpawnQiPaoEffect shows).
        }
    }
}
