// Stand-in for DOTween (DG.Tweening; DOTween is not available here): nothing is animated. A tween waits
// for the next frame, then sets its end value at once and calls OnUpdate, then OnComplete (not for
// endless loops). A Sequence does so for its parts in order of their start, then for itself. A tween
// whose target was destroyed is dropped; Kill(true) completes a tween at once, Kill() drops it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, InOutQuad, OutQuad }
    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween {
        internal object target;
        internal float duration, position;
        internal int loops = 1;
        internal bool active = true;
        internal TweenCallback onUpdate, onComplete;

        internal abstract void Apply();

        /// <summary>Goes to the end: the end value, OnUpdate, then OnComplete unless it loops forever.</summary>
        internal void Complete() {
            if (!active) return;
            active = false;
            DOTween.pending.Remove(this);
            if (target is UnityEngine.Object o && o == null) return;
            Apply();
            onUpdate?.Invoke();
            if (loops >= 0) onComplete?.Invoke();
        }
    }

    public sealed class Tweener : Tween {
        readonly Action apply;
        internal Tweener(object target, float duration, Action apply) { this.target = target; this.duration = duration; this.apply = apply; }
        internal override void Apply() => apply();
    }

    public sealed class Sequence : Tween {
        readonly List<Tween> parts = new List<Tween>();

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Insert(float atPosition, Tween t) {
            DOTween.pending.Remove(t);
            t.position = atPosition;
            int i = parts.FindLastIndex(p => p.position <= atPosition) + 1;
            parts.Insert(i, t);
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }
        internal override void Apply() { foreach (var p in parts) p.Complete(); }
    }

    public static class DOTween {
        internal static readonly List<Tween> pending = new List<Tween>();
        static Runner runner;

        /// <summary>Makes the object whose Update completes the waiting tweens each frame.</summary>
        public static void Init() {
            if (runner != null) return;
            pending.Clear();
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }

        internal static T Play<T>(T t) where T : Tween { Init(); pending.Add(t); return t; }

        public static Sequence Sequence() => Play(new Sequence());
        /// <summary>
        /// The getter is never called in this stub; DOTween reads the start value through it.
        /// </summary>
        public static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration) =>
            Play(new Tweener(null, duration, () => setter(endValue)));

        internal static int Kill(object target, bool complete) {
            var list = pending.FindAll(t => t.target == target);
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        sealed class Runner : MonoBehaviour {
            void Update() {
                var due = pending.ToArray();
                foreach (var t in due) {
                    try { t.Complete(); } catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    public static class TweenSettingsExtensions {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        /// <summary>
        /// The ease is ignored in this stub; DOTween shapes the tween's progress by it.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        /// <summary>
        /// loopType is ignored in this stub; DOTween uses it to choose how each loop restarts.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; return t; }
    }

    public static class TweenExtensions {
        public static T Play<T>(this T t) where T : Tween => t;
        public static void Kill(this Tween t, bool complete = false) {
            if (complete) t.Complete();
            else { t.active = false; DOTween.pending.Remove(t); }
        }
    }

    public static class ShortcutExtensions {
        static Tweener To(object target, float duration, Action apply) => DOTween.Play(new Tweener(target, duration, apply));

        /// <summary>
        /// snapping is ignored in this stub; DOTween rounds the tweened values to integers when it
        /// is true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.anchoredPosition = endValue);
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.anchoredPosition = new Vector2(endValue, target.anchoredPosition.y));
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.sizeDelta = endValue);
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.position = endValue);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.localPosition = new Vector3(target.localPosition.x, endValue, target.localPosition.z));
        public static Tweener DORect(this Camera target, Rect endValue, float duration) =>
            To(target, duration, () => target.rect = endValue);
        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            To(target, duration, () => target.color = endValue);
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
