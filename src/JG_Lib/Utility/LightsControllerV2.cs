/*
 * Drives one light from an AdvancedActivity request: On lights it, None leaves it unchanged, any
 * other value turns it off, and a false canBeTurnedOn result forces it off.
 */
using JG_Lib.Utility;

namespace JG_Lib.Utility
{
	using UnityEngine;
	using Utility;

	public class LightsControllerV2 : MonoBehaviour
	{
		public MultiFuncBool canBeTurnedOn = new MultiFuncBool(DecisionOperator.And,true);
		[SerializeField] AdvancedActivity startActivity;
		[SerializeField] Light l;	

		public Light GetLight
		{
			get
			{
				return l;
			}
		}
		void Reset()
		{
			l = GetComponentInChildren<Light>();
		}

		void Start()
		{
			SetActivity(startActivity);
		}

		/// <summary>
		/// Reapplies startActivity, so a changed canBeTurnedOn result takes effect.
		/// </summary>
		public void RefreshActivity()
		{
			SetActivity(startActivity);
		}

		public void SetActivity(AdvancedActivity newActivity)
		{
			if (newActivity == AdvancedActivity.None)
				return;
			SetActivity(newActivity == AdvancedActivity.On);
		}
		void SetActivity(bool newActivity)
		{
			// A veto forces the light off, never on.
			if (!this.canBeTurnedOn.GetResult())
			{
				newActivity = false;
			}
			// A state the light already has is left as it is.
			if (this.l && this.l.enabled == newActivity)
			{
				return;
			}
			if (!this.l)
			{
				return;
			}
			this.l.enabled = newActivity;
		}
	}
}
