/*
 * Saves the activeSelf flag of each listed object, keyed by its name, and reapplies the flags on
 * recovery. Entries that are null or absent from the saved data are skipped. Objects sharing a
 * name share one saved value.
 */
using System.Collections.Generic;
using JG_Lib.Saving;
using UnityEngine;
namespace JG_Lib.Saving
{
	public class S_ObjActivityMultiO : SceneSavable
	{
		[SerializeField] List<GameObject> entities = new List<GameObject>();

		public override int SavablePriority => 951;

		public override object CaptureState()
		{
		    var dataStore = GetNewDataStruct();

			foreach (var item in entities)
			{
				if (item == null)
					continue;
				// If two entries share a name, the one later in the list overwrites the earlier
				// value.
				dataStore[item.name] = item.gameObject.activeSelf;
			}

			return dataStore;
		}
		 
		public override void RecoverState(object data)
		{
            var dataStore = GetState(data);
            foreach (var item in entities)
		    {
				if (item == null)
					continue;
				if (dataStore.ContainsKey(item.name) == false)
					continue;
                var stat = FileSaver.JToObject<bool>(dataStore[item.name]);
                item.gameObject.SetActive(stat);
            }
		}
	}
}
