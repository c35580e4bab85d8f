/*
 * Reacts to three panel toggles. Each handler shows or hides its own panel and raises
 * OnPanelChanged only when its toggle turns on, so a switch reports the newly chosen panel once.
 * The calculator handler also moves the horizontal animator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonsPanelController : MonoBehaviour {
    public enum Panel {
        Transitions,
        Calculator,
        Music
    }

    public GameObject answersPanel;

    public GameObject calculatorMemoryPanel;

    public GameObject musicControlPanel;

    public Toggle transitionsToggle;

    public HorizontalAnimator horizontalPanelAnimator;

    public event Action<Panel> OnPanelChanged;

    public void OnTransitionsToogleChanged(bool isActive) {
        answersPanel.SetActive(isActive);
        if (isActive) {
            NotifyPanelChange(Panel.Transitions);
        }
    }

    private void NotifyPanelChange(Panel panel) {
        // The check avoids invoking a null delegate when nothing has subscribed.
        if (OnPanelChanged != null) {
            OnPanelChanged(panel);
        }
    }

    public void OnCalculatorToogleChanged(bool isActive) {
        Debug.LogWarning("OnCalculatorToogleChanged: isActive = " + isActive);
        calculatorMemoryPanel.SetActive(isActive);
        horizontalPanelAnimator.SetVisible(isActive, false);
        if (isActive) {
            NotifyPanelChange(Panel.Calculator);
        }
    }

    public void OnMusicToogleChanged(bool isActive) {
        musicControlPanel.SetActive(isActive);
        if (isActive) {
            NotifyPanelChange(Panel.Music);
        }
    }

    public void SwitchToTransitions() {
        // Setting isOn fires the toggle's value-changed event rather than calling a handler here
        // directly.
        transitionsToggle.isOn = true;
    }
}
