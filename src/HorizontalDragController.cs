using UnityEngine;
using UnityEngine.EventSystems;

public class HorizontalDragController : MonoBehaviour
{
    public Canvas fullScreenCanvas;
    public RectTransform draggableTransform;

    private RectTransform canvasRect;

    public void Awake()
    {
        canvasRect = fullScreenCanvas.GetComponent<RectTransform>();
    }

    public void OnDrag(BaseEventData eventData)
    {
        PointerEventData data = eventData as PointerEventData;
        if (data == null)
        {
            return;
        }

        // Screen-pixel delta is scaled into canvas units by the height ratio: a 1080-unit-high
        // canvas on a 2160 px screen halves the delta.
        float dx = data.delta.x * canvasRect.rect.height / Screen.height;
        // The position is clamped between 0 and minus the overflow; a 3000-wide content in a
        // 1920-wide canvas gives a range of -1080 to 0; content no wider than the canvas stays
        // at 0.
        float minX = Mathf.Min(canvasRect.rect.width - draggableTransform.rect.width, 0);
        draggableTransform.anchoredPosition = new Vector2(
            Mathf.Clamp(draggableTransform.anchoredPosition.x + dx, minX, 0),
            draggableTransform.anchoredPosition.y);
    }
}
