// Stand-in for UnityEngine's AnimationCurve, Keyframe, WrapMode and Gradient (Unity is not available here):
// curve keys sorted by time, cubic Hermite interpolation between them, wrap modes outside them;
// a gradient holds its key arrays.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    [Serializable]
    public struct Keyframe {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve {
        readonly List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        /// <summary>A copy of the keys; assigning replaces them all.</summary>
        public Keyframe[] keys {
            get => list.ToArray();
            set { list.Clear(); if (value != null) foreach (var k in value) AddKey(k); }
        }
        public int length => list.Count;
        public Keyframe this[int index] => list[index];

        /// <summary>Inserts by time; -1 when a key already has that time.</summary>
        public int AddKey(Keyframe key) {
            int i = 0;
            while (i < list.Count && list[i].time < key.time) i++;
            if (i < list.Count && list[i].time == key.time) return -1;
            list.Insert(i, key);
            return i;
        }

        /// <summary>The new key gets a smooth tangent: the slope between its neighbours.</summary>
        public int AddKey(float time, float value) {
            int i = AddKey(new Keyframe(time, value));
            if (i < 0) return i;
            var prev = list[i > 0 ? i - 1 : i];
            var next = list[i < list.Count - 1 ? i + 1 : i];
            float dt = next.time - prev.time, slope = dt > 0 ? (next.value - prev.value) / dt : 0;
            list[i] = new Keyframe(time, value, slope, slope);
            return i;
        }

        public void RemoveKey(int index) => list.RemoveAt(index);

        public float Evaluate(float time) {
            if (list.Count == 0) return 0;
            Keyframe first = list[0], last = list[list.Count - 1];
            float span = last.time - first.time;
            if (span > 0 && (time < first.time || time > last.time)) {
                var mode = time < first.time ? preWrapMode : postWrapMode;
                float t = time - first.time;
                if (mode == WrapMode.Loop) time = first.time + t - (float)Math.Floor(t / span) * span;
                else if (mode == WrapMode.PingPong) {
                    float p = t - (float)Math.Floor(t / (2 * span)) * 2 * span;
                    time = first.time + (p > span ? 2 * span - p : p);
                }
            }
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;
            int i = 1;
            while (list[i].time < time) i++;
            Keyframe a = list[i - 1], b = list[i];
            float dt = b.time - a.time, s = (time - a.time) / dt;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
                 + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }

    [Serializable]
    public struct GradientColorKey {
        public Color color;
        public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>The key getters and setters copy the arrays.</summary>
    [Serializable]
    public class Gradient {
        GradientColorKey[] color = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        GradientAlphaKey[] alpha = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientColorKey[] colorKeys { get => (GradientColorKey[])color.Clone(); set => color = (GradientColorKey[])value.Clone(); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])alpha.Clone(); set => alpha = (GradientAlphaKey[])value.Clone(); }
    }
}
