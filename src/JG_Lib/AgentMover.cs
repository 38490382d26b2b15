/*
 * Adapts a NavMeshAgent on the same GameObject to the Mover base class, so each overridden Agent*
 * property reads or writes the matching agent field. The agent is fetched lazily and cached. Agent
 * rotation is switched off at startup, so the agent never rotates the transform itself and turning
 * is left to Mover code.
 */
using UnityEngine;
using UnityEngine.AI;
using JG_Lib.Characters;

using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;

namespace JG_Lib
{
	[RequireComponent(typeof(NavMeshAgent))]
	public class AgentMover : Mover
	{
		NavMeshAgent m_agent;
		NavMeshAgent agent
		{
			get
			{
				// Unity's overloaded bool check re-fetches when the cached reference is null or
				// refers to a destroyed component.
				if(!m_agent)
				{
					m_agent = GetComponent<NavMeshAgent>();
				}
				return m_agent;
			}
		}

		public override bool AgentUpdateRotation { get => agent.updateRotation; set => agent.updateRotation = value; }
		/// <summary>
		/// A partial path still counts as valid; only PathInvalid makes this false.
		/// </summary>
		public override bool AgentIsPathValid => (agent.path.status != NavMeshPathStatus.PathInvalid);
		public override bool AgentPathPending => agent.pathPending;

		public override bool AgentIsStopped { get => agent.isStopped; set => agent.isStopped = value; }
		/// <summary>
		/// Reports enabled only when the agent is also placed on a NavMesh.
		/// </summary>
		public override bool IsAgentEnabled => agent.enabled && agent.isOnNavMesh;

		public override Vector3 AgentDesiredVelocity => agent.desiredVelocity;

		public override Vector3 AgentVelocity { get => agent.velocity; set => agent.velocity = value; }
		public override float AgentAngularSpeed => agent.angularSpeed;
		public override float AgentStoppingDistance => agent.stoppingDistance;
		public override float AgentRemainingDistance => agent.remainingDistance;
		public override float AgentSpeed { get => agent.speed; set => agent.speed = value; }
		public override Vector3 AgentDestination { get => agent.destination; set => agent.destination = value; }

		protected override void I_Awake()
		{
			agent.updateRotation = false;
		}
	}
}
