// Stand-in for VoxelBusters.Utility's GameObject extension (the package is not available here).
using UnityEngine;

namespace VoxelBusters.Utility {
    public static class GameObjectExtensions {
        public static T AddComponentIfDoesntExist<T>(this GameObject gameObject) where T : Component {
            var component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }
    }
}
