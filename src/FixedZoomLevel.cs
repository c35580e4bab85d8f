/*
 * Keeps a UI rect at a constant apparent size by dividing the sizeDelta captured in Awake by the
 * current zoom on every zoom change; at zoom 2, 200 by 100 becomes 100 by 50.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class FixedZoomLevel : MonoBehaviour
{
	public ZoomController zoomController;

	private RectTransform rectTransform;
	private float defaultWidth;
	private float defaultHeight;

	public void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		defaultWidth = rectTransform.sizeDelta.x;
		defaultHeight = rectTransform.sizeDelta.y;

		// A controller set in the inspector is hooked up here; otherwise SetZoomController must be
		// called later.
		if(zoomController != null)
			SetZoomController(zoomController);
	}

	public void SetZoomController(ZoomController zoomController)
	{
		this.zoomController = zoomController;
		this.zoomController.ZoomChanged += OnZoomChanged;

		OnZoomChanged();
	}

	void OnZoomChanged()
	{
		float zoom = zoomController.GetZoom();
		rectTransform.sizeDelta = new Vector3(defaultWidth/zoom, defaultHeight/zoom, 1);
	}
}
