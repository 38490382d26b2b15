/*
 * Forcer that holds the action as running from entry until the owner's Animator shows one of the
 * given tags. It stops forcing once a tag is seen, on exit, or when there is no Animator or no
 * tags.
 */
using UnityEngine;
using JG_Lib;

public class JG_ActionForcerAnimTagDetected : JG_ActionForcer
{
	public override ActionForcerType forcerType { get { return ActionForcerType.ByAnimStart; } }
	public string[] tagToWaitFor = new string[0];

	public JG_ActionForcerAnimTagDetected(params string[] animToWaitFor)
	{
		usesTimeout = true;
		tagToWaitFor = animToWaitFor;
	}
	private bool isDetecting;
	protected override void I_OnEnterAction(GameObject go)
	{
		isDetecting = true;
	}

	protected override void I_OnUpdate(GameObject go)
	{
		
	}

	protected override bool I_IsForcing(GameObject go)
	{
		if (!isDetecting)///until after enter
		{
			return false;
		}
		if (!GetAnimator(go)) { return false; }
		if(tagToWaitFor == null || tagToWaitFor.Length <= 0)
		{
			return false;
		}
		// Once a tag matches, detection switches off, so later frames do not force again even
		// after the tag is gone.
		if(!GetAnimator(go).IsAnimatorTag(ref collector, tagToWaitFor))
		{
			return true;
		}
		isDetecting = false;
		return false;
	}

	public override void OnExitAction(GameObject go)
	{
		isDetecting = false;
	}
}
