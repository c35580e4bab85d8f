/*
 * Toggles an image panel from a button, playing a sound, driving the panel sizer and swapping the
 * hide/show icons and localized label. Show forces the visible state. UpdateTranslation re-applies
 * the label for the current state after a language change.
 */
using Lean;
using QuestPlayer;
using TMPro;
using UnityEngine;

public class HideShowImageController : LeanLocalizedBehaviour
{
    public ParamsPanelSizer imagePanelAnimator;
    public GameObject iconShow;
    public GameObject iconHide;
    public TextMeshProUGUI buttonText;
    public AudioClip panelAnimationAudioClip;

    /// <summary>
    /// This starts true, so the first click hides the panel.
    /// </summary>
    private bool isVisible = true;

    public void OnHideShowButtonClicked()
    {
        ToggleVisibility();
    }

    public void Show()
    {
        isVisible = true;
        // Unlike a toggle, this passes a second true argument to the sizer and plays no sound.
        imagePanelAnimator.SetVisible(true, true);
        iconHide.SetActive(true);
        iconShow.SetActive(false);
        buttonText.text = "playerHide".GetTranslation(false);
    }

    private void ToggleVisibility()
    {
        SoundManager.Instance.PlayOneShot(panelAnimationAudioClip);
        isVisible = !isVisible;
        imagePanelAnimator.SetVisible(isVisible);
        UpdateView();
    }

    private void UpdateView()
    {
        if (isVisible)
        {
            iconHide.SetActive(true);
            iconShow.SetActive(false);
            buttonText.text = "playerHide".GetTranslation(false);
        }
        else
        {
            iconHide.SetActive(false);
            iconShow.SetActive(true);
            buttonText.text = "playerShow".GetTranslation(false);
        }
    }
    
    public override void UpdateTranslation(LeanTranslation translation)
    {
        UpdateView();
    }
}
