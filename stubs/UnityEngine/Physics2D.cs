// Part of the plain stand-in for Unity's engine (stubs/), written for this project from the calls the
// game's scripts make; it is not Unity's code. 2D physics: colliders, rigid bodies (no collision
// response), ray and box casts, and the OnTrigger*2D / OnCollision*2D contact messages.
// 2D bounds lie in the z = 0 plane (zero depth), so Bounds.Intersects compares x and y only.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // World centre: the transform's position, plus the offset carried through scale and rotation.
        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 p = transform.position;
                if (offset.x == 0 && offset.y == 0) return new Vector2(p.x, p.y);
                Vector3 s = transform.lossyScale;
                Vector3 o = transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0);
                return new Vector2(p.x + o.x, p.y + o.y);
            }
        }

        // Half size of the world axis-aligned box around the shape.
        internal abstract Vector2 HalfExtents { get; }

        public Bounds bounds
        {
            get
            {
                Vector2 c = WorldCenter, h = HalfExtents;
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(h.x * 2, h.y * 2, 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        // A rotated box is taken as the axis-aligned box around it.
        internal override Vector2 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(size.x * Math.Abs(s.x) * 0.5f, 0, 0);
                Vector3 ay = r * new Vector3(0, size.y * Math.Abs(s.y) * 0.5f, 0);
                return new Vector2(Math.Abs(ax.x) + Math.Abs(ay.x), Math.Abs(ax.y) + Math.Abs(ay.y));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);
    }

    // 3D collider: only BItem.OnTriggerEnter(Collider) names it; nothing sends 3D messages.
    public class Collider : Component
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        // Kinematic bodies move by their velocity but take no gravity and no forces.
        public bool isKinematic { get; set; }

        Vector2 force;

        // The force is applied at the next physics step: velocity += force / mass * dt.
        public void AddForce(Vector2 force) => this.force += force;

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                Vector2 v = velocity;
                if (mass > 0) v += force / mass * dt;
                v.y += Physics2D.Gravity * gravityScale * dt;
                velocity = v;
            }
            force = Vector2.zero;

            Vector3 p = transform.position;
            if (velocity.x != 0 || velocity.y != 0)
            {
                transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;

        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    // What one side of a non-trigger contact is told about the other side.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform => (object)gameObject == null ? null : gameObject.transform;
    }

    public static class Physics2D
    {
        internal const float Gravity = -9.81f;
        // Shapes must overlap by more than this to touch: boxes that only share an edge do not.
        const float Skin = 1e-5f;

        // A touching pair, kept between steps. Equality is by reference, in either order.
        readonly struct Contact : IEquatable<Contact>
        {
            public readonly Collider2D A, B;
            public readonly GameObject GoA, GoB;
            public readonly Rigidbody2D RbA, RbB;
            public readonly bool Trigger;

            public Contact(Collider2D a, Collider2D b, Rigidbody2D ra, Rigidbody2D rb)
            {
                A = a; B = b; GoA = a.gameObject; GoB = b.gameObject; RbA = ra; RbB = rb;
                Trigger = a.isTrigger || b.isTrigger;
            }

            public bool Equals(Contact o) => Trigger == o.Trigger &&
                ((ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A)));
            public override bool Equals(object obj) => obj is Contact c && Equals(c);
            public override int GetHashCode() =>
                RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B) ^ (Trigger ? 1 : 0);
        }

        static List<Contact> contacts = new List<Contact>();
        static HashSet<Contact> contactSet = new HashSet<Contact>();

        internal static void ResetState()
        {
            contacts = new List<Contact>();
            contactSet = new HashSet<Contact>();
        }

        // One physics step, run by the host after each FixedUpdate.
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                if (body != null) body.Integrate(dt);

            var live = new List<Collider2D>();
            var bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c == null || !c.enabled) continue;
                live.Add(c);
                Rigidbody2D rb = c.GetComponent<Rigidbody2D>();
                bodies.Add(rb != null ? rb : null);
            }

            var now = new List<Contact>();
            var nowSet = new HashSet<Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((object)bodies[i] == null && (object)bodies[j] == null) continue;
                    if (ReferenceEquals(live[i].gameObject, live[j].gameObject)) continue;
                    if (!Overlaps(live[i], live[j])) continue;
                    var contact = new Contact(live[i], live[j], bodies[i], bodies[j]);
                    if (nowSet.Add(contact)) now.Add(contact);
                }
            }

            // Exits first, so leaving one area and entering the next in one step ends inside the next.
            List<Contact> before = contacts;
            HashSet<Contact> beforeSet = contactSet;
            contacts = now;
            contactSet = nowSet;
            foreach (Contact c in before)
                if (!nowSet.Contains(c)) Send(c, "Exit");
            foreach (Contact c in now)
                Send(c, beforeSet.Contains(c) ? "Stay" : "Enter");
        }

        static void Send(Contact c, string phase)
        {
            if (c.Trigger)
            {
                string name = "OnTrigger" + phase + "2D";
                Deliver(c.GoA, name, c.B);
                Deliver(c.GoB, name, c.A);
            }
            else
            {
                string name = "OnCollision" + phase + "2D";
                Deliver(c.GoA, name, new Collision2D { collider = c.B, rigidbody = c.RbB, gameObject = c.GoB });
                Deliver(c.GoB, name, new Collision2D { collider = c.A, rigidbody = c.RbA, gameObject = c.GoA });
            }
        }

        // A destroyed or inactive object is not told (its Exit goes to the other side only).
        static void Deliver(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            var ca = a as CircleCollider2D;
            var cb = b as CircleCollider2D;
            if (ca != null && cb != null)
            {
                Vector2 d = ca.WorldCenter - cb.WorldCenter;
                float r = ca.WorldRadius + cb.WorldRadius - Skin;
                return r > 0 && d.x * d.x + d.y * d.y < r * r;
            }
            if (ca != null) return BoxCircle(b, ca);
            if (cb != null) return BoxCircle(a, cb);
            Vector2 pa = a.WorldCenter, ha = a.HalfExtents, pb = b.WorldCenter, hb = b.HalfExtents;
            return Math.Abs(pa.x - pb.x) < ha.x + hb.x - Skin && Math.Abs(pa.y - pb.y) < ha.y + hb.y - Skin;
        }

        static bool BoxCircle(Collider2D box, CircleCollider2D circle)
        {
            Vector2 c = circle.WorldCenter, bc = box.WorldCenter, h = box.HalfExtents;
            float r = circle.WorldRadius - Skin;
            if (r <= 0) return false;
            float nx = Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x);
            float ny = Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y);
            float dx = c.x - nx, dy = c.y - ny;
            return dx * dx + dy * dy < r * r;
        }

        // The nearest collider along the ray, or a hit whose collider is null. An origin inside a
        // collider hits it at distance 0 with the normal against the ray. Triggers are hit too.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return Cast(origin, Vector2.zero, direction, distance, layerMask, false);
        }

        // The same ray, against each collider's bounds grown by size / 2 (angle is ignored).
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return Cast(origin, new Vector2(Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f), direction, distance, layerMask, true);
        }

        static RaycastHit2D Cast(Vector2 origin, Vector2 grow, Vector2 direction, float distance, int layerMask, bool box)
        {
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 dir = len > 0 ? new Vector2(direction.x / len, direction.y / len) : Vector2.zero;
            if (distance < 0) distance = 0;

            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c == null || !c.enabled) continue;
                int layer = c.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;

                float t;
                Vector2 normal;
                bool hit;
                var circle = c as CircleCollider2D;
                if (!box && circle != null)
                    hit = RayCircle(origin, dir, circle.WorldCenter, circle.WorldRadius, distance, out t, out normal);
                else
                    hit = RayBox(origin, dir, c.WorldCenter, c.HalfExtents + grow, distance, out t, out normal);
                if (!hit || t >= bestT) continue;

                bestT = t;
                Vector2 at = origin + dir * t;
                if (box)
                {
                    // The contact point: the spot on the collider's bounds nearest the moved box.
                    Vector2 cc = c.WorldCenter, h = c.HalfExtents;
                    at = new Vector2(Mathf.Clamp(at.x, cc.x - h.x, cc.x + h.x), Mathf.Clamp(at.y, cc.y - h.y, cc.y + h.y));
                }
                best = new RaycastHit2D { collider = c, point = at, normal = normal, distance = t };
            }
            return best;
        }

        static bool RayBox(Vector2 o, Vector2 d, Vector2 center, Vector2 half, float maxT, out float t, out Vector2 normal)
        {
            float minX = center.x - half.x, maxX = center.x + half.x, minY = center.y - half.y, maxY = center.y + half.y;
            if (o.x >= minX && o.x <= maxX && o.y >= minY && o.y <= maxY)
            {
                t = 0;
                normal = -d;
                return true;
            }
            t = 0;
            normal = Vector2.zero;
            float tNear = 0, tFar = maxT;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? minX : minY, hi = axis == 0 ? maxX : maxY;
                if (da == 0)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                Vector2 n = axis == 0 ? new Vector2(-1, 0) : new Vector2(0, -1);
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; n = -n; }
                if (t1 > tNear) { tNear = t1; normal = n; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            t = tNear;
            return true;
        }

        static bool RayCircle(Vector2 o, Vector2 d, Vector2 center, float r, float maxT, out float t, out Vector2 normal)
        {
            t = 0;
            normal = Vector2.zero;
            Vector2 m = o - center;
            float c = m.x * m.x + m.y * m.y - r * r;
            if (c <= 0)
            {
                normal = -d;
                return true;
            }
            float b = m.x * d.x + m.y * d.y;
            if (b >= 0) return false;
            float disc = b * b - c;
            if (disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t > maxT) return false;
            Vector2 p = o + d * t - center;
            float len = (float)Math.Sqrt(p.x * p.x + p.y * p.y);
            normal = len > 0 ? p / len : -d;
            return true;
        }
    }
}
