/*
 * Spawns and recycles floating score labels and farm-fish status objects from the FishScore pool.
 * Start must have run before spawning; until then the spawn methods return early because the pool
 * is still null.
 */
using UnityEngine;
using PathologicalGames;

namespace NorvaBex.GameClient.Fish
{
    public class FishScoreMgr : MB_Singleton<FishScoreMgr>
    {
        SpawnPool fishScorePool;
        Transform fishScorePrefab;
        Transform farmFishStatusPrefab;

        void Awake()
        {
            SetInstance(this, false);
        }


        // Use this for initialization
        void Start()
        {

            fishScorePool = PoolManager.Pools["FishScore"];
            fishScorePrefab = fishScorePool.prefabs["FishScore"];
    		// The farm status prefab comes from the asset loader, not from the pool's own prefab
    		// list.
    		farmFishStatusPrefab = Context.Game.Loader.LoadAsset<GameObject>("Assets/DevHere/Prefabs/UI/_Game/FarmFishStatus.prefab").transform;
        }

        /// <summary>
        /// 显示 鱼死亡 分数
        /// </summary>
        public void CreateFishScore(int seatId, Vector3 pos, long score, bool isBaoji)
        {
            if (fishScorePool == null)
                return;

            Transform group = fishScorePool.transform;
            Transform obj = fishScorePool.Spawn(fishScorePrefab, group);
            FishScore fishScore = obj.GetComponent<FishScore>();
            fishScore.SetInfo(seatId, pos, score, isBaoji);
        }

        public void UnlockRewardShow(int seatId, Vector3 pos, int score)
        {

            if (fishScorePool == null)
            {
                return;
            }

            // Converts a world position to canvas units: screen x 960 on a 1920-wide screen with a
            // 1280-wide canvas gives 640.
            pos = Camera.main.WorldToScreenPoint(pos);
            pos.x = pos.x * ResolutionMgr.Get().canvasWidth / Screen.width;
            pos.y = pos.y * ResolutionMgr.Get().canvasHeight / Screen.height;
            // This local shadows the field but reads the same pool prefab.
            Transform fishScorePrefab = fishScorePool.prefabs["FishScore"];
            Transform group = fishScorePool.transform;
            Transform obj = fishScorePool.Spawn(fishScorePrefab, group);
            FishScore fishScore = obj.GetComponent<FishScore>();
            fishScore.SetInfo(seatId, pos, score, false);
        }

        public void DespawnFishScore(FishScore fishScore)
        {
            // Has no null guard, so it relies on Start having fetched the pool.
            fishScorePool.Despawn(fishScore.transform);
        }

        /// <summary>
        /// Returns null before Start; otherwise the spawned object is the caller's to return
        /// through DespawnPrefab.
        /// </summary>
        public Transform CreatefarmFishStatus()
        {
            if (fishScorePool == null)
                return null;

            Transform group = fishScorePool.transform;
            Transform obj = fishScorePool.Spawn(farmFishStatusPrefab, group);
            return obj;
        }

        public void DespawnPrefab(Transform tf)
        {
            fishScorePool.Despawn(tf);
        }


    }
}
