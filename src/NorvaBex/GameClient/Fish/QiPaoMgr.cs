using System.Collections.Generic;
using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The bubbles (气泡) on the screen, the ones FishDieEffectMgr.SpawnQiPaoEffect shows; a fish tide clears them.
    /// </summary>
    public class QiPaoMgr : Singleton<QiPaoMgr>
    {
        readonly HashSet<Transform> qiPaos = new HashSet<Transform>();

        public static QiPaoMgr Get()
        {
            return Instance;
        }

        /// <summary>
        /// A bubble spawned from the "Effect" pool.
        /// </summary>
        public void Add(Transform qiPao)
        {
            qiPaos.Add(qiPao);
        }

        /// <summary>
        /// Clears the bubble UI: the bubbles still shown go back to the pool.
        /// </summary>
        public void DespawnAll()
        {
            foreach (Transform qiPao in qiPaos)
            {
                // A bubble that has hidden itself is inactive in the pool (or gone with its scene).
                if (qiPao != null && qiPao.gameObject.activeSelf)
                {
                    EffectMgr.Get().DespawnEffect(qiPao);
                }
            }
            qiPaos.Clear();
        }
    }
}
