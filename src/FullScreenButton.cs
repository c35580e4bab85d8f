/*
 * Shows the expand or collapse label and icon for the fullscreen control, depending on the mode
 * last passed to SetFullscreenMode. Labels are translation keys looked up on each refresh. The
 * view is rebuilt whenever the localization system reports a translation change, so the text
 * follows the current language.
 */
using Lean;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class FullScreenButton : LeanLocalizedBehaviour {

    public TextMeshProUGUI text;
    public Image iconImage;
    public Sprite expandIcon, collapseIcon;

    public string expandText = "playerExpand";
    public string collapseText = "playerCollapse";
    private bool fullscreenMode;

    public void SetFullscreenMode(bool fullscreenMode) {
        this.fullscreenMode = fullscreenMode;
        UpdateView();
    }

    private void UpdateView() {
        if (fullscreenMode) {
            text.text = collapseText.GetTranslation(false);
            iconImage.sprite = collapseIcon;
        }
        else {
            text.text = expandText.GetTranslation(false);
            iconImage.sprite = expandIcon;
        }
    }

    public override void UpdateTranslation(LeanTranslation translation) {
        UpdateView();
    }

}
