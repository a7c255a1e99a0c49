using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The same-type bomb (大龙炮): the link from the bomb fish to each fish of its linked type that dies with it.
    /// </summary>
    public class SameBombMgr : MB_Singleton<SameBombMgr>
    {
        void Awake()
        {
            SetInstance(this);
        }

        /// <summary>fromPos is the bomb fish's world position; target is a fish killed with it.</summary>
        public void CreateSameBomb(Vector3 fromPos, FishBehaviour target)
        {
            // TODO(issue 4/5): show the bomb effect from fromPos to target.
        }
    }
}
