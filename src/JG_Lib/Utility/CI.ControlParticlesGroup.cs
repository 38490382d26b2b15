/*
 * Starts or stops every active ParticleSystem under particlesHead, including one on particlesHead
 * itself, all in one frame. When setActivity is true the systems play, otherwise they stop, and
 * each call also covers child systems.
 */
using System.Collections;
using UnityEngine;

namespace JG_Lib.Utility
{
	public class P_ControlParticlesGroup : UnitPlayable
	{
		[SerializeField] Transform particlesHead = null;
		[SerializeField] bool setActivity = false;

		public override IEnumerator Behavior()
		{
			foreach (var item in particlesHead.GetComponentsInChildren<ParticleSystem>())
			{
				if (setActivity)
				{
					item.Play(true);
				}
				else
				{
					item.Stop(true);
				}
			}

			yield break;
		}
	}
}
