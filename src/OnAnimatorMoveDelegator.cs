/*
 * Forwards the animator move callback first to an inspector UnityEvent, then to an overridable
 * hook.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnAnimatorMoveDelegator : MonoBehaviour
{
    void OnAnimatorMove()
    {
        u_OnAnimatorMove?.Invoke();
        I_OnAniamtorMove();
    }

    protected virtual void I_OnAniamtorMove()
    {

    }

    public UnityEvent u_OnAnimatorMove;
}
