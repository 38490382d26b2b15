/*
 * Reports whether knocking is currently delayed for the implementer.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public interface IKnockableUnitWaiter
    {
        public bool IsKnockingDelayed();
    }
}
