/*
 * Drives an orthographic 2D camera from mouse and touch input: a press that stays within a small
 * radius becomes a tap or, if held past longTapTime, a long tap reported through events, while a
 * press that moves further drags the camera. The scroll wheel, a two-finger pinch and the public
 * zoom methods all go through Zoom, which either applies the new zoom at once or animates it in
 * UpdateZoom. Every camera move passes through RestrictCameraPosition, which keeps the view inside
 * a border fixed in Awake. Taps and drags that begin over anything the EventSystem raycasts hit
 * are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class CameraControl : MonoBehaviour, IZoomController
{
    /// <summary>
    /// Zoom divides the starting orthographic size, so 1.5 shows two thirds as much of the world
    /// and 0.8 shows 1.25 times as much.
    /// </summary>
    public const float MinZoom = 0.8f;
    public const float MaxZoom = 1.5f;

    public EventSystem eventSystem;
    public Camera camera;
    public AudioClip zoomIn;
    public AudioClip zoomOut;

    /// <summary>
    /// Seconds a press must stay inside the tap radius before a long tap fires.
    /// </summary>
    public float longTapTime = 0.5f;

    public event Action<Vector2> OnTap;
    public event Action<Vector2> OnLongTap;
    public event Action ZoomChanged;

    /// <summary>
    /// Current zoom factor, kept between MinZoom and MaxZoom by Zoom and SetPositionAndZoom.
    /// </summary>
    private float zoom = 1f;
    /// <summary>
    /// World-space limits the view must stay inside, set once in Awake.
    /// </summary>
    private Border cameraBorder;
    private Vector3 prevPos;
    private Transform cameraTransform;
    private float defaultOrthoSize;

    /// <summary>
    /// Set while two fingers are down and cleared only when no finger is down, so lifting one
    /// finger after a pinch does not start a drag or tap.
    /// </summary>
    private bool wasZooming;
    private Vector3 startTouchPos;
    private float timer;
    private bool isLongTapFired;
    /// <summary>
    /// True while the press has not moved beyond the tap radius from where it began; once false it
    /// stays false until the next press.
    /// </summary>
    private bool isInThreshold;
    /// <summary>
    /// Set when a press begins over UI, so the rest of that press is ignored.
    /// </summary>
    private bool isStartedOverUI;
    /// <summary>
    /// Reused between PointIsOverUI calls instead of being created for each one.
    /// </summary>
    private static PointerEventData eventDataCurrentPosition;
    /// <summary>
    /// Looping zoom sound from SoundManager; a new one is started only when none is playing.
    /// </summary>
    private AudioSource zoomLoop;

    private void Awake()
    {
        // The camera size is set up first, since the default size and the border below are derived
        // from it.
        camera.GetComponent<UpdateCameraSize>().Setup();
        defaultOrthoSize = camera.orthographicSize;
        cameraTransform = camera.transform;
        // The border is 1.25 times the starting view on each side; e.g. with orthographic size 5
        // and aspect 1.6 it spans x from -10 to 10 and y from -6.25 to 6.25.
        cameraBorder.left = -camera.orthographicSize * camera.aspect * 1.25f;
        cameraBorder.right = camera.orthographicSize * camera.aspect * 1.25f;
        cameraBorder.bottom = -camera.orthographicSize * 1.25f;
        cameraBorder.top = camera.orthographicSize * 1.25f;
    }

    private void Update()
    {
        // Mouse handling: button 0 taps, long-presses and drags; button 1 fires a long tap on
        // release if it did not move beyond the radius.
        if (Input.mousePresent)
        {
            // A press over UI only sets isStartedOverUI, leaving the previous press's state as it
            // was.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                if (PointIsOverUI(Input.mousePosition))
                {
                    isStartedOverUI = true;
                }
                else
                {
                    isStartedOverUI = false;
                    startTouchPos = Input.mousePosition;
                    prevPos = startTouchPos;
                    timer = 0f;
                    isLongTapFired = false;
                    isInThreshold = true;
                }
            }
            else if (Input.GetMouseButton(0) && !isStartedOverUI)
            {
                var mouseDragDistance = Vector2.Distance(startTouchPos, Input.mousePosition);
                // Tap radius of 10 pixels at 160 dpi, scaled by screen density; e.g. 20 pixels at
                // 320 dpi.
                var tapRadius = 10f*Screen.dpi/160;
                if (mouseDragDistance > tapRadius)
                {
                    isInThreshold = false;
                }

                // While still inside the radius the hold timer runs; once outside, each frame
                // drags the camera by the world distance the pointer moved since the last frame.
                if (isInThreshold)
                {
                    timer += Time.deltaTime;
                    if (timer > longTapTime && !isLongTapFired)
                    {
                        isLongTapFired = true;
                        if (OnLongTap != null)
                        {
                            OnLongTap(startTouchPos);
                        }
                    }
                }
                else
                {
                    var touchPos = Input.mousePosition;
                    // Subtracting the pointer's world motion makes the content follow the pointer.
                    var touchDelta = camera.ScreenToWorldPoint(touchPos) - camera.ScreenToWorldPoint(prevPos);
                    prevPos = touchPos;

                    var desiredCameraPosition = cameraTransform.position - touchDelta;
                    RestrictCameraPosition(desiredCameraPosition);
                }
            }
            else if (Input.GetMouseButtonUp(0) && !isStartedOverUI)
            {
                // A tap is reported on release only if the press stayed within the radius and no
                // long tap fired during it.
                if (isInThreshold && !isLongTapFired)
                {
                    if (OnTap != null)
                    {
                        OnTap(startTouchPos);
                    }
                }
            }
            else if (Input.GetMouseButtonUp(1) && !isStartedOverUI)
            {
                // Right button release: within the radius it counts as a long tap at once;
                // otherwise the camera moves by the whole drag in one step, since prevPos was not
                // updated while only the right button was held.
                var mouseDragDistance = Vector2.Distance(startTouchPos, Input.mousePosition);
                var tapRadius = 10f * Screen.dpi / 160;
                if (mouseDragDistance > tapRadius)
                {
                    isInThreshold = false;
                }
                if (isInThreshold)
                {
                    isLongTapFired = true;
                    if (OnLongTap != null)
                    {
                        OnLongTap(startTouchPos);
                    }
                }
                else
                {
                    var touchPos = Input.mousePosition;
                    var touchDelta = camera.ScreenToWorldPoint(touchPos) - camera.ScreenToWorldPoint(prevPos);
                    prevPos = touchPos;

                    var desiredCameraPosition = cameraTransform.position - touchDelta;
                    RestrictCameraPosition(desiredCameraPosition);
                }
            }
        }

        // A scroll delta of 1 changes zoom by 0.1 around the world point under the cursor, applied
        // at once.
        if (Input.mouseScrollDelta.sqrMagnitude > 0)
        {
            var touchCenter = camera.ScreenToWorldPoint(Input.mousePosition);
            Zoom(touchCenter, zoom + Input.mouseScrollDelta.y/10, true);
        }

        // A single touch goes through the same tap, long-tap and drag states as the left mouse
        // button; the long-tap timer advances only on Stationary frames.
        if (Input.touchCount == 1 && !wasZooming)
        {
            var touch = Input.GetTouch(0);
            var touchPos = touch.position;

            if (touch.phase == TouchPhase.Began)
            {
                if (PointIsOverUI(touchPos))
                {
                    isStartedOverUI = true;
                }
                else
                {
                    isStartedOverUI = false;
                    startTouchPos = touchPos;
                    prevPos = startTouchPos;
                    timer = 0f;
                    isLongTapFired = false;
                    isInThreshold = true;
                }
            }
            else if (touch.phase == TouchPhase.Stationary && !isStartedOverUI)
            {
                if (isInThreshold)
                {
                    timer += Time.deltaTime;
                    if (timer > longTapTime && !isLongTapFired)
                    {
                        isLongTapFired = true;
                        if (OnLongTap != null)
                        {
                            OnLongTap(startTouchPos);
                        }
                    }
                }
            }
            else if (touch.phase == TouchPhase.Moved && !isStartedOverUI)
            {
                // Unlike the mouse path, a moving touch drags the camera even while still inside
                // the tap radius.
                var touchDragDistance = Vector2.Distance(startTouchPos, touchPos);
                var tapRadius = 10f*Screen.dpi/160;
                if (touchDragDistance > tapRadius)
                {
                    isInThreshold = false;
                }

                var touchDelta = camera.ScreenToWorldPoint(touchPos) - camera.ScreenToWorldPoint(prevPos);
                prevPos = touchPos;

                var desiredCameraPosition = cameraTransform.position - touchDelta;
                RestrictCameraPosition(desiredCameraPosition);
            }
            else if (touch.phase == TouchPhase.Ended && !isStartedOverUI)
            {
                if (isInThreshold && !isLongTapFired)
                {
                    if (OnTap != null)
                    {
                        OnTap(startTouchPos);
                    }
                }
            }
        }
        else if (Input.touchCount == 2)
        {
            wasZooming = true;
            var touch1 = Input.GetTouch(0);
            var touch2 = Input.GetTouch(1);

            // Pinch zoom centres on the midpoint of the two fingers and compares their distance
            // now with their distance one frame earlier.
            var touchCenter = Vector2.Lerp(touch1.position, touch2.position, 0.5f);
            var touchCenterWorld = camera.ScreenToWorldPoint(touchCenter);

            var prevPos1 = touch1.position - touch1.deltaPosition;
            var prevPos2 = touch2.position - touch2.deltaPosition;

            var prevDist = (prevPos1 - prevPos2).magnitude;
            var dist = (touch1.position - touch2.position).magnitude;

            // dDist is positive when the fingers close together, which lowers the zoom.
            var dDist = prevDist - dist;

            if (Math.Abs(dDist) > 0.001f)
            {
                // Screen density is floored at 96 dpi so a low or zero reading still gives a
                // usable divisor; e.g. at 320 dpi, fingers spreading by 20 pixels give 20 * 0.035
                // / 2 = 0.35 more zoom.
                var speedFactor = -dDist*0.035f/(Mathf.Max(96, Screen.dpi)/160);

                Zoom(touchCenterWorld, zoom + speedFactor, true);
            }
        }
        else if (Input.touchCount == 0)
        {
            wasZooming = false;
        }
    }

    /// <summary>
    /// Clamps the camera centre so the current view, half-height orthographicSize and half-width
    /// that times aspect, stays inside the border; z is always set to -10.
    /// </summary>
    private void RestrictCameraPosition(Vector2 desiredCameraPosition)
    {
        var yOffset = camera.orthographicSize;
        var xOffset = yOffset*camera.aspect;

        // E.g. with starting size 5 and aspect 1.6 the border spans x from -10 to 10; at MinZoom
        // the half-width is 6.25 * 1.6 = 10, so the view exactly fills the border and the centre
        // is pinned at 0.
        var x = Mathf.Clamp(desiredCameraPosition.x, cameraBorder.left + xOffset, cameraBorder.right - xOffset);
        var y = Mathf.Clamp(desiredCameraPosition.y, cameraBorder.bottom + yOffset, cameraBorder.top - yOffset);

        cameraTransform.position = new Vector3(x, y, -10f);
    }

    public float GetZoom()
    {
        return zoom;
    }

    /// <summary>
    /// These steps of 0.1 animate over 0.3 seconds about the camera centre; the small-change
    /// variants step 0.02 and apply at once.
    /// </summary>
    public void IncreaseZoom()
    {
        Zoom(cameraTransform.position, zoom + 0.1f, false);
    }

    public void DecreaseZoom()
    {
        Zoom(cameraTransform.position, zoom - 0.1f, false);
    }

    public void IncreaseZoomSmallChange()
    {
        Zoom(cameraTransform.position, zoom + 0.02f, true);
    }

    public void DecreaseZoomSmallChange()
    {
        Zoom(cameraTransform.position, zoom - 0.02f, true);
    }

    /// <summary>
    /// Sets zoom and position directly, with no animation or sound, clamping both, and raises
    /// ZoomChanged.
    /// </summary>
    public void SetPositionAndZoom(Vector2 position, float zoomValue)
    {
        zoom = Mathf.Clamp(zoomValue, MinZoom, MaxZoom);
        camera.orthographicSize = defaultOrthoSize/zoom;
        RestrictCameraPosition(position);

        if (ZoomChanged != null)
        {
            ZoomChanged();
        }
    }

    /// <summary>
    /// center is in world space; immediate applies the clamped value now, otherwise UpdateZoom
    /// animates from the current zoom over 0.3 seconds. Either way any running animation is stopped
    /// first.
    /// </summary>
    public void Zoom(Vector2 center, float value, bool immediate)
    {
        var prevOrthoSize = camera.orthographicSize;

        if (zoomLoop == null || !zoomLoop.isPlaying)
        {
            // The loop clip is chosen by direction from the requested, unclamped value.
            zoomLoop = Singleton<SoundManager>.Instance.PlayLoop(zoom < value ? zoomIn : zoomOut);
        }

        var clampedValue = Mathf.Clamp(value, MinZoom, MaxZoom);
        if (!immediate)
        {
            // StopAllCoroutines stops every coroutine on this component, not only zoom animations.
            StopAllCoroutines();
            StartCoroutine(UpdateZoom(center, zoom, clampedValue, 0.3f));
        }
        else
        {
            StopAllCoroutines();
            zoom = clampedValue;
            camera.orthographicSize = defaultOrthoSize/zoom;

            // diff moves the camera towards center so that point stays fixed on screen; e.g. going
            // from size 5 to 4 gives diff 0.2, so with center 10 units right of the camera it
            // moves 2 units right.
            var diff = 1f - camera.orthographicSize/prevOrthoSize;

            var desiredCameraPosition = new Vector2(
                cameraTransform.position.x + (center.x - cameraTransform.position.x)*diff,
                cameraTransform.position.y + (center.y - cameraTransform.position.y)*diff);

            RestrictCameraPosition(desiredCameraPosition);
            // Turning off loop lets the zoom sound finish its current pass and then stop.
            zoomLoop.loop = false;

            if (ZoomChanged != null)
            {
                ZoomChanged();
            }
        }
    }

    /// <summary>
    /// Interpolates zoom linearly from startZoom to finishZoom; each step repeats the anchor
    /// correction from Zoom against the previous frame's size, so center stays fixed throughout.
    /// </summary>
    private IEnumerator UpdateZoom(Vector2 center, float startZoom, float finishZoom, float duration)
    {
        var timer = 0f;

        // Waits one frame before the first change.
        yield return null;

        while (timer <= duration)
        {
            timer += Time.deltaTime;
            // Clamping the time makes the last step land exactly on finishZoom; e.g. with duration
            // 0.3 and 0.1 s frames, zoom covers a third of the change each step.
            var clampedTimer = Mathf.Min(timer, duration);

            var currentZoom = startZoom + (finishZoom - startZoom)*clampedTimer/duration;
            zoom = currentZoom;

            var prevOrthoSize = camera.orthographicSize;
            camera.orthographicSize = defaultOrthoSize/zoom;

            var diff = 1f - camera.orthographicSize/prevOrthoSize;

            var desiredCameraPosition = new Vector2(
                cameraTransform.position.x + (center.x - cameraTransform.position.x)*diff,
                cameraTransform.position.y + (center.y - cameraTransform.position.y)*diff);

            RestrictCameraPosition(desiredCameraPosition);

            if (ZoomChanged != null)
            {
                ZoomChanged();
            }

            yield return null;
        }
        // The zoom sound is allowed to end only once the animation has finished.
        if (zoomLoop != null)
        {
            zoomLoop.loop = false;
        }
    }

    /// <summary>
    /// Shared result buffer reused by every call and cleared before each raycast.
    /// </summary>
    private static readonly List<RaycastResult> tempRaycastResults = new List<RaycastResult>();

    /// <summary>
    /// Returns true when any raycaster of the current EventSystem hits something at the screen
    /// position; static, so CameraOrbit uses it too.
    /// </summary>
    public static bool PointIsOverUI(Vector2 position)
    {
        if (eventDataCurrentPosition == null)
        {
            // The cached event data is bound to the EventSystem that is current at the first call.
            eventDataCurrentPosition = new PointerEventData(EventSystem.current) {position = position};
        }
        else
        {
            eventDataCurrentPosition.position = position;
        }

        tempRaycastResults.Clear();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, tempRaycastResults);
        return tempRaycastResults.Count > 0;
    }

    public struct Border
    {
        public float left;
        public float right;
        public float bottom;
        public float top;
    }
}
