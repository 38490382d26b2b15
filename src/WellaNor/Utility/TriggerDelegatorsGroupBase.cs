using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using JG_Lib;

namespace WellaNor.Utility
{
    /// <summary>
    /// Base for a group that finds typed delegators under this object and listens to their enter
    /// and exit events.
    /// </summary>
    public abstract class TriggerDelegatorsGroupBase<T> : TriggerDelegatorsGroupBase where T : TriggerDelegatorBase
    {
        [Header("Typed Settings")]
        [SerializeField] private bool autoDetectChildren = true;

        protected override void Awake()
        {
            base.Awake();
            
            // An empty list is filled from the children of type T, found with inactive objects
            // skipped.
            if (this.delegators.Count == 0)
            {
                this.delegators = this.GetComponentsInChildren<T>().ToList().Cast<TriggerDelegatorBase>().ToList();
            }
            
            // Runs after the fill above, so when both apply, each child is offered to the list
            // twice; AddList decides what happens to duplicates. The getter hands out a copy, so
            // the grown list is set back.
            if (this.autoDetectChildren)
            {
                var lis = this.GetComponentsInChildren<T>().ToList().Cast<TriggerDelegatorBase>().ToList();
                var all = this.delegators;
                all.AddList(lis);
                this.delegators = all;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribes only to delegators already in the list when the object is enabled; ones
            // added later get no handlers until the next enable.
            foreach (var tg in this.delegators)
            {
                tg.E_OnTrigEnter += this.OnEnteredInDelegator;
                tg.E_OnTrigExit += this.OnExitFromDelegator;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            // Unsubscribes the same handlers, so a disable and re-enable never doubles them.
            foreach (var tg in this.delegators)
            {
                tg.E_OnTrigEnter -= this.OnEnteredInDelegator;
                tg.E_OnTrigExit -= this.OnExitFromDelegator;
            }
        }
    }
}
