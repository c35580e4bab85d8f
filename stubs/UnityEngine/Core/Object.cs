// Stand-in for UnityEngine's Object (Unity is not available here): name, Instantiate (clones a game object
// with its components and children; references into the cloned hierarchy are remapped to the clone),
// Destroy (done at the end of the frame step), DontDestroyOnLoad, FindObjectOfType(s), and Unity's
// ==, != and bool that treat a destroyed object as null.
// Instantiate copies what Unity would serialize: public and [SerializeField] fields (every field of the
// engine stand-ins' own types in UnityEngine*/TMPro namespaces), never [NonSerialized], readonly or
// delegate fields; lists, arrays and [Serializable] classes are copied deeply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        string objName = "";
        internal bool destroyed;

        Object NameOwner => this is Component c && c.go != null ? c.go : this;
        public string name { get => NameOwner.objName; set => NameOwner.objName = value; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) {
            if (!Dead(obj)) EngineLoop.destroyQueue.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.go;
            // Called on a child, this stub marks the whole root hierarchy as kept, whereas Unity
            // warns that DontDestroyOnLoad only works for root objects and keeps nothing.
            if (go != null) go.transform.root.go.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)Find(typeof(T)).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();
        static IEnumerable<Object> Find(Type type) {
            foreach (var go in EngineLoop.objects.ToArray()) {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        internal Object ShallowClone() => (Object)MemberwiseClone();
    }

    static class Cloner {
        static readonly object Skip = new object();

        internal static Object Clone(Object original) {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null) {
                // An object that is neither a GameObject nor a Component is copied memberwise
                // here, so its lists, arrays and nested class instances stay shared with the
                // original; Unity's Instantiate gives such an object its own copy of its
                // serialized data.
                var copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = Build(srcGo, map);
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map, 0);
            root.name = srcGo.name + "(Clone)";
            root.transform.localPosition = srcGo.transform.position;
            root.transform.localRotation = srcGo.transform.rotation;
            root.building = false;
            if (root.activeInHierarchy) EngineLoop.Activate(root);
            return map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name);
            go.building = true;
            go.selfActive = src.selfActive;
            map[src] = go;
            if (src.transform is RectTransform srt) {
                go.AddComponent<RectTransform>();
                var rt = (RectTransform)go.transform;
                rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot;
                rt.sizeDelta = srt.sizeDelta; rt.anchoredPosition = srt.anchoredPosition;
            }
            var st = src.transform;
            go.transform.lp = st.lp; go.transform.lr = st.lr; go.transform.ls = st.ls;
            map[st] = go.transform;
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed) {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = go;
                    if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
                    go.components.Add(n);
                    map[c] = n;
                }
            foreach (var child in st.children.ToArray()) {
                var cg = Build(child.go, map);
                cg.building = false;
                cg.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static bool Core(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object) || t == typeof(ValueType);
        static bool EngineType(Type t) { var ns = t.Namespace ?? ""; return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro"); }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
            for (var t = src.GetType(); t != null && !Core(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) && !EngineType(t)) continue;
                    var v = Copy(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth) {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate || depth > 10) return Skip;
            if (v is Array a) {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, depth + 1); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = Copy(e, map, depth + 1); l.Add(c == Skip ? null : c); }
                return l;
            }
            if (!t.IsSerializable && !EngineType(t)) return Skip;
            object n;
            try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true, kept, building, prefab;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            var t = new Transform { go = this };
            components.Add(t);
            EngineLoop.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && !building && selfActive && (transform.parent == null ? !prefab : transform.parent.go.activeInHierarchy);

        public void SetActive(bool value) {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            EngineLoop.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWithRect();
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy) EngineLoop.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (!c.destroyed && c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        internal IEnumerable<Component> InChildren(bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in components.ToArray()) if (!c.destroyed) yield return c;
            foreach (var child in transform.children.ToArray())
                foreach (var c in child.go.InChildren(includeInactive)) yield return c;
        }
        internal IEnumerable<Component> InParent(bool includeInactive) {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (var c in t.go.components.ToArray()) if (!c.destroyed) yield return c;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        /// <summary>The object itself is searched even when inactive, as Unity does; its children only when active (or includeInactive).</summary>
        public T GetComponentInChildren<T>(bool includeInactive) {
            var own = GetComponent<T>();
            return own != null ? own : InChildren(includeInactive).OfType<T>().FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => InParent(false).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParent(includeInactive).OfType<T>().ToArray();
    }
}
