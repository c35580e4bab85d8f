// Stand-in for Unity UI's controls (Unity is not available here): Selectable, Button, Toggle, Slider,
// Scrollbar and InputField hold their values and raise their events (a click invokes onClick, a changed
// isOn or value invokes onValueChanged); nothing is drawn. Interactable also needs every enabled
// CanvasGroup above to be interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [Serializable]
    public struct ColorBlock {
        public Color highlightedColor;
        public Color pressedColor;
    }

    [Serializable]
    public struct SpriteState {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        [SerializeField] bool m_Interactable = true;
        bool isPointerDown;

        public ColorBlock colors { get; set; }
        public SpriteState spriteState { get; set; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>
        /// Never Highlighted or Selected here, since pointer enter and selection are not tracked,
        /// unlike Unity's Selectable.
        /// </summary>
        protected SelectionState currentSelectionState =>
            !IsInteractable() ? SelectionState.Disabled : isPointerDown ? SelectionState.Pressed : SelectionState.Normal;

        public virtual bool IsInteractable() {
            if (!m_Interactable) return false;
            // Every enabled group up to the root is checked here; Unity stops at a CanvasGroup
            // that ignores parent groups.
            foreach (var g in GetComponentsInParent<CanvasGroup>())
                if (g.enabled && !g.interactable) return false;
            return true;
        }

        public virtual void OnPointerDown(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = true;
        }
        public virtual void OnPointerUp(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false;
        }
        protected override void OnDisable() { isPointerDown = false; }
    }

    public class Button : Selectable, IPointerClickHandler {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;
        [SerializeField] bool m_WholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>
        /// Changing the range or wholeNumbers clamps the value here without invoking
        /// onValueChanged; Unity's setters call Set with its default sendCallback of true, so a
        /// clamped value is reported.
        /// </summary>
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, false); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, false); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, false); } }
        public virtual float value { get => m_Value; set => Set(value, true); }

        /// <summary>Clamps to minValue..maxValue (rounded with wholeNumbers); invokes onValueChanged when it changed and sendCallback.</summary>
        protected virtual void Set(float input, bool sendCallback) {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable {
        [SerializeField] float m_Size = 0.2f;

        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable, IPointerClickHandler {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] Text m_TextComponent;
        public SubmitEvent onEndEdit = new SubmitEvent();
        /// <summary>Checks each typed character; '\0' drops it. Setting text does not go through it.</summary>
        public OnValidateInput onValidateInput;

        public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public bool isFocused { get; private set; }

        public string text {
            get => m_Text;
            set {
                m_Text = value ?? "";
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
            }
        }

        /// <summary>
        /// Focus comes at once here; Unity's InputField only takes focus on its next update.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
        /// <summary>Ends editing: focus goes and onEndEdit gets the text.</summary>
        public void DeactivateInputField() {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
    }
}
