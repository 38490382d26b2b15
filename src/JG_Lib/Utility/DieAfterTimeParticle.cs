/*
 * After timeAfterDeath seconds it stops the particle system and its children, waits until each of
 * them has finished playing, then destroys the GameObject; with no particle system it destroys it
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace JG_Lib.Utility
{
	public class DieAfterTimeParticle : MonoBehaviour
	{
		[SerializeField] float timeAfterDeath = 1f;

		[SerializeField] ParticleSystem ps;

		void Reset()
		{
			ps = GetComponent<ParticleSystem>();
		}

		IEnumerator Start()
		{
			yield return new WaitForSeconds(this.timeAfterDeath);
			if (!this.gameObject)
			{
				yield break;
			}
			if (!ps)
			{
				Destroy(this.gameObject);
				yield break;
			}
			this.ps.Stop(true);
			ParticleSystem[] responses = this.ps.GetComponentsInChildren<ParticleSystem>();
			foreach (var particle in responses)
			{
				// The systems are waited on one after another, so the slowest one sets the total
				// wait.
				while (particle.isPlaying)
				{
					yield return 0;
				}
			}
			yield return 0;
			Destroy(this.gameObject);
		}

	}
}
