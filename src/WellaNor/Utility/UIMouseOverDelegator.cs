/*
 * Relays the EventSystem's pointer enter and exit callbacks on this UI object as C# events that
 * also pass this GameObject, so one listener can serve several sources.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WellaNor.Utility
{
    public class UIMouseOverDelegator : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action<PointerEventData,GameObject> E_OnPointerEntered;
        public event Action<PointerEventData,GameObject> E_OnPointerExitted;
        public void OnPointerEnter(PointerEventData eventData)
        {
            this.E_OnPointerEntered?.Invoke( eventData, this.gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.E_OnPointerExitted?.Invoke(eventData, this.gameObject);
        }
    }
}
