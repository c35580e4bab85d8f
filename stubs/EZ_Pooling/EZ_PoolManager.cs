// Stand-in for EZ_Pooling's EZ_PoolManager (the package is not available here): spawns clones of
// a prefab, reusing despawned ones; despawning deactivates a clone.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling {
    public static class EZ_PoolManager {
        private static readonly Dictionary<Transform, List<Transform>> Despawned = new Dictionary<Transform, List<Transform>>();
        private static readonly Dictionary<Transform, Transform> PrefabOf = new Dictionary<Transform, Transform>();

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation) {
            Transform instance = null;
            if (Despawned.TryGetValue(prefab, out var free)) {
                while (free.Count > 0 && instance == null) {
                    instance = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }
            if (instance == null) {
                instance = Object.Instantiate(prefab);
                PrefabOf[instance] = prefab;
            }
            instance.position = position;
            instance.rotation = rotation;
            instance.gameObject.SetActive(true);
            return instance;
        }

        public static void Despawn(Transform instance) {
            instance.gameObject.SetActive(false);
            if (!PrefabOf.TryGetValue(instance, out var prefab)) return;
            if (!Despawned.TryGetValue(prefab, out var free)) Despawned[prefab] = free = new List<Transform>();
            if (!free.Contains(instance)) free.Add(instance);
        }
    }
}
