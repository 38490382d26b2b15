/*
 * Relays the EventSystem's pointer down, click, up, enter and exit callbacks for this object,
 * firing each inspector UnityEvent and then the matching C# event; the PointerEventData is not
 * passed on.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PointClickDelegator : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public UnityEvent u_OnDown, u_OnClick, u_OnUp, u_OnEnter, u_OnExit;

    public event Action onDown, onClick, onUp, onEnter, onExit;
    public void OnPointerDown(PointerEventData eventData)
    {
        u_OnDown?.Invoke();
        onDown?.Invoke();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        u_OnClick?.Invoke();
        onClick?.Invoke();
    }

    /// <summary>
    /// Unity sends pointer-up only to objects that also handle pointer-down, which this class does.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        u_OnUp?.Invoke();
        onUp?.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        u_OnEnter?.Invoke();
        onEnter?.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        u_OnExit?.Invoke();
        onExit?.Invoke();
    }
}
