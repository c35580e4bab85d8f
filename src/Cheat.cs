/*
 * Helpers that write money, structure, inventory and quest starts directly into the current game
 * held by GameController, some through the component's context menu and others as public methods;
 * values come from the serialized fields.
 */
using UnityEngine;

public class Cheat : MonoBehaviour
{
    public string questName;

    public int money;

    public int health;

    public string stimulantName = "runaway";

    public void Awake()
    {
        // Moves this object first among its siblings, so in a UI hierarchy it is drawn first,
        // behind them.
        transform.SetAsFirstSibling();
    }

    [ContextMenu("Set Money")]
    private void SetMoney()
    {
        Singleton<GameController>.Instance.Game.Money = money;
    }

    [ContextMenu("Set Health")]
    private void SetHealth()
    {
        // health is written to the game's Structure value.
        Singleton<GameController>.Instance.Game.Structure = health;
    }

    [ContextMenu("Add Stimulant")]
    private void AddStimulant()
    {
        // Adds a stimulant named by stimulantName, with 500 as its second constructor argument.
        Singleton<GameController>.Instance.Game.inventory.Add(new StimulantBonus(stimulantName, 500));
    }

    public void StartFinalQuest()
    {
        Singleton<GameController>.Instance.Game.StartFinalQuest();
    }

    public void StartFight()
    {
        Singleton<GameController>.Instance.Game.StartFightQuest();
    }

    public void AddCredits(int count)
    {
        Singleton<GameController>.Instance.Game.Money += count;
    }

    public void ZeroMoney()
    {
        Singleton<GameController>.Instance.Game.Money = 0;
    }

    [ContextMenu("Start Standalone Quest")]
    public void StartStandaloneQuest()
    {
        Singleton<GameController>.Instance.Game.StartStandaloneQuest(questName);
    }

	[ContextMenu("Start Space Quest")]
	public void StartSpaceQuest()
	{
		// Starts the quest named in questName, passing null and the None value for the remaining
		// arguments.
		Singleton<GameController>.Instance.Game.StartSpaceQuest(questName, null, AttackerType.None, null);
	}
}
