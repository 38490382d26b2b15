// Stand-in for Unity's 3D physics (PhysX module): Collider, BoxCollider, SphereCollider, Rigidbody,
// ConstantForce, CharacterJoint, Collision, RaycastHit and Physics. Colliders are world spheres and
// axis-aligned boxes; each fixed step moves the non-kinematic bodies (gravity, forces, velocity),
// pushes touching solid bodies apart, and sends OnTrigger*/OnCollision* the way Unity does.
// Raycasts and overlap queries test the same shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public abstract class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        protected Collider() { World3D.Register(this); }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        public Bounds bounds => m_gameObject == null ? default : WorldShape().Bounds;

        internal abstract Shape WorldShape();
        internal bool Live => m_Enabled && PhysicsMessages.IsLive(this);
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center;
        Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        /// <summary>
        /// Unlike Unity, which collides the rotated box itself, a rotated box here becomes the
        /// axis-aligned box around its eight world corners, so a 1×1×1 box turned 45 degrees about
        /// y spans about 1.41 in x and z.
        /// </summary>
        internal override Shape WorldShape() => Shape.FromLocalBox(transform, m_Center, m_Size, false);
    }

    public class SphereCollider : Collider
    {
        Vector3 m_Center;
        float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal override Shape WorldShape()
        {
            var s = transform.lossyScale;
            var scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return Shape.Sphere(transform.TransformPoint(m_Center), m_Radius * scale);
        }
    }

    /// <summary>
    /// Unlike Unity's Rigidbody, there is no mass, drag or angular motion here: every dynamic body
    /// weighs 1, its velocity is never damped, and its rotation changes only through MoveRotation.
    /// </summary>
    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        bool m_UseGravity = true;
        bool m_IsKinematic;
        CollisionDetectionMode m_CollisionDetectionMode;
        // Moves and velocity changes asked for since the last physics step.
        bool m_HasMovePosition, m_HasMoveRotation;
        Vector3 m_MovePosition, m_PendingVelocity;
        Quaternion m_MoveRotation = Quaternion.identity;

        public Rigidbody() { World3D.Register(this); }

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        /// <summary>
        /// Only stored here, since stepping never reads it, so a fast body can pass through a thin
        /// collider between steps, which Unity's continuous modes prevent.
        /// </summary>
        public CollisionDetectionMode collisionDetectionMode { get => m_CollisionDetectionMode; set => m_CollisionDetectionMode = value; }
        /// <summary>
        /// Read-only here, while Unity's Rigidbody.position can also be set.
        /// </summary>
        public Vector3 position => transform.position;

        /// <summary>Moves the body to the position during the next physics step.</summary>
        public void MovePosition(Vector3 position) { m_HasMovePosition = true; m_MovePosition = position; }
        /// <summary>Turns the body to the rotation during the next physics step.</summary>
        public void MoveRotation(Quaternion rot) { m_HasMoveRotation = true; m_MoveRotation = rot; }

        /// <summary>The body has Unity's default mass of 1, so Force acts as Acceleration and
        /// Impulse as VelocityChange; the change is applied in the next physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) m_PendingVelocity += force * Time.fixedDeltaTime;
            else m_PendingVelocity += force;
        }

        internal bool Dynamic => !m_IsKinematic;
        internal float InverseMass => m_IsKinematic ? 0f : 1f;
        internal bool Live => PhysicsMessages.IsLive(this);

        internal void Integrate(float dt)
        {
            if (m_HasMovePosition) transform.position = m_MovePosition;
            if (m_HasMoveRotation) transform.rotation = m_MoveRotation;
            if (!m_IsKinematic)
            {
                var v = m_Velocity + m_PendingVelocity;
                if (m_UseGravity) v += Physics.gravity * dt;
                var cf = GetComponent<ConstantForce>();
                if (cf != null && cf.enabled) v += cf.force * dt;
                m_Velocity = v;
                if (!m_HasMovePosition) transform.position += v * dt;
            }
            m_PendingVelocity = Vector3.zero;
            m_HasMovePosition = m_HasMoveRotation = false;
        }

        /// <summary>
        /// Only the velocity component into the normal is removed, so a contact gives no bounce and
        /// no friction, while Unity's default material does have friction.
        /// </summary>
        internal void Push(Vector3 offset, Vector3 normal)
        {
            transform.position += offset;
            float vn = Vector3.Dot(m_Velocity, normal);
            if (vn < 0) m_Velocity -= normal * vn;
        }
    }

    /// <summary>Adds its force to its Rigidbody in every physics step.</summary>
    public class ConstantForce : Behaviour
    {
        Vector3 m_Force;
        public Vector3 force { get => m_Force; set => m_Force = value; }
    }

    /// <summary>Joints are kept only as components; nothing is simulated.</summary>
    public abstract class Joint : Component { }
    public class CharacterJoint : Joint { }

    /// <summary>What OnCollisionEnter/Stay/Exit receive: the other side of the contact.</summary>
    public class Collision
    {
        /// <summary>
        /// Unity exposes these through public properties such as collider, rigidbody and
        /// relativeVelocity, and gives contact points; in this stub the fields are internal and
        /// scripts receive no getters.
        /// </summary>
        internal Collider m_Collider;
        internal Rigidbody m_Rigidbody;
        internal Vector3 m_Point, m_Normal, m_RelativeVelocity;
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;
        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
        public float distance => m_Distance;
        public Collider collider => m_Collider;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        internal static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>
        /// Internal here, so scripts can neither read nor set it, unlike Unity's public
        /// Physics.gravity. It returns to the default on every engine reset.
        /// </summary>
        internal static Vector3 gravity = DefaultGravity;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = World3D.RayAll(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => World3D.RayAll(origin, direction, maxDistance, layermask, queryTriggerInteraction).ToArray();

        /// <summary>Sweeps a sphere along the ray; colliders it overlaps at the start come back at
        /// distance 0 with a zero point, as in PhysX.</summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => World3D.SphereSweep(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => World3D.Overlap(Shape.Sphere(position, radius), layerMask, queryTriggerInteraction).ToArray();
    }

    /// <summary>The 3D world: every collider and body made, the touching pairs of the last step.</summary>
    internal static class World3D
    {
        const float ContactOffset = 0.01f;
        static readonly List<Collider> s_colliders = new List<Collider>();
        static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();
        static Dictionary<ColliderPair, Contact> s_contacts = new Dictionary<ColliderPair, Contact>();
        static bool s_hooked;

        static void Hook()
        {
            if (s_hooked) return;
            s_hooked = true;
            Engine.FixedStepHooks += Step;
            Engine.ResetHooks += Reset;
        }
        internal static void Register(Collider c) { Hook(); s_colliders.Add(c); }
        internal static void Register(Rigidbody b) { Hook(); s_bodies.Add(b); }

        static void Reset()
        {
            s_colliders.Clear();
            s_bodies.Clear();
            s_contacts = new Dictionary<ColliderPair, Contact>();
            Physics.gravity = Physics.DefaultGravity;
        }

        static List<Collider> LiveColliders()
        {
            s_colliders.RemoveAll(c => c.m_destroyed);
            return s_colliders.Where(c => c.Live).ToList();
        }

        /// <summary>
        /// UseGlobal counts as Collide, which matches Unity's default of queries hitting triggers,
        /// but there is no global switch to change it as Unity's Physics.queriesHitTriggers does.
        /// </summary>
        static bool HitsTriggers(QueryTriggerInteraction q) => q != QueryTriggerInteraction.Ignore;

        internal static List<RaycastHit> RayAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var res = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return res;
            var dir = direction.normalized;
            foreach (var c in LiveColliders())
            {
                if (!LayerMask.Contains(layerMask, c.gameObject.layer) || c.isTrigger && !HitsTriggers(q)) continue;
                // As in PhysX, a ray that starts inside a collider does not hit it.
                if (!Geometry.Ray(c.WorldShape(), origin, dir, maxDistance, out var d, out var n, out var inside) || inside) continue;
                res.Add(new RaycastHit { m_Collider = c, m_Distance = d, m_Point = origin + dir * d, m_Normal = n });
            }
            res.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return res;
        }

        internal static List<RaycastHit> SphereSweep(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var res = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return res;
            var dir = direction.normalized;
            foreach (var c in LiveColliders())
            {
                if (!LayerMask.Contains(layerMask, c.gameObject.layer) || c.isTrigger && !HitsTriggers(q)) continue;
                var shape = c.WorldShape();
                if (!Geometry.Ray(shape.Inflated(radius), origin, dir, maxDistance, out var d, out var n, out var inside)) continue;
                if (inside) res.Add(new RaycastHit { m_Collider = c, m_Distance = 0, m_Point = Vector3.zero, m_Normal = -dir });
                else res.Add(new RaycastHit { m_Collider = c, m_Distance = d, m_Point = shape.ClosestPoint(origin + dir * d), m_Normal = n });
            }
            res.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return res;
        }

        internal static List<Collider> Overlap(Shape query, int layerMask, QueryTriggerInteraction q)
        {
            var res = new List<Collider>();
            foreach (var c in LiveColliders())
            {
                if (!LayerMask.Contains(layerMask, c.gameObject.layer) || c.isTrigger && !HitsTriggers(q)) continue;
                if (Geometry.Separation(query, c.WorldShape(), 3, out _) >= 0) res.Add(c);
            }
            return res;
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            s_bodies.RemoveAll(b => b.m_destroyed);
            foreach (var b in s_bodies.ToList())
                if (b.Live) b.Integrate(dt);

            var live = LiveColliders();
            var shapes = live.Select(c => c.WorldShape()).ToArray();
            var bodies = live.Select(c => c.attachedRigidbody).ToArray();
            var now = new Dictionary<ColliderPair, Contact>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    if (trigger ? ra == null && rb == null : !(ra != null && ra.Dynamic || rb != null && rb.Dynamic)) continue;
                    var pair = new ColliderPair(live[i], live[j]);
                    bool swap = !ReferenceEquals(pair.a, live[i]);
                    Shape sa = shapes[swap ? j : i], sb = shapes[swap ? i : j];
                    float depth = Geometry.Separation(sa, sb, 3, out var normal);
                    if (trigger ? depth <= 0 : depth <= -ContactOffset) continue;
                    now[pair] = new Contact { trigger = trigger, normal = normal, point = Geometry.ContactPoint(sa, sb, normal) };
                    if (!trigger && depth > 0) Separate(swap ? rb : ra, swap ? ra : rb, normal, depth);
                }

            var old = s_contacts;
            s_contacts = now;
            foreach (var kv in old)
            {
                if (now.TryGetValue(kv.Key, out var c) && c.trigger == kv.Value.trigger) continue;
                Collider a = (Collider)kv.Key.a, b = (Collider)kv.Key.b;
                // Unity sends no exit when a collider is destroyed, disabled or deactivated while touching.
                if (!a.Live || !b.Live) continue;
                Dispatch(a, b, kv.Value, "Exit");
            }
            foreach (var kv in now)
            {
                bool stay = old.TryGetValue(kv.Key, out var c) && c.trigger == kv.Value.trigger;
                Dispatch((Collider)kv.Key.a, (Collider)kv.Key.b, kv.Value, stay ? "Stay" : "Enter");
            }
        }

        static void Separate(Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
        {
            float wa = ra != null ? ra.InverseMass : 0f, wb = rb != null ? rb.InverseMass : 0f;
            if (wa + wb <= 0) return;
            if (wa > 0) ra.Push(normal * (depth * wa / (wa + wb)), normal);
            if (wb > 0) rb.Push(-normal * (depth * wb / (wa + wb)), -normal);
        }

        static void Dispatch(Collider a, Collider b, Contact c, string phase)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (c.trigger)
            {
                PhysicsMessages.SendTo(a, ra, "OnTrigger" + phase, b);
                PhysicsMessages.SendTo(b, rb, "OnTrigger" + phase, a);
                return;
            }
            Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
            PhysicsMessages.SendTo(a, ra, "OnCollision" + phase, new Collision { m_Collider = b, m_Rigidbody = rb, m_Point = c.point, m_Normal = c.normal, m_RelativeVelocity = vb - va });
            PhysicsMessages.SendTo(b, rb, "OnCollision" + phase, new Collision { m_Collider = a, m_Rigidbody = ra, m_Point = c.point, m_Normal = -c.normal, m_RelativeVelocity = va - vb });
        }
    }
}
