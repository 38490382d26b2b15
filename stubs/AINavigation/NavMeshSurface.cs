// Stand-in for the AI Navigation package's NavMeshSurface (Unity.AI.Navigation): BuildNavMesh
// bakes nothing (agents move straight); it records that the surface was built.
using UnityEngine;

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        /// <summary>Stand-in bookkeeping, not Unity API: how many times BuildNavMesh ran.</summary>
        public int BuildCount { get; private set; }

        public void BuildNavMesh() => BuildCount++;
    }
}
