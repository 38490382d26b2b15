// Stand-in engine internals for the physics stand-ins (3D and 2D): colliders are approximated by
// world-space spheres/circles and axis-aligned boxes; this file holds their overlap, ray and sweep
// tests, the contact bookkeeping (enter/stay/exit) and the message delivery to MonoBehaviours.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>A collider's world shape: a sphere (circle in 2D) or an axis-aligned box.</summary>
    internal struct Shape
    {
        public bool sphere;
        public Vector3 center;
        public float radius;
        public Vector3 extents;

        public static Shape Sphere(Vector3 c, float r) => new Shape { sphere = true, center = c, radius = Math.Abs(r) };
        public static Shape Box(Vector3 c, Vector3 e) => new Shape { sphere = false, center = c, extents = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z)) };
        public Vector3 Extents => sphere ? new Vector3(radius, radius, radius) : extents;
        public Bounds Bounds => new Bounds(center, Extents * 2f);

        /// <summary>The world box of a local box (center, size) under a transform, as an axis-aligned box.</summary>
        public static Shape FromLocalBox(Transform t, Vector3 center, Vector3 size, bool flat)
        {
            var c = t.TransformPoint(center);
            var half = size * 0.5f;
            Vector3 mn = c, mx = c;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, flat ? 0f : (i & 4) == 0 ? -half.z : half.z);
                var p = t.TransformPoint(center + corner);
                mn = Vector3.Min(mn, p);
                mx = Vector3.Max(mx, p);
            }
            var s = Box((mn + mx) * 0.5f, (mx - mn) * 0.5f);
            if (flat) { s.center.z = 0; s.extents.z = 0; }
            return s;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            if (sphere)
            {
                var d = p - center;
                if (d.sqrMagnitude <= radius * radius) return p;
                return center + d.normalized * radius;
            }
            return Vector3.Max(center - extents, Vector3.Min(center + extents, p));
        }

        public Shape Inflated(float r) => sphere ? Sphere(center, radius + r) : Box(center, extents + new Vector3(r, r, r));
        public Shape Inflated(Vector3 half) => Box(center, Extents + half);
    }

    internal static class Geometry
    {
        const float Eps = 1e-6f;

        static Vector3 Axis(int i, float sign) => new Vector3(i == 0 ? sign : 0, i == 1 ? sign : 0, i == 2 ? sign : 0);

        /// <summary>Penetration depth of a into b (negative: the gap between them), and the normal
        /// that points from b toward a. dims is 3 for 3D and 2 for 2D (x/y only).</summary>
        public static float Separation(Shape a, Shape b, int dims, out Vector3 normal)
        {
            if (a.sphere && b.sphere)
            {
                var d = a.center - b.center;
                var dist = d.magnitude;
                normal = dist > Eps ? d / dist : Vector3.up;
                return a.radius + b.radius - dist;
            }
            if (a.sphere) return SphereBox(a, b, dims, out normal);
            if (b.sphere)
            {
                var depth = SphereBox(b, a, dims, out var n);
                normal = -n;
                return depth;
            }
            float best = float.PositiveInfinity, gap = float.NegativeInfinity;
            normal = Vector3.up;
            Vector3 gapNormal = Vector3.up;
            for (int i = 0; i < dims; i++)
            {
                float delta = a.center[i] - b.center[i];
                float overlap = a.extents[i] + b.extents[i] - Math.Abs(delta);
                var n = Axis(i, delta >= 0 ? 1f : -1f);
                if (overlap < 0) { if (-overlap > gap) { gap = -overlap; gapNormal = n; } continue; }
                if (overlap < best) { best = overlap; normal = n; }
            }
            if (gap > float.NegativeInfinity) { normal = gapNormal; return -gap; }
            return best;
        }

        static float SphereBox(Shape s, Shape box, int dims, out Vector3 normal)
        {
            var p = box.ClosestPoint(s.center);
            var d = s.center - p;
            if (dims == 2) d.z = 0;
            var dist = d.magnitude;
            if (dist > Eps)
            {
                normal = d / dist;
                return s.radius - dist;
            }
            // The centre is inside the box: leave through the nearest face.
            float best = float.PositiveInfinity;
            normal = Vector3.up;
            for (int i = 0; i < dims; i++)
            {
                float toMax = box.center[i] + box.extents[i] - s.center[i];
                float toMin = s.center[i] - (box.center[i] - box.extents[i]);
                if (toMax < best) { best = toMax; normal = Axis(i, 1f); }
                if (toMin < best) { best = toMin; normal = Axis(i, -1f); }
            }
            return best + s.radius;
        }

        /// <summary>A point on b where it touches a (normal points from b toward a).</summary>
        public static Vector3 ContactPoint(Shape a, Shape b, Vector3 normal)
        {
            if (b.sphere) return b.center + normal * b.radius;
            if (a.sphere) return a.center - normal * a.radius;
            var p = b.ClosestPoint(a.center);
            for (int i = 0; i < 3; i++)
                if (normal[i] != 0) p[i] = b.center[i] + Math.Sign(normal[i]) * b.extents[i];
            return p;
        }

        /// <summary>Ray against a shape. inside is true when the ray starts in the shape (distance 0).</summary>
        public static bool Ray(Shape s, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal, out bool inside)
        {
            distance = 0; normal = -dir; inside = false;
            if (s.sphere)
            {
                var m = origin - s.center;
                float b = Vector3.Dot(m, dir), c = Vector3.Dot(m, m) - s.radius * s.radius;
                if (c <= 0) { inside = true; return true; }
                if (b > 0) return false;
                float disc = b * b - c;
                if (disc < 0) return false;
                distance = -b - (float)Math.Sqrt(disc);
                if (distance > maxDistance) return false;
                normal = (origin + dir * distance - s.center).normalized;
                return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float mn = s.center[i] - s.extents[i], mx = s.center[i] + s.extents[i];
                if (Math.Abs(dir[i]) < Eps)
                {
                    if (origin[i] < mn || origin[i] > mx) return false;
                    continue;
                }
                float t1 = (mn - origin[i]) / dir[i], t2 = (mx - origin[i]) / dir[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            if (tmin <= 0 || axis < 0) { inside = true; return true; }
            if (tmin > maxDistance) return false;
            distance = tmin;
            normal = Axis(axis, dir[axis] > 0 ? -1f : 1f);
            return true;
        }
    }

    /// <summary>A pair of colliders, compared by reference (destroyed objects stay distinct).</summary>
    internal readonly struct ColliderPair : IEquatable<ColliderPair>
    {
        public readonly Component a, b;
        public ColliderPair(Component x, Component y)
        {
            if (x.GetInstanceID() <= y.GetInstanceID()) { a = x; b = y; } else { a = y; b = x; }
        }
        public bool Equals(ColliderPair o) => ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b);
        public override bool Equals(object o) => o is ColliderPair p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(RuntimeHelpers.GetHashCode(a), RuntimeHelpers.GetHashCode(b));
    }

    /// <summary>A touching pair found in one physics step.</summary>
    internal sealed class Contact
    {
        public bool trigger;
        public Vector3 normal;   // from b toward a
        public Vector3 point;
    }

    internal static class PhysicsMessages
    {
        /// <summary>Sends a physics message to every script of an active GameObject, disabled ones
        /// included (as Unity does, so a script can enable itself on contact).</summary>
        public static void Send(GameObject go, string name, object arg)
        {
            if (go == null || go.m_destroyed || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb.m_destroyed || go.m_destroyed || !go.activeInHierarchy) continue;
                var m1 = Messages.Find(mb.GetType(), name, 1);
                if (m1 != null)
                {
                    if (m1.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) Messages.Invoke(mb, m1, new[] { arg });
                    continue;
                }
                var m0 = Messages.Find(mb.GetType(), name, 0);
                if (m0 != null) Messages.Invoke(mb, m0, null);
            }
        }

        /// <summary>To the collider's GameObject and, when it is a child, to its rigidbody's GameObject.</summary>
        public static void SendTo(Component collider, Component body, string name, object arg)
        {
            var go = collider.gameObject;
            Send(go, name, arg);
            if (body != null && !ReferenceEquals(body.gameObject, go)) Send(body.gameObject, name, arg);
        }

        public static bool IsLive(Component c) =>
            c != null && !c.m_destroyed && c.gameObject != null && c.gameObject.InLiveScene && c.gameObject.activeInHierarchy;
    }
}
