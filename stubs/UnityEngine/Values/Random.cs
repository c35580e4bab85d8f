// Stand-in for UnityEngine's Random (Unity is not available here): one shared generator behind a
// lock, since the galaxy is generated on a worker thread. Range(int, int) excludes max,
// Range(float, float) includes it.
using System;

namespace UnityEngine {
    public static class Random {
        static readonly System.Random rng = new System.Random();
        static readonly object gate = new object();

        static double Next() { lock (gate) return rng.NextDouble(); }

        public static int Range(int min, int max) {
            if (max <= min) return min;
            lock (gate) return rng.Next(min, max);
        }
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>0..1, both ends included.</summary>
        public static float value { get { lock (gate) return (float)(rng.Next(0, 16777217) / 16777216.0); } }

        public static Vector3 insideUnitSphere {
            get {
                while (true) {
                    var v = new Vector3((float)Next() * 2 - 1, (float)Next() * 2 - 1, (float)Next() * 2 - 1);
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        /// <summary>A uniformly distributed rotation.</summary>
        public static Quaternion rotation {
            get {
                double u1 = Next(), u2 = Next() * 2 * Math.PI, u3 = Next() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
