// Stand-in for UnityEngine.Events (Unity is not available here): UnityAction delegates and UnityEvent
// holding listeners added at run time; Invoke calls them in the order added (a listener added or removed
// during Invoke takes effect from the next Invoke). Run-time listeners are not copied by Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate {
        readonly List<TAction> calls = new List<TAction>();

        public void AddListener(TAction call) => calls.Add(call);
        public void RemoveListener(TAction call) => calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => calls.Clear();
        internal TAction[] Calls => calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction> {
        public void Invoke() { foreach (var c in Calls) c(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> {
        public void Invoke(T0 arg0) { foreach (var c in Calls) c(arg0); }
    }
}
