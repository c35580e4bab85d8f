/*
 * Counteracts zoom on one axis: each zoom change divides the height scale by the zoom and
 * multiplies the mesh's UV width by it, so a zoom of 2 halves the height and doubles horizontal
 * tiling.
 */
using UnityEngine;

/// <summary>
/// Sprite with ability to keep one of it's axis size despite the zoomess. 
/// </summary>
public class FixedHeightUV : MonoBehaviour
{
	private TileableMesh tileableMesh;
	private Transform _transform;

	float zoom;
	private IZoomController zoomController;

	float defaultHeight;
	float defaultUvWidth;

	void Awake()
	{
		tileableMesh = GetComponent<TileableMesh>();
		_transform = GetComponent<Transform>();
		defaultHeight = _transform.localScale.y;
	}

	public void SetDefaultUvWidth(float width)
	{
		defaultUvWidth = width;
	}

	public void SetZoomController(IZoomController zoomController)
	{
		// Subscribes and applies the current zoom at once, so Awake must have run; a UV width set
		// later only takes effect on the next zoom change.
		this.zoomController = zoomController;
		zoomController.ZoomChanged += OnZoomChanged;

		OnZoomChanged();
	}

	void OnZoomChanged()
	{
		zoom = zoomController.GetZoom();
		_transform.localScale = new Vector3(_transform.localScale.x, defaultHeight/zoom, _transform.localScale.z);
		tileableMesh.UpdateUv(new Vector2(defaultUvWidth*zoom, 1.0f));
	}

}
