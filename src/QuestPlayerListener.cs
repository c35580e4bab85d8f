/*
 * Prepares the quest player screen when it is enabled. It switches the mode toggles so only the
 * first one is on, gives the calculator memory the current quest's name and shows the canvas. Each
 * frame, Escape toggles the in-game menu.
 */
using QuestPlayer;
using UnityEngine;
using UnityEngine.UI;

public class QuestPlayerListener : MonoBehaviour
{
    public StandaloneQuestController standaloneQuestController;
    public QuestRunner questRunner;
    public GameObject canvas;
    public Toggle[] modeToggles;

    public HorizontalAnimator calcAnimator;
    public HorizontalAnimator settingsAnimator;

    public CalculatorMemory calculatorMemory;

    public HideShowImageController hideShowImageController;
    public FullScreenController fullScreenController;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Singleton<InGameMenuController>.Instance.IsVisible)
            {
                Singleton<InGameMenuController>.Instance.Hide();
            }
            else
            {
                Singleton<InGameMenuController>.Instance.Show();
            }
        }
    }

    private void OnEnable()
    {
        Setup();
    }

    private void Setup()
    {
        var questName = Singleton<GameController>.Instance.Game.QuestState.questName;

        foreach (var toggle in modeToggles)
        {
            toggle.isOn = false;
        }
        
        // At least one toggle is needed; the first one is the default mode after every enable.
        modeToggles[0].isOn = true;
        
        calculatorMemory.SetQuestName(questName);
        canvas.SetActive(true);
    }
}
