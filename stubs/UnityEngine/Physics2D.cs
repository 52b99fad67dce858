// Part of the plain stand-in for Unity's engine (stubs/), written for this project from the calls the
// game's scripts make; it is not Unity's code. 2D physics: colliders, rigid bodies (no collision
// response), ray and box casts, and the OnTrigger*2D / OnCollision*2D contact messages.
// 2D bounds lie in the z = 0 plane (zero depth), so Bounds.Intersects compares x and y only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal Vector2 WorldCenter => transform.position;

        // Half size of the world axis-aligned box around the shape.
        internal abstract Vector2 HalfExtents { get; }

        public Bounds bounds
        {
            get
            {
                Vector2 h = HalfExtents;
                return new Bounds(WorldCenter, new Vector3(h.x * 2, h.y * 2, 0));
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

    // Its radius is 0.5 (nobody sets another), scaled by the larger of the x and y scales.
    public class CircleCollider2D : Collider2D
    {
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return 0.5f * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;

        Vector2 force;

        // The force (mass 1) is applied at the next physics step: velocity += force * dt.
        public void AddForce(Vector2 force) => this.force += force;

        internal void Integrate(float dt)
        {
            Vector2 v = velocity + force * dt;
            v.y += Physics2D.Gravity * gravityScale * dt;
            velocity = v;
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
    }

    // What one side of a non-trigger contact is told about the other side.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        internal const float Gravity = -9.81f;
        // Shapes must overlap by more than this to touch: boxes that only share an edge do not.
        const float Skin = 1e-5f;

        // A touching pair, kept between steps (A comes before B in the world's order, which does not change).
        readonly record struct Contact(Collider2D A, Collider2D B, bool Trigger);

        static List<Contact> contacts = new List<Contact>();

        internal static void ResetState() => contacts = new List<Contact>();

        // One physics step, run by the host after each FixedUpdate.
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Integrate(dt);

            var live = new List<Collider2D>();
            var hasBody = new List<bool>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled) continue;
                live.Add(c);
                hasBody.Add(c.GetComponent<Rigidbody2D>() != null);
            }

            var now = new List<Contact>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (!hasBody[i] && !hasBody[j]) continue;
                    if (live[i].gameObject == live[j].gameObject) continue;
                    if (Overlaps(live[i], live[j])) now.Add(new Contact(live[i], live[j], live[i].isTrigger || live[j].isTrigger));
                }

            // Exits first, so leaving one area and entering the next in one step ends inside the next.
            List<Contact> before = contacts;
            contacts = now;
            foreach (Contact c in before)
                if (!now.Contains(c)) Send(c, "Exit");
            foreach (Contact c in now)
                Send(c, before.Contains(c) ? "Stay" : "Enter");
        }

        static void Send(Contact c, string phase)
        {
            if (c.Trigger)
            {
                string name = "OnTrigger" + phase + "2D";
                Deliver(c.A.gameObject, name, c.B);
                Deliver(c.B.gameObject, name, c.A);
            }
            else
            {
                string name = "OnCollision" + phase + "2D";
                Deliver(c.A.gameObject, name, new Collision2D { collider = c.B });
                Deliver(c.B.gameObject, name, new Collision2D { collider = c.A });
            }
        }

        // A destroyed or inactive object is not told (its Exit goes to the other side only).
        static void Deliver(GameObject go, string message, object arg)
        {
            if (go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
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

        // The first enabled collider whose shape holds the point.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                Vector2 d = point - c.WorldCenter, h = c.HalfExtents;
                if (c.enabled && (c is CircleCollider2D circle ? d.x * d.x + d.y * d.y <= circle.WorldRadius * circle.WorldRadius : Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y))
                    return c;
            }
            return null;
        }

        // The nearest collider along the ray, or a hit whose collider is null. An origin inside a
        // collider hits it at distance 0. Triggers are hit too.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask);

        // The same ray, against each collider's bounds grown by size / 2 (angle is ignored).
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, size * 0.5f, direction, distance, layerMask);

        static RaycastHit2D Cast(Vector2 origin, Vector2 grow, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                bool hit = grow == Vector2.zero && c is CircleCollider2D circle
                    ? RayCircle(origin, dir, circle.WorldCenter, circle.WorldRadius, distance, out t)
                    : RayBox(origin, dir, c.WorldCenter, c.HalfExtents + grow, distance, out t);
                if (!hit || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + dir * t };
            }
            return best;
        }

        static bool RayBox(Vector2 o, Vector2 d, Vector2 center, Vector2 half, float maxT, out float t)
        {
            t = 0;
            float tNear = 0, tFar = maxT;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = (axis == 0 ? center.x - half.x : center.y - half.y), hi = (axis == 0 ? center.x + half.x : center.y + half.y);
                if (da == 0)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tNear = Math.Max(tNear, Math.Min(t1, t2));
                tFar = Math.Min(tFar, Math.Max(t1, t2));
                if (tNear > tFar) return false;
            }
            t = tNear;
            return true;
        }

        static bool RayCircle(Vector2 o, Vector2 d, Vector2 center, float r, float maxT, out float t)
        {
            t = 0;
            Vector2 m = o - center;
            float c = m.x * m.x + m.y * m.y - r * r;
            if (c <= 0) return true;
            float b = m.x * d.x + m.y * d.y;
            if (b >= 0) return false;
            float disc = b * b - c;
            if (disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            return t <= maxT;
        }
    }
}
