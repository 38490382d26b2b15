/*
 * Switches a list of lights together, at Start to startActivity and later through SetActivity, and
 * records the last requested state in currentActivity.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

namespace JG_Lib.Utility
{
	public class LightsController : MonoBehaviour
	{
		[SerializeField] List<Light> lights = new List<Light>();
		[SerializeField] bool startActivity;
		[Header("Read Only")]
		[SerializeField] bool currentActivity;

		void Reset()
		{
			lights = GetComponentsInChildren<Light>(true).ToList();
		}

		void Start()
		{
			// An empty list is refilled from children, inactive ones included.
			if (lights.Count == 0)
			{
				lights = GetComponentsInChildren<Light>(true).ToList();
			}
			SetActivity(this.startActivity);
		}

		public void SetActivity(bool toState)
		{
			currentActivity = toState;
			foreach (var item in lights)
			{
				if (item)
					item.enabled = toState;
			}
		}
	}
}
