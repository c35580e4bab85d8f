// Stand-in for UnityEngine's ParticleSystem and GUI (Unity is not available here): nothing is drawn.
namespace UnityEngine {
    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public float time { get; private set; }

        /// <summary>Fast-forwards the system by t seconds and leaves it paused.</summary>
        public void Simulate(float t) { time += t; isPlaying = false; }
        public void Play() => isPlaying = true;
    }

    /// <summary>Immediate-mode GUI: with nothing drawn, no button is ever clicked.</summary>
    public static class GUI {
        public static bool Button(Rect position, string text) => false;
    }
}
