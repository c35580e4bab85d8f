using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(LayoutElement))]
// Sets the LayoutElement's min height to the height of the given rectTransform to ensure that the
// layout element doesn't collapse if the ContentSizeFitter is disabled.
public class LayoutMinHeightUpdater : MonoBehaviour {

    public RectTransform scrollRectTransform;

    private float prevMinHeight;
    private LayoutElement layoutElement;

    private void Awake() {
        layoutElement = GetComponent<LayoutElement>();
    }

    /// <summary>
    /// Writes only when the height changes by more than 0.001 to avoid re-dirtying the layout every
    /// frame.
    /// </summary>
    private void LateUpdate() {
        // Both can be null in edit mode, since this also runs in the editor.
        if (scrollRectTransform == null || layoutElement == null) {
            return;
        }

        float newMinHeight = scrollRectTransform.rect.height;
        if (Math.Abs(newMinHeight - prevMinHeight) > 0.001f) {
            layoutElement.minHeight = newMinHeight;
            prevMinHeight = newMinHeight;
        }
    }

}
