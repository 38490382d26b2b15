/*
 * When the component is reset in the editor, the base reset runs first, then any BoxCollider is
 * swapped for a trigger BoxCollider2D.
 */
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class Interactable2D : Interactable
    {
        protected override void Reset()
        {
            base.Reset();
            
            if(GetComponent<BoxCollider>())
            {
                // Reset is an edit-mode callback, so the collider is destroyed immediately rather
                // than deferred.
                DestroyImmediate(GetComponent<BoxCollider>());
            }
            var col = gameObject.AddComponent<BoxCollider2D>();
            col.isTrigger = true;
        }
    }
}
