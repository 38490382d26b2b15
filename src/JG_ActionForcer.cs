/*
 * Base class for deciding whether an action must keep being forced on a GameObject, with an
 * optional timeout that cuts the forcing off. Callers call OnEnterAction when the action starts,
 * OnUpdate each frame and IsForcing to ask, while subclasses supply the I_ hooks and OnExitAction.
 * The timeout counter is shared state: entry resets it, updates advance it and IsForcing reads it.
 * Animator lookup prefers JG_ActionForcerAnimatorFinder helpers and caches the result while it
 * stays active.
 */
using JG_Lib;
using JG_Lib.Utility;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    [System.Serializable]
    public abstract class JG_ActionForcer {
		/// <summary>
		/// Seconds since entry, advanced only by OnUpdate and only while below timeOut.
		/// </summary>
		protected float timeOutCounter = 0f;
		public float timeOut = 0.135f; //Default is 0.135f
		public bool usesTimeout = true;

		public string _debugKey = "";
		protected JG_AnimatorStateInfoCollector collector;
		public enum ActionForcerType { ByFrame, ByTime, ByAnimStart}
		public abstract ActionForcerType forcerType { get; }

		public JG_ActionForcer() {

		}
		public JG_ActionForcer(float timeOut, string _debugKey = "") {
			this._debugKey = _debugKey;
			this.timeOut = timeOut;
		}
		public void OnEnterAction(GameObject go) {
			if (usesTimeout) {
				// The counter is reset only when timeouts are on, so with usesTimeout false it
				// keeps its old value.
				this.timeOutCounter = 0f;
				if (_debugKey != "") { Debug.Log("Entered " + this.GetType().Name); }
			}
			I_OnEnterAction(go);
		}
		public void OnUpdate(GameObject go) {
			if (_debugKey != "") {
				Debug.Log("Updating " + this.GetType().Name + " :: " + JG_Debugger.framesCount);
			}
			I_OnUpdate(go);

			//If its not supposed to be due, but now it`s too late. We stop forcing then
			if (usesTimeout && timeOutCounter < timeOut) {
				// At about 60 fps (0.0167 s per frame) the default 0.135 is passed after 9 updates
				// (0.150), since 8 updates reach only 0.133.
				timeOutCounter += Time.deltaTime;
			}
		}
		public bool IsForcing(GameObject go, string activeActionName) {
			bool result = I_IsForcing(go);
			if (result && usesTimeout) {
				// Strictly greater, so forcing continues while the counter equals timeOut.
				if (timeOutCounter > timeOut) {
					if (_debugKey != "") {
						Debug.Log("Forcing " + this.GetType().Name);
					}

					// Unless the animator carries the "SafeActionDelay" tag, a warning is logged
					// and Debug.Break pauses the editor; either way forcing ends.
					if (!((GetAnimator(go)).IsAnimatorTag(ref collector, "SafeActionDelay"))) {
						JG_Debugger.LogWarning("Stopped Forcing Action On " + go.name + "_" + activeActionName + "_" + this.GetType().Name + " due to timeout, something went wrong, investigate " + JG_Debugger.framesCount, go);
						UnityEngine.Debug.Break();
					}
					return false;
				}
			}

			return result;
		}

		Animator m_animator;
		protected Animator GetAnimator(GameObject go) {
            // The cache is rebuilt when it is empty or its GameObject has gone inactive in the
            // hierarchy.
            if (m_animator == null || m_animator.gameObject.activeInHierarchy == false) {
				m_animator = FindAnimatorInChildren(go, ref m_animator);
			}
			return m_animator;
        }
		protected abstract void I_OnEnterAction(GameObject go);

		protected abstract void I_OnUpdate(GameObject go);
		protected abstract bool I_IsForcing(GameObject go);
        public abstract void OnExitAction(GameObject go);

        protected virtual Animator FindAnimatorInChildren(GameObject go, ref Animator anim) {
            if (anim != null && anim.gameObject.activeInHierarchy) {
                return anim;
            }

            List<JG_ActionForcerAnimatorFinder> helpers = go.GetComponentsInChildren<JG_ActionForcerAnimatorFinder>().ToList();
            // Helpers with no animator assigned are dropped, so an empty helper cannot win on
            // priority.
            helpers.RemoveAll((a) => { return a.GetAnimFinderAnimator == false; });
            // Comparing y to x sorts by descending priority, so priority 3 comes before 1;
            // List.Sort does not keep the order of equal priorities.
            helpers.Sort((x, y) => { return y.GetAnimFinderPriority.CompareTo(x.GetAnimFinderPriority); });
            if (helpers.Count == 0) {
                return go.GetComponentInChildren<Animator>();
            }
            return helpers[0].GetAnimFinderAnimator;
		}
    }

    public class JG_ActionForcerAnimatorFinder : MonoBehaviour {
		[TextArea]
		[SerializeField] string hint = "If you use the ActionForcer system for Character Filtersand you want to find the proper animator, from the forcers, attach this script to one proper aniamtorand we will do our best to find the animator with this one.";

		[Tooltip("The animator with the highest priority will be selected")]
		[SerializeField] int priority = 1;
		[SerializeField] Animator animator;
		public int GetAnimFinderPriority { get { return priority; } }
		public Animator GetAnimFinderAnimator { get { return animator; } }

		/// <summary>
		/// Unity calls Reset when the component is added or reset, filling the field from this
		/// GameObject's own Animator.
		/// </summary>
		private void Reset() {
			animator = GetComponent<Animator>();
			
		}
    }
