/*
 * On start, looks up the data for the quest named in the game's quest state and runs it in the
 * quest runner. It logs an error when no data is found.
 */
using UnityEngine;

public class StandaloneQuestController : MonoBehaviour {
    public QuestPlayer.QuestRunner questRunner;

    private void Start() {
        var game = Singleton<GameController>.Instance.Game;
        var questname = game.QuestState.questName;
        byte[] questData;
        QuestDataProvider.GetQuestData(game.language, questname, out questData);
        if (questData != null) {
            // The saved quest state is handed over only when it holds a quest; otherwise null is
            // passed.
            var questState = game.QuestState != null && game.QuestState.quest != null ? game.QuestState : null;
            questRunner.StartQuest(questname, questData, RandomEventActivityType.NotRandom, questState, false, game.lastQuestReward);
        } else {
            Debug.LogError("Can't find quest file for quest name: " + questname);
        }
    }

    public void OnMenuRequested() {
        Singleton<InGameMenuController>.Instance.Show();
    }
}
