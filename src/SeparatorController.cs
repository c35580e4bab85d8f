/*
 * Resizes the bottom panel from drags on a separator by adjusting its minimum height.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SeparatorController : MonoBehaviour
{	
	public Canvas fullScreenCanvas;
	public LayoutElement bottomPanel;

	private RectTransform canvasRect;

	public void Awake()
	{
		canvasRect = fullScreenCanvas.GetComponent<RectTransform>();
	}

	public void OnDrag(BaseEventData eventData)
	{
		if (!(eventData is PointerEventData pointerEventData)) return;

		// Converts the pixel delta to canvas units: with a canvas height of 1080 on a 540-pixel
		// screen, a 10-pixel drag adds 20.
		var deltaRelativeY = pointerEventData.delta.y * canvasRect.rect.height / Screen.height;
		
		bottomPanel.minHeight += deltaRelativeY;
		// Keeps the height between 300 and the canvas height minus 480.
		bottomPanel.minHeight = Mathf.Clamp(bottomPanel.minHeight, 300, canvasRect.rect.height - 480);
	}
}
