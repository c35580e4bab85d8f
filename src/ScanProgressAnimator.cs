/*
 * Animates a progress bar over a fixed duration by widening a mask from a minimum to a maximum
 * width, following a curve picked at random for each run. When the time is up it raises
 * AnimationFinished once and snaps the mask back to the minimum. Stop ends a run without raising
 * the event.
 */
using System;
using System.Collections.Generic;
using QuestPlayer;
using UnityEngine;

public class ScanProgressAnimator : MonoBehaviour
{
    public RectTransform maskRectTransform;
    public List<AnimationCurve> animationCurves;
    public float animationDuration;

    private float timer;
    private bool isAnimating;
    private AnimationCurve animationCurve;

    public float maskWidthMin = 20;
    public float maskWidthMax = 793;

    public event Action AnimationFinished;

    public void PlayRandom()
    {
        maskRectTransform.sizeDelta = new Vector2(maskWidthMin, maskRectTransform.sizeDelta.y);
        isAnimating = true;
        animationCurve = animationCurves.PickRandomItem();
        timer = 0;
    }

    public void Stop()
    {
        isAnimating = false;
        maskRectTransform.sizeDelta = new Vector2(maskWidthMin, maskRectTransform.sizeDelta.y);
    }

    private void Update()
    {
        if (isAnimating)
        {
            timer += Time.deltaTime;
            var clampedTime = Mathf.Min(timer, animationDuration);
            // Time is clamped so the last frame samples the end of the curve. With the default
            // widths, a curve value of 0.5 gives 20 + 773 × 0.5 = 406.5.
            var value = animationCurve.Evaluate(clampedTime / animationDuration);
            var width = Mathf.Clamp((maskWidthMax - maskWidthMin) * value + maskWidthMin, maskWidthMin, maskWidthMax);

            maskRectTransform.sizeDelta = new Vector2(width, maskRectTransform.sizeDelta.y);

            if (timer >= animationDuration)
            {
                isAnimating = false;

                if (AnimationFinished != null)
                {
                    AnimationFinished();
                }

                maskRectTransform.sizeDelta = new Vector2(maskWidthMin, maskRectTransform.sizeDelta.y);
            }
        }
    }
}
