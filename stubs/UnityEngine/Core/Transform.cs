// Stand-in for UnityEngine's Transform and RectTransform (Unity is not available here): the parent/child
// hierarchy and local position, rotation and scale; world values are composed from the parents.
// A RectTransform places its pivot at anchoredPosition from the anchor reference point in the parent's
// rect; a RectTransform without a RectTransform parent has the screen (0,0)-(Screen.width, Screen.height)
// as its parent rect, so a full-stretch root spans the screen in pixels.
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;

        public virtual Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 p) {
            var r = localPosition + lr * Vector3.Scale(ls, p);
            return parentT == null ? r : parentT.TransformPoint(r);
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            var q = Quaternion.Inverse(lr) * (p - localPosition);
            return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => parentT; set => SetParent(value); }
        internal Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == this || (p != null && p.IsChildOf(this))) return;
            var wp = position; var wr = rotation; var wasScale = lossyScale;
            bool was = go.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays) {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wasScale.x, ps.x), Div(wasScale.y, ps.y), Div(wasScale.z, ps.z));
            }
            EngineLoop.ActiveChanged(go, was);
        }
        internal void SetParentRaw(Transform p) {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public void SetSiblingIndex(int index) {
            // A root transform keeps its place in this stub, whereas Unity reorders root objects
            // within the scene.
            if (parentT == null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        internal void ReplaceWithRect() {
            var rt = new RectTransform { go = go, lp = new Vector3(0, 0, lp.z), lr = lr, ls = ls, parentT = parentT };
            rt.anchoredPosition = lp;
            go.components[0] = rt;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = rt;
            foreach (var c in children) { c.parentT = rt; rt.children.Add(c); }
            destroyed = true;
        }
    }

    public sealed class RectTransform : Transform {
        Vector2 ap;
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => ap; set => ap = value; }

        Rect ParentRect => parentT is RectTransform p ? p.rect : new Rect(0, 0, Screen.width, Screen.height);
        Vector2 AnchorReference {
            get {
                var r = ParentRect;
                return new Vector2(r.x + r.width * Lerp(anchorMin.x, anchorMax.x, pivot.x), r.y + r.height * Lerp(anchorMin.y, anchorMax.y, pivot.y));
            }
        }
        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        public override Vector3 localPosition {
            get { var a = AnchorReference + ap; return new Vector3(a.x, a.y, lp.z); }
            set { ap = new Vector2(value.x, value.y) - AnchorReference; lp = new Vector3(0, 0, value.z); }
        }

        public Rect rect {
            get {
                var p = ParentRect;
                var size = sizeDelta + new Vector2((anchorMax.x - anchorMin.x) * p.width, (anchorMax.y - anchorMin.y) * p.height);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin {
            get => ap - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; ap += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax {
            get => ap + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; ap += Vector2.Scale(d, pivot); }
        }

        public void GetWorldCorners(Vector3[] corners) {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
