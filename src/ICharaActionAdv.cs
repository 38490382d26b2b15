/*
 * Contract for a character action that reports its name, component and kind, lists which kinds may
 * cancel it or it may force-cancel, and exposes external run gates.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ICharaActionAdv
{
    public string actionName { get; }
    public Component actionRef { get; }
    public CharaActionType whoAmI { get; }

    public List<CharaActionType> whoCanCancelMe { get; set; }
    public List<CharaActionType> whoCanIForceCancel { get; set; }
    public List<JG_ActionForcer> runningForcers { get; set; }
    public bool ExtCanActionRun { get; set; }

    public JG_Lib.MultiFuncGoBool ExtCanActionRunFunc { get; set; }

    public void CancelAction();
    public bool IsActionRunning();

}
