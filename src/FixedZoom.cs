/*
 * Scales this object by the inverse of the camera zoom times standaloneScaleFactor, so it keeps
 * the same screen size as the camera zooms.
 */
using UnityEngine;

public class FixedZoom : MonoBehaviour
{
    public CameraControl cameraControl;
    public float standaloneScaleFactor = 1f;

    private Transform _transform;

    private void Start()
    {
        _transform = transform;
        cameraControl.ZoomChanged += OnZoomChanged;
        // Applied once at start, since ZoomChanged fires only on later changes; e.g. zoom 1.25
        // gives scale 0.8.
        OnZoomChanged();
    }

    private void OnDestroy()
    {
        cameraControl.ZoomChanged -= OnZoomChanged;
    }

    private void OnZoomChanged()
    {
        var zoomFactor = cameraControl.GetZoom();

        var localScale = 1f/zoomFactor;
        localScale = localScale * standaloneScaleFactor;
        _transform.localScale = new Vector3(localScale, localScale, localScale);
    }
}
