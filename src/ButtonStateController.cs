/*
 * Keeps the main screen's buttons interactable or not, based on the game mode. In Normal mode,
 * five action buttons (map, scan, start quest and both docking buttons) are enabled only while no
 * quest is running and no scan is under way, and the other listed buttons are simply enabled. In
 * any other mode, each button asks the tutorial controller whether it may be used. The states are
 * recomputed at Start, when the running-quest state changes, when the tutorial step changes, and
 * whenever another script calls UpdateButtonsState.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonStateController : MonoBehaviour
{
	public TutorialController tutorialController;

	public ScanPanelController scanPanelController;

	public Button buttonMap;

	public Button buttonScan;

	public Button buttonStartQuest;

	public Button buttonDocking0;

	public Button buttonDocking1;

	public Button stateToggle;

	public Button questToggle;

	public Button miscToggle;

	public Button rightPanelToggle;

	public Button scanOkButton;

	public Button scanCancelButton;

	public Button undockButton;

	public Button spaceButton;

	public Button refuelButton;

	public Button fuelMinusButton;

	public Button fuelPlusButton;

	public Button fuelCancelButton;

	/// <summary>
	/// Holds just the five buttons whose Normal-mode state depends on quest and scan activity; it
	/// is filled in Start and used by UpdateSimpleButtons.
	/// </summary>
	private List<Button> buttons;

	private Game game;

	private void Start()
	{
		buttons = new List<Button>();
		buttons.Add(buttonMap);
		buttons.Add(buttonScan);
		buttons.Add(buttonStartQuest);
		buttons.Add(buttonDocking0);
		buttons.Add(buttonDocking1);
		// The game is fetched here, in Start, so the OnDestroy guard covers a component destroyed
		// before Start ran.
		game = Singleton<GameController>.Instance.Game;
		game.RunningQuestStateChanged += OnRunningQuestStateChanged;
		tutorialController.StepChanged += OnStepChanged;
		UpdateStates();
	}

	/// <summary>
	/// The subscribed events report only quest state and tutorial steps, so other changes read
	/// here, such as IsScanning, take effect only through this call.
	/// </summary>
	public void UpdateButtonsState()
	{
		UpdateStates();
	}

	private void OnRunningQuestStateChanged()
	{
		UpdateStates();
	}

	private void OnStepChanged()
	{
		UpdateStates();
	}

	private void UpdateStates()
	{
		if (game.GameMode == GameMode.Normal)
		{
			// Example: if a quest is running, or the scan panel is scanning, this is false and the
			// five simple buttons are disabled, while the toggles and panel buttons below stay
			// enabled.
			bool interactable = !game.IsRunningQuest && !scanPanelController.IsScanning;
			UpdateSimpleButtons(interactable);
			stateToggle.interactable = true;
			questToggle.interactable = true;
			miscToggle.interactable = true;
			rightPanelToggle.interactable = true;
			scanOkButton.interactable = true;
			scanCancelButton.interactable = true;
			undockButton.interactable = true;
			spaceButton.interactable = true;
			fuelCancelButton.interactable = true;
			fuelMinusButton.interactable = true;
			fuelPlusButton.interactable = true;
		}
		else
		{
			// In tutorial mode every listed button, including refuel, is set from the current
			// tutorial step, so the step alone decides what the player can press.
			buttonMap.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.Map);
			buttonScan.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.Scan);
			buttonStartQuest.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.StartQuest);
			stateToggle.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.StateToggle);
			questToggle.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.QuestToggle);
			miscToggle.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.MiscToggle);
			rightPanelToggle.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.RightPanelHideShowToggle);
			buttonDocking0.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.Docking0);
			buttonDocking1.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.Docking1);
			scanOkButton.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.ScanOk);
			scanCancelButton.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.ScanCancel);
			undockButton.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.Undock);
			spaceButton.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.Space);
			refuelButton.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.Refuel);
			fuelCancelButton.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.RefuelCancel);
			fuelMinusButton.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.RefuelMinus);
			fuelPlusButton.interactable = tutorialController.IsButtonInteractable(TutorialController.GameButton.RefuelPlus);
		}
	}

	private void UpdateSimpleButtons(bool interactable)
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			Button button = buttons[i];
			button.interactable = interactable;
		}
	}

	private void OnDestroy()
	{
		if (game != null)
		{
			game.RunningQuestStateChanged -= OnRunningQuestStateChanged;
		}
		// Unsubscribes from the tutorial controller in all cases, but from the game only when
		// Start has set it.
		tutorialController.StepChanged -= OnStepChanged;
	}
}
