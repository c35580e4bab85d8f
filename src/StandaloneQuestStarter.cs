using QuestPlayer;
using UnityEngine;

public class StandaloneQuestStarter : MonoBehaviour {
    private void Start() {
        Singleton<GameController>.Instance.GameLoaded += OnGameLoaded;
    }

    /// <summary>
    /// Subscribes only after the game is loaded, because Game is not available before then.
    /// </summary>
    private void OnGameLoaded() {
        Singleton<GameController>.Instance.Game.QuestStarted += OnQuestStarted;
        Singleton<GameController>.Instance.Game.QuestFinished += OnQuestFinished;
    }

    private void OnQuestStarted(string questName, QuestType questType) {
        if (questType == QuestType.StandaloneQuest) {
            Singleton<SceneLoader>.Instance.LoadLevel(SceneLoader.SceneQuestPlayer);
        }
    }

    /// <summary>
    /// Skipped once the game is finished. With a galaxy, the player returns to Space, except after
    /// Episode07c is won, which goes straight to the Outro quest. Without a galaxy,
    /// the player returns to the quest list.
    /// </summary>
    private void OnQuestFinished(string questname, QuestType questType, QuestFinishCause cause) {
        var game = Singleton<GameController>.Instance.Game;
        if (questType == QuestType.StandaloneQuest && !game.gameFinished) {
            if (game.galaxy != null) {
                if (questname == "Episode07c" && cause == QuestFinishCause.Win) {
                    game.StartStandaloneQuest("Outro");
                } else {
                    Singleton<SceneLoader>.Instance.LoadLevel(SceneLoader.SceneSpace);
                }
            } else {
                Singleton<SceneLoader>.Instance.LoadLevel(SceneLoader.SceneQuestList);
            }
        }
    }
}
