/*
 * Receives an owner GameObject and a body GameObject in one call.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public interface IUnitBodyUser
    {
        public void SetBody(GameObject owner,GameObject body);
    }
}
