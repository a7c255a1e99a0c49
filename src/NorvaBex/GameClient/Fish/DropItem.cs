using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// A pooled coin or reward item ("DropItem" pool): it appears where the fish died, waits, flies to its seat's
    /// gun and returns itself to the pool.
    /// </summary>
    public class DropItem : MonoBehaviour
    {
        /// <summary>
        /// Seconds an item stays where it dropped before it flies, and the flight's length.
        /// </summary>
        const float ShowTime = 1f;
        const float FlyTime = 0.8f;

        [HideInInspector]
        public int seatId;
        /// <summary>
        /// 1 = coin, 39 = bomb coin, otherwise a DropItemType.
        /// </summary>
        [HideInInspector]
        public int type;
        [HideInInspector]
        public int count;
        /// <summary>
        /// The item's count label ("x3"; empty for the coins, which have no count).
        /// </summary>
        public Text countText;

        Tween tween;

        /// <summary>
        /// seatId is the 0-based seat (GunMgr.panelGunList's index); delay holds the item back before it
        /// starts (coins are staggered by 0.05 s).
        /// </summary>
        public void SetInfo(int seatId, Vector3 pos, int type, int count, float delay)
        {
            this.seatId = seatId;
            this.type = type;
            this.count = count;
            countText.text = count > 0 ? "x" + count : "";
            transform.position = new Vector3(pos.x, pos.y, 0);
            if (tween != null)
            {
                tween.Kill();
            }

            Vector3 target = GunMgr.Get().panelGunList[seatId].gunObj.transform.position;
            tween = transform.DOMove(target, FlyTime).SetDelay(delay + ShowTime).OnComplete(() =>
            {
                tween = null;
                DropItemMgr.Get().DespawnDropItem(this);
            });
        }

        /// <summary>
        /// The pool took the item back (also when a FIFO limit recycles it early).
        /// </summary>
        void OnDespawned()
        {
            if (tween != null)
            {
                tween.Kill();
                tween = null;
            }
        }
    }
}
