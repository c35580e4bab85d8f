// Stand-in for Unity UI's ScrollRect, layout components, Mask and CanvasScaler (Unity is not available
// here): they hold their values; nothing is laid out or drawn. ScrollRect keeps its normalized position
// (0 = bottom/left, 1 = top/right), moved by drags and scrolls over the hidden part of the content, and
// invokes onValueChanged when it changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] float m_ScrollSensitivity = 1;
        Vector2 position;
        bool dragging;

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        /// <summary>
        /// Never set by drags or scrolls here, so there is no inertia; Unity's ScrollRect updates
        /// it while dragging.
        /// </summary>
        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition {
            // The position is kept on its own here, so setting it moves no content; Unity derives
            // it from where the content sits, and setting it moves the content.
            get => position;
            set { if (position == value) return; position = value; onValueChanged.Invoke(value); }
        }
        public float horizontalNormalizedPosition { get => position.x; set => normalizedPosition = new Vector2(value, position.y); }
        public float verticalNormalizedPosition { get => position.y; set => normalizedPosition = new Vector2(position.x, value); }

        public void StopMovement() => velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive()) dragging = true;
        }
        public virtual void OnDrag(PointerEventData eventData) { if (dragging && IsActive()) Move(eventData.delta); }
        public virtual void OnEndDrag(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Left) dragging = false;
        }
        public virtual void OnScroll(PointerEventData data) {
            if (IsActive()) Move(new Vector2(data.scrollDelta.x, -data.scrollDelta.y) * m_ScrollSensitivity);
        }

        /// <summary>Moves the content by delta on the enabled axes that have a hidden part, kept within the content.</summary>
        void Move(Vector2 delta) {
            if (m_Content == null) return;
            var view = m_Viewport != null ? m_Viewport : (RectTransform)transform;
            Vector2 hidden = m_Content.rect.size - view.rect.size, p = position;
            // Clamped to 0..1 on each axis; Unity's default elastic movement lets the content go
            // past its edges while dragging.
            if (m_Horizontal && hidden.x > 0) p.x = Mathf.Clamp01(p.x - delta.x / hidden.x);
            if (m_Vertical && hidden.y > 0) p.y = Mathf.Clamp01(p.y - delta.y / hidden.y);
            normalizedPosition = p;
        }
    }

    public class LayoutElement : UIBehaviour {
        [SerializeField] float m_MinHeight = -1;

        public virtual float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
    }

    public class ContentSizeFitter : UIBehaviour { }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
        [SerializeField] float m_Spacing;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
    }

    public class Mask : UIBehaviour { }

    public class CanvasScaler : UIBehaviour {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }
}
