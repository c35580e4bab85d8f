/*
 * Registers one callback on an EventTrigger for a given event type by wrapping it in a new entry
 * and appending it to the trigger's list; each call adds a separate entry.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Utils
{
    public static class EventTriggerExtensions
    {
        public static void AddEventTrigger(this EventTrigger eventTrigger, EventTriggerType triggerType, UnityAction<BaseEventData> action)
        {
            var entryTrigger = new EventTrigger.TriggerEvent();
            entryTrigger.AddListener(action);

            var eventTriggerEntry = new EventTrigger.Entry
            {
                callback = entryTrigger,
                eventID = triggerType
            };

            eventTrigger.triggers.Add(eventTriggerEntry);
        }
    }
}
