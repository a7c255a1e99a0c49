using System.Collections;
using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// One bomb of the rabbit skill ("RobbitBomb" prefab of the "Effect" pool, capped at 5 with FIFO): it falls for
    /// BoomTime seconds and explodes; the local player's bomb reports the fish within Radius (the rabbit skill's
    /// commit, FishMgr.CircleCollider); then it returns to the pool.
    /// </summary>
    public class RobbitBomb : MonoBehaviour
    {
        const float BoomTime = 0.5f;
        const float LifeTime = 1.5f;
        /// <summary>
        /// The blast radius in world units.
        /// </summary>
        const float Radius = 2f;

        /// <summary>
        /// mine: the local player's bomb; nodeJson: its position {"x","y"[,"z"]} in pixels from the screen
        /// centre (EffectMgr has already placed it there).
        /// </summary>
        public void StartAni(bool mine, string nodeJson)
        {
            StartCoroutine(Play(mine, nodeJson));
        }

        IEnumerator Play(bool mine, string nodeJson)
        {
            yield return new WaitForSeconds(BoomTime);
            if (mine)
            {
                FishMgr.Get().CircleCollider(nodeJson, Radius);
            }
            yield return new WaitForSeconds(LifeTime - BoomTime);
            EffectMgr.Get().DespawnEffect(transform);
        }
    }
}
