/*
 * Pooled award icon that records whether it was already returned to its pool; the pool's spawn
 * callback clears that flag for reuse.
 */
using UnityEngine;


public class DropAwardItem : MonoBehaviour {

    /// <summary>
    /// 是否已经被回收  避免重复回收 由UITimeLine的DropAwardPanel控制
    /// </summary>
    bool despawned = false;
    public bool hasBeenDespawned {
        get {
            return despawned;
        }
        set {
            despawned = value;
        }
    }

    void OnSpawned ()
    {
        despawned = false;
    }

    void OnDespawned ()
    {
    }
}
