/*
 * At Awake, builds the standalone quest list from every text asset under Quests/Eng and Quests/Rus
 * in Resources, English first, with one button per asset named after it and tagged with its
 * folder's language. A click sets the current game's language and the localization language, then
 * starts that quest by name. Escape goes back to the Selection scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelSelectionList : MonoBehaviour, LevelSelectionButton.ILevelSelectionButtonListener
{
    public Transform listTransform;

    public LevelSelectionButton levelSelectionButtonPrefab;

    public void Awake()
    {
        TextAsset[] questsEng = Resources.LoadAll<TextAsset>("Quests/Eng");
        TextAsset[] questsRus = Resources.LoadAll<TextAsset>("Quests/Rus");

        AddQuestButtons(questsEng, Language.English);
        AddQuestButtons(questsRus, Language.Russian);
    }

    private void AddQuestButtons(TextAsset[] quests, Language language)
    {
        for (int i = 0; i < quests.Length; i++)
        {
            TextAsset quest = quests[i];
            LevelSelectionButton button = Instantiate<LevelSelectionButton>(levelSelectionButtonPrefab);
            button.Init(quest.name, language);
            button.SetListener(this);
            // Passing false keeps the prefab's local layout values under the list instead of
            // preserving its world position.
            button.transform.SetParent(listTransform, false);
        }
    }

    public void OnLevelSelectionButtonClicked(LevelSelectionButton button)
    {
        Singleton<GameController>.Instance.Game.language = button.Language;
        // The enum name is used as the localization language name, matching the "English" and
        // "Russian" strings used in LevelSelectionController.
        Lean.LeanLocalization.Instance.SetLanguage(button.Language.ToString());
        
        // Game must already exist here; ShowQuests creates it before loading this scene.
        Singleton<GameController>.Instance.Game.StartStandaloneQuest(button.questName);
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Singleton<SceneLoader>.Instance.LoadLevel("Selection");
        }
    }
}
