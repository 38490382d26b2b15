/*
 * Keeps at most one paused PlayableDirector and resumes it when its resume condition is met. That
 * condition is either a conditions collection reporting satisfied, or, when no collection is set,
 * a button-up from the stored input, checked in Update. The two PauseDirector overloads store the
 * director, the callback and the condition, then pause. ResumeTimeline resumes playback, runs the
 * callback and resets all the waiting state.
 */
using JG_Lib.Utility;
using System;
using UnityEngine;
using UnityEngine.Playables;

namespace JG_Lib.Timelines
{
    public class JG_TimelinesPauser : MonoBehaviour
    {
        /// <summary>
        /// Set in OnEnable, so the component enabled most recently becomes the instance, and it is
        /// not cleared when disabled.
        /// </summary>
        public static JG_TimelinesPauser instance;
        [Header("Read Only")]
        [SerializeField] private GW_CrossInput inputWeAreWaitingFor = new GW_CrossInput();
        [SerializeField] private PlayableDirector pausedTimeline;
        /// <summary>
        /// When set, this takes priority, and the input is not checked at all.
        /// </summary>
        [SerializeField] private AbsTimeMachineCondsCollection conditionalsGO;
        private Action onResumedTimeline;
        private void OnEnable()
        {
            instance = this;
        }

        private void Update()
        {
            if (!pausedTimeline)
            {
                return;
            }

            // IsSatisfied is called every frame while paused, and its first call starts the
            // collection's wait cycle.
            if (conditionalsGO)
            {
                // If Condition Not Satisfied Yet, Don't Resume Timline, Forcing Players To Satisfy The Condition
                if (!conditionalsGO.IsSatisfied())
                {
                    return;
                }
            }
            else
            {
                if (!inputWeAreWaitingFor.GetButtonUp())
                {
                    return;
                }
            }
            ResumeTimeline();
        }

        /// <summary>
        /// Resume The Timeline And Stop Checking For Input / Resume Conditions
        /// </summary>
        private void ResumeTimeline()
        {
            // The callback runs before the fields are reset, so a pause requested from inside
            // onResumed would be wiped right away.
            pausedTimeline.Resume();
            onResumedTimeline?.Invoke();
            inputWeAreWaitingFor = new GW_CrossInput();
            pausedTimeline = null;
            onResumedTimeline = null;
            conditionalsGO = null;
        }

        /// <summary>
        /// Called By Time Machine Behavior
        /// </summary>
        /// <param name="director"></param>
        /// <param name="conditionalsGO"></param>
        /// <param name="onResumed"></param>
        public void PauseDirector(PlayableDirector director, GameObject conditionalsGO, Action onResumed)
        {
            pausedTimeline = director;
            onResumedTimeline = onResumed;
            if (conditionalsGO)
            {
                // If the object has no such component, this is null and Update falls back to
                // waiting for input.
                this.conditionalsGO = conditionalsGO.GetComponent<AbsTimeMachineCondsCollection>();
                inputWeAreWaitingFor = new GW_CrossInput();
            }
            // Pausing happens after the fields are stored, so the next Update already sees the
            // director it has to watch.
            director.Pause();
        }

        /// <summary>
        /// Called By WaitForInputBehavior
        /// </summary>
        /// <param name="director"></param>
        /// <param name="targetInput"></param>
        /// <param name="onResumed"></param>
        public void PauseDirector(PlayableDirector director, GW_CrossInput targetInput, Action onResumed)
        {
            // Clearing conditionalsGO makes Update use the input path, even if an earlier pause
            // had left a collection stored.
            pausedTimeline = director;
            onResumedTimeline = onResumed;
            inputWeAreWaitingFor = targetInput;
            conditionalsGO = null;
            director.Pause();
        }
    }

}
