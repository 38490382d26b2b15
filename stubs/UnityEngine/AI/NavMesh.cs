// Stand-in for Unity's navigation (UnityEngine.AI): NavMeshAgent, NavMesh, NavMeshHit, NavMeshPath
// and NavMeshPathStatus. There is no baked mesh: every point counts as on the mesh, a path is the
// straight line from start to end, and an agent moves straight toward its destination at its speed,
// once per frame, turning to face where it goes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public struct NavMeshHit
    {
        internal Vector3 m_Position;
        public Vector3 position => m_Position;
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        internal NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public NavMeshPathStatus status => m_Status;
        internal void Set(Vector3 from, Vector3 to)
        {
            m_Corners = new[] { from, to };
            m_Status = NavMeshPathStatus.PathComplete;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        // Unity's builtin navigation areas.
        static readonly string[] s_areas = { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName) => Array.IndexOf(s_areas, areaName);

        /// <summary>Every point is on the mesh: the nearest point is the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { m_Position = sourcePosition };
            return maxDistance >= 0 && areaMask != 0;
        }

        /// <summary>A straight two-corner path.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if (areaMask == 0)
            {
                path.m_Corners = new Vector3[0];
                path.m_Status = NavMeshPathStatus.PathInvalid;
                return false;
            }
            path.Set(sourcePosition, targetPosition);
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        float m_Speed = 3.5f;
        float m_AngularSpeed = 120f;
        float m_StoppingDistance;
        int m_AvoidancePriority = 50;
        int m_AreaMask = NavMesh.AllAreas;
        bool m_UpdateRotation = true;
        bool m_IsStopped;
        bool m_HasPath;
        Vector3 m_Destination, m_PathStart;
        Vector3 m_Velocity, m_DesiredVelocity;

        public NavMeshAgent() { Agents.Register(this); }

        public float speed { get => m_Speed; set => m_Speed = value; }
        public float angularSpeed => m_AngularSpeed;
        public float stoppingDistance => m_StoppingDistance;
        public int avoidancePriority { get => m_AvoidancePriority; set => m_AvoidancePriority = value; }
        public int areaMask => m_AreaMask;
        public bool updateRotation { get => m_UpdateRotation; set => m_UpdateRotation = value; }
        public bool isStopped { get => m_IsStopped; set => m_IsStopped = value; }
        /// <summary>Every point is on the mesh, so an enabled agent in a scene is always on it.</summary>
        public bool isOnNavMesh => enabled && PhysicsMessages.IsLive(this);
        /// <summary>Paths are made at once.</summary>
        public bool pathPending => false;
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 desiredVelocity => m_DesiredVelocity;

        /// <summary>Setting it makes a straight path from where the agent is.</summary>
        public Vector3 destination
        {
            get => m_HasPath ? m_Destination : transform.position;
            set
            {
                m_Destination = value;
                m_PathStart = transform.position;
                m_HasPath = true;
                UpdateDesired();
            }
        }

        /// <summary>Straight distance to the destination (0 with no path).</summary>
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (m_HasPath) { p.m_Corners = new[] { transform.position, m_Destination }; p.m_Status = NavMeshPathStatus.PathComplete; }
                return p;
            }
        }

        /// <summary>Moves the agent to the position at once and drops its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasPath = false;
            m_Velocity = m_DesiredVelocity = Vector3.zero;
            return true;
        }

        void UpdateDesired()
        {
            var to = m_Destination - transform.position;
            m_DesiredVelocity = m_HasPath && !m_IsStopped && to.magnitude > Math.Max(m_StoppingDistance, 1e-4f) ? to.normalized * m_Speed : Vector3.zero;
        }

        /// <summary>One frame: straight toward the destination at speed, stopping at the stopping
        /// distance. A stopped agent (or one with no path) coasts on the velocity it was given,
        /// braking at Unity's default acceleration of 8.</summary>
        internal void Tick(float dt)
        {
            const float Braking = 8f;
            UpdateDesired();
            var t = transform;
            if (m_DesiredVelocity != Vector3.zero)
            {
                var to = m_Destination - t.position;
                float left = to.magnitude - m_StoppingDistance;
                m_Velocity = to.normalized * m_Speed;
                // The last step (one that would leave less than the 1e-4 arrival margin) lands on
                // the stopping point itself, so an arrived agent's remaining distance is its
                // stopping distance, as in Unity.
                if (m_Speed * dt + 1e-4f >= left) t.position = m_Destination - to.normalized * m_StoppingDistance;
                else t.position += to.normalized * (m_Speed * dt);
                var flat = new Vector3(to.x, 0, to.z);
                if (m_UpdateRotation && flat.sqrMagnitude > 1e-8f)
                    t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), m_AngularSpeed * dt);
                UpdateDesired();
                if (m_DesiredVelocity == Vector3.zero) m_Velocity = Vector3.zero;
            }
            else if (m_HasPath && !m_IsStopped)
            {
                m_Velocity = Vector3.zero;
            }
            else if (m_Velocity != Vector3.zero)
            {
                t.position += m_Velocity * dt;
                m_Velocity = Vector3.MoveTowards(m_Velocity, Vector3.zero, Braking * dt);
            }
        }
    }

    internal static class Agents
    {
        static readonly List<NavMeshAgent> s_agents = new List<NavMeshAgent>();
        static bool s_hooked;

        internal static void Register(NavMeshAgent a)
        {
            if (!s_hooked)
            {
                s_hooked = true;
                Engine.UpdateHooks += Update;
                Engine.ResetHooks += s_agents.Clear;
            }
            s_agents.Add(a);
        }

        static void Update()
        {
            s_agents.RemoveAll(a => a.m_destroyed);
            foreach (var a in s_agents.ToList())
                if (a.isOnNavMesh) a.Tick(Time.deltaTime);
        }
    }
}
