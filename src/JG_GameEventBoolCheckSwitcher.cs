/*
 * Listens to a bool game event only while enabled, and routes true to responseEvent and false to
 * oppositeResponseEvent.
 */
using JG_Lib.Utility;
using UnityEngine;

public class JG_GameEventBoolCheckSwitcher : MonoBehaviour
{
    [SerializeField] private JG_GameEventBool eventToListenTo;

    [SerializeField] private UnityBoolEvent responseEvent, oppositeResponseEvent;

    private void OnEnable()
    {
        eventToListenTo.Connect(callBack: OnCombatModeChanged);
    }

    private void OnDisable()
    {
        eventToListenTo.Disconnect(callBack: OnCombatModeChanged);
    }


    private void OnCombatModeChanged(bool isCombatMode)
    {
        // Both branches pass true: a false event value is negated before oppositeResponseEvent is
        // invoked.
        if (!isCombatMode)
        {
            oppositeResponseEvent.Invoke(arg0: !isCombatMode);
            return;
        }

        responseEvent.Invoke(arg0: isCombatMode);
    }
}
