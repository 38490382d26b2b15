/*
 * Draws lines through its children in sibling order, when selected or always with alwaysDraw,
 * unless neverDraw is set.
 */
using UnityEngine;

using JG_Lib.Utility;

namespace JG_Lib.Utility
{
	public class PathGizmo : MonoBehaviour
	{
		[SerializeField] Color color = Color.cyan;
		[SerializeField] bool alwaysDraw;
		[SerializeField] bool neverDraw;
		[SerializeField] bool loop;
		void OnDrawGizmos()
		{
			if (alwaysDraw)
			{
				Draw();
			}
		}

		void OnDrawGizmosSelected()
		{
			Draw();
		}

		void Draw()
		{
			if (neverDraw)
			{
				return;
			}
			if (transform.childCount < 2)
			{
				return;
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform ch = transform.GetChild(i);
				Transform other = null;
				// With three children and loop off, segments 0–1 and 1–2 are drawn and the loop
				// ends at the last child; with loop on, segment 2–0 is added.
				if (i == transform.childCount - 1)
				{
					if (!this.loop)
					{
						return;
					}
					other = transform.GetChild(0);
				}
				if (other == null)
				{
					other = transform.GetChild(i + 1);
				}
				Gizmos.color = this.color;
				Gizmos.DrawLine(ch.position,other.position);
			}
		}
	}
}
