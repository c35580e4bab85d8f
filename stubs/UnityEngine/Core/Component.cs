// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity is not available here):
// components live on a GameObject; lifecycle methods (Awake, OnEnable, Start, Update, ...) are found by
// name and called by EngineLoop; coroutines and Invoke are stepped by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component {
        internal bool enabledField = true, enabledState;

        public bool enabled {
            get => enabledField;
            set {
                if (enabledField == value) return;
                enabledField = value;
                if (go == null || !go.activeInHierarchy || !awoken) return;
                if (value && !enabledState) { enabledState = true; EngineLoop.Call(this, "OnEnable"); }
                else if (!value && enabledState) { enabledState = false; EngineLoop.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        /// <summary>
        /// Only IEnumerator routines can be started in this stub, and there is no StopCoroutine
        /// taking an IEnumerator or a Coroutine, which Unity has. A single routine ends only by
        /// finishing, by StopAllCoroutines, or when its object is deactivated or destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (go == null || !go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            EngineLoop.coroutines.Add(c);
            EngineLoop.Run(c);
            return c;
        }

        /// <summary>Unity stops only coroutines started by name this way; here all start from an IEnumerator.</summary>
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() {
            foreach (var c in EngineLoop.coroutines) if (c.owner == this && !c.isInvoke) c.done = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            var c = new Coroutine { owner = this, isInvoke = true };
            c.stack.Push(Invoker(methodName, time, repeatRate));
            EngineLoop.coroutines.Add(c);
            EngineLoop.Run(c);
        }
        IEnumerator Invoker(string methodName, float time, float repeatRate) {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            yield return time > 0 ? new WaitForSeconds(time) : null;
            while (true) {
                EngineLoop.Invoke(this, m, null);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }
}
