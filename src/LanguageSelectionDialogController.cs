/*
 * Shows or hides the language dialog's canvas and keeps the dialog on the UIHierarchyController
 * stack while it is visible, so Escape hides it. Hide reuses the controller found in Show.
 */
using UnityEngine;

public class LanguageSelectionDialogController : MonoBehaviour, IEscapePressHandler {

    private UIHierarchyController uiHierarchyController;

    public Canvas canvas;

    public void Show() {
        canvas.enabled = true;
        uiHierarchyController = FindObjectOfType<UIHierarchyController>();
        if (uiHierarchyController != null) {
            uiHierarchyController.Push(this);
        }
    }

    public void Hide() {
        canvas.enabled = false;
        if (uiHierarchyController != null) {
            uiHierarchyController.Pop(this);
        }
    }

    public void HandleEscapePress() {
        Hide();
    }
    
}
