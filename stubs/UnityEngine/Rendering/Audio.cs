// Stand-in for UnityEngine's AudioSource and AudioClip and UnityEngine.Audio's AudioMixer (Unity is
// not available here): no sound is made, but a playing source's time runs with Time.time and it
// stops at the end of a clip that does not loop.
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioClip : Object {
        public float length { get; private set; }

        /// <summary>A silent clip of lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour {
        bool playing;
        float position, startedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;

        float Elapsed => Time.time - startedAt;
        bool Finished => !loop && (clip == null || Elapsed >= clip.length);

        public bool isPlaying {
            get {
                if (playing && Finished) { playing = false; position = 0; }
                return playing;
            }
        }

        /// <summary>Playback position in seconds.</summary>
        public float time {
            get {
                if (!isPlaying) return position;
                float t = Elapsed;
                return loop && clip != null && clip.length > 0 ? t % clip.length : t;
            }
            set { position = value; startedAt = Time.time - value; }
        }

        /// <summary>Plays the clip from the current position (the start after Stop or the end).</summary>
        public void Play() {
            if (clip == null) return;
            float from = time;
            playing = true;
            startedAt = Time.time - from;
        }
        public void Pause() { if (isPlaying) { position = time; playing = false; } }
        public void Stop() { playing = false; position = 0; }
    }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
