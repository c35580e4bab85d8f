/*
 * Shows the DLC panel by enabling its canvas, calling Init on every settings row and pushing
 * itself onto a UIHierarchyController if one is found, so Escape presses can reach
 * HandleEscapePress. Rows report when their downloads start and finish. While any download is in
 * the set, the close button stays disabled and Escape is ignored. Hide disables the canvas and
 * pops the panel from the controller that was found in the last Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DlcPanelController : MonoBehaviour, IEscapePressHandler
{
    public Canvas canvas;
    public DlcSettingsController[] dlcSettingsControllers;

    public Button closeButton;

    /// <summary>
    /// This is a set, so a row that reports DownloadStarted twice counts once, and a single
    /// DownloadFinished from that row removes it.
    /// </summary>
    public HashSet<DlcSettingsController> currentDownloads = new HashSet<DlcSettingsController>();

    private UIHierarchyController uiHierarchyController;

    public void Show()
    {
        canvas.enabled = true;
        foreach (DlcSettingsController controller in dlcSettingsControllers)
        {
            controller.Init();
        }
        // The controller is looked up again on every Show. If Hide runs before any Show, the field
        // is null and nothing is popped.
        uiHierarchyController = FindObjectOfType<UIHierarchyController>();
        if (uiHierarchyController != null)
        {
            uiHierarchyController.Push(this);
        }
    }

    public void OnCloseButtonClicked()
    {
        Hide();
    }

    private void Hide()
    {
        canvas.enabled = false;
        if (uiHierarchyController != null)
        {
            uiHierarchyController.Pop(this);
        }
    }

    public void DownloadStarted(DlcSettingsController dlcSettingsController)
    {
        currentDownloads.Add(dlcSettingsController);
        closeButton.interactable = false;
    }

    public void DownloadFinished(DlcSettingsController dlcSettingsController)
    {
        currentDownloads.Remove(dlcSettingsController);
        if (currentDownloads.Count == 0)
        {
            closeButton.interactable = true;
        }
    }

    /// <summary>
    /// Escape hides the panel only when no download runs, as the close button does.
    /// </summary>
    public void HandleEscapePress()
    {
        if (currentDownloads.Count == 0)
        {
            Hide();
        }
    }
}
