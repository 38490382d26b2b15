/*
 * Logs, each frame, the dot product of forward with the flattened direction from the punch point;
 * a positive value means the point lies behind.
 */
using UnityEngine;

public class KnockableUnitDotTester : MonoBehaviour
{
	[SerializeField]
	private Transform punchPoint;
	// Update is called once per frame
	void Update()
	{
		if(!punchPoint) { return; }
		Vector3 dir = (this.transform.position - punchPoint.position);
		dir.y = 0;
		Debug.Log(Vector3.Dot(this.transform.forward, dir));
	}
}
