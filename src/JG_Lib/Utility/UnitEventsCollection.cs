using System.Collections;
using UnityEngine;

namespace JG_Lib.Utility
{
	/// <summary>
	/// Plays the UnitPlayable steps on this object one after another, in component order, each
	/// waiting for the one before to finish; once (PlayEvents) or over and over (StartLoop).
	/// </summary>
	public class UnitEventsCollection : MonoBehaviour
	{
		bool looping;
		Coroutine loop;

		/// <summary>
		/// Each call starts a run of its own, even while another run is going.
		/// </summary>
		public void PlayEvents ()
		{
			StartCoroutine(PlaySteps());
		}

		/// <summary>
		/// Repeats the steps until StopLoop; a loop already running just keeps going.
		/// </summary>
		public void StartLoop ()
		{
			looping = true;
			if (loop == null) loop = StartCoroutine(Loop());
		}

		/// <summary>
		/// The pass under way plays to its end, so no step is cut halfway, then the loop ends.
		/// </summary>
		public void StopLoop ()
		{
			looping = false;
		}

		void OnDisable ()
		{
			// The coroutines of an inactive object are stopped, so the next StartLoop begins anew.
			if (!gameObject.activeInHierarchy)
			{
				looping = false;
				loop = null;
			}
		}

		IEnumerator Loop ()
		{
			while (looping)
			{
				int frame = Time.frameCount;
				yield return StartCoroutine(PlaySteps());
				// Steps that take no time play once a frame rather than locking the frame.
				if (frame == Time.frameCount) yield return null;
			}
			loop = null;
		}

		IEnumerator PlaySteps ()
		{
			foreach (var step in GetComponents<UnitPlayable>())
			{
				yield return StartCoroutine(step.Play());
			}
		}
	}
}
