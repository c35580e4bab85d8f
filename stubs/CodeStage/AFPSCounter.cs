// Stand-in for CodeStage's Advanced FPS Counter component (the package is not available here):
// holds its operation mode; nothing is counted or drawn.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter {
    public class AFPSCounter : MonoBehaviour {
        private static AFPSCounter instance;

        public AFPSCounterOperationMode OperationMode = AFPSCounterOperationMode.Normal;

        /// <summary>The counter in the scene, made when there is none.</summary>
        public static AFPSCounter Instance {
            get {
                if (instance == null) instance = new GameObject("Advanced FPS Counter").AddComponent<AFPSCounter>();
                return instance;
            }
        }

        private void Awake() {
            instance = this;
        }
    }
}
