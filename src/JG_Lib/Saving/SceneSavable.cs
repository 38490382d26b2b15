/*
 * Gives scene savables a key from a serialized StringGuid, which AddGuid can extend.
 */
using UnityEngine;
namespace JG_Lib.Saving
{
    public abstract class SceneSavable : GenericSavable
    {
        [SerializeField]
        protected StringGuid key = new StringGuid();

        public bool Edi_TryFixEmptyKey(bool checkInspectorExpanded)
        {
            return false;
        }

        public override string GetKey() { return key.uniqueIdentifier; }

        public void AddGuid(StringGuid id)
        {
            key.idType = StringGuid.IDType.Custom;
            // Example: key Room with type S_Interactable and id 7 becomes Room_S_Interactable_7.
            key.uniqueIdentifier += "_" + GetType().Name + "_" + id.uniqueIdentifier;
        }
    }


}
