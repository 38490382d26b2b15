/*
 * Each time the object is enabled, it schedules itself to deactivate after a frame count or a time
 * in seconds, and can first disable the colliders on it and its children.
 */
using UnityEngine;

using JG_Lib.Utility;
namespace JG_Lib.Utility
{
	public class DisableAfterTime : MonoBehaviour
	{
		[SerializeField] bool doWork = true;
		[SerializeField] float disableTime = 0.1f;
		[SerializeField] int disableFrames = 3;
		[SerializeField] bool useFramesDelay;
		[SerializeField] bool disableCols;
		void OnEnable()
		{
			if (doWork)
			{
				if (useFramesDelay)
				{
					this.InvokeDelayed(disableFrames,DoDisable);
				}
				else
				{
					this.InvokeDelayed(disableTime,DoDisable);
				}
			}
		}

		void DoDisable()
		{
			if (disableCols)
			{
				// Includes the object's own colliders; inactive children are left out by
				// GetComponentsInChildren.
				Collider[] cs = GetComponentsInChildren<Collider>();
				foreach (var item in cs)
				{
					item.enabled = false;
				}
			}
			gameObject.SetActive(false);
		}
	}
}
