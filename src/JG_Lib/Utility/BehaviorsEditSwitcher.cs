using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace JG_Lib.Utility
{
	// Can be used to switch between behaviors in editor (not enabling and disabling them)
	public class BehaviorsEditSwitcher : MonoBehaviour
	{	
		public Behaviour[] behaviors = new Behaviour[0];

		void Reset()
		{
			GetBehaviors();
		}

		void Awake()
		{
			// Removed in play mode, so switching only happens at edit time.
			if (Application.isPlaying)
				Destroy(this);
		}

		public void ActivateBehavior(int x)
		{
			if (behaviors.Length == 0)
				return;

			// Out-of-range indices are clamped, e.g. 7 with 3 behaviors selects 2, and -1 selects
			// 0.
			if (x < 0 || x >= behaviors.Length)
			{
				x = Mathf.Clamp(x,0,behaviors.Length - 1);
			}

			// Turn All Off
			for (int i = 0; i < behaviors.Length; i++)
			{
				if (behaviors[i] == null)
					continue;
				if (behaviors[i].enabled)
					behaviors[i].enabled = false;
			}

			// Should not happen, but safety checks
			if (behaviors[x] == null)
				return;
			behaviors[x].enabled = true;
		}

		public void GetBehaviors()
		{
			var bs = GetComponents<Behaviour>().ToList();
			// Excluded so switching can never disable this component.
			if (bs.Contains(this))
			{
				bs.Remove(this);
			}
			behaviors = bs.ToArray();
		}
	}
}
