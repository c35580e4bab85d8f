/*
 * Widens the panel area to maxWidth and slides the right panels over by the same amount, or
 * restores both, using half-second DOTween sequences. Entering fullscreen turns every toggle off,
 * locks them all and then turns the first back on; leaving only unlocks them. During each tween,
 * OnTweenUpdate keeps the top edge fixed and lowers the bottom edge in proportion to how far the
 * width has grown. The property setter also updates the button, and ToggleFullscreen notifies
 * FullscreenModeChanged listeners.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FullScreenController : MonoBehaviour {

    public RectTransform panelsRectTransform;

    public int maxWidth;
    public RectTransform rightPanels;
    public FullScreenButton fullScreenButton;
    public List<Toggle> toggles;
    
    public event Action<bool> FullscreenModeChanged;  
    
    private Vector2 originalSize;
    private bool inFullScreenMode;

    private float offset;
    private Vector2 rightPanelsOriginalPos;
    private Vector2 originalOffsetMin;
    private Vector2 originalOffsetMax;

    public bool InFullscreenMode {
        set {
            // Only an actual change updates the button and starts an animation.
            if (inFullScreenMode != value) {
                inFullScreenMode = value;
                fullScreenButton.SetFullscreenMode(inFullScreenMode);
                Animate();
            }
        }
        get => inFullScreenMode;
    }
    
    private void Start() {
        originalSize = panelsRectTransform.sizeDelta;
        originalOffsetMax = panelsRectTransform.offsetMax;
        originalOffsetMin = panelsRectTransform.offsetMin;
        
        rightPanelsOriginalPos = rightPanels.anchoredPosition;
        // Distance the right panels move. For example, maxWidth 1200 and an original width of 900
        // give a shift of 300.
        offset = maxWidth - originalSize.x;
        
        Debug.LogWarning("OffsetMin: " + originalOffsetMin);
    }

    public void ToggleFullscreen() {
        InFullscreenMode = !InFullscreenMode;

        Animate();
        FullscreenModeChanged?.Invoke(InFullscreenMode);
    }

    private void Animate() {
        if (InFullscreenMode) {
            foreach (Toggle toggle in toggles) {
                toggle.isOn = false;
                toggle.interactable = false;
            }

            if (toggles.Count > 0) {
                // Leaves the first toggle selected, so exactly that one is on while all are
                // locked.
                toggles[0].isOn = true;
            }
            
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0, panelsRectTransform.DOSizeDelta(new Vector2(maxWidth, originalSize.y), 0.5f));
            sequence.Insert(0,
                rightPanels.DOAnchorPos(new Vector2(rightPanelsOriginalPos.x + offset, rightPanelsOriginalPos.y), 0.5f));
            sequence.OnUpdate(OnTweenUpdate);
        }
        else {
            foreach (Toggle toggle in toggles) {
                toggle.interactable = true;
            }
            
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0, panelsRectTransform.DOSizeDelta(originalSize, 0.5f));
            sequence.Insert(0, rightPanels.DOAnchorPos(rightPanelsOriginalPos, 0.5f));
            sequence.OnUpdate(OnTweenUpdate);
        }
    }

    public void OnTweenUpdate() {
        // Grows from 0 at the original width to 70 at maxWidth. For example, width 1050 between
        // 900 and 1200 gives 70 × 150 / 300 = 35.
        float offsetForToggles = 70 * (panelsRectTransform.sizeDelta.x - originalSize.x) / (maxWidth - originalSize.x);
        panelsRectTransform.offsetMax = new Vector2(panelsRectTransform.offsetMax.x, originalOffsetMax.y);
        panelsRectTransform.offsetMin = new Vector2(originalOffsetMin.x, originalOffsetMin.y - offsetForToggles);
    }
}
