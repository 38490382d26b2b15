// Stand-in for Unity's 2D physics (Box2D module): Collider2D, BoxCollider2D, CircleCollider2D,
// Rigidbody2D, ConstantForce2D, Collision2D, RaycastHit2D and Physics2D. Colliders are circles and
// axis-aligned boxes in x/y; each fixed step moves the bodies (gravity scale, forces, velocity),
// pushes touching solid bodies apart, and sends OnTrigger*2D/OnCollision*2D the way Unity does
// (with exit callbacks when a touching collider is disabled or destroyed). Ray, circle and box
// casts test the same shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }

    public abstract class Collider2D : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;
        Vector2 m_Offset;

        protected Collider2D() { World2D.Register(this); }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Bounds bounds => m_gameObject == null ? default : WorldShape().Bounds;

        internal Rigidbody2D Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        internal abstract Shape WorldShape();
        internal bool Live => m_Enabled && PhysicsMessages.IsLive(this);
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Shape WorldShape() => Shape.FromLocalBox(transform, offset, m_Size, true);
    }

    public class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal override Shape WorldShape()
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(offset);
            c.z = 0;
            return Shape.Sphere(c, m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    /// <summary>A dynamic body of mass 1: gravity (times gravityScale), its ConstantForce2D and its
    /// velocity move it in each physics step; MovePosition/MoveRotation move it in the next step.</summary>
    public class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        float m_GravityScale = 1f;
        CollisionDetectionMode2D m_CollisionDetectionMode;
        RigidbodySleepMode2D m_SleepMode = RigidbodySleepMode2D.StartAwake;
        bool m_HasMovePosition, m_HasMoveRotation;
        Vector2 m_MovePosition;
        float m_MoveRotation;

        public Rigidbody2D() { World2D.Register(this); }

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        /// <summary>
        /// The value is only stored here, so Continuous never sweeps a fast body and it can pass
        /// through thin colliders. In Unity, Continuous mode prevents that.
        /// </summary>
        public CollisionDetectionMode2D collisionDetectionMode { get => m_CollisionDetectionMode; set => m_CollisionDetectionMode = value; }
        /// <summary>
        /// The value is only stored, so no body ever sleeps in this stub. In Unity, a body set to
        /// StartAsleep stays still until something wakes it.
        /// </summary>
        public RigidbodySleepMode2D sleepMode { get => m_SleepMode; set => m_SleepMode = value; }
        /// <summary>
        /// This property is read-only here. In Unity, Rigidbody2D.position and rotation can also be
        /// set to place the body directly.
        /// </summary>
        public Vector2 position => transform.position;
        /// <summary>The body's angle about z, in degrees.</summary>
        public float rotation => transform.eulerAngles.z;

        public void MovePosition(Vector2 position) { m_HasMovePosition = true; m_MovePosition = position; }
        public void MoveRotation(Quaternion rotation) { m_HasMoveRotation = true; m_MoveRotation = rotation.eulerAngles.z; }

        internal bool Live => PhysicsMessages.IsLive(this);

        internal void Integrate(float dt)
        {
            var t = transform;
            if (m_HasMovePosition) t.position = new Vector3(m_MovePosition.x, m_MovePosition.y, t.position.z);
            if (m_HasMoveRotation) t.rotation = Quaternion.Euler(0, 0, m_MoveRotation);
            var v = m_Velocity + Physics2D.gravity * (m_GravityScale * dt);
            var cf = GetComponent<ConstantForce2D>();
            if (cf != null && cf.enabled) v += cf.force * dt;
            m_Velocity = v;
            if (!m_HasMovePosition) t.position += (Vector3)(v * dt);
            m_HasMovePosition = m_HasMoveRotation = false;
        }

        internal void Push(Vector2 offset, Vector2 normal)
        {
            transform.position += (Vector3)offset;
            float vn = Vector2.Dot(m_Velocity, normal);
            // Only the velocity component pointing into the contact is removed, so there is no
            // friction or bounce. Unity applies the default 2D physics material, which has
            // friction.
            if (vn < 0) m_Velocity -= normal * vn;
        }
    }

    /// <summary>Adds its force to its Rigidbody2D in every physics step.</summary>
    public class ConstantForce2D : Behaviour
    {
        /// <summary>
        /// Only a world-space force is kept here. Unity's ConstantForce2D also has relativeForce
        /// and torque.
        /// </summary>
        Vector2 m_Force;
        public Vector2 force { get => m_Force; set => m_Force = value; }
    }

    /// <summary>What OnCollisionEnter2D/Stay2D/Exit2D receive: the other side of the contact.</summary>
    public class Collision2D
    {
        internal Collider2D m_Collider, m_OtherCollider;
        internal Rigidbody2D m_Rigidbody;
        internal Vector2 m_Point, m_Normal, m_RelativeVelocity;
        /// <summary>The other body's GameObject, or the other collider's when it has no body.</summary>
        public GameObject gameObject => m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider?.gameObject;
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        internal Vector2 m_Point, m_Normal;
        internal float m_Distance, m_Fraction;
        public Vector2 point => m_Point;
        /// <summary>
        /// Only point and the bool conversion are public in this stub. Unity's RaycastHit2D also
        /// exposes collider, normal, distance, fraction, rigidbody and transform.
        /// </summary>
        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        internal static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        /// <summary>
        /// Scripts cannot change gravity here because the field is internal. Unity's
        /// Physics2D.gravity is public and settable.
        /// </summary>
        internal static Vector2 gravity = DefaultGravity;

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => World2D.Cast(origin, direction, distance, layerMask, s => s).ToArray();

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => World2D.Cast(origin, direction, distance, layerMask, s => s.Inflated(radius)).ToArray();

        /// <summary>The box is swept unrotated (angle is not applied).</summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => World2D.Cast(origin, direction, distance, layerMask, s => s.Inflated(new Vector3(Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, 0))).ToArray();
    }

    /// <summary>The 2D world: every collider and body made, the touching pairs of the last step.</summary>
    internal static class World2D
    {
        const float ContactOffset = 0.01f;
        static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
        static Dictionary<ColliderPair, Contact> s_contacts = new Dictionary<ColliderPair, Contact>();
        static bool s_hooked;

        static void Hook()
        {
            if (s_hooked) return;
            s_hooked = true;
            Engine.FixedStepHooks += Step;
            Engine.ResetHooks += Reset;
        }
        internal static void Register(Collider2D c) { Hook(); s_colliders.Add(c); }
        internal static void Register(Rigidbody2D b) { Hook(); s_bodies.Add(b); }

        static void Reset()
        {
            s_colliders.Clear();
            s_bodies.Clear();
            s_contacts = new Dictionary<ColliderPair, Contact>();
            Physics2D.gravity = Physics2D.DefaultGravity;
        }

        static List<Collider2D> LiveColliders()
        {
            s_colliders.RemoveAll(c => c.m_destroyed);
            return s_colliders.Where(c => c.Live).ToList();
        }

        /// <summary>Sweeps a point along the ray against each collider grown by the cast shape
        /// (a ray that starts inside a collider hits it at distance 0, as in Box2D's defaults).
        /// Hits come nearest first.</summary>
        internal static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, Func<Shape, Shape> grow)
        {
            var res = new List<RaycastHit2D>();
            if (direction.sqrMagnitude < 1e-12f) return res;
            var dir = direction.normalized;
            if (float.IsInfinity(distance) || distance > 1e8f) distance = 1e8f;
            foreach (var c in LiveColliders())
            {
                if (!LayerMask.Contains(layerMask, c.gameObject.layer)) continue;
                var shape = c.WorldShape();
                if (!Geometry.Ray(grow(shape), origin, dir, distance, out var d, out var n, out var inside)) continue;
                var centroid = origin + dir * d;
                var point = inside ? (Vector3)origin : shape.ClosestPoint(centroid);
                res.Add(new RaycastHit2D { m_Collider = c, m_Distance = d, m_Fraction = distance > 0 ? d / distance : 0, m_Point = point, m_Normal = inside ? -dir : (Vector2)n });
            }
            res.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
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
            var bodies = live.Select(c => c.Body).ToArray();
            var now = new Dictionary<ColliderPair, Contact>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ReferenceEquals(ra, rb)) continue;
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    var pair = new ColliderPair(live[i], live[j]);
                    bool swap = !ReferenceEquals(pair.a, live[i]);
                    Shape sa = shapes[swap ? j : i], sb = shapes[swap ? i : j];
                    float depth = Geometry.Separation(sa, sb, 2, out var normal);
                    if (trigger ? depth <= 0 : depth <= -ContactOffset) continue;
                    now[pair] = new Contact { trigger = trigger, normal = normal, point = Geometry.ContactPoint(sa, sb, normal) };
                    if (!trigger && depth > 0) Separate(swap ? rb : ra, swap ? ra : rb, normal, depth);
                }

            var old = s_contacts;
            s_contacts = now;
            // Physics2D.callbacksOnDisable is on by default: a contact that ends because a collider
            // was disabled, deactivated or destroyed still sends its exit to the sides still there.
            foreach (var kv in old)
            {
                if (now.TryGetValue(kv.Key, out var c) && c.trigger == kv.Value.trigger) continue;
                Dispatch((Collider2D)kv.Key.a, (Collider2D)kv.Key.b, kv.Value, "Exit");
            }
            foreach (var kv in now)
            {
                bool stay = old.TryGetValue(kv.Key, out var c) && c.trigger == kv.Value.trigger;
                Dispatch((Collider2D)kv.Key.a, (Collider2D)kv.Key.b, kv.Value, stay ? "Stay" : "Enter");
            }
        }

        static void Separate(Rigidbody2D ra, Rigidbody2D rb, Vector3 normal, float depth)
        {
            // Each body takes an equal share of the depth, or all of it when the other side has no
            // body. Unity's solver divides the correction by the bodies' masses.
            float wa = ra != null ? 1f : 0f, wb = rb != null ? 1f : 0f;
            if (wa > 0) ra.Push(normal * (depth * wa / (wa + wb)), normal);
            if (wb > 0) rb.Push(-normal * (depth * wb / (wa + wb)), -normal);
        }

        static void Dispatch(Collider2D a, Collider2D b, Contact c, string phase)
        {
            Rigidbody2D ra = a.m_destroyed ? null : a.Body, rb = b.m_destroyed ? null : b.Body;
            if (c.trigger)
            {
                PhysicsMessages.SendTo(a, ra, "OnTrigger" + phase + "2D", b);
                PhysicsMessages.SendTo(b, rb, "OnTrigger" + phase + "2D", a);
                return;
            }
            Vector2 va = ra != null ? ra.velocity : Vector2.zero, vb = rb != null ? rb.velocity : Vector2.zero;
            PhysicsMessages.SendTo(a, ra, "OnCollision" + phase + "2D", new Collision2D { m_Collider = b, m_OtherCollider = a, m_Rigidbody = rb, m_Point = c.point, m_Normal = c.normal, m_RelativeVelocity = vb - va });
            PhysicsMessages.SendTo(b, rb, "OnCollision" + phase + "2D", new Collision2D { m_Collider = a, m_OtherCollider = b, m_Rigidbody = ra, m_Point = c.point, m_Normal = -c.normal, m_RelativeVelocity = va - vb });
        }
    }
}
