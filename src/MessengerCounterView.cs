/*
 * Shows how many messengers have been visited, as a label and a row of indicator icons. Awake
 * creates one indicator per messenger, using the count at that moment, and subscribes to
 * MessengerVisited; each visit refreshes the view, and OnDestroy unsubscribes.
 */
using QuestPlayer;
using TMPro;
using UnityEngine;

public class MessengerCounterView : MonoBehaviour
{
    public TextMeshProUGUI label;
    public Transform indicatorListParent;
    public MessengerIndicatorView messengerIndicatorViewPrefab;

    private Game game;
    private MessengerIndicatorView[] messengerIndicatorViews;

    public void Awake()
    {
        game = GameController.Instance.Game;
        game.MessengerVisited += OnMessengerVisited;

        SetupIndicators();
        UpdateView();
    }

    public void OnDestroy()
    {
        game.MessengerVisited -= OnMessengerVisited;
    }

    private void SetupIndicators()
    {
        var count = game.GetMessengerCount();
        messengerIndicatorViews = new MessengerIndicatorView[count];

        for (var i = 0; i < count; i++)
        {
            var view = Instantiate(messengerIndicatorViewPrefab);
            view.transform.SetParent(indicatorListParent, false);
            messengerIndicatorViews[i] = view;
        }
    }

    private void OnMessengerVisited()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        var visited = game.GetVisitedMessengerCount();
        var count = game.GetMessengerCount();

        // Only the first "visited" indicators are switched on; the rest are never set here and
        // keep the prefab's sprite. The visited count must not exceed the number of indicators
        // created in Awake.
        for (var i = 0; i < visited; i++)
        {
            messengerIndicatorViews[i].SetState(true);
        }

        label.text = string.Format("messengerVisitedLabel".GetTranslation(), visited, count);
    }
}
