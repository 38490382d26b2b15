/*
 * Forcer that holds the action for forcingTime seconds. Entering resets the counter, OnUpdate adds
 * Time.deltaTime, and forcing stops once the counter reaches the limit.
 */
using UnityEngine;

public class JG_ActionForcerTime : JG_ActionForcer
{
	public override ActionForcerType forcerType { get { return ActionForcerType.ByTime; } }
	public float forcingTime = 0.1f;
	public float counter;

	public JG_ActionForcerTime()
	{
	}
	public JG_ActionForcerTime(float forcingTime)
	{
		usesTimeout = false;
		this.forcingTime = forcingTime;
	}
	protected override bool I_IsForcing(GameObject go)
	{
		return counter < forcingTime;
	}

	protected override void I_OnEnterAction(GameObject go)
	{
		counter = 0;
	}

	protected override void I_OnUpdate(GameObject go)
	{
		if (counter >= forcingTime) { return; }
		// Counted per update, so 0.1 seconds at 60 frames per second lasts about six updates.
		counter += Time.deltaTime;
	}

	public override void OnExitAction(GameObject go)
	{
		counter = 0;
	}

}
