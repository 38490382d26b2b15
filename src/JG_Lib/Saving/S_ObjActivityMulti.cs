/*
 * Saves the active flag of several S_ObjLife objects in one dictionary keyed by each object's
 * GetID, and restores those flags on load.
 */
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.Saving
{
    public class S_ObjActivityMulti : SceneSavable
{
        /// <summary>
        /// The highest priority among these savables, so GetAllSavables puts it first.
        /// </summary>
        public override int SavablePriority => 952;
        [SerializeField]
        List<S_ObjLife> entities = new List<S_ObjLife>();
        public override object CaptureState()
        {
            Dictionary<string, object> dicStorage = GetNewDataStruct();
            foreach (var item in entities)
            {
                if (item == null) continue;
                //id is return of objOwner it's key and trype
                dicStorage[item.GetID] = item.gameObject.activeSelf;
            }
            return dicStorage;
        }
        public override void RecoverState(object data)
        {
            Dictionary<string, object> asDic = GetState(data);
            foreach (var item in entities)
            {
                if (item == null) continue;
                // Null entries are skipped, and an entity with no saved entry keeps its current
                // active state.
                if (asDic.ContainsKey(item.GetID))
                {
                    bool key = FileSaver.JToObject<bool>(asDic[item.GetID]);
                    item.gameObject.SetActive(key);
                }
            }
        }
    }
}
