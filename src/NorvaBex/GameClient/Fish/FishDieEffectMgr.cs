using PathologicalGames;
using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The die effects FishMgr.FishDie shows at a dead fish's world position for some fish categories: one-shot
    /// effects of the "Effect" pool (each an Effect that returns itself after 2 s).
    /// </summary>
    public class FishDieEffectMgr : Singleton<FishDieEffectMgr>
    {
        public static FishDieEffectMgr Get()
        {
            return Instance;
        }

        /// <summary>
        /// A tinder (item_huozhong) dropped for the local player.
        /// </summary>
        public void SpawnHuoZHongEffect(Vector3 pos)
        {
            Spawn("HuoZhongDrop", pos);
        }

        /// <summary>
        /// The local player's energy fish (belongType 11) died.
        /// </summary>
        public void SpawnFishDieEffect(Vector3 pos)
        {
            Spawn("EnergyFishDie", pos);
        }

        /// <summary>
        /// A dragon ball, dice (belongType 12, 13) or tinder fish (14) died: the bubble effect, cleared
        /// early by QiPaoMgr.DespawnAll.
        /// </summary>
        public void SpawnQiPaoEffect(Vector3 pos)
        {
            QiPaoMgr.Get().Add(Spawn("QiPao", pos));
        }

        static Transform Spawn(string effectName, Vector3 pos)
        {
            SpawnPool pool = PoolManager.Pools["Effect"];
            Transform t = pool.Spawn(pool.prefabs[effectName], pool.transform);
            t.GetComponent<Effect>().SetInfo(pos);
            return t;
        }
    }
}
