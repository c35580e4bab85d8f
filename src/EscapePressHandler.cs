/*
 * Base class for Escape handlers. While a subclass is enabled, it sits on the scene's
 * UIHierarchyController stack, so the most recently enabled handler receives Escape through
 * HandleEscapePress.
 */
using UnityEngine;

public abstract class EscapePressHandler : MonoBehaviour, IEscapePressHandler {

    private UIHierarchyController uiHierarchyController;

    private void OnEnable() {
        uiHierarchyController = FindObjectOfType<UIHierarchyController>();
        if (uiHierarchyController != null) {
            uiHierarchyController.Push(this);
        }
    }

    private void OnDisable() {
        if (uiHierarchyController != null) {
            uiHierarchyController.Pop(this);
        }
    }

    public abstract void HandleEscapePress();

}
