/*
 * Abstract base that gives AI logic one flat set of calls on a UnitController fetched in Awake
 * from the same GameObject. A_ methods forward actions, D_ methods answer yes/no questions and G_
 * methods return current values, each one passing straight through to unitController. Every method
 * reads unitController, so it must be set before any call.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using JG_Lib.Characters;

public abstract class BaseAIBodyFuncs : MonoBehaviour
{
    /// <summary>
    /// Filled only by Awake, and NonSerialized keeps it out of the inspector and saved data.
    /// </summary>
    [NonSerialized]
	public UnitController unitController;
    /// <summary>
    /// Subclasses that override Awake must call base.Awake, or unitController stays null and every
    /// method here throws NullReferenceException.
    /// </summary>
    protected virtual void Awake()
    {
        unitController = GetComponent<UnitController>();
    }

    #region ActionHandlersMethods
    public void A_WakeUp()
	{
		unitController.WakeUp();
	}
    public void A_GoToSleep()
    {
        unitController.GoToSleep();
    }
    public void A_Teleport(Vector3 pos)
    {
        unitController.Teleport(pos);
    }
    public void A_SetAwakeState(bool isAwake, bool snap)
    {
		unitController.SetAwakeState(isAwake, snap);
    }
    #endregion

    #region DecisionHandlerMethods
    /// <summary>
    /// Strictly greater, so timeInState equal to testTime returns false.
    /// </summary>
    public bool D_IsTimeInStateMoreThan(float testTime)
	{
		return unitController.timeInState > testTime;
	}
    public bool D_IsDead()
    {
		return unitController.isDead;
    }
    public bool D_IsHurting()
    {
        return unitController.IsHurting;
	}
	
    public bool D_IsSleeping()
	{
		return unitController.IsSleepingByAnimTag();
	}
    public bool D_IsAnimatorTag(params string[] tags)
    {
		return unitController.IsAnimatorTag(tags);
    }
    #endregion

    #region GetterMethods

    /// <summary>
    /// Same value as D_IsDead, exposed under the getter prefix.
    /// </summary>
    public bool G_IsDead()
	{
		return unitController.isDead;
	}
	
    public float G_CurrTimeInState()
	{
		return unitController.timeInState;
    }
    public string G_CurrentStateName()
    {
		return unitController.GetCurrState();
    }

    public float G_GetCurrentHealthFloat()
	{
		return unitController.GetCurrHealth();
	}

	public UnitState G_CurrStateObj()
	{
		return unitController.GetCurrStateObj; ;
	}

	#endregion
}
