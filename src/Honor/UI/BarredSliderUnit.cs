/*
 * Clickable segment of a BarredSlider that reports each pointer-down through OnClicked, passing
 * itself so the slider can look up its value.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Honor.UI
{
    public class BarredSliderUnit : MonoBehaviour, IPointerDownHandler
    {
        public event Action<BarredSliderUnit> OnClicked;
        public void OnPointerDown(PointerEventData eventData)
        {
            OnClicked?.Invoke(this);
        }
    }
}
