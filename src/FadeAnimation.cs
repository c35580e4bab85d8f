/*
 * Fades an image over one second in a coroutine, either toward opaque white or toward transparent.
 * It shows the canvas first and hides it only after a fade out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple script to fade in and out an image.
/// </summary>
public class FadeAnimation : MonoBehaviour {

    public Image image;

    public Canvas canvas;

    public void Fade(bool fadeToBlack) {
        StartCoroutine(FadeInOut(fadeToBlack, 1));
    }

    private IEnumerator FadeInOut(bool fadeToBlack, float duration) {
        canvas.enabled = true;

        float time = 0f;

        while (time <= duration) {
            time += Time.deltaTime;
            // Clamped because the last frame can push time past the duration. For example, time
            // 1.02 gives alpha 1, which becomes 0 when fading out.
            float alpha = Mathf.Clamp01(time / duration);
            if (!fadeToBlack) {
                alpha = 1 - alpha;
            }
            image.color = new Color(1, 1, 1, alpha);
            yield return null;
        }

        if (!fadeToBlack) {
            canvas.enabled = false;
        }
    }

}
