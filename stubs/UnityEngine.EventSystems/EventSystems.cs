// Stand-in for UnityEngine.EventSystems (Unity is not available here): the event data, the handler
// interfaces, ExecuteEvents (calls a handler on the active, enabled components of a game object),
// EventTrigger (entries raised by event type), UIBehaviour and EventSystem. Nothing is drawn, so no
// raycaster reports a hit.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class BaseEventData {
        /// <summary>
        /// The event system argument is dropped here; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult {
        public GameObject gameObject;
    }

    public static class ExecuteEvents {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
            (h, d) => h.OnPointerClick((PointerEventData)d);

        /// <summary>Calls functor on each component of target that implements T and is active and enabled; true if any did.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
            if (target == null) return false;
            bool handled = false;
            foreach (var h in target.GetComponents<T>()) {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); }
                handled = true;
            }
            return handled;
        }
    }

    public abstract class UIBehaviour : MonoBehaviour {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; } = 10;

        /// <summary>
        /// The last EventSystem enabled becomes current here, and disabling it leaves none; in
        /// Unity the first one enabled stays current, and disabling it hands current to the next
        /// enabled one.
        /// </summary>
        protected override void OnEnable() { current = this; }
        protected override void OnDisable() { if (current == this) current = null; }

        /// <summary>Clears the list, then adds the hits of every raycaster: there is none here.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
    }

    public enum EventTriggerType { PointerClick = 4, Drag = 5 }

    /// <summary>
    /// Only click and drag entries are ever raised here, since only those two handlers are
    /// implemented; Unity's EventTrigger handles every event type.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IDragHandler {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Raise(EventTriggerType id, BaseEventData eventData) {
            foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback?.Invoke(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Raise(EventTriggerType.PointerClick, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Raise(EventTriggerType.Drag, eventData);
    }
}
