/*
 * Drives one shared scene that shows the intro, death or victory screen, chosen in Awake from the
 * static sceneState, which is Intro unless set otherwise. Victory deletes the autosave, and death
 * also offers loading a save; both offer returning to the menu. The intro has two pages. The first
 * Next click swaps in the second text and locks Next until NewGameController reports the game
 * generated, which Update polls. The second click offers the tutorial in a dialog. Each text
 * change enables a ContentSizeFitter and LayoutElement and turns them off a frame later.
 */
using System;
using System.Collections;
using System.IO;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Supports both intro, victory and death screen.
/// </summary>
public class FinalSceneController : MonoBehaviour {

    /// <summary>
    /// Set only in SetupIntro; Update polls its IsGameGenerated to unlock the Next button.
    /// </summary>
    private NewGameController newGameController;

    public GameObject loadSaveButton;
    public GameObject gotoMenuButton;
    public GameObject nextButtonGameObject;
    public GameObject bigNextButton;
    public Button nextButton;
    public TextMeshProUGUI nextButtonText;
    public TextMeshProUGUI text;
    public ContentSizeFitter contentSizeFitter;
    public LayoutElement layoutElement;
    public AutoScroll autoScroll;

    // Hacky but no time now to figure out how to pass this information nicer.
    public static SceneState sceneState = SceneState.Intro;

    /// <summary>
    /// Selects which screen Awake builds.
    /// </summary>
    public enum SceneState {
        Intro, Death, Victory
    }

    /// <summary>
    /// False on the first intro page. It is set when Next switches to the second page, after which
    /// Next opens the tutorial offer instead.
    /// </summary>
    private bool isSecondIntroScreen;

    private void Awake() {
        switch (sceneState) {
            case SceneState.Intro:
                SetupIntro();
                break;
            case SceneState.Death:
                SetupDeath();
                break;
            case SceneState.Victory:
                SetupVictory();
                break;
            default:
                // Reached only if sceneState holds a value outside the three declared names, for
                // example from a cast integer.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SetupVictory() {
        // Deletes the autosave file named by SaveController; File.Delete does not throw when the
        // file is absent.
        File.Delete(SaveController.GetAutosaveName());

        gotoMenuButton.SetActive(true);
        loadSaveButton.SetActive(false);
        nextButtonGameObject.SetActive(false);
        bigNextButton.SetActive(false);
        text.alignment = TextAlignmentOptions.Center;
        text.text = "finishVictoryText".GetTranslation();
    }

    private void SetupDeath() {
        gotoMenuButton.SetActive(true);
        loadSaveButton.SetActive(true);
        bigNextButton.SetActive(false);
        nextButtonGameObject.SetActive(false);
        text.alignment = TextAlignmentOptions.Center;
        text.text = "finishDeathText".GetTranslation();
    }

    private void SetupIntro() {
        gotoMenuButton.SetActive(false);
        loadSaveButton.SetActive(false);
        nextButtonGameObject.SetActive(false);
        bigNextButton.SetActive(true);
        // Lets the fitter size the layout to the new text for one frame. DisableContentSizeFitter
        // then turns it off, leaving that size fixed.
        EnableContentSizeFitter();
        text.alignment = TextAlignmentOptions.TopJustified;
        
        // 1 st intro screen
        text.text = "newGameIntro1".GetTranslation();
        nextButtonText.text = "newGameIntroNextButtonText1".GetTranslation();
        StartCoroutine(DisableContentSizeFitter());

        newGameController = Singleton<NewGameController>.Instance;
    }

    private void EnableContentSizeFitter() {
        contentSizeFitter.enabled = true;
        layoutElement.enabled = true;
    }

    /// <summary>
    /// Waits one frame so the layout pass can resize to the new text before the fitter and layout
    /// element are disabled.
    /// </summary>
    private IEnumerator DisableContentSizeFitter() {
        yield return null;
        contentSizeFitter.enabled = false;
        layoutElement.enabled = false;
    }

    public void LoadSave() {
        Singleton<SaveController>.Instance.LoadGame();
    }

    public void ShowMenu() {
        Singleton<SceneLoader>.Instance.LoadLevel("Selection");
    }

    public void OnNextButtonClicked() {
        if (isSecondIntroScreen) {
            Singleton<DialogBoxController>.Instance.ShowOkAndCancelState("tutorialOffer".GetTranslation(),
                OnTutorialAccepted, OnTutorialDeclined);
        }
        else {
            text.alignment = TextAlignmentOptions.TopJustified;
            EnableContentSizeFitter();
            
            // Scrolls back to the top before the second page is shown and AutoScroll restarts; a
            // normalized y of 1 is the top of a ScrollRect.
            autoScroll.scrollRect.normalizedPosition = new Vector2(1f, 1f);
            autoScroll.Reset();
            
            // 2 nd intro screen
            text.text = "newGameIntro2".GetTranslation();
            nextButtonText.text = "newGameIntroNextButtonText2".GetTranslation();
            StartCoroutine(DisableContentSizeFitter());

            // Next stays locked until Update sees that the new game has been generated.
            nextButton.interactable = false;
            isSecondIntroScreen = true;
        }
    }

    /// <summary>
    /// Declining only sets normal mode; no scene is loaded here.
    /// </summary>
    private void OnTutorialDeclined(DialogBoxController controller) {
        Singleton<GameController>.Instance.Game.GameMode = GameMode.Normal;
    }

    private void OnTutorialAccepted(DialogBoxController controller) {
        Singleton<GameController>.Instance.Game.GameMode = GameMode.Tutorial;
        Singleton<SceneLoader>.Instance.LoadLevel("Space");
    }
    
    /// <summary>
    /// Polls each frame while Next is locked and unlocks it once generation finishes. After that
    /// the check is skipped.
    /// </summary>
    private void Update() {
        if (!nextButton.interactable) {
            nextButton.interactable = newGameController.IsGameGenerated;
        }
    }
    
}
