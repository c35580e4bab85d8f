/*
 * Maps the tutorial controller's per-button permissions onto the quest screen's toggles, buttons,
 * answers canvas group and calculator strategy. UpdateStates reads each permission through
 * IsInteractable and sets every control from it. ClearState sets them all usable without asking
 * the tutorial controller. UpdateStates dereferences tutorialController and every control field,
 * so all of them must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets which quest player controls respond during the quest tutorial: each step's button from
/// QuestTutorialController, the calculator through its input strategy. ClearState makes all of
/// them usable again.
/// </summary>
public class QuestButtonStateController : MonoBehaviour {
    public QuestTutorialController tutorialController;
    public CalculatorViewController calculatorViewController;
    public Toggle transitionsToggle;
    public Toggle calcToggle;
    public Toggle musicToggle;
    public Button fullScreenButton;
    public Button settingsButton;
    public Button hidePictureButton;
    public Button saveToMemoryButton;
    public CanvasGroup answers;

    public void UpdateStates() {
        // Permissions nest: allowing TransitionsAndCalc also allows calc, and allowing calc also
        // allows saving to memory, so a step granting only TransitionsAndCalc enables the
        // transitions toggle, the calc toggle and the save button.
        var transitionsAndCalc = IsInteractable(QuestTutorialController.GameButton.TransitionsAndCalc);
        var calc = transitionsAndCalc || IsInteractable(QuestTutorialController.GameButton.Calc);
        var saveToMemory = calc || IsInteractable(QuestTutorialController.GameButton.SaveToMemory);
        transitionsToggle.interactable = transitionsAndCalc || IsInteractable(QuestTutorialController.GameButton.Transitions);
        calcToggle.interactable = calc;
        musicToggle.interactable = IsInteractable(QuestTutorialController.GameButton.Music);
        fullScreenButton.interactable = IsInteractable(QuestTutorialController.GameButton.FullScreen);
        settingsButton.interactable = IsInteractable(QuestTutorialController.GameButton.Settings);
        hidePictureButton.interactable = IsInteractable(QuestTutorialController.GameButton.HidePicture);
        saveToMemoryButton.interactable = saveToMemory;
        answers.interactable = IsInteractable(QuestTutorialController.GameButton.Answers);
        // The calculator gets defaultStrategy when calc is allowed, onlyMemoryStrategy when only
        // saving to memory is, and dummyStrategy otherwise.
        calculatorViewController.SetStrategy(calc ? calculatorViewController.defaultStrategy
            : saveToMemory ? calculatorViewController.onlyMemoryStrategy : calculatorViewController.dummyStrategy);
    }

    public void ClearState() {
        transitionsToggle.interactable = true;
        calcToggle.interactable = true;
        musicToggle.interactable = true;
        fullScreenButton.interactable = true;
        settingsButton.interactable = true;
        hidePictureButton.interactable = true;
        saveToMemoryButton.interactable = true;
        answers.interactable = true;
        // Same end state as UpdateStates gives when every button is allowed.
        calculatorViewController.SetStrategy(calculatorViewController.defaultStrategy);
    }

    private bool IsInteractable(QuestTutorialController.GameButton gameButton) {
        return tutorialController.IsButtonInteractable(gameButton);
    }
}
