/*
 * Shows the in-space quest panel and hands base and space quests to QuestRunner. On enable it
 * subscribes to the current game's quest start and finish events, then resumes a saved quest, or
 * calls CheckShouldGoToPrison when none is saved. StartQuest sets up the buttons, title and icon,
 * fetches the quest from SpaceEventQuestModel, starts it and raises DockedSpaceBase or
 * SpaceEventStarted. Finishing any quest hides the panel, and the appear sound waits for the jump
 * animation when one is playing.
 */
using QuestPlayer;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class QuestStarter : MonoBehaviour
{

    public SpaceMapSwitchController spaceMapSwitchController;
    public GameObject questPanel;
    public GameObject undockButton;
    public GameObject showMapButton;
    public QuestRunner questRunner;
    public TextMeshProUGUI questPanelTitle;
    public Image questPanelIcon;
    public IconProvider iconProvider;
    public JumpAnimatorController jumpAnimatorController;

    [Header("Audio clips")]
    public AudioClip questPanelAppearedAudioClip;
    public AudioClip questPanelDisappearedAudioClip;

    /// <summary>
    /// Captured in OnEnable; OnDisable unsubscribes from this same instance even if the
    /// controller's Game has changed since then.
    /// </summary>
    private Game game;
    public event Action DockedSpaceBase;
    public event Action SpaceEventStarted;

    void OnEnable()
    {
        game = Singleton<GameController>.Instance.Game;
        game.QuestStarted += OnQuestStarted;
        game.QuestFinished += OnQuestFinished;

        LoadSavedQuest();
    }

    void OnDisable()
    {
        // game is null only if OnEnable has not run.
        if (game == null)
            return;
        game.QuestStarted -= OnQuestStarted;
        game.QuestFinished -= OnQuestFinished;
    }

    private void LoadSavedQuest()
    {
        if (game.QuestState != null)
        {
            // The saved QuestState is passed in as the state to start from.
            StartQuest(game.QuestState.questName, game.QuestState.questType, game.QuestState);
        }
        else
        {
            game.CheckShouldGoToPrison();
        }
    }

    private void OnQuestStarted(string questName, QuestType questType)
    {
        StartQuest(questName, questType, null);
    }

    /// <summary>
    /// Only the Base and SpaceQuest types are handled; any other type does nothing here. A base
    /// quest reads its space base from game.QuestState even when questState is null, so
    /// game.QuestState must already be set before a base quest starts.
    /// </summary>
    public void StartQuest(string questName, QuestType questType, QuestState questState = null)
    {
        var spaceEventQuestModel = Singleton<SpaceEventQuestModel>.Instance;
        if (questType == QuestType.Base)
        {
            undockButton.SetActive(true);
            showMapButton.SetActive(false);
            ShowQuestPanel();
            SpaceBase sb = game.QuestState.spaceBase;
            questPanelTitle.text = string.Format("spaceBaseTitle".GetTranslation(),
                sb.baseType.GetTranslation(), sb.GetTranslation());
            questPanelIcon.sprite = iconProvider.GetQuestIcon(sb.baseType);
            Quest quest;
            if (questName == "Tutorial_station")
                quest = spaceEventQuestModel.GetTutorialBaseQuest(sb);
            else
                quest = spaceEventQuestModel.GetBaseQuest(sb, game.stimulantController);
            questRunner.StartQuest(quest, null, RandomEventActivityType.NotRandom, questState, true, 0);

            if (DockedSpaceBase != null)
                DockedSpaceBase();
        }
        else if (questType == QuestType.SpaceQuest)
        {
            spaceMapSwitchController.SwitchToSpace();

            undockButton.SetActive(false);
            // The map button is shown only for the delivery special quest.
            showMapButton.SetActive(questName == spaceEventQuestModel.GetSpecialSpaceQuest(SpecialQuestType.DeliveryQuest).questName);
            ShowQuestPanel();
            questPanelTitle.text = string.Empty;
            Quest quest;
            RandomEventActivityType randomEventActivityType;
            spaceEventQuestModel.GetByName(questName, out quest, out randomEventActivityType);
            // A hint stored in the game's current quest state replaces the quest's hint text.
            if (game.QuestState != null && game.QuestState.hint != null && game.QuestState.hint.hintText != null)
            {
                quest.vars.SetHint(game.QuestState.hint.hintText);
            }
            questPanelIcon.sprite = iconProvider.GetQuestIcon(randomEventActivityType);

            questRunner.StartQuest(quest, questName, randomEventActivityType, questState, false, 0);

            // The event is raised only after the runner has started the quest.
            if (SpaceEventStarted != null)
                SpaceEventStarted();
        }
    }

    private void OnQuestFinished(string questName, QuestType questType, QuestFinishCause cause)
    {
        HideQuestPanel();
    }

    private void HideQuestPanel()
    {
        questPanel.SetActive(false);
        Singleton<SoundManager>.Instance.PlayOneShot(questPanelDisappearedAudioClip);
    }

    private void ShowQuestPanel()
    {
        questPanel.SetActive(true);
        // If the jump animation is still playing, the appear sound is deferred until
        // AnimationAlmostFinished; otherwise it plays at once.
        if (jumpAnimatorController.IsPlaying())
        {
            jumpAnimatorController.AnimationAlmostFinished += OnAnimationAlmostFinished;
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayOneShot(questPanelAppearedAudioClip);
        }
    }

    void OnAnimationAlmostFinished()
    {
        // Unsubscribes first, so the sound plays only once for each deferral.
        jumpAnimatorController.AnimationAlmostFinished -= OnAnimationAlmostFinished;
        Singleton<SoundManager>.Instance.PlayOneShot(questPanelAppearedAudioClip);
    }
}
