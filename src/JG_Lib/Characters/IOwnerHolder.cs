/*
 * Owner contract: SetOwner assigns a GameObject, and GetOwner reads one back.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public interface IOwnerHolder
    {
        public void SetOwner(GameObject owner);

        public GameObject GetOwner { get; }
    }
}
