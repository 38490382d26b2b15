/*
 * Contract exposing a target GameObject through a read-only property.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public interface IJG_DamageReciever
    {
        public GameObject GetTarget { get; }
    }
}
