/*
 * Displays one space base on a button: its quest icon, a translated title combining the base type
 * with the base's own name, and its docking count. The button subscribes to the game's
 * QuestStarted event in Awake and unsubscribes in OnDestroy. Show must be called to bind a base
 * before any text appears.
 */
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

[RequireComponent(typeof(Button))]
public class DockingButton : MonoBehaviour
{
    public Image baseImage;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dockingCountText;
    public IconProvider iconProvider;

    private SpaceBase spaceBase;
    private Button button;
    private Game game;

    public bool Interactable
    {
        get { return button.interactable; }
        set { button.interactable = value; }
    }

    public void Awake()
    {
        button = GetComponent<Button>();
        
        game = GameController.Instance.Game;
        game.QuestStarted += OnQuestStarted;
    }

    private void OnQuestStarted(string questname, QuestType questtype)
    {
        // Only a base-type quest started at the base currently bound by Show refreshes the docking
        // count; other quests leave the text alone.
        if (questtype == QuestType.Base && GameController.Instance.Game.QuestState.spaceBase == spaceBase)
        {
            UpdateDockingText();
        }
    }

    public void OnDestroy()
    {
        game.QuestStarted -= OnQuestStarted;
    }

    public void Show(SpaceBase spaceBase)
    {
        this.spaceBase = spaceBase;
        baseImage.sprite = iconProvider.GetQuestIcon(spaceBase.baseType);
        UpdateText();
        UpdateDockingText();
    }

    private void UpdateText()
    {
        var baseName = spaceBase.baseType.GetTranslation();
        nameText.text = string.Format("spaceBaseTitleColored".GetTranslation(), baseName, spaceBase.GetTranslation());
    }

    private void UpdateDockingText()
    {
        dockingCountText.text = string.Format("dockingCount".GetTranslation(), spaceBase.dockingCount);
    }
}
