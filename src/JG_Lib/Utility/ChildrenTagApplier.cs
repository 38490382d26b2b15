/*
 * Retags the head target and its descendants once at Start, leaving alone any object whose current
 * tag is in the skip list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    public class ChildrenTagApplier : MonoBehaviour
    {
        [SerializeField] Transform headTarget;
        [SerializeField] string tagToSet = "Untagged";
        [SerializeField] List<string> objTagsToSkip = new List<string>() { "AutoCrouch", "Action" };

        void Start()
        {
            // The returned array includes headTarget itself, and inactive children are not
            // returned.
            var children = headTarget.GetComponentsInChildren<Transform>();
            foreach (var childF in children)
                if (!objTagsToSkip.Contains(childF.tag))
                    childF.tag = tagToSet;

        }
    }
}
