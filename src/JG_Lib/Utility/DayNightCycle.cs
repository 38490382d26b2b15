/*
 * Works in the editor only, not in play mode: when the inspector phase changes, it hands itself to
 * every DayNightObject found so they update.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
	[ExecuteAlways]
	public class DayNightCycle : MonoBehaviour
	{
		[Header("Read Only")]
		[SerializeField] DayNightPhase lastPhase = DayNightPhase.Night;

		[SerializeField] DayNightPhase phase;

		public bool isMorning
		{
			get
			{
				return this.phase == DayNightPhase.Day;
			}
		}

		public bool isNight
		{
			get
			{
				return !isMorning;
			}
		}

		void Update()
		{
			if (Application.isPlaying)
				return;
			if (this.lastPhase == this.phase)
			{
				return;
			}
			this.lastPhase = this.phase;
			DayNightObject[] dayNights = FindObjectsOfType<DayNightObject>();
			for (int i = 0; i < dayNights.Length; i++)
			{
				dayNights[i].ProcessObj(this);
			}
		}
		enum DayNightPhase
		{
			Day,
			Night
		}
	}
}
