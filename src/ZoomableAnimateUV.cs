/*
 * Scrolls a RawImage's texture sideways every frame while following a ZoomController: on each zoom
 * change its height is divided by the zoom and its UV width multiplied by it, so a zoom of 2
 * halves the height and doubles the UV width.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class ZoomableAnimateUV : MonoBehaviour 
{
	// Speed multiplier.
	public float speed = 1;

	// Reference to rawImage
	private RawImage rawImage;
	private RectTransform rectTransform;

	private float zoom;
	private ZoomController zoomController;
	private float defaultHeight = 0;
	private float defaultUvWidth = 0;

	void Awake() {
		rawImage = GetComponent<RawImage>();
		rectTransform = GetComponent<RectTransform>();
		defaultHeight = rectTransform.sizeDelta.y;
	}

	public void SetDefaultUvWidth(float width) {
		defaultUvWidth = width;
	}

	public void SetZoomController(ZoomController zoomController) {
		// A controller set before is let go, so each change is handled once.
		if (this.zoomController != null) {
			this.zoomController.ZoomChanged -= OnZoomChanged;
		}
		this.zoomController = zoomController;
		zoomController.ZoomChanged += OnZoomChanged;
		OnZoomChanged();
	}

	void OnDestroy() {
		if (zoomController != null) {
			zoomController.ZoomChanged -= OnZoomChanged;
		}
	}

	/// <summary>
	/// UpdateUv gets zero here so the new width applies without advancing the scroll.
	/// </summary>
	void OnZoomChanged() {
        zoom = zoomController.GetZoom();

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, defaultHeight/zoom);

		// Update UV.
		UpdateUv(0);
	}

	public void Update() {
		UpdateUv(Time.deltaTime);
	}

	public void UpdateUv(float delta) {
		// Calculate animation
		var uv = rawImage.uvRect;
		var x = uv.xMin - speed*delta;

		// Wrapping by one whole texture width keeps xMin bounded: -0.98 stepping by 0.05 gives
		// -1.03, stored as -0.03.
		if (x <= -1) {
			x += 1;
		}

		// Apply uvRect.
		rawImage.uvRect = new Rect(x, uv.yMin, defaultUvWidth*zoom, uv.height);
	}
}
