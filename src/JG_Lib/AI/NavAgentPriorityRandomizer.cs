/*
 * On start, adds a random integer offset to the NavMeshAgent's avoidance priority, so agents that
 * share a base priority end up with different values.
 */
using UnityEngine;
using UnityEngine.AI;
namespace JG_Lib.AI
{
    public class NavAgentPriorityRandomizer : MonoBehaviour
    {
        [SerializeField] private NavMeshAgent agent;
        [SerializeField] private int min = -10;
        [SerializeField] private int max = 10;

        private void Reset()
        {
            // Editor Reset fills the agent from the same GameObject.
            agent = GetComponent<NavMeshAgent>();
        }

        // Start is called before the first frame update
        void Start()
        {
            if(!agent)
            {
                agent = GetComponent<NavMeshAgent>();
            }
            // The int overload of Random.Range excludes max, so with the defaults the offset is
            // -10..9; a base of 50 becomes 40..59.
            agent.avoidancePriority = Random.Range(min, max) + agent.avoidancePriority;
        }
    }
}
