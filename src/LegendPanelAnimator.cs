/*
 * Slides a legend panel between two anchored positions with DOTween, plays a sound on each toggle,
 * fades the lamp image to opaque white when hiding and to transparent when showing. Toggle flips
 * isHidden before starting the tween, so calls keep alternating even while an earlier tween is
 * still running. The button's hover and pressed sprites change only in the completion callbacks,
 * so they match the next action once the panel has arrived.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LegendPanelAnimator : MonoBehaviour
{
    public Button hideShowButton;
    public HideShowButtonAnimator hideShowButtonAnimator;
    public RectTransform panelHandleTransform;
    public Vector2 visiblePosition;
    public Vector2 hiddenPosition;
    public Sprite hideButtonHoverSprite;
    public Sprite hideButtonSelectedSprite;
    public Sprite showButtonHoverSprite;
    public Sprite showButtonSelectedSprite;
    public Image lampImage;
    public AudioClip animationAudioClip;

    public float duration = 0.5f;
    private bool isHidden = false;
    /// <summary>
    /// White with alpha 0; fading to it makes the lamp invisible without changing its colour
    /// channels.
    /// </summary>
    private readonly Color transparentWhite = new Color(1f, 1f, 1f, 0f);

    public void Toggle()
    {
        Singleton<SoundManager>.Instance.PlayOneShot(animationAudioClip);

        isHidden = !isHidden;
        if (isHidden)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    /// <summary>
    /// Hide and Show leave isHidden unchanged; only Toggle updates it, so a direct call followed by
    /// Toggle follows the stored flag, not the panel's position.
    /// </summary>
    public void Hide()
    {
        hideShowButtonAnimator.Hide();
        panelHandleTransform.DOAnchorPos(hiddenPosition, duration).OnComplete(PanelHidden);
        lampImage.DOColor(Color.white, duration);
    }

    private void PanelHidden()
    {
        hideShowButton.spriteState = new SpriteState()
        {
            highlightedSprite = showButtonHoverSprite,
            pressedSprite = showButtonSelectedSprite
        };
    }

    public void Show()
    {
        hideShowButtonAnimator.Show();
        panelHandleTransform.DOAnchorPos(visiblePosition, duration).OnComplete(PanelVisible);
        lampImage.DOColor(transparentWhite, duration);
    }

    private void PanelVisible()
    {
        hideShowButton.spriteState = new SpriteState()
        {
            highlightedSprite = hideButtonHoverSprite,
            pressedSprite = hideButtonSelectedSprite
        };
    }
}
