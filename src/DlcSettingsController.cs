/*
 * Drives one DLC row: the row shows the named DLC as not installed, installed but off, or on, and
 * lets the user download, toggle, cancel or delete it through the DlcController singleton. Init
 * resets the label to not-installed and asks for the download state asynchronously. The answer
 * goes through OnGetDownloadStateResult into UpdateState, which is the one place that stores the
 * downloaded flag and redraws the label, its colour and the check image. A download swaps the
 * toggle panel for a progress panel, turns the delete button into a cancel button, and reports to
 * the parent panel so its close button stays locked until the finish callback.
 */
using DlcSupport;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DlcSettingsController : MonoBehaviour
{
    public DlcPanelController dlcPanelController;

    public string dlcName;

    public Button checkBoxButton;
    public Image checkBoxImage;

    public Button deleteButton;

    public TextMeshProUGUI label;
    public Color enabledColor;
    public Color disabledColor;

    public GameObject downloadPanel;
    public GameObject togglePanel;
    public SliderController sliderController;

    private bool downloaded;

    public void Init()
    {
        label.color = disabledColor;
        label.text = "settingsNotInstalled".GetTranslation();
        Singleton<DlcController>.Instance.IsDlcDownloaded(dlcName, OnGetDownloadStateResult);
        // Listeners are cleared before one is added, so calling Init on every panel Show never
        // stacks duplicate toggle handlers.
        checkBoxButton.onClick.RemoveAllListeners();
        checkBoxButton.onClick.AddListener(OnToggleButtonClicked);
    }

    private void OnToggleButtonClicked()
    {
        Process();
    }

    /// <summary>
    /// Without the DLC, either an offline warning appears or a confirmation shows the DLC size
    /// formatted into the translated text; Download runs only from that confirmation. With the DLC,
    /// the enabled state is flipped.
    /// </summary>
    public void Process()
    {
        Debug.LogWarning("Process");
        if (!downloaded)
        {
            Debug.LogWarning("Not Downloaded");
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Singleton<DialogBoxController>.Instance.ShowOkState(
                    "dlcDownloadNoInternetConnection".GetTranslation(), null);
            }
            else
            {
                Singleton<DialogBoxController>.Instance.ShowOkAndCancelState(
                    string.Format("dlcDownloadSizeWarning".GetTranslation(),
                        Singleton<DlcController>.Instance.GetDlcSize(dlcName)), OnDownloadConfirmed);
            }
        }
        else
        {
            Debug.LogWarning("Downloaded");
            // The new state is the inverse of the stored preference. For example, a stored false
            // gives SetDlcActive(name, true) and a label of on.
            bool isEnabled = !Prefs.GetDlcEnabled(dlcName);
            Singleton<DlcController>.Instance.SetDlcActive(dlcName, isEnabled);
            UpdateState(true, isEnabled);
        }
    }

    private void Download()
    {
        downloadPanel.SetActive(true);
        sliderController.Value = 0;
        togglePanel.SetActive(false);
        deleteButton.gameObject.SetActive(true);

        // During a download the delete button acts as a cancel button. UpdateState later gives it
        // back the delete listener.
        deleteButton.onClick.RemoveAllListeners();
        deleteButton.onClick.AddListener(OnCancelButtonClicked);

        Singleton<DlcController>.Instance.DownloadDlc(dlcName, OnDownloadProgress, OnDownloadFinished);
        dlcPanelController.DownloadStarted(this);
    }

    public void OnDownloadConfirmed(DialogBoxController controller)
    {
        Download();
    }

    /// <summary>
    /// Activation follows the success flag. On failure the DLC is set inactive and the row shows
    /// not installed; on success it is activated and shows on.
    /// </summary>
    private void OnDownloadFinished(IDlc dlc, bool success)
    {
        dlcPanelController.DownloadFinished(this);
        downloadPanel.SetActive(false);
        togglePanel.SetActive(true);
        Singleton<DlcController>.Instance.SetDlcActive(dlcName, success);
        UpdateState(success, success);
    }

    private void OnDownloadProgress(IDlc dlc, int percent)
    {
        sliderController.Value = percent;
    }

    private void OnGetDownloadStateResult(IDlc dlc, bool downloaded)
    {
        deleteButton.gameObject.SetActive(downloaded);
        // The parameter hides the field; UpdateState is what stores it.
        UpdateState(downloaded, Singleton<DlcController>.Instance.IsDlcActive(dlcName));
    }

    private void UpdateState(bool downloaded, bool isEnabled)
    {
        Debug.LogWarning("UpdateState downloaded: " + downloaded + " isEnabled: " + isEnabled);
        this.downloaded = downloaded;
        deleteButton.gameObject.SetActive(downloaded);
        deleteButton.onClick.RemoveAllListeners();
        deleteButton.onClick.AddListener(OnDeleteButtonClicked);

        // The label reads on only when the DLC is both downloaded and enabled, off when it is
        // downloaded but not enabled, and not installed otherwise, even if isEnabled is true.
        bool turnOn = isEnabled && downloaded;
        label.color = turnOn ? enabledColor : disabledColor;
        label.text = turnOn
            ? "settingsOn".GetTranslation()
            : downloaded ? "settingsOff".GetTranslation() : "settingsNotInstalled".GetTranslation();
        checkBoxImage.enabled = turnOn;
    }

    public void OnCancelButtonClicked()
    {
        // The panels and the parent's download set are not reset here; only OnDownloadFinished
        // restores them and frees the close button.
        Singleton<DlcController>.Instance.CancelDownload(dlcName);
        deleteButton.gameObject.SetActive(false);
    }

    public void OnDeleteButtonClicked()
    {
        Singleton<DialogBoxController>.Instance.ShowOkAndCancelState(
            "dlcDeleteDlcWarning".GetTranslation(), OnDlcDeleteConfirmed);
    }

    private void OnDlcDeleteConfirmed(DialogBoxController controller)
    {
        Delete();
    }

    private void Delete()
    {
        // The DLC is deactivated before it is deleted, and then the row is redrawn as not
        // installed.
        downloaded = false;
        Singleton<DlcController>.Instance.SetDlcActive(dlcName, false);
        Singleton<DlcController>.Instance.DeleteDlc(dlcName);
        deleteButton.gameObject.SetActive(false);
        UpdateState(false, false);
    }
}
