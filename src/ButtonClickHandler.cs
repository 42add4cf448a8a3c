/*
 * Forwards each pointer click on this object to the inspector-set DidClickEvent with the clicked
 * GameObject, doing nothing when no event is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[Serializable]
public class ButtonClickEvent : UnityEvent<GameObject>
{
}

public class ButtonClickHandler : MonoBehaviour, IPointerClickHandler
{
    public ButtonClickEvent DidClickEvent;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (DidClickEvent == null)
        {
            return;
        }

        DidClickEvent.Invoke(gameObject);
    }
}
