/*
 * Exposes the GameObject that the implementer attacked last.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public interface IFighterGetter
    {
        public GameObject GetLastAttackedTarget();
    }
}
