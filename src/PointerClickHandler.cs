/*
 * Forwards pointer clicks on this object to whatever single Action is assigned to
 * OnPointerClickListener.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PointerClickHandler : MonoBehaviour, IPointerClickHandler {

    public Action OnPointerClickListener;
	
    public void OnPointerClick(PointerEventData eventData)
    {
        // With no listener assigned, the click is ignored.
        if(OnPointerClickListener != null) {
            OnPointerClickListener();
        }
    }
}
