// The engine stand-in's own frame loop (Unity is not available here; this plays the part of Unity's player
// loop for the host and tests), with Time, Coroutine and the yield instructions.
// Step(dt) runs one frame: Time advances, Input takes the keys pressed for this frame, Start (once, for
// enabled behaviours not yet started), Update, coroutines, LateUpdate, WaitForEndOfFrame coroutines,
// Destroy calls that are due, then a scene load asked for during the frame.
// Lifecycle methods are found by name, private ones too; an exception in one is logged like Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class EngineLoop {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool inStep;

        public static void Step(float deltaTime = 0.02f) {
            inStep = true;
            try {
                Time.Advance(deltaTime);
                Input.NextFrame();
                // A step sends Start, Update and LateUpdate but never FixedUpdate, unlike Unity's
                // player loop, which also runs FixedUpdate.
                foreach (var b in Live()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
                foreach (var b in Live()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
                RunCoroutines(false);
                foreach (var b in Live()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "LateUpdate");
                RunCoroutines(true);
                foreach (var d in destroyQueue.ToArray())
                    if (d.time <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            } finally {
                inStep = false;
            }
            SceneManager.LoadPending();
        }
        public static void Step(int frames) => RunFrames(frames);
        public static void RunFrames(int frames, float deltaTime = 0.02f) { for (int i = 0; i < frames; i++) Step(deltaTime); }
        /// <summary>Steps frames until condition is true (checked before each frame); false if maxFrames ran out.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000, float deltaTime = 0.02f) {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(deltaTime); }
            return condition();
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationFocus, ...) to every active behaviour.</summary>
        public static void Broadcast(string message, object arg = null) {
            foreach (var b in Live()) if (b.isActiveAndEnabled) Call(b, message, arg);
        }
        /// <summary>What Unity does on quitting: OnApplicationQuit to all, every object destroyed, PlayerPrefs saved.</summary>
        public static void Quit() {
            Broadcast("OnApplicationQuit");
            DestroyAll();
            PlayerPrefs.Save();
        }
        /// <summary>Destroys every object and clears the scene, Time, Input and pending work (for tests).</summary>
        public static void Reset() {
            DestroyAll();
            coroutines.Clear();
            destroyQueue.Clear();
            SceneManager.ResetState();
            Time.ResetState();
            Input.ResetState();
            Application.QuitRequested = false;
        }
        static void DestroyAll() {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
        }

        /// <summary>
        /// Makes go a prefab, as Unity's prefab assets are: in no scene, never awoken or updated, kept by
        /// scene loads and Reset, and cloned active by Instantiate. Mark it before adding components.
        /// </summary>
        public static GameObject MakePrefab(GameObject go) {
            bool was = go.activeInHierarchy;
            go.transform.SetParentRaw(null);
            go.prefab = true;
            objects.Remove(go);
            ActiveChanged(go, was);
            return go;
        }

        static List<Behaviour> Live() {
            var list = new List<Behaviour>();
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is Behaviour b && b.enabledField && !b.destroyed) list.Add(b);
            return list;
        }

        static MethodInfo Find(Type type, string name) {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
            return methods[(type, name)] = m;
        }
        internal static void Call(Component c, string name, object arg = null) {
            var m = Find(c.GetType(), name);
            if (m == null) return;
            var result = Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            // Any lifecycle method found by name that returns an IEnumerator is started as a
            // coroutine here, Update and Awake included. Unity allows this for Start but reports
            // an error for Update.
            if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
        }
        internal static object Invoke(object target, MethodInfo m, object[] args) {
            try {
                return m.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Awaken(Component c) {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabledField && !b.enabledState && !b.destroyed && b.go.activeInHierarchy) {
                b.enabledState = true;
                Call(b, "OnEnable");
            }
        }
        internal static void ActiveChanged(GameObject go, bool was) {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }
        internal static void Activate(GameObject go) {
            foreach (var c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Awaken(c);
            foreach (var child in go.transform.children.ToArray()) if (child.go.selfActive && go.activeInHierarchy) Activate(child.go);
        }
        static void Deactivate(GameObject go) {
            foreach (var c in go.components.ToArray()) {
                if (c is Behaviour b && b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
                StopCoroutines(c, false);
            }
            foreach (var child in go.transform.children.ToArray()) if (child.go.selfActive) Deactivate(child.go);
        }
        static void StopCoroutines(Component c, bool invokesToo) {
            foreach (var co in coroutines) if (co.owner == c && (invokesToo || !co.isInvoke)) co.done = true;
        }

        internal static void DestroyNow(Object o) {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go) {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.SetParentRaw(null);
            } else if (o is Transform) {
                Debug.LogError("Destroying the transform component is not permitted.");
            } else if (o is Component c) {
                if (c is Behaviour b && b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                StopCoroutines(c, true);
                c.go?.components.Remove(c);
                c.destroyed = true;
            } else {
                o.destroyed = true;
            }
        }
        static void DestroyTree(GameObject go) {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray()) {
                if (c.awoken && !(c is Transform)) Call(c, "OnDestroy");
                StopCoroutines(c, true);
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.go);
        }

        internal static void Run(Coroutine c) {
            while (!c.done) {
                if (c.stack.Count == 0) { c.done = true; break; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); c.done = true; break; }
                if (!moved) { c.stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = cur;
                c.waitFrame = Time.frameCount;
                if (cur is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            coroutines.Remove(c);
        }
        static void RunCoroutines(bool endOfFrame) {
            foreach (var c in coroutines.ToArray()) {
                if (c.done || c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (Ready(c, endOfFrame)) Run(c);
            }
        }
        static bool Ready(Coroutine c, bool endOfFrame) {
            if (c.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.waitFrame) return false;
            switch (c.wait) {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case AsyncOperation a: return a.isDone;
                case Coroutine n: return n.done;
                default: return true;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal bool isInvoke, done;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Keeps just these five values. Unity's Time also has unscaledDeltaTime, fixedDeltaTime and
    /// other members, which this stub lacks.
    /// </summary>
    public static class Time {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>Game-step real time: the sum of the steps' deltaTime, unscaled (deterministic for tests).</summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt) {
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
            frameCount++;
        }
        internal static void ResetState() {
            deltaTime = time = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
