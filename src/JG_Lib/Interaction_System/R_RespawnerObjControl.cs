/*
 * Writes respawn data to the JG_RespawnManager singleton as an instant reaction step. UpdateData
 * stores the respawner object's load point, key and player, keyed by its t. ClearType writes a
 * default load point and empty strings for the same t.
 */
using JG_Lib.Utility;
using System.Collections;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_RespawnerObjControl : Reaction
    {
        [SerializeField] JG_RespawnerObjMono respawnerObj;
        public Command command;
        public enum Command { UpdateData, ClearType }

        private void Reset()
        {
            waitEndType = WaitEndType.None;
        }

        protected override IEnumerator Activate()
        {
            if (command == Command.UpdateData)
            {
                //update data
                JG_RespawnManager.instance.SetSpawnData(
                    respawnerObj.t, respawnerObj.loadPoint, respawnerObj.GetKey(), respawnerObj.PlayerToUseOnPoint);
            }
            else if (command == Command.ClearType)
            {
                //clear type
                JG_RespawnManager.instance.SetSpawnData(
                respawnerObj.t, new GameLoadPointDef(), "", "");
            }

            isDone = true;
            yield break;
        }

        protected override void SpecialInit()
        {
        }
    }
}
