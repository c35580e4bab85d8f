/*
 * Drives the scan dialog for the player's current star system. Show fills in the star, races,
 * bases, status and price, then picks a button layout: a lone OK when the system is already
 * scanned, otherwise OK and Cancel, with OK enabled only if the scan is affordable. Pressing scan
 * swaps in a progress bar and starts a looping sound and a random progress animation. The game's
 * scan runs only when that animation finishes; a success or failure sound then plays and the panel
 * closes. Cancelling or closing stops the sound and leaves the system unscanned.
 */
using System.Collections.Generic;
using System.Text;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class ScanPanelController : MonoBehaviour
{
    public ButtonStateController buttonStateController;
    public IconProvider iconProvider;
    public TextMeshProUGUI systemNameText;
    public TextMeshProUGUI sectorNameText;
    public TextMeshProUGUI starClassText;
    public TextMeshProUGUI mainRaceText;
    public TextMeshProUGUI otherRaceLabel;
    public TextMeshProUGUI otherRaceText;
    public TextMeshProUGUI basesLabel;
    public Image[] baseImages;
    public TextMeshProUGUI[] baseNameTexts;
    public TextMeshProUGUI confirmationText;
    public TextMeshProUGUI statusText;
    public TextMeshProUGUI priceLabel;
    public TextMeshProUGUI priceText;
    public Image starImage;
    public Button okButton;
    public Button cancelButton;
    public Button singleOkButton;
    public Button singleCancelButton;
    public GameObject statusTextGameObject;
    public GameObject scanProgressGameObject;
    public ScanProgressAnimator scanProgressAnimator;

    [Header("Audio Clips")]
    public AudioClip appearanceAudioClip;
    public AudioClip scanningAudioClip;
    public AudioClip scanSuccessAudioClip;
    public AudioClip scanFailureAudioClip;

    [Header("Star Sprites")]
    public List<Sprite> starSprites;

    private Game game;
    private AudioSource scanningAudioSource;
    /// <summary>
    /// Backing field for IsScanning; change it through the property so the button state controller
    /// is told.
    /// </summary>
    private bool isScanning;
    private readonly StringBuilder stringBuilder = new StringBuilder();

    private void OnEnable()
    {
        // The animation's finish is handled only while this component is enabled; OnDisable
        // removes the handler again.
        scanProgressAnimator.AnimationFinished += OnScanAnimationFinished;
        IsScanning = false;
    }

    private void OnDisable()
    {
        scanProgressAnimator.AnimationFinished -= OnScanAnimationFinished;
        StopAudio();
        IsScanning = false;
    }

    private void OnScanAnimationFinished()
    {
        StopAudio();
        // The boolean result of ScanCurrentSystem picks the success or failure sound.
        var result = game.ScanCurrentSystem();
        SoundManager.Instance.PlayOneShot(result ? scanSuccessAudioClip : scanFailureAudioClip);

        // Deactivating the object runs OnDisable, which removes the handler, stops the loop and
        // clears IsScanning.
        gameObject.SetActive(false);
        IsScanning = false;
    }

    public void Show(Game game)
    {
        SoundManager.Instance.PlayOneShot(appearanceAudioClip);

        this.game = game;

        IsScanning = false;
        // Hide disables the component. Enabling it before activating the object makes OnEnable run
        // and subscribe again.
        enabled = true;
        gameObject.SetActive(true);

        var starSystem = game.GetPlayerStarSystem();

        // starType is used as an index, so starSprites needs an entry for every star type.
        starImage.sprite = starSprites[starSystem.starType];

        systemNameText.text = string.Format("infoPanelTitle".GetTranslation(), starSystem.name.GetTranslation());
        sectorNameText.text = starSystem.sector.name.ToString().GetTranslation();
        starClassText.text = starSystem.stellarClass.ToString();

        ShowRaces(starSystem);
        ShowBases(starSystem);

        statusText.text = starSystem.ScanState == ScanState.Scanned
            ? "scanPanelScanned".GetTranslation()
            : "scanPanelNotScanned".GetTranslation();

        priceLabel.gameObject.SetActive(
            starSystem.ScanState == ScanState.NotScanned ||
            starSystem.ScanState == ScanState.ScanDisabled
        );

        statusTextGameObject.SetActive(true);
        scanProgressGameObject.SetActive(false);

        if (starSystem.ScanState == ScanState.Scanned)
        {
            confirmationText.text = "scanAlreadyScanned".GetTranslation();

            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            singleOkButton.gameObject.SetActive(true);
            singleCancelButton.gameObject.SetActive(false);
            // The price row is hidden for a scanned system, overriding the visibility chosen
            // above.
            priceLabel.gameObject.SetActive(false);
            priceText.text = string.Empty;
        }
        else
        {
            confirmationText.text = "scanConfirmation".GetTranslation();

            okButton.gameObject.SetActive(true);
            // Only the button's interactivity reflects affordability; the layout is the same
            // either way.
            okButton.interactable = game.CanAffordScanningCurrentSystem();
            cancelButton.gameObject.SetActive(true);
            singleOkButton.gameObject.SetActive(false);
            singleCancelButton.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(true);
            priceText.text = GetPriceString();
        }
    }

    public bool IsScanning
    {
        get { return isScanning; }
        private set
        {
            // Assigning the same value does nothing, so the controller is notified once per real
            // change.
            if (isScanning != value)
            {
                isScanning = value;
                buttonStateController.UpdateButtonsState();
            }
        }
    }

    private string GetPriceString()
    {
        stringBuilder.Clear();
        var starSystem = game.GetPlayerStarSystem();
        var scanPrice = game.GetScanPrice(starSystem);

        // A positive price shows highlighted credits with a trailing line break, so 150 becomes
        // "150 cr". Zero or less shows the translated free text.
        if (scanPrice > 0)
        {
            stringBuilder
                .Append("<color=#FFC900FF>")
                .Append(scanPrice)
                .AppendLine(" cr</color>");
        }
        else
        {
            stringBuilder.Append("scanFree".GetTranslation());
        }

        return stringBuilder.ToString();
    }

    private void ShowRaces(StarSystem starSystem)
    {
        // The races list must hold at least one entry, and only the first two are shown.
        mainRaceText.text = starSystem.races[0].GetTranslation().FirstLetterToUpper();

        if (starSystem.races.Count > 1)
        {
            otherRaceLabel.gameObject.SetActive(true);
            otherRaceText.text = starSystem.races[1].GetTranslation().FirstLetterToUpper();
        }
        else
        {
            otherRaceLabel.gameObject.SetActive(false);
            otherRaceText.text = string.Empty;
        }
    }

    private void ShowBases(StarSystem starSystem)
    {
        if (starSystem.bases.Count > 0)
        {
            basesLabel.gameObject.SetActive(true);

            // baseImages and baseNameTexts are read in pairs, so baseNameTexts must be at least as
            // long. Slots past the base count are hidden, and bases beyond the last slot are not
            // shown.
            for (var i = 0; i < baseImages.Length; i++)
            {
                var baseImage = baseImages[i];
                var baseNameText = baseNameTexts[i];

                if (starSystem.bases.Count > i)
                {
                    var spaceBase = starSystem.bases[i];
                    baseImage.gameObject.SetActive(true);
                    baseImage.sprite = iconProvider.GetQuestIcon(spaceBase.baseType);
                    baseNameText.text = spaceBase.baseType.GetTranslation();
                }
                else
                {
                    baseImage.gameObject.SetActive(false);
                    baseNameText.text = string.Empty;
                }
            }
        }
        else
        {
            basesLabel.gameObject.SetActive(false);

            for (var i = 0; i < baseImages.Length; i++)
            {
                var baseImage = baseImages[i];
                var baseNameText = baseNameTexts[i];

                baseImage.gameObject.SetActive(false);
                baseNameText.text = string.Empty;
            }
        }
    }

    public void OnScanButtonClicked()
    {
        // With scanning disabled, a message box appears and the panel stays as it was.
        if (game.IsScanDisabled())
        {
            DialogBoxController.Instance.ShowOkState("scanNotAvailable".GetTranslation(), null);
            return;
        }

        IsScanning = true;
        scanProgressGameObject.SetActive(true);
        statusTextGameObject.SetActive(false);
        okButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);
        singleOkButton.gameObject.SetActive(false);
        singleCancelButton.gameObject.SetActive(true);

        // The looping source is kept so that StopAudio can end it later.
        scanningAudioSource = SoundManager.Instance.PlayLoop(scanningAudioClip);
        scanProgressAnimator.PlayRandom();
    }

    public void OnCancelScanButtonClicked()
    {
        CancelScan();
    }

    /// <summary>
    /// Restores the two-button confirmation layout and resets the bar. No scan result is applied,
    /// and OK keeps the interactivity set by Show.
    /// </summary>
    public void CancelScan()
    {
        IsScanning = false;
        scanProgressGameObject.SetActive(false);
        statusTextGameObject.SetActive(true);
        okButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
        singleOkButton.gameObject.SetActive(false);
        singleCancelButton.gameObject.SetActive(false);
        StopAudio();
        scanProgressAnimator.Stop();
    }

    private void StopAudio()
    {
        // The source is null until the first scan starts.
        if (scanningAudioSource != null)
        {
            scanningAudioSource.Stop();
        }
    }

    public void OnCloseButtonClicked()
    {
        Hide();
    }

    public void Hide()
    {
        // Disabling the component here runs OnDisable, so the later SetActive call does not run it
        // a second time.
        IsScanning = false;
        enabled = false;
        StopAudio();
        gameObject.SetActive(false);
    }
}
