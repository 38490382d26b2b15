/*
 * Routes the onEventCalled delegates of JG_AnimatorEvent behaviours on one Animator to UnityEvents
 * configured in the inspector and matched by event name. Subscription happens on enable and is
 * undone on disable, and areEventsConnected keeps both steps idempotent. UpdateAnimator swaps the
 * Animator by disconnecting first and reconnecting afterwards. Each event raised in Reciever or
 * Both mode is looked up in eventBehaviors, and every entry with the same name is invoked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
    [System.Serializable]
    public class StringToUEvent
    {
        public UnityEvent uEvent;
        public string e = "";
    }

    public class JG_AnimatorEventReceiver : MonoBehaviour
    {
        public Animator animator;

        public List<StringToUEvent> eventBehaviors = new List<StringToUEvent>();

        [HeaderAttribute("Read Only")]
        [SerializeField] bool areEventsConnected;
        [SerializeField] List<JG_AnimatorEvent> animatorEvents = new List<JG_AnimatorEvent>();
        JG_AnimatorStateInfoCollector collector;

        /// <summary>
        /// Editor default: searches this object's children, then the parent's children.
        /// </summary>
        private void Reset()
        {
            animator = GetComponentInChildren<Animator>();
            if (!animator && transform.parent)
            {
                animator = transform.parent.GetComponentInChildren<Animator>();
            }
        }

        void OnEnable()
        {
            ConnectEvents();
        }
        void OnDisable()
        {
            DisConnectEvents();
        }

        public void UpdateAnimator(Animator newAnimator)
        {
            if (!newAnimator)
            {
                return;
            }
            // Cleared so the lookup of state behaviours is redone for the new animator.
            collector = null;
            // While inactive only the reference changes; OnEnable connects later.
            if (!gameObject.activeInHierarchy)
            {
                animator = newAnimator;
                return;
            }
            DisConnectEvents();
            animator = newAnimator;
            ConnectEvents();
        }

        void ConnectEvents()
        {
            // With no active animator this returns without marking anything connected, so nothing
            // is subscribed until the next OnEnable or UpdateAnimator.
            if (!animator || !animator.gameObject.activeInHierarchy)
            {
                return;
            }
            if (areEventsConnected)
            {
                return;
            }
            // The found behaviours are kept so DisConnectEvents can unsubscribe exactly these.
            animatorEvents = Extentions.GetAnimatorStatesInfos<JG_AnimatorEvent>(animator, ref collector, JG_AnimatorStateDataType.Event, false);
            foreach (var info in animatorEvents)
            {
                info.onEventCalled += OnEventCalled;
            }
            areEventsConnected = true;
        }

        void DisConnectEvents()
        {
            if (!areEventsConnected)
            {
                return;
            }
            foreach (var info in animatorEvents)
            {
                info.onEventCalled -= OnEventCalled;
            }
            animatorEvents.Clear();
            areEventsConnected = false;
        }


        /// <summary>
        /// Every entry whose name matches is invoked, so duplicates all run; an entry with no
        /// UnityEvent is skipped with a warning, and an exception from one is logged while the rest
        /// still run.
        /// </summary>
        void OnEventCalled(JG_AnimatorEvent.AnimEventData e)
        {
            foreach (var eb in eventBehaviors)
            {
                if (eb.e == e.eName)
                {
                    if (eb == null || eb.uEvent == null)
                    {
                        Debug.LogWarning("Failed Event Behavior " + name, gameObject);
                        continue;
                    }
                    try
                    {
                        eb.uEvent.Invoke();

                    }
                    catch (Exception ex)
                    {

                        Debug.LogWarning("Invalid Parameters For " + e.eName + " :: " + ex.Message + " :: " + name, gameObject);
                    }
                }
            }
        }
    }
}
