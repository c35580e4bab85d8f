/*
 * Keeps the attached Button non-interactable while the game reports a running quest. It rechecks
 * when the component is enabled and whenever the game raises its running-quest change event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DisableWhileQuestIsRunning : MonoBehaviour {

    protected Game game;
    protected Button button;

    public virtual void Awake() {
        button = GetComponent<Button>();
        game = Singleton<GameController>.Instance.Game;
        game.RunningQuestStateChanged += OnRunningQuestStateChanged;
    }

    private void OnEnable() {
        SetState();
    }

    private void OnRunningQuestStateChanged() {
        SetState();
    }

    private void SetState() {
        button.interactable = !game.IsRunningQuest;
    }

    /// <summary>
    /// Unsubscribes from the game's event so it stops calling into this component after
    /// destruction.
    /// </summary>
    private void OnDestroy() {
        if (game != null) {
            game.RunningQuestStateChanged -= OnRunningQuestStateChanged;
        }
    }

}
