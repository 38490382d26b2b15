/*
 * Relays a UnitController's awake and sleep notifications into two inspector-assigned UnityEvents,
 * so scene objects can react when the unit falls asleep or wakes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Characters
{
    public class AIOnSleepChanged : MonoBehaviour 
    {
        [SerializeField] private UnityEvent onSleepEntered;
        [SerializeField] private UnityEvent onSleepExitted;
        [SerializeField] private UnitController controller;

        private void Reset()
        {
            // Looks for the controller on this object first and falls back to the parent, so the
            // component also works as a child of the unit.
            controller = GetComponent<UnitController>();
            if (!controller && transform && transform.parent)
            {
                controller = transform.parent.GetComponent<UnitController>();
            }
        }

        private void Awake()
        {
            // With no controller nothing is subscribed, so neither event will ever fire.
            if (!controller) return;
            controller.E_OnAwakeStateUpdated += OnAwakeStateUpdated;
        }

        private void OnAwakeStateUpdated(GameObject go, bool isAwake)
        {
            // A true flag means the unit has left sleep.
            if (isAwake)
            {
                onSleepExitted?.Invoke();
            }
            else
            {
                onSleepEntered?.Invoke();
            }
        }
    }
}
