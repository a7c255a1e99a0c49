using PathologicalGames;
using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The reward displays of the "RedPagePool" pool: the award panel that flies a drop's icons to the gun, and the
    /// gold rain.
    /// </summary>
    public class RedPageMgr : MB_Singleton<RedPageMgr>
    {
        SpawnPool redPagePool;

        void Awake()
        {
            SetInstance(this);
        }

        void Start()
        {
            redPagePool = PoolManager.Pools["RedPagePool"];
        }

        /// <summary>Shows "count × itemId" flying to the gun of seatId (0-based); the panel despawns itself to the
        /// pool.</summary>
        public void SpawnDropAwardPanel(int count, string itemId, int seatId)
        {
            Transform panel = redPagePool.Spawn(redPagePool.prefabs["DropAwardPanel"], redPagePool.transform);
            panel.GetComponent<DropAwardPanel>().InitView(count, itemId, seatId);
        }

        /// <summary>The gold rain for a big prize of gold coins.</summary>
        public void SpawnRedPage(long gold, string iconName, int a, int b)
        {
            // TODO(issue 4/5): the gold rain (what a and b mean is not known from the callers, which pass 1, 1).
        }
    }
}
