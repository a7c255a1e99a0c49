using DG.Tweening;
using PathologicalGames;
using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The same-type bomb (大龙炮): the link from the bomb fish to each fish of its linked type that dies with it, a
    /// "SameBomb" effect of the "Effect" pool flying from the bomb fish to the target (it returns itself after 2 s).
    /// </summary>
    public class SameBombMgr : MB_Singleton<SameBombMgr>
    {
        const float FlyTime = 0.3f;

        void Awake()
        {
            SetInstance(this);
        }

        /// <summary>
        /// fromPos is the bomb fish's world position; target is a fish killed with it.
        /// </summary>
        public void CreateSameBomb(Vector3 fromPos, FishBehaviour target)
        {
            SpawnPool pool = PoolManager.Pools["Effect"];
            Transform t = pool.Spawn(pool.prefabs["SameBomb"], pool.transform);
            t.GetComponent<Effect>().SetInfo(fromPos);
            t.DOMove(target.transform.position, FlyTime);
        }
    }
}
