/*
 * Feeds 2D trigger enter and exit events into the same hit handling JG_Damager uses for 3D
 * colliders.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
	public class JG_Damager2D : JG_Damager
	{
		private void OnTriggerEnter2D(Collider2D other)
		{
			OnGOEntered(other.gameObject);
		}
		private void OnTriggerExit2D(Collider2D other)
		{
			OnGOExitted(other.gameObject);
		}
	}
}
