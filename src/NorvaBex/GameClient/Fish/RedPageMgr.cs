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

        /// <summary>
        /// Shows "count × itemId" flying to the gun of seatId (0-based); the panel despawns itself to the
        /// pool.
        /// </summary>
        public void SpawnDropAwardPanel(int count, string itemId, int seatId)
        {
            Transform panel = redPagePool.Spawn(redPagePool.prefabs["DropAwardPanel"], redPagePool.transform);
            panel.GetComponent<DropAwardPanel>().InitView(count, itemId, seatId);
        }

        /// <summary>
        /// The gold rain for the local player's big prize: the award panel's icons (iconName, e.g.
        /// "ico_gold_1") fly to the player's gun with the tip "金币*gold". a and b are not used (the callers
        /// pass 1, 1).
        /// </summary>
        public void SpawnRedPage(long gold, string iconName, int a, int b)
        {
            SpawnDropAwardPanel((int)System.Math.Min(gold, int.MaxValue), iconName, NetObjMgr.Instance.GetMainRole().GetShort("SeatID"));
        }
    }
}
