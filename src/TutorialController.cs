/*
 * Runs a step-by-step tutorial driven by a list of hints, with the current step index kept on the
 * Game object. Each hint names one end condition. Event handlers for the game, panels, map and
 * quest runner check that condition and call StartNextHint, which exits the current hint and
 * enters the next. Entering shows the hint dialog, marks one button interactable, toggles one
 * tutorial permission and shows the highlighted objects; exiting reverses these. After the last
 * hint the game mode is set to Normal.
 */
using System;
using System.Collections.Generic;

using QuestPlayer;

using UnityEngine;

using Object = UnityEngine.Object;


public class TutorialController : MonoBehaviour, IHintDataProvider
{

   public TextPanelController textPanelController;
   public SpaceSceneContoller spaceSceneContoller;
   public QuestStarter questStarter;
   public SpaceMapSwitchController switchController;
   public GalaxyRenderer galaxyRenderer;
   public QuestRunner questRunner;
   public CanvasGroup questPanelCanvasGroup;
   
   /// <summary>
   /// Ordered tutorial steps; game.currentHintIndex indexes into this list.
   /// </summary>
   public List<HintData> hints;
   
   public GameObject dimOverlay;
   
   public GameObject canvas;

   public Game game;

   public enum EndCondition
   {
      DialogClosure,
      TextPanelTabChange,
      ScanPanelAppeared,
      ModalNotificationAppeared,
      ModalNotificationClosed,
      SpaceBaseDocked,
      SectorMapBought,
      SpaceBaseUndocked,
      SwitchedToMap,
      StarSystemInfoAppeared,
      JumpTargetSelected,
      SpaceEventStarted,
      QuestAnswerSelected,
      RefuelPanelAppeared,
      FuelChanged,
      TextQuestFinished,
   }

   public enum TutorialModeSettings
   {
      None,
      AllowRefuel,
      AllowSetJumpTarget,
      AllowShowSystemInfo,
      DontAllowAnswer,
   }

   public enum GameButton
   {
      None,
      Map,
      Scan,
      StateToggle,
      QuestToggle,
      MiscToggle,
      RightPanelHideShowToggle,
      StartQuest,
      Docking0,
      Docking1,
      ScanOk,
      ScanCancel,
      Undock,
      Space,
      Refuel,
      RefuelCancel,
      RefuelMinus,
      RefuelPlus,
   }

   /// <summary>
   /// One tutorial step: the dialog to show, the event that ends it, the single button it unlocks,
   /// the permission it toggles and the objects shown while it is current.
   /// </summary>
   [Serializable]
   public struct HintData
   {
      public GameObject hintDialog;
      public EndCondition endCondition;
      public GameButton enabledButton;
      public TutorialModeSettings allowedSettings;
      public List<GameObject> highlightedGameObjects;
   }

   /// <summary>
   /// Buttons enabled by the current hint. Missing keys count as not interactable.
   /// </summary>
   private readonly Dictionary<GameButton, bool> buttonStates = new Dictionary<GameButton, bool>();

   /// <summary>
   /// Raised after a hint has been entered, both at the tutorial's start and on each advance.
   /// </summary>
   public event Action StepChanged;


   void OnEnable()
   {
      // Subscribes before checking the mode. In Normal mode, setting enabled to false makes Unity
      // call OnDisable, which removes every subscription again.
      game = GameController.Instance.Game;
      game.GameModeChanged += OnGameModeChanged;
      game.SectorVisibilityChanged += OnSectorVisibilityChanged;
      game.RunningQuestStateChanged += RunningQuestStateChanged;
      game.FuelChanged += OnFuelChanged;

      textPanelController.SelectedTabChanged += OnSelectedTabChanged;

      spaceSceneContoller.ScanPanelAppeared += OnScanPanelAppeared;
      spaceSceneContoller.RefuelPanelAppeared += OnRefuelPanelAppeared;
      spaceSceneContoller.ModalNotificationAppeared += OnModalNotificationAppeared;
      spaceSceneContoller.ModalNotificationClosed += OnModalNotificationClosed;
      questStarter.DockedSpaceBase += OnDockedSpaceBase;
      questStarter.SpaceEventStarted += OnSpaceEventStarted;

      switchController.StateChanged += OnSwitchStateChanged;
      galaxyRenderer.StarSystemInfoAppeared += OnStarSystemInfoAppeared;
      galaxyRenderer.JumpStateChanged += OnJumpStateChanged;
      questRunner.AnswerSelected += OnAnswerSelected;

      switch (game.GameMode)
      {
         case GameMode.Normal:
         {
            enabled = false;
            break;
         }
         case GameMode.Tutorial:
         {
            EnableGameObjects();
            // Index 0 starts the tutorial from the beginning. A later index exits that step and
            // enters the next one. If the player's system records its last quest attempt as
            // failed, no step is entered.
            if (game.currentHintIndex == 0)
            {
               StartTutorial();
            }
            else
            {
               if (game.GetPlayerStarSystem().QuestLastAttemptStatus != StarSystem.LastAttempStatus.Failed)
               {
                  StartNextHint();
               }
            }
            break;
         }
      }
   }

   private bool IsTutorial()
   {
      return game.GameMode == GameMode.Tutorial;
   }

   /// <summary>
   /// Mirrors each subscription made in OnEnable, so no handler runs after disable.
   /// </summary>
   private void OnDisable()
   {
      DisableGameObjects();

      game.GameModeChanged -= OnGameModeChanged;
      game.SectorVisibilityChanged -= OnSectorVisibilityChanged;
      game.RunningQuestStateChanged -= RunningQuestStateChanged;
      game.FuelChanged -= OnFuelChanged;

      textPanelController.SelectedTabChanged -= OnSelectedTabChanged;

      spaceSceneContoller.ScanPanelAppeared -= OnScanPanelAppeared;
      spaceSceneContoller.RefuelPanelAppeared -= OnRefuelPanelAppeared;
      spaceSceneContoller.ModalNotificationAppeared -= OnModalNotificationAppeared;
      spaceSceneContoller.ModalNotificationClosed -= OnModalNotificationClosed;
      questStarter.DockedSpaceBase -= OnDockedSpaceBase;
      questStarter.SpaceEventStarted -= OnSpaceEventStarted;

      switchController.StateChanged -= OnSwitchStateChanged;
      galaxyRenderer.StarSystemInfoAppeared -= OnStarSystemInfoAppeared;
      galaxyRenderer.JumpStateChanged -= OnJumpStateChanged;
      questRunner.AnswerSelected -= OnAnswerSelected;
   }

   private void OnModalNotificationAppeared()
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.ModalNotificationAppeared)
         {
            StartNextHint();
         }
      }
   }

   private void DisableGameObjects()
   {
      if (dimOverlay != null)
      {
         dimOverlay.SetActive(false);
      }
      if (canvas != null)
      {
         canvas.SetActive(false);
      }
   }

   private void OnFuelChanged()
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.FuelChanged)
         {
            StartNextHint();
         }
      }
   }

   private void OnRefuelPanelAppeared()
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.RefuelPanelAppeared)
         {
            StartNextHint();
         }
      }
   }

   private void OnAnswerSelected()
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.QuestAnswerSelected)
         {
            StartNextHint();
         }
      }
   }

   private void OnSpaceEventStarted()
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.SpaceEventStarted)
         {
            StartNextHint();
         }
      }
   }

   private void OnJumpStateChanged(Game.JumpState jumpState)
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.JumpTargetSelected)
         {
            StartNextHint();
         }
      }
   }

   private void OnStarSystemInfoAppeared(StarSystem starSystem)
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.StarSystemInfoAppeared)
         {
            StartNextHint();
         }
      }
   }

   private void OnSwitchStateChanged(SpaceMapSwitchController.State state)
   {
      if (IsTutorial())
      {
         // Only a switch to the map counts; switching back to space does nothing.
         if (state == SpaceMapSwitchController.State.Map)
         {
            if (CurrentHint.endCondition == EndCondition.SwitchedToMap)
            {
               StartNextHint();
            }
         }
      }
   }

   private void RunningQuestStateChanged()
   {
      if (IsTutorial())
      {
         // A quest ending, not starting, counts as undocking from the space base.
         if (!game.IsRunningQuest)
         {
            if (CurrentHint.endCondition == EndCondition.SpaceBaseUndocked)
            {
               StartNextHint();
            }
         }
      }
   }

   private void OnSectorVisibilityChanged(Sector sector)
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.SectorMapBought)
         {
            StartNextHint();
         }
      }
   }

   private void OnDockedSpaceBase()
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.SpaceBaseDocked)
         {
            StartNextHint();
         }
      }
   }

   public void StartNextHint()
   {
      if (!IsTutorial())
      {
         return;
      }

      // Exit runs before the increment because CurrentHint reads game.currentHintIndex.
      if (game.currentHintIndex >= 0)
      {
         OnExitCurrentState();
      }
      game.IncrementCurrentHintIndex();
      // For example, with 5 hints, leaving index 4 makes it 5. The mode then switches to Normal,
      // and nothing is entered or announced.
      if (game.currentHintIndex >= hints.Count)
      {
         game.GameMode = GameMode.Normal;
         return;
      }
      OnEnterCurrentState();
      StepChanged?.Invoke();
   }

   private void OnEnterCurrentState()
   {
      if (CurrentHint.hintDialog != null)
      {
         CurrentHint.hintDialog.SetActive(true);
         CurrentHint.hintDialog.GetComponent<HintDialogController>().UpdateData(this);
      }
      // The indexer adds or overwrites. If successive hints name the same button, the previous
      // exit sets it false and this line sets it true again.
      buttonStates[CurrentHint.enabledButton] = true;

      UpdateAllowedSettings(true);
      UpdateHighlightedObjects(true);
   }

   private void OnExitCurrentState()
   {
      if (CurrentHint.hintDialog != null)
      {
         CurrentHint.hintDialog.SetActive(false);
      }
      buttonStates[CurrentHint.enabledButton] = false;

      UpdateAllowedSettings(false);
      UpdateHighlightedObjects(false);
   }

   private void UpdateHighlightedObjects(bool highlight)
   {
      // The overlay follows whether the hint has highlighted objects, not the highlight flag.
      // Exiting a hint with highlights therefore leaves the overlay on until the next hint is
      // entered.
      if (CurrentHint.highlightedGameObjects == null || CurrentHint.highlightedGameObjects.Count == 0)
      {
         dimOverlay.SetActive(false);
      }
      else
      {
         dimOverlay.SetActive(true);

         foreach (var objectToEnable in CurrentHint.highlightedGameObjects)
         {
            // Objects are shown while their hint is current and hidden on exit.
            objectToEnable.SetActive(highlight);
         }
      }
   }

   private void UpdateAllowedSettings(bool allow)
   {
      switch (CurrentHint.allowedSettings)
      {
         case TutorialModeSettings.None:
         {
            break;
         }
         case TutorialModeSettings.AllowRefuel:
         {
            game.gameModeTutorial.allowRefuel = allow;
            break;
         }
         case TutorialModeSettings.AllowSetJumpTarget:
         {
            game.gameModeTutorial.allowSetJumpTarget = allow;
            break;
         }
         case TutorialModeSettings.AllowShowSystemInfo:
         {
            game.gameModeTutorial.allowShowSystemInfo = allow;
            break;
         }
         case TutorialModeSettings.DontAllowAnswer:
         {
            // Inverted: entering this hint disables the quest panel, and exiting restores it.
            questPanelCanvasGroup.interactable = !allow;
            break;
         }
         default:
            // An integer cast to a value outside the enum throws here.
            throw new ArgumentOutOfRangeException();
      }
   }

   public bool IsButtonInteractable(GameButton gameButton)
   {
      if (buttonStates.TryGetValue(gameButton, out var result))
      {
         return result;
      }

      return false;
   }

   /// <summary>
   /// Throws when the index is outside hints. StartNextHint returns before reading it once the
   /// index passes the last hint.
   /// </summary>
   private HintData CurrentHint
   {
      get
      {
         return hints[game.currentHintIndex];
      }
   }

   private void OnModalNotificationClosed()
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.ModalNotificationClosed)
         {
            StartNextHint();
         }
      }
   }

   private void OnScanPanelAppeared()
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.ScanPanelAppeared)
         {
            StartNextHint();
         }
      }
   }

   private void OnSelectedTabChanged(int index)
   {
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.TextPanelTabChange)
         {
            StartNextHint();
         }
      }
   }
   
   public void OnHintClosed()
   {
      // The dialog is hidden whatever the end condition, but only DialogClosure hints advance.
      CurrentHint.hintDialog.SetActive(false);
      if (IsTutorial())
      {
         if (CurrentHint.endCondition == EndCondition.DialogClosure)
         {
            StartNextHint();
         }
      }
   }

   void OnGameModeChanged()
   {
      // Any mode other than Normal restarts the tutorial from the first hint.
      if (game.GameMode == GameMode.Normal)
      {
         DisableGameObjects();
      }
      else
      {
         StartTutorial();
      }
   }
   
   private void StartTutorial()
   {
      EnableGameObjects();
      // Resets the index directly, without exiting whatever step was active.
      game.currentHintIndex = 0;
      OnEnterCurrentState();
      StepChanged?.Invoke();
   }

   private void EnableGameObjects()
   {
      dimOverlay.SetActive(true);
      canvas.SetActive(true);
   }

   public string GetTutorialBaseName()
   {
      // Uses the first base of the player's system, or null when the system has none.
      var spaceBases = game.GetPlayerStarSystem().GetBases();
      if (spaceBases.Count > 0)
      {
         return spaceBases[0].name;
      }

      return null;
   }

   public string GetTutorialDestinationSystemName()
   {
      return game.gameModeTutorial.tutorialQuestSystem.name.GetTranslation();
   }

   public string GetTutorialSectorName()
   {
      var adjacentOpenSector = GetAdjacentOpenSector();

      if (adjacentOpenSector != null)
      {
         return adjacentOpenSector.name.ToString().GetTranslation();
      }

      return null;
   }

   /// <summary>
   /// Returns the first visible sector in the galaxy's list order that is not the player's own, or
   /// null if there is none.
   /// </summary>
   private static Sector GetAdjacentOpenSector()
   {
      var currentSector = GameController.Instance.Game.GetPlayerStarSystem().sector;
      var sectors = GameController.Instance.Game.galaxy.sectors;
      for (var i = 0; i < sectors.Count; i++)
      {
         var sector = sectors[i];
         if (sector.IsVisible && sector != currentSector)
         {
            return sector;
         }
      }

      return null;
   }
}
