/*
 * Drives a group of SimpleLightTweener components together. It can fade them in or out, switch
 * them instantly, and report the longest fade duration among them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
	public class P_LightTweenController : MonoBehaviour
	{
		/// <summary>
		/// Takes the largest Dur over the non-null tweeners; for example, 0.5 and 1.2 give 1.2.
		/// Returns 0 when none are set.
		/// </summary>
		public float GetDur
		{
			get
			{
				List<float> durs = new List<float>();
				foreach (var item in tweeners)
				{
					if (item == null) continue;
					var dur = item.Dur;
					durs.Add(dur);
				}

				if (durs.Count == 0) return 0;

				return durs.Max();
			}
		}

		[SerializeField] List<SimpleLightTweener> tweeners = null;

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor; it fills the list
		/// from this object and its children.
		/// </summary>
		void Reset()
		{
			tweeners = GetComponentsInChildren<SimpleLightTweener>().ToList();
		}

		public void TurnOnInst ()
		{
			tweeners.ForEach(t => t.InstFadeIn());
		}

		public void TurnOffInst ()
		{
			tweeners.ForEach(t => t.InstFadeOut());
		}

		public void TurnOn ()
		{
			// TurnOn and TurnOff skip empty list slots.
			foreach (var tween in tweeners)
			{
				if (tween == null) continue;
				tween.FadeIn();
			}
		}

		public void TurnOff ()
		{
			foreach (var tween in tweeners)
			{
				if (tween == null) continue;
				tween.FadeOut();
			}
		}
	}
}
