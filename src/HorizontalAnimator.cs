/*
 * Slides a RectTransform horizontally between a hidden and a visible x position while keeping its
 * y. The move is either instant or a 0.5 s DOTween tween. The Canvas is enabled before showing and
 * disabled once hiding finishes. A call that repeats the current state returns at once.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class HorizontalAnimator : MonoBehaviour
{
    private RectTransform rectTransform;
    public float hiddenXPos;
    public float visibleXPos;

    /// <summary>
    /// This starts false, so a first SetVisible(false) does nothing, not even play the sound.
    /// </summary>
    private bool isVisible;
    private Canvas canvas;
    private Tweener tweener;
    public AudioClip panelAnimationAudioClip;

    void Awake ()
    {
        rectTransform = GetComponent<RectTransform>();
        canvas = GetComponent<Canvas>();
    }

    public void SetVisible(bool visible, bool force = false)
    {
        if (isVisible == visible)
        {
            return;
        }

        if (tweener != null)
        {
            // Kill(true) completes the old tween, so a pending hide's DisableCanvas callback runs
            // before the new move starts.
            tweener.Kill(true);
        }

        SoundManager.Instance.PlayOneShot(panelAnimationAudioClip);
        isVisible = visible;
        if (isVisible)
        {
            canvas.enabled = true;
        }

        if (force)
        {
            rectTransform.anchoredPosition = new Vector2(visible ? visibleXPos : hiddenXPos,
            rectTransform.anchoredPosition.y);
            if (!isVisible)
            {
                DisableCanvas();
            }
        }
        else
        {
            float targetXPos = visible ? visibleXPos : hiddenXPos;
            tweener = rectTransform.DOAnchorPos(new Vector2(targetXPos, rectTransform.anchoredPosition.y),
                0.5f);
            if (!isVisible)
            {
                tweener.OnComplete(DisableCanvas);
            }
        }
    }

    private void DisableCanvas()
    {
        canvas.enabled = false;
    }

    public void ToggleVisibility()
    {
        SetVisible(!isVisible);
    }
}
