using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The die effects FishMgr.FishDie shows at a dead fish's world position for some fish categories.
    /// </summary>
    public class FishDieEffectMgr
    {
        static FishDieEffectMgr instance;

        public static FishDieEffectMgr Get()
        {
            if (instance == null)
            {
                instance = new FishDieEffectMgr();
            }
            return instance;
        }

        /// <summary>A tinder (item_huozhong) dropped for the local player.</summary>
        public void SpawnHuoZHongEffect(Vector3 pos)
        {
            // TODO(issue 4/5): spawn the tinder drop effect at pos.
        }

        /// <summary>The local player's energy fish (belongType 11) died.</summary>
        public void SpawnFishDieEffect(Vector3 pos)
        {
            // TODO(issue 4/5): spawn the die effect at pos.
        }

        /// <summary>A dragon ball, dice (belongType 12, 13) or tinder fish (14) died: the bubble effect.</summary>
        public void SpawnQiPaoEffect(Vector3 pos)
        {
            // TODO(issue 4/5): spawn the bubble effect at pos (cleared by QiPaoMgr.DespawnAll).
        }
    }
}
