/*
 * Each frame, reads the canvas aspect ratio and, when it has changed, moves this rect's bottom
 * offset down for wider screens. A ratio up to 1.6666666 gives offsetMin.y = 75; a ratio of 2.0
 * gives 75 - 0.3333 * 481.8181 ≈ -85.6.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class NewGameSetTopAnchor : MonoBehaviour
{
    public RectTransform canvasRectTransform;

    /// <summary>
    /// Starts at 0, so the first Update always applies the offset.
    /// </summary>
    private float prevAspectRatio;
    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        float aspectRatio = canvasRectTransform.rect.width / canvasRectTransform.rect.height;
        if (Mathf.Abs(aspectRatio - prevAspectRatio) > 1e-6f)
        {
            prevAspectRatio = aspectRatio;
            Vector2 offsetMin = rectTransform.offsetMin;
            offsetMin.y = -Mathf.Max(0f, aspectRatio - 1.6666666f) * 481.8181f + 75;
            rectTransform.offsetMin = offsetMin;
        }
    }
}
