/*
 * Arbitrates which single character action is active, using the cancel rules each action carries.
 * StartAction replaces the active action only when the new one may cancel it and no running forcer
 * blocks it; the old action is cancelled and its forcers get OnExitAction, then the new action's
 * forcers get OnEnterAction. Update ticks the active action's forcers and finishes the action once
 * it is no longer running and no forcer holds it. Finishing clears the active fields before
 * raising E_OnActionFinished, and assigning a non-null action raises E_OnActionEntered.
 */
using UnityEngine;
using System.Collections.Generic;
using JG_Lib;
using JG_Lib.Utility;
using System;
using System.Linq;

public abstract class CharaActionsFilter : MonoBehaviour
{
	public static List<CharaActionType> GetFilter(params CharaActionType[] ps)
	{
		return ps.ToList();
	}
	public static void AddToFilter(List<CharaActionType> existingFilters, params CharaActionType[] ps)
	{
		existingFilters.AddRange(ps);
	}
	public static void AddToFilter(List<CharaActionType> existingFilters, CharaActionType ps)
	{
		existingFilters.Add(ps);
	}


	[SerializeField] bool m_Debug;
	[Header("ReadOnly")]
	public string activeActionName = "";
	public CharaActionType activeActionType = CharaActionType.NONE;
	[SerializeField] Component activeAction;
	[SerializeField] List<CharaActionType> whoCanCancelMe = new List<CharaActionType>();
	public string GetCancellersString()
	{
		string txt = "";
		foreach (CharaActionType k in whoCanCancelMe)
		{
			txt += k.ToString() + ",";
		}
		return txt;
	}

	public event Action<ICharaActionAdv> E_OnActionFinished;
	public event Action<ICharaActionAdv> E_OnActionEntered;

	ICharaActionAdv iActiveAction;

	List<ICharaActionAdv> playerActions = new List<ICharaActionAdv>();

	private void Awake()
	{
		playerActions = GetComponentsInChildren<ICharaActionAdv>().ToList();
	}
	void Update()
	{
		if (iActiveAction != null)
		{
			activeActionName = iActiveAction.actionName;
			activeActionType = iActiveAction.whoAmI		;

			// The cancel list is copied for the inspector only in the editor or in debug builds,
			// so whoCanCancelMe is not kept current in release builds.
			if (Application.isEditor || Debug.isDebugBuild)
			{
				whoCanCancelMe = iActiveAction.whoCanCancelMe.DuplicateList();
			}

			foreach (JG_ActionForcer f in iActiveAction.runningForcers)
			{
				f.OnUpdate(this.gameObject);
			}

			if (!IsActionRunning(iActiveAction))
			{

				FinishAction();
			}
		}
	}

	/// <summary>
	/// Check that follows StartAction's rules without starting anything, except that an active
	/// action which has stopped running is finished here as a side effect. The action's own gate
	/// flag and extra condition come first, and that condition blocks the action when GetResult
	/// returns true.
	/// </summary>
	public bool CanStartAction(ICharaActionAdv action, bool usesForcers = true)
	{
		if (action == null) { return false; }
		if (!action.ExtCanActionRun) { return false; }
		if (action.ExtCanActionRunFunc != null) { if (action.ExtCanActionRunFunc.GetResult(this.gameObject)) { return false; } }

		if (iActiveAction == null) { return true; }
		if (action == iActiveAction) { return true; }
		// A forcing forcer blocks any action that cannot force-cancel, even if the active action's
		// cancel list would allow it.
		if (usesForcers && IsThereAnActiveForcer() && !CanForceCancelActiveAction(action)) { return false; }
		if (CanCancelActiveAction(action)) { return true; }
		if (!IsActionRunning(iActiveAction))
		{
			FinishAction();
			return true;
		}

		return false;
	}



	public bool StartAction(ICharaActionAdv action, bool usesForcers = true)
	{
		// A running match (the same object, or one sharing the active actionRef) returns true
		// without re-entering, so its forcers are not reset.
		if (action != null) { if (IsActionRunning(action)) { return true; } }
		if (action == iActiveAction) { return true; }

		if (iActiveAction != null)
		{
			if (IsActionRunning(iActiveAction))
			{
				if (usesForcers && IsThereAnActiveForcer() && !CanForceCancelActiveAction(action)) { return false; }
				if (!CanCancelActiveAction(action)) { return false; }
				// On this path the old action is cancelled and its forcers exited directly;
				// E_OnActionFinished is not raised here, only when FinishAction runs.
				iActiveAction.CancelAction();
				foreach (JG_ActionForcer f in iActiveAction.runningForcers)
				{
					f.OnExitAction(this.gameObject);
				}
			}
			else
			{
				FinishAction();
			}

		}
		AssignActionAsActive(action);
		foreach (JG_ActionForcer f in iActiveAction.runningForcers)
		{
			f.OnEnterAction(this.gameObject);
		}

		if (Application.isEditor || Debug.isDebugBuild)
		{
			whoCanCancelMe = iActiveAction.whoCanCancelMe.DuplicateList();
		}
		return true;
	}

	/// <summary>
	/// Runs Update once after cancelling. That ticks the forcers and may already finish the action,
	/// in which case FinishAction returns at its null check.
	/// </summary>
	public void CancelCurrAction()
	{
		if (iActiveAction != null)
		{
			iActiveAction.CancelAction();
			Update();
			FinishAction();
		}
	}



	public bool IsThereAnActiveForcer()
	{
		if (iActiveAction == null) { return false; }
		if (iActiveAction.runningForcers.Count == 0) { return false; }

		foreach (JG_ActionForcer f in iActiveAction.runningForcers)
		{
			if (f.IsForcing(this.gameObject, iActiveAction.actionName))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An action counts as the active one when it is the same object or shares its actionRef. Any
	/// forcing forcer keeps it running whatever the action itself reports.
	/// </summary>
	bool IsActionRunning(ICharaActionAdv action)
	{
		if (iActiveAction == null && action != null) { return false; }
		if (action == null) { return false; }

		if (action == iActiveAction ||
			action.actionRef == iActiveAction.actionRef)
		{
			if (IsThereAnActiveForcer()) { return true; }
			return action.IsActionRunning();

		}
		return false;
	}

	private void FinishAction()
	{
		if (iActiveAction == null) { return; }
		foreach (JG_ActionForcer f in iActiveAction.runningForcers)
		{
			f.OnExitAction(this.gameObject);
		}
		// The action is kept in a local before clearing, so E_OnActionFinished listeners get the
		// finished action while the filter already shows none active.
		ICharaActionAdv act = iActiveAction;
		AssignActionAsActive(null);

		E_OnActionFinished?.Invoke(act);
	}

	void AssignActionAsActive(ICharaActionAdv action)
	{
		if (m_Debug)
			if (action == null)
			{
				Debug.LogWarning("Cancelling Action " + this.name, this.gameObject);
			}
		string newName = "Null";
		if (action != null)
		{
			newName = action.actionName;
		}
		JG_Debugger.Log("assignig action old Action " + activeActionName + " :new action: " + newName + " :: " + JG_Debugger.framesCount, this.gameObject, "CharaActions");
		iActiveAction = action;
		if (iActiveAction == null)
		{
			activeAction = null;
			activeActionName = "";
			activeActionType = CharaActionType.NONE;
			whoCanCancelMe.Clear();
			return;
		}

		activeAction = iActiveAction.actionRef;
		activeActionName = iActiveAction.actionName;
		activeActionType = iActiveAction.whoAmI;


		E_OnActionEntered?.Invoke(iActiveAction);
	}

	bool CanCancelActiveAction(ICharaActionAdv newAction)
	{
		if (newAction == null) { return false; }

		if (iActiveAction == null) { return true; }
		if (CanForceCancelActiveAction(newAction)) { return true; }
		if (iActiveAction.whoCanCancelMe.Contains(newAction.whoAmI)) { return true; }
		if (iActiveAction.whoCanCancelMe.Contains(CharaActionType.ALL)) { return true; }
		return false;
	}

	private bool CanForceCancelActiveAction(ICharaActionAdv newAction)
	{
		if (newAction == null) { return false; }

		if (iActiveAction == null) { return true; }
		if (newAction.whoCanIForceCancel.Contains(iActiveAction.whoAmI)) { return true; }
		if (newAction.whoCanIForceCancel.Contains(CharaActionType.ALL)) { return true; }
		return false;
	}

}
