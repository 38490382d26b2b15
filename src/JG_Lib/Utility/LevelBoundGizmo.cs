/*
 * Draws a wire box in the scene view at the object's position, sized by its world scale, unless
 * drawGizmo is off.
 */
using UnityEngine;

using JG_Lib.Utility;

namespace JG_Lib.Utility
{
	public class LevelBoundGizmo : MonoBehaviour
	{
		[SerializeField] bool drawGizmo = true;
		[SerializeField] Color boundColor = Color.grey;
		void OnDrawGizmos()
		{
			if (!this.drawGizmo)
			{
				return;
			}
			Gizmos.color = this.boundColor;
			Gizmos.DrawWireCube(transform.position,transform.lossyScale);
		}
	}
}
