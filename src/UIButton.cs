/*
 * Button that also raises repeated hold events while it is pressed. Update counts the press time.
 * After ignoredHoldTime it fires OnButtonHold every intervalBetweenHoldEvents, or only once when
 * sendHoldEventOnce is set. A click that ends a hold is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;


public class UIButton : Button
{
   [System.Serializable]
   public class UIButtonEvent : UnityEvent<PointerEventData.InputButton>
   {
   }

   public UIButtonEvent OnButtonHold = new UIButtonEvent();

   public bool sendHoldEventOnce;

   public float ignoredHoldTime = 0.4f;
   public float intervalBetweenHoldEvents = 0.1f;

   private float lastEventTime;
   private float holdTimer;

   public override void OnPointerClick(PointerEventData eventData)
   {
      // A positive lastEventTime means a hold event fired during this press and Update has not yet
      // reset it. Releasing after a hold therefore does not also click.
      if (eventData.button != PointerEventData.InputButton.Left || lastEventTime > 0)
         return;

      Press();
   }

   private void Press()
   {
      if (!IsActive() || !IsInteractable())
         return;

      onClick.Invoke();
   }

   private void Update()
   {
      if (currentSelectionState == SelectionState.Pressed)
      {
         holdTimer += Time.deltaTime;
         if (holdTimer > ignoredHoldTime)
         {
            // With the defaults, the first event fires on the first frame past 0.4 s, say at 0.42.
            // The next fires once holdTimer exceeds 0.52.
            if (holdTimer - lastEventTime > intervalBetweenHoldEvents)
            {
               // lastEventTime is zero only before the first event of a press, so in once mode a
               // single event gets through.
               if (!sendHoldEventOnce || Mathf.Approximately(lastEventTime, 0))
               {
                  OnButtonHold?.Invoke(PointerEventData.InputButton.Left);
                  lastEventTime = holdTimer;
               }
            }
         }
      }
      else
      {
         // Any state other than Pressed resets both timers, so the next press starts from zero.
         holdTimer = 0;
         lastEventTime = 0;
      }
   }
}
