/*
 * Runs a step-by-step tutorial over the ordered hints list. Each step shows a dialog, makes one
 * button interactable, turns on one tutorial permission and highlights objects. The step then
 * waits for one game event before it advances: a dialog closing, a panel change, reaching location
 * 6 in the quest, a calculator result, a save to memory or a fullscreen toggle. OnEnable
 * subscribes to those events and, in tutorial mode, starts at the first hint; in normal mode the
 * component disables itself. StartNextHint undoes the current step, moves the index forward, and
 * enters the next step or disables the component once the list runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestTutorialController : MonoBehaviour, IHintDataProvider
{
    public QuestRunner questRunner;
    
    /// <summary>
    /// Ordered tutorial steps; currentHintIndex points into this list and CurrentHint reads from
    /// it.
    /// </summary>
    public List<HintData> hints;

    public GameObject dimOverlay;
    public Canvas canvas;
    
    public QuestButtonStateController buttonStateController;
    public ButtonsPanelController buttonsPanelController;
    public CalculatorViewController calculatorViewController;
    public FullScreenController fullScreenController;
    
    public Game game;

    /// <summary>
    /// Keys of buttonStates: entering a hint sets its enabledButton to true and leaving the hint
    /// sets it back to false.
    /// </summary>
    public enum GameButton
    {
        None,
        Transitions,
        Calc,
        Music,
        FullScreen,
        Settings,
        HidePicture,
        Answers,
        TransitionsAndCalc,
        SaveToMemory,
    }

    /// <summary>
    /// Selects which event handler may advance the current hint; each handler compares its own
    /// value against CurrentHint.endCondition.
    /// </summary>
    public enum EndCondition
    {
        DialogClosure,
        PanelChange,
        GetMathProblem,
        SolveProblemInCalc,
        SaveProblemSolution,
        FullScreenModeChanged,
    }

    /// <summary>
    /// Selects one flag on game.gameModeTutorial that is set while a hint is current and cleared
    /// when it is left, or, for DontAllowAnswer, forces Answers off.
    /// </summary>
    public enum TutorialModeSettings
    {
        None,
        AllowRefuel,
        AllowSetJumpTarget,
        AllowShowSystemInfo,
        DontAllowAnswer,
    }

    /// <summary>
    /// Stays 0 until the first start, which is how OnEnable tells a first load from a re-enable;
    /// after the last hint it rests at hints.Count, so re-enabling does not restart the tutorial.
    /// </summary>
    private int currentHintIndex;

    [Serializable]
    public struct HintData
    {
        public GameObject hintDialog;
        public EndCondition endCondition;
        public GameButton enabledButton;
        public TutorialModeSettings allowedSettings;
        public List<GameObject> highlightedGameObjects;
        public bool forceShowAnswers;
    }

    /// <summary>
    /// Buttons with no entry read as not interactable in IsButtonInteractable.
    /// </summary>
    private readonly Dictionary<GameButton, bool> buttonStates = new Dictionary<GameButton, bool>();

    #region Events

    /// <summary>
    /// Raised after each step is entered, including the first one from StartTutorial, but not when
    /// the list runs out.
    /// </summary>
    public event Action StepChanged;

    /// <summary>
    /// Subscriptions come before the mode check; in normal mode, setting enabled to false runs
    /// OnDisable, which removes them again and hides the overlay.
    /// </summary>
    private void OnEnable()
    {
        buttonsPanelController.OnPanelChanged += OnPanelChanged;
        questRunner.QuestStarted += OnQuestStarted;
        calculatorViewController.ResultEvaluated += OnCalcResultEvaluated;
        calculatorViewController.SavedToMemory += OnSavedToMemory;
        fullScreenController.FullscreenModeChanged += OnFullscreenModeChanged;

        // Must be set before any handler runs, because IsTutorial and UpdateAllowedSettings read
        // it.
        game = GameController.Instance.Game;

        switch (game.GameMode)
        {
            case GameMode.Normal:
                enabled = false;
                break;
            case GameMode.Tutorial:
                EnableGameObjects();

                if (currentHintIndex == 0)
                    StartTutorial(); // currentHintIndex == 0 if scene loaded first time

                break;
        }
    }

    private void OnFullscreenModeChanged(bool isFullscreen)
    {
        if (IsTutorial() && CurrentHint.endCondition == EndCondition.FullScreenModeChanged)
            StartNextHint();
    }

    private void OnSavedToMemory(string text)
    {
        if (IsTutorial() && CurrentHint.endCondition == EndCondition.SaveProblemSolution)
            StartNextHint();
    }

    private void OnCalcResultEvaluated(double result)
    {
        if (IsTutorial() && CurrentHint.endCondition == EndCondition.SolveProblemInCalc)
            StartNextHint();
    }

    private void OnQuestStarted()
    {
        // The quest object exists only after a quest starts, so this subscription is deferred
        // until then and is repeated for each quest started.
        questRunner.Quest.CheckAchievements += CheckAchievements;
    }

    private void CheckAchievements(Quest quest, int locationNum, int pathNum)
    {
        // Only reaching location 6 advances a GetMathProblem step; all other locations and paths
        // are ignored.
        if (IsTutorial() && locationNum == 6 && CurrentHint.endCondition == EndCondition.GetMathProblem)
            StartNextHint();
    }

    private void OnPanelChanged(ButtonsPanelController.Panel activePanel)
    {
        if (IsTutorial() && CurrentHint.endCondition == EndCondition.PanelChange)
            StartNextHint();
    }

    private bool IsTutorial()
    {
        return game.GameMode == GameMode.Tutorial;
    }

    /// <summary>
    /// Runs both when the tutorial finishes and when normal mode disables the component in
    /// OnEnable.
    /// </summary>
    private void OnDisable()
    {
        buttonStateController.ClearState();

        buttonsPanelController.OnPanelChanged -= OnPanelChanged;
        questRunner.QuestStarted -= OnQuestStarted;
        calculatorViewController.ResultEvaluated -= OnCalcResultEvaluated;
        calculatorViewController.SavedToMemory -= OnSavedToMemory;
        fullScreenController.FullscreenModeChanged -= OnFullscreenModeChanged;

        DisableGameObjects();
    }

    #endregion

    private void EnableGameObjects()
    {
        dimOverlay.SetActive(true);
        canvas.enabled = true;
    }

    /// <summary>
    /// The null checks let this run during teardown, when Unity objects that have already been
    /// destroyed compare equal to null.
    /// </summary>
    private void DisableGameObjects()
    {
        if (dimOverlay != null)
            dimOverlay.SetActive(false);

        if (canvas != null)
            canvas.enabled = false;
    }

    /// <summary>
    /// With three hints, a call at index 2 exits that hint, moves to 3, hits 3 &gt;= Count and
    /// disables the component, so StepChanged is not raised.
    /// </summary>
    public void StartNextHint()
    {
        if (!IsTutorial())
            return;

        if (currentHintIndex >= 0)
            OnExitCurrentState();

        currentHintIndex++;

        if (currentHintIndex >= hints.Count)
        {
            enabled = false;
            return;
        }

        OnEnterCurrentState();

        StepChanged?.Invoke();
    }

    /// <summary>
    /// The dialog gets this controller as its data source. buttonStateController.UpdateStates runs
    /// only after buttonStates and the highlights are written, so it sees the new step's values.
    /// </summary>
    private void OnEnterCurrentState()
    {
        if (CurrentHint.hintDialog != null)
        {
            CurrentHint.hintDialog.SetActive(true);
            var tutorialDialogController = CurrentHint.hintDialog.GetComponent<HintDialogController>();
            tutorialDialogController.UpdateData(this);
        }

        buttonStates[CurrentHint.enabledButton] = true;
        UpdateAllowedSettings(true);
        UpdateHighlightedObjects(true);
        buttonStateController.UpdateStates();

        if (CurrentHint.forceShowAnswers)
            buttonsPanelController.SwitchToTransitions();
    }

    /// <summary>
    /// Reads CurrentHint, so it must run before the index moves; it reverts the same button,
    /// setting and highlights that entering set.
    /// </summary>
    private void OnExitCurrentState()
    {
        if (CurrentHint.hintDialog != null)
            CurrentHint.hintDialog.SetActive(false);

        buttonStates[CurrentHint.enabledButton] = false;
        UpdateAllowedSettings(false);
        UpdateHighlightedObjects(false);
    }

    /// <summary>
    /// A hint with no highlighted objects hides the overlay; otherwise the overlay is shown and
    /// each listed object is switched to match highlight.
    /// </summary>
    private void UpdateHighlightedObjects(bool highlight)
    {
        if (CurrentHint.highlightedGameObjects == null || CurrentHint.highlightedGameObjects.Count == 0)
        {
            dimOverlay.SetActive(false);
            return;
        }

        dimOverlay.SetActive(true);
        foreach (var go in CurrentHint.highlightedGameObjects)
            go.SetActive(highlight);
    }

    /// <summary>
    /// Called with true on entering a hint and false on leaving it, so each flag is on only while
    /// its hint is current.
    /// </summary>
    private void UpdateAllowedSettings(bool allow)
    {
        switch (CurrentHint.allowedSettings)
        {
            case TutorialModeSettings.None:
                return;
            case TutorialModeSettings.AllowRefuel:
                game.gameModeTutorial.allowRefuel = allow;
                return;
            case TutorialModeSettings.AllowSetJumpTarget:
                game.gameModeTutorial.allowSetJumpTarget = allow;
                return;
            case TutorialModeSettings.AllowShowSystemInfo:
                game.gameModeTutorial.allowShowSystemInfo = allow;
                return;
            case TutorialModeSettings.DontAllowAnswer:
                // Answers stay blocked while this hint is current, even if it names them.
                buttonStates[GameButton.Answers] = false;
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// True only when an entry exists and is true.
    /// </summary>
    public bool IsButtonInteractable(GameButton gameButton)
    {
        return buttonStates.TryGetValue(gameButton, out var state) && state;
    }

    private HintData CurrentHint => hints[currentHintIndex];

    #region TutorialData provider

    public string GetTutorialBaseName()
    {
        return string.Empty;
    }

    public string GetTutorialDestinationSystemName()
    {
        return string.Empty;
    }

    public string GetTutorialSectorName()
    {
        return string.Empty;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Hides the dialog whatever the end condition is, but advances only for a DialogClosure step.
    /// </summary>
    public void OnHintClosed()
    {
        CurrentHint.hintDialog.SetActive(false);

        if (IsTutorial() && CurrentHint.endCondition == EndCondition.DialogClosure)
            StartNextHint();
    }

    #endregion

    /// <summary>
    /// Enters hint 0 directly without calling OnExitCurrentState, because no earlier step exists to
    /// undo.
    /// </summary>
    private void StartTutorial()
    {
        EnableGameObjects();

        currentHintIndex = 0; // first start

        OnEnterCurrentState();

        StepChanged?.Invoke();
    }
}
