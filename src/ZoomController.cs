/*
 * Pinch and mouse-wheel zoom for a UI panel inside a ScrollRect, polled every frame through
 * CheckPinch. Both inputs end in Zoom, which clamps the new scale between minScale and maxScale
 * and shifts the panel so the point under the fingers or cursor does not drift; pinches apply at
 * once, wheel steps animate through AnimateZoom. After each scale step the ScrollRect is made to
 * re-clamp its content and ZoomChanged is raised for listeners, which read the scale back through
 * GetZoom.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ZoomController : MonoBehaviour, IZoomController {

    public Camera eventCamera;
    public RectTransform scrollPanel;
    public ScrollRect scrollRect;
    public EventSystem eventSystem;

    // Values setting maximum and minimum scales.
    public float maxScale=3;
    public float minScale=1;
        
    // animation speed
    public float animationSpeed=20;

    // Updates
    void Update() {
        CheckPinch();
    }

    public event Action ZoomChanged;

    public float GetZoom() {
        if (scrollPanel == null) {
            return 1;
        }

        return scrollPanel.localScale.x;
    }

    public void Zoom(Vector2 center, float value, bool immediate = false) {
        float previousScale = scrollPanel.localScale.x;
        // The step is added to the scale, not multiplied: from 1.2 with value 0.3 and limits 1 to
        // 3, the target is 1.5.
        float targetScale = Mathf.Clamp(scrollPanel.localScale.x + value, minScale, maxScale);

        float finalScale = Mathf.Lerp(previousScale, targetScale, 1);

        // Reset running zooms.
        StopAllCoroutines();

        if (immediate) {
            scrollPanel.localScale = new Vector3(finalScale, finalScale, finalScale);

            // Moving the panel back by center times the scale change cancels how far that local
            // point would drift as the panel grows: center (100, 40) going from 1 to 1.5 moves it
            // by (-50, -20).
            scrollPanel.anchoredPosition = new Vector2(
                scrollPanel.anchoredPosition.x - center.x*(finalScale - previousScale),
                scrollPanel.anchoredPosition.y - center.y*(finalScale - previousScale) );

            UpdateScrollRectBorder();

            if (ZoomChanged != null) {
                ZoomChanged();
            }
        } else {
        // Set to that value.
            if (Math.Abs(previousScale - targetScale) > 0.001f) {
                StartCoroutine(AnimateZoom(center, previousScale, targetScale));
            }

        }
    }

    /// <summary>
    /// Lerp clamps t at 1, so with animationSpeed 20 the scale reaches destScale after about 0.05
    /// seconds; the loop runs that frame with scale equal to destScale and then exits.
    /// </summary>
    IEnumerator AnimateZoom(Vector2 center, float initScale, float destScale) {
        float prevScale = initScale;
        float timer = 0;

        do {
            timer += Time.deltaTime;

            float scale = Mathf.Lerp(initScale, destScale, timer* animationSpeed);

            scrollPanel.localScale = new Vector3(scale, scale, scale);
            
            scrollPanel.anchoredPosition = new Vector2(
                scrollPanel.anchoredPosition.x - center.x*(scale - prevScale),
                scrollPanel.anchoredPosition.y - center.y*(scale - prevScale) );

            UpdateScrollRectBorder();

            if (ZoomChanged != null) {
                ZoomChanged();
            }

            // Trick to make correct calculations for anchored position, when previous scale updates.
            prevScale = scale;

            yield return null;
        } while ( (timer*animationSpeed <= 1)  || ( Math.Abs(prevScale - destScale) > 0.0001f) );
    }

    /// <summary>
    /// Sends a zero-delta scroll event so the ScrollRect recomputes its bounds and, under clamped
    /// movement, pulls the content back inside; both axes are enabled for the call because a
    /// disabled axis is left untouched, then switched off until CheckPinch sees no touches.
    /// </summary>
    private void UpdateScrollRectBorder() {
        scrollRect.horizontal = true;
        scrollRect.vertical = true;

        scrollRect.OnScroll(new PointerEventData(eventSystem));

        scrollRect.horizontal = false;
        scrollRect.vertical = false; 
    }

    
    // Checks the pinches
    void CheckPinch() {
        // Two touches take scrolling away from the ScrollRect so dragging does not fight the
        // pinch; one touch leaves it as it was.
        if (Input.touchCount == 2) {
            scrollRect.vertical = false;
            scrollRect.horizontal = false;

            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 mid = Vector2.Lerp(touchZero.position, touchOne.position, 0.5f);
            // Convert middle of screen to local coordinates for camera adjustment.
            Vector2 middle;
            
            RectTransformUtility.ScreenPointToLocalPointInRectangle(scrollPanel, mid, null, out middle);

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            // Make sure that the previous position was not where the touch was the frame before as this breaks it.
            Vector2 touchZeroPrevious = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevious = touchOne.position - touchOne.deltaPosition;

            // Skips the frame unless both fingers moved over one pixel.
            if (touchZero.deltaPosition.sqrMagnitude > 1f && touchOne.deltaPosition.sqrMagnitude > 1f) {
	            float prevTouchDeltaMag = (touchZeroPrevious - touchOnePrevious).magnitude;
	            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

	            // Find the difference in the distances between each frame.
	            float deltaMagDiff = (touchDeltaMag - prevTouchDeltaMag)*0.035f/(System.Math.Max(1, Screen.dpi)/160);
	            // Distance change is scaled by 0.035 per 160 dpi, dpi taken as at least 1:
	            // spreading 100 pixels further at 320 dpi adds 100 × 0.035 / 2 = 1.75.
	            Zoom(middle, deltaMagDiff, true);
	        }

            scrollRect.StopMovement();
        } else if (Input.touchCount == 0) {
            scrollRect.vertical = true;
            scrollRect.horizontal = true;
        }

        // Mouse zoom
        if (Input.mouseScrollDelta.sqrMagnitude > 0) {
            Vector2 middle;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(scrollPanel, Input.mousePosition, null, out middle);
            scrollRect.StopMovement();

            Zoom(middle, Input.mouseScrollDelta.y*0.3f);
        }
    }
}
