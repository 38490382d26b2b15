/*
 * Turns its lights and GameObjects on at night and off by day, following the DayNightCycle found
 * at Awake or the one that calls ProcessObj after an edit-mode phase change.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace JG_Lib.Utility
{
	public class DayNightObject : MonoBehaviour
	{
		[SerializeField] List<Light> lights = new List<Light>();
		[SerializeField] List<GameObject> objs = new List<GameObject>();

		DayNightCycle cycle;
		void Reset()
		{
			this.lights = GetComponentsInChildren<Light>().ToList();
		}

		void Awake()
		{
			this.ProcessObj();
		}

		public void ProcessObj(DayNightCycle cycle)
		{
			if (!cycle)
				return;
			for (int i = 0; i < this.lights.Count; i++)
			{
				// Destroyed or empty list entries are skipped rather than throwing.
				if (!lights[i])
				{
					continue;
				}
				lights[i].enabled = cycle.isNight;
			}
			for (int i = 0; i < this.objs.Count; i++)
			{
				if (!objs[i])
				{
					continue;
				}
				objs[i].SetActive(cycle.isNight);
			}
		}

		private void ProcessObj()
		{
			this.cycle = FindObjectOfType<DayNightCycle>();
			if (!this.cycle)
			{
				return;
			}
			ProcessObj(this.cycle);
		}
	}
}
