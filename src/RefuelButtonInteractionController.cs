/*
 * Keeps the refuel button's interactable state equal to game.CanRefuel(). It rechecks on enable
 * and whenever money, the running quest's state or a quest's completion changes. Subscriptions are
 * made in Awake and removed in OnDestroy, so they keep running while the object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefuelButtonInteractionController : MonoBehaviour
{
    protected Game game;

    protected Button button;

    public virtual void Awake()
    {                
        button = GetComponent<Button>();
        game = GameController.Instance.Game;
        game.RunningQuestStateChanged += OnRunningQuestStateChanged;
        game.QuestFinished += OnQuestFinished;
        game.MoneyChanged += OnMoneyChanged;
    }

    private void OnQuestFinished(string questname, QuestType questtype, QuestPlayer.QuestFinishCause cause)
    {
        SetState();
    }

    /// <summary>
    /// Skips unsubscribing when Awake never ran and game was not set.
    /// </summary>
    private void OnDestroy()
    {
        if (game != null)
        {
            game.RunningQuestStateChanged -= OnRunningQuestStateChanged;
            game.QuestFinished -= OnQuestFinished;
            game.MoneyChanged -= OnMoneyChanged;
        }
    }

    private void OnEnable()
    {       
        SetState();
    }

    private void OnMoneyChanged()
    {
        SetState();
    }

    private void OnRunningQuestStateChanged()
    {
        SetState();
    }

    private void SetState()
    {
        button.interactable = game.CanRefuel();
    }
    
}
