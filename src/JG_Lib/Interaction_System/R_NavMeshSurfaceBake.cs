/*
 * Reaction that rebuilds a NavMeshSurface and then marks itself done one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.AI.Navigation;

namespace JG_Lib.Interaction_System
{

    public class R_NavMeshSurfaceBake : Reaction
    {
        [SerializeField]
        NavMeshSurface surface;
        protected override IEnumerator Activate()
        {
            surface.BuildNavMesh();
            yield return null;
            isDone = true;
        }

        protected override void SpecialInit()
        {
        }
    }
}
