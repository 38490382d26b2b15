/*
 * Saves world position, world rotation and local scale, each only when its flag is set. Recovery
 * reads the same keys using the flags as they are at load time.
 */
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.Saving
{
	public class S_Transform : SceneSavable
	{
		[SerializeField] bool savePos = true;
		[SerializeField] bool saveRot = false;
		[SerializeField] bool saveScale = false;

		const string pos = "pos";
		const string rot = "rot";
		const string scale = "scale";

		public override object CaptureState()
		{
			Dictionary<string, object> dataStore = GetNewDataStruct();

			if (savePos) dataStore[pos] = (SerializableVector3)transform.position;
			if (saveRot) dataStore[rot] = (SerializableQuaternion)transform.rotation;
			if (saveScale) dataStore[scale] = (SerializableVector3)transform.localScale;

			// With every flag off, nothing is saved.
			if (dataStore.Count == 0)
				return null;
			return dataStore;

		}

		/// <summary>
		/// Only the keys for the flags set now are read, so the flags are expected to match those
		/// in use when the data was captured.
		/// </summary>
		public override void RecoverState(object data)
		{
			var dataStore = GetState(data);

			if (savePos) transform.position = (Vector3)FileSaver.JToObject<SerializableVector3>(dataStore[pos]);
			if (saveRot) transform.rotation = (Quaternion)FileSaver.JToObject<SerializableQuaternion>(dataStore[rot]);
			if (saveScale) transform.localScale = (Vector3)FileSaver.JToObject<SerializableVector3>(dataStore[scale]);

		}
	}

}
