/*
 * Adds an inspector context-menu command whose method body is empty, so choosing it changes
 * nothing.
 */
using UnityEngine;


namespace WellaNor.Utility
{
    public class ToPrefabReverter : MonoBehaviour
    {

        [ContextMenu("RevertObjsToPrefabs")]
        public void RevertObjsToPrefabs()
        {
        }
    }


}
