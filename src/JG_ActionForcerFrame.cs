/*
 * Forcer that holds the action for a number of updates. Entering resets the counter, each OnUpdate
 * adds one up to waitFrames, and it forces while the counter is below that.
 */
using UnityEngine;

public class JG_ActionForcerFrame : JG_ActionForcer
{
	public override ActionForcerType forcerType { get { return ActionForcerType.ByFrame; } }
	public int waitFrames = 4;
	public int framesCounter;
	public JG_ActionForcerFrame()
	{
		usesTimeout = false;
	}

	public JG_ActionForcerFrame(int waitFrames)
	{
		this.waitFrames = waitFrames;
		usesTimeout = false;
	}

	protected override bool I_IsForcing(GameObject go)
	{
		// With the default 4, forcing ends after the fourth OnUpdate; zero or less never forces.
		return framesCounter < waitFrames;
	}

	protected override void I_OnEnterAction(GameObject go)
	{
		framesCounter = 0;
	}

	protected override void I_OnUpdate(GameObject go)
	{
		if (framesCounter >= waitFrames) { return; }
		framesCounter++;
	}

	public override void OnExitAction(GameObject go)
	{
		framesCounter = 0;
	}

}
