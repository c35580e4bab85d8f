/*
 * Restores the answers panel's minimum height from Prefs on Awake, if one was stored, and writes
 * the current value back when the app pauses or this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerPanelPrefsApplier : MonoBehaviour
{
    public LayoutElement answersPanel;

    private void Awake()
    {
        if (Prefs.HasAnswerPanelHeight())
        {
            answersPanel.minHeight = Prefs.GetAnswerPanelHeight();
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SaveAnswerPanelHeight();
        }
    }

    private void OnDestroy()
    {
        SaveAnswerPanelHeight();
    }

    private void SaveAnswerPanelHeight()
    {
        Prefs.SetAnswerPanelHeight(answersPanel.minHeight);
    }
}
