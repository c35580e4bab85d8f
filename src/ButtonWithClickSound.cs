/*
 * Plays the shared click sound for a Button by adding a PointerClick entry to an EventTrigger,
 * which is created at Start if the object lacks one.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.Utility;

public class ButtonWithClickSound : MonoBehaviour
{
    Button button;

    void Start()
    {
        button = GetComponent<Button>();

        var eventTrigger = gameObject.AddComponentIfDoesntExist<UnityEngine.EventSystems.EventTrigger>();
        var clickEntry = new UnityEngine.EventSystems.EventTrigger.Entry
        {
            eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick
        };
        clickEntry.callback.AddListener(OnClick);
        eventTrigger.triggers.Add(clickEntry);
    }

    void OnClick(UnityEngine.EventSystems.BaseEventData eventData)
    {
        // A missing Button component or a non-interactable one stays silent.
        if (button != null)
            if (button.interactable)
                ButtonEventsListener.Instance.OnButtonClick(eventData);
    }
}
