/*
 * Runs an endless two-phase glow sweep: each phase resets both masks to their left start, plays a
 * DOTween sequence, and starts the other phase when it completes. Phase one moves the background
 * from -1400 to 1400 over 8 s, then the logo from -750 to 750 over 3 s. Phase two adds a logo pass
 * back to -650 and out to 750.
 */
using DG.Tweening;
using UnityEngine;

public class MainMenuAnimationController : MonoBehaviour
{
    public RectTransform backgroundGlowMasks;
    public RectTransform logoGlowMasks;

    void Start()
    {
        PlayFirstPhase();
    }
    
    private void PlayFirstPhase()
    {
        // Each phase ends with the masks at the right; without this reset the next tweens would
        // start at their targets and not move.
        SetDefaultPosition();

        Sequence sequence = DOTween.Sequence();
        sequence.Append(backgroundGlowMasks.DOAnchorPosX(1400f, 8f));
        sequence.Append(logoGlowMasks.DOAnchorPosX(750f, 3f));
        sequence.OnComplete(PlaySecondPhase);
        sequence.Play();
    }

    private void PlaySecondPhase()
    {
        SetDefaultPosition();
                
        Sequence sequence = DOTween.Sequence();
        sequence.Append(backgroundGlowMasks.DOAnchorPosX(1400f, 8f));
        sequence.Append(logoGlowMasks.DOAnchorPosX(650, 3f));
        sequence.Append(logoGlowMasks.DOAnchorPosX(-650f, 3f).SetEase(Ease.OutQuad));
        sequence.Append(logoGlowMasks.DOAnchorPosX(750f, 1.2f).SetEase(Ease.Linear));
        sequence.OnComplete(PlayFirstPhase);
        sequence.Play();
    }

    private void SetDefaultPosition()
    {
        backgroundGlowMasks.anchoredPosition = new Vector2(-1400f, 0f);
        logoGlowMasks.anchoredPosition = new Vector2(-750f, 0f);
    }
}
