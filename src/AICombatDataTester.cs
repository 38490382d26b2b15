/*
 * Test helper that moves this object to the position the combat circle returns for it, passing
 * 3.5, or removes it as an attacker and sends it back to the origin. A half-transparent yellow
 * gizmo marks the stored position.
 */
using UnityEngine;
using JG_Lib.AI;

public class AICombatDataTester : MonoBehaviour
{
	[SerializeField]
	[Header("Read Only")]
	private AICombatDataCircle combatDataTransform;
	[SerializeField]
	private Vector3 pos;

	public void ShowPosition()
	{
		pos = combatDataTransform.GetPosition(this.gameObject, 3.5f);
		this.transform.position = pos;
	}

	public void ReleasePosition()
	{
		combatDataTransform.RemoveAttacker(this.gameObject);
		pos = Vector3.zero;
		this.transform.position = pos;
	}

	private void OnDrawGizmos()
	{
		Color c = Color.yellow;
		c.a = 0.5f;
		Gizmos.color = c;
		Gizmos.DrawSphere(pos, 0.25f);
	}
}
