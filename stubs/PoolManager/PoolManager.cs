// Stand-in for the Pool Manager plug-in (PathologicalGames): named pools that preload, spawn and despawn instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        internal readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        internal SpawnPoolsDict() { StandInEngine.Resetting += () => pools.Clear(); }

        /// <summary>Makes a GameObject holding a new pool; a name already in use gives null.</summary>
        public SpawnPool Create(string poolName)
        {
            SpawnPool old;
            if (pools.TryGetValue(poolName, out old) && old != null)
            {
                Debug.LogError("A pool named " + poolName + " already exists");
                return null;
            }
            SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }
    }

    /// <summary>The instances of one prefab: preloadAmount of them are made when the pool is created.</summary>
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        public bool matchPoolLayer;
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        readonly Dictionary<Transform, PrefabPool> owners = new Dictionary<Transform, PrefabPool>();

        /// <summary>The pool's own transform, parent of the idle instances.</summary>
        public Transform group { get { return transform; } }

        void OnDestroy()
        {
            SpawnPool me;
            if (PoolManager.Pools.pools.TryGetValue(poolName, out me) && ReferenceEquals(me, this)) PoolManager.Pools.pools.Remove(poolName);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools.Add(prefabPool);
            for (int i = 0; i < prefabPool.preloadAmount; i++) Despawn(Make(prefabPool));
        }

        /// <summary>Reactivates an idle instance of the prefab, or makes a new one.</summary>
        public Transform Spawn(GameObject prefab)
        {
            PrefabPool pp = prefabPools.Find(p => p.prefab == prefab.transform);
            if (pp == null) { pp = new PrefabPool(prefab.transform) { preloadAmount = 0 }; CreatePrefabPool(pp); }
            pp.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pp.despawned.Count > 0) { inst = pp.despawned[0]; pp.despawned.RemoveAt(0); }
            else inst = Make(pp);
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>Deactivates an instance and keeps it under the pool for reuse.</summary>
        public void Despawn(Transform instance)
        {
            PrefabPool pp;
            if (!owners.TryGetValue(instance, out pp)) { Debug.LogError(instance.name + " was not spawned by pool " + poolName); return; }
            instance.gameObject.SetActive(false);
            instance.SetParent(group, false);
            if (!pp.despawned.Contains(instance)) pp.despawned.Add(instance);
        }

        Transform Make(PrefabPool pp)
        {
            Transform inst = Object.Instantiate(pp.prefab.gameObject).transform;
            inst.SetParent(group, false);
            if (matchPoolLayer) inst.gameObject.layer = gameObject.layer;
            owners[inst] = pp;
            return inst;
        }
    }
}
