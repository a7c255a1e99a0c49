using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// One bomb of the rabbit skill ("RobbitBomb" prefab of the "Effect" pool, capped at 5 with FIFO).
    /// </summary>
    public class RobbitBomb : MonoBehaviour
    {
        /// <summary>mine: the local player's bomb; nodeJson: its position {"x","y"[,"z"]} in pixels from the screen
        /// centre (EffectMgr has already placed it there).</summary>
        public void StartAni(bool mine, string nodeJson)
        {
            // TODO(issue 4/5): play the bomb; the local player's bomb hits the fish around it
            // (FishMgr.CircleCollider(nodeJson, radius)); then return to the pool (EffectMgr.DespawnEffect).
        }
    }
}
