// Stand-in for the EZ_Pooling library: Spawn reuses a despawned instance of the prefab or
// instantiates one; Despawn deactivates the instance and keeps it for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

        public static Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity); }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            List<Transform> free;
            if (!despawned.TryGetValue(prefab, out free)) despawned[prefab] = free = new List<Transform>();
            free.RemoveAll(t => t == null);
            Transform instance;
            if (free.Count > 0)
            {
                instance = free[0];
                free.RemoveAt(0);
            }
            else
            {
                instance = Object.Instantiate(prefab);
                instance.name = prefab.name;
                prefabOf[instance] = prefab;
            }
            instance.position = position;
            instance.rotation = rotation;
            instance.gameObject.SetActive(true);
            return instance;
        }

        public static void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            Transform prefab;
            if (prefabOf.TryGetValue(instance, out prefab) && !despawned[prefab].Contains(instance)) despawned[prefab].Add(instance);
        }
    }
}
