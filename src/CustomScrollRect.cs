/*
 * Adds tap and long-tap events to a scroll view. Pointer down records the time, the event data and
 * the pointer id. Update fires the long tap once the press has lasted longTapTime, and pointer up
 * fires the tap. Drag callbacks and a list of pressed pointers suppress both events while the
 * content is dragged or touched by two or more pointers.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;


public class CustomScrollRect : ScrollRect, IPointerDownHandler, IPointerUpHandler
{
   [System.Serializable]
   public class CustomTapEvent : UnityEvent<PointerEventData>
   {
   }

   public CustomTapEvent OnPointerTap;
   public float longTapTime = 0.5f;
   public CustomTapEvent OnPointerLongTap;

   /// <summary>
   /// Set between OnBeginDrag and OnEndDrag, and blocks both tap events while set.
   /// </summary>
   private bool isDragging = false;

   private float pointerDownTime;
   private bool isLongTapFired = false;
   private PointerEventData pointerDownEvent;

   /// <summary>
   /// Ids of the pointers that are currently down. Two or more entries mark the whole gesture as
   /// multitouch.
   /// </summary>
   private readonly List<int> pointerIds = new List<int>();
   private bool isMultitouchGesture;

   public override void OnBeginDrag(PointerEventData eventData)
   {
      base.OnBeginDrag(eventData);
      isDragging = true;
   }

   public override void OnEndDrag(PointerEventData eventData)
   {
      base.OnEndDrag(eventData);
      isDragging = false;
   }

   void Update()
   {
      if (isDragging || isLongTapFired || pointerIds.Count == 0 || isMultitouchGesture)
      {
         return;
      }
      // Uses unscaled real time, so timeScale does not delay the long tap. With longTapTime 0.5, a
      // press at 10.0 fires on the first frame at or after 10.5.
      if (Time.realtimeSinceStartup - pointerDownTime >= longTapTime)
      {
         OnPointerLongTap?.Invoke(pointerDownEvent);
         // Latched so the long tap fires once per press and the later pointer up gives no tap.
         isLongTapFired = true;

      }
   }

   public void OnPointerClick(PointerEventData eventData)
   {
   }

   public void OnPointerDown(PointerEventData eventData)
   {
      pointerIds.Add(eventData.pointerId);
      if (pointerIds.Count >= 2)
      {
         isMultitouchGesture = true;
         Debug.LogWarning("isMultitouchGesture");
      }
      Debug.LogWarning("OnPointerDown");
      // A later finger overwrites the stored event and restarts the timer, but the multitouch flag
      // already blocks the long tap.
      pointerDownEvent = eventData;
      pointerDownTime = Time.realtimeSinceStartup;
      isLongTapFired = false;
   }

   // Called always when there is PointerUp even if it was previously pressed with Dragging or Long Press
   public void OnPointerUp(PointerEventData eventData)
   {
      pointerIds.Remove(eventData.pointerId);
      
      if (!isDragging && !isLongTapFired &&!isMultitouchGesture && OnPointerTap != null)
      {
         Debug.LogWarning("OnPointerClick");
         OnPointerTap?.Invoke(eventData);
      }

      // The multitouch flag clears only after the last pointer lifts, so lifting the first of two
      // fingers gives no tap.
      if (pointerIds.Count == 0)
      {
         isMultitouchGesture = false;
      }
   }
}
