// Stand-in for PathologicalGames PoolManager: named SpawnPools that spawn clones of their prefabs, reuse despawned ones, honour limits/FIFO and send OnSpawned/OnDespawned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// The registry of pools. A SpawnPool registers itself on Awake under its poolName, or under its GameObject's
    /// name when poolName is empty, and leaves on OnDestroy. The host makes a pool by adding a SpawnPool component to
    /// a scene object named as the pool.
    /// </summary>
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>The pool of that name; KeyNotFoundException if there is none.</summary>
        public SpawnPool this[string poolName]
        {
            get { return pools[poolName]; }
        }

        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool current;
            if (pools.TryGetValue(pool.poolName, out current) && ReferenceEquals(current, pool))
            {
                pools.Remove(pool.poolName);
            }
        }
    }

    /// <summary>The settings and instances of one prefab in a pool.</summary>
    public class PrefabPool
    {
        public Transform prefab;
        /// <summary>When set, at most limitAmount instances (spawned + despawned) exist.</summary>
        public bool limitInstances;
        public int limitAmount = 100;
        /// <summary>With limitInstances, a spawn at the limit despawns the oldest spawned instance and reuses it (otherwise Spawn returns null).</summary>
        public bool limitFIFO;

        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        internal int made;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }

    /// <summary>
    /// A pool of instances. Prefabs are added with AddPrefab (the inspector's prefab list); Spawn also adds an
    /// unknown prefab with default settings. New instances are clones named "&lt;prefab&gt;001", "&lt;prefab&gt;002"...
    /// Spawn parents the instance under the given parent, gives it the prefab's local position, rotation and scale,
    /// activates it and sends it OnSpawned; Despawn sends OnDespawned, then moves it under the pool and deactivates it.
    /// Both messages are broadcast with the SpawnPool as argument and DontRequireReceiver (receivers may take no parameter).
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        readonly Dictionary<string, Transform> prefabsByName = new Dictionary<string, Transform>();

        /// <summary>The prefabs by name; KeyNotFoundException for a name not in the pool.</summary>
        public IReadOnlyDictionary<string, Transform> prefabs
        {
            get { return prefabsByName; }
        }

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name;
            }
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        /// <summary>Adds a prefab to the pool (or returns its existing PrefabPool).</summary>
        public PrefabPool AddPrefab(Transform prefab)
        {
            PrefabPool pp = GetPrefabPool(prefab);
            if (pp == null)
            {
                pp = new PrefabPool(prefab);
                prefabPools.Add(pp);
                prefabsByName[prefab.name] = prefab;
            }
            return pp;
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (pp.prefab == prefab)
                {
                    return pp;
                }
            }
            return null;
        }

        /// <summary>Returns a despawned instance or a new clone; null when limitInstances is reached without limitFIFO.</summary>
        public Transform Spawn(Transform prefab, Transform parent)
        {
            PrefabPool pp = GetPrefabPool(prefab) ?? AddPrefab(prefab);
            pp.spawned.RemoveAll(t => t == null);
            pp.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
            }
            else if (pp.limitInstances && pp.spawned.Count >= pp.limitAmount)
            {
                if (!pp.limitFIFO || pp.spawned.Count == 0)
                {
                    return null;
                }
                inst = pp.spawned[0];
                Despawn(inst);
                pp.despawned.Remove(inst);
            }
            else
            {
                inst = MakeInstance(pp);
            }
            pp.spawned.Add(inst);
            inst.SetParent(parent != null ? parent : transform, false);
            inst.localPosition = prefab.localPosition;
            inst.localRotation = prefab.localRotation;
            inst.localScale = prefab.localScale;
            inst.gameObject.SetActive(true);
            Send(inst, "OnSpawned");
            return inst;
        }

        /// <summary>Returns a spawned instance to the pool; an instance this pool did not spawn, or one already despawned, is left alone with a warning.</summary>
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (pp.spawned.Remove(instance))
                {
                    pp.despawned.Add(instance);
                    Send(instance, "OnDespawned");
                    instance.SetParent(transform, false);
                    instance.gameObject.SetActive(false);
                    return;
                }
            }
            Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " is not a spawned instance of this pool");
        }

        Transform MakeInstance(PrefabPool pp)
        {
            GameObject go = Instantiate(pp.prefab.gameObject);
            pp.made++;
            go.name = pp.prefab.name + pp.made.ToString("000");
            return go.transform;
        }

        void Send(Transform instance, string message)
        {
            instance.gameObject.BroadcastMessage(message, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
