// Stand-in for Unity's 2D physics (Unity engine, not rebuilt): circle/box colliders, rigidbody motion without gravity,
// trigger/collision enter-stay-exit messages from overlaps (no collision response), and CircleCast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Rigidbody2D rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider == null ? null : collider.transform;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public Vector2 position
        {
            get => transform.position;
            // Setting position moves the Transform at once here. In Unity, setting
            // Rigidbody2D.position moves the body, and the Transform follows only after the next
            // physics step.
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public Rigidbody2D() { Physics2D.bodies.Add(this); }
        /// <summary>
        /// Mass is taken as 1 here, while Unity divides both a force and an impulse by the body's
        /// mass. With a mass of 2, a unit impulse adds 0.5 to velocity in Unity but 1 here.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
            => velocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Collider2D() { Physics2D.colliders.Add(this); }

        internal Shape World()
        {
            var t = transform;
            var s = t.lossyScale;
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y);
            var sh = new Shape { c = t.TransformPoint(offset), angle = t.eulerAngles.z * (float)Math.PI / 180f };
            if (this is CircleCollider2D cc) { sh.circle = true; sh.r = cc.radius * Math.Max(sx, sy); }
            else if (this is BoxCollider2D bc) { sh.hx = bc.size.x * sx / 2; sh.hy = bc.size.y * sy / 2; }
            return sh;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    // A collider in world space: a circle (c, r) or a box (c, half extents, angle in radians).
    internal struct Shape
    {
        public bool circle;
        public Vector2 c;
        public float r, hx, hy, angle;

        public Vector2 ToLocal(Vector2 p) => Rot(p - c, -angle);
        public Vector2 ToWorld(Vector2 p) => c + Rot(p, angle);

        // Nearest point of the shape to p (p itself when inside).
        public Vector2 Closest(Vector2 p)
        {
            if (circle)
            {
                var d = p - c;
                return d.magnitude <= r ? p : c + d.normalized * r;
            }
            var l = ToLocal(p);
            return ToWorld(new Vector2(Math.Clamp(l.x, -hx, hx), Math.Clamp(l.y, -hy, hy)));
        }

        // Half size of the axis-aligned box around the shape.
        public Vector2 Extents()
        {
            if (circle) return new Vector2(r, r);
            float co = Math.Abs((float)Math.Cos(angle)), si = Math.Abs((float)Math.Sin(angle));
            return new Vector2(co * hx + si * hy, si * hx + co * hy);
        }

        public static Vector2 Rot(Vector2 v, float a)
        {
            float co = (float)Math.Cos(a), si = (float)Math.Sin(a);
            return new Vector2(v.x * co - v.y * si, v.x * si + v.y * co);
        }
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        // Touching pairs of the last step, with contact point and normal (pointing from the second toward the first).
        static Dictionary<(Collider2D, Collider2D), (Vector2, Vector2)> touching = new Dictionary<(Collider2D, Collider2D), (Vector2, Vector2)>();
        static readonly string[] triggerMessages = { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" };
        static readonly string[] collisionMessages = { "OnCollisionEnter2D", "OnCollisionStay2D", "OnCollisionExit2D" };

        internal static void Clear()
        {
            colliders.Clear();
            bodies.Clear();
            touching.Clear();
        }

        internal static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyedFlag);
            foreach (var b in bodies.ToArray())
                if (b.go.alive && b.velocity != Vector2.zero) b.position += b.velocity * dt;

            colliders.RemoveAll(c => c.destroyedFlag);
            var live = new List<(Collider2D col, Rigidbody2D rb, Shape s)>();
            foreach (var c in colliders) if (c.enabled && c.go.alive) live.Add((c, c.attachedRigidbody, c.World()));
            var now = new Dictionary<(Collider2D, Collider2D), (Vector2, Vector2)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i];
                    var b = live[j];
                    if (a.rb == null && b.rb == null || a.rb != null && a.rb == b.rb) continue;
                    // Every pair of layers is tested here, unlike Unity, which skips pairs that
                    // its layer collision matrix turns off.
                    if (Touch(a.s, b.s, out var point, out var normal)) now[(a.col, b.col)] = (point, normal);
                }
            var before = touching;
            touching = now;
            foreach (var kv in now) Notify(kv.Key, before.ContainsKey(kv.Key) ? 1 : 0, kv.Value);
            foreach (var kv in before) if (!now.ContainsKey(kv.Key)) Notify(kv.Key, 2, kv.Value);
        }

        static bool Touch(Shape a, Shape b, out Vector2 point, out Vector2 normal)
        {
            Vector2 centers = a.c - b.c;
            if (a.circle || b.circle)
            {
                var q = a.circle ? b.Closest(a.c) : a.Closest(b.c);
                var d = a.circle ? a.c - q : q - b.c;
                point = q;
                normal = Dir(d, centers);
                return d.magnitude < (a.circle ? a.r : b.r);
            }
            Vector2 ea = a.Extents(), eb = b.Extents();
            // Two boxes are compared by the axis-aligned boxes from Extents, not by their true
            // outlines as Unity does. Take two unit boxes turned 45 degrees: each has extents of
            // about 0.707. With centres 1 apart on both x and y, ox and oy are both about 0.414,
            // so they count as touching here, though the two diamonds do not meet.
            float ox = ea.x + eb.x - Math.Abs(centers.x), oy = ea.y + eb.y - Math.Abs(centers.y);
            point = (a.c + b.c) * 0.5f;
            normal = ox < oy ? new Vector2(Math.Sign(centers.x), 0f) : new Vector2(0f, Math.Sign(centers.y));
            return ox > 0 && oy > 0;
        }

        static Vector2 Dir(Vector2 d, Vector2 fallback)
            => d.magnitude > 1e-6f ? d.normalized : fallback.magnitude > 1e-6f ? fallback.normalized : new Vector2(0f, 1f);

        static void Notify((Collider2D, Collider2D) pair, int kind, (Vector2 point, Vector2 normal) contact)
        {
            var (a, b) = pair;
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, b, kind, trigger, contact.point, contact.normal);
            Send(b, a, kind, trigger, contact.point, contact.normal * -1f);
        }

        // Messages go to the collider's object and, if different, its rigidbody's object.
        static void Send(Collider2D self, Collider2D other, int kind, bool trigger, Vector2 point, Vector2 normal)
        {
            if (self.destroyedFlag) return;
            var rb = self.attachedRigidbody;
            var targets = rb != null && rb.go != self.go ? new[] { self.go, rb.go } : new[] { self.go };
            object arg = trigger ? other : new Collision2D
            {
                collider = other,
                contacts = new[] { new ContactPoint2D { point = point, normal = normal } }
            };
            foreach (var g in targets)
            {
                if (!g.alive) continue;
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour m && !m.destroyedFlag) Messages.Send(m, (trigger ? triggerMessages : collisionMessages)[kind], arg);
                if (!trigger) g.RaiseCollision(kind, (Collision2D)arg);
            }
        }

        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter,
            RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            var dir = direction.magnitude > 1e-6f ? direction.normalized : Vector2.zero;
            var hits = new List<RaycastHit2D>();
            foreach (var c in colliders)
            {
                if (c.destroyedFlag || !c.enabled || !c.go.alive || c.isTrigger && !contactFilter.useTriggers) continue;
                if (contactFilter.useLayerMask && (contactFilter.layerMask.value & (1 << c.go.layer)) == 0) continue;
                var s = c.World();
                float t = Sweep(s, origin, dir, radius);
                if (float.IsPositiveInfinity(t) || t > distance) continue;
                var at = origin + dir * t;
                var q = s.Closest(at);
                // As the engine does, a shape already overlapped at the start has the reverse direction as its normal.
                hits.Add(new RaycastHit2D { collider = c, point = q, normal = t == 0 ? -dir : Dir(at - q, at - s.c), distance = t });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        // Distance along dir at which a circle of radius r starting at o first touches s (0 if already touching).
        static float Sweep(Shape s, Vector2 o, Vector2 dir, float r)
        {
            if ((o - s.Closest(o)).magnitude <= r) return 0f;
            if (dir == Vector2.zero) return float.PositiveInfinity;
            if (s.circle) return RayCircle(o, dir, s.c, s.r + r);
            // A box grown by r: two crossed rectangles and four corner circles, in the box's frame.
            var lo = s.ToLocal(o);
            var ld = Shape.Rot(dir, -s.angle);
            float t = Math.Min(RayBox(lo, ld, s.hx + r, s.hy), RayBox(lo, ld, s.hx, s.hy + r));
            for (int i = 0; i < 4; i++)
                t = Math.Min(t, RayCircle(lo, ld, new Vector2(i % 2 == 0 ? s.hx : -s.hx, i < 2 ? s.hy : -s.hy), r));
            return t;
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            var m = o - c;
            float b = m.x * d.x + m.y * d.y, k = m.x * m.x + m.y * m.y - r * r;
            if (k <= 0) return 0f;
            float disc = b * b - k;
            if (b > 0 || disc < 0) return float.PositiveInfinity;
            return -b - (float)Math.Sqrt(disc);
        }

        static float RayBox(Vector2 o, Vector2 d, float ex, float ey)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            return Slab(o.x, d.x, ex, ref tmin, ref tmax) && Slab(o.y, d.y, ey, ref tmin, ref tmax) ? tmin : float.PositiveInfinity;
        }

        static bool Slab(float o, float d, float e, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-9f) return Math.Abs(o) <= e;
            float t1 = (-e - o) / d, t2 = (e - o) / d;
            tmin = Math.Max(tmin, Math.Min(t1, t2));
            tmax = Math.Min(tmax, Math.Max(t1, t2));
            return tmin <= tmax;
        }
    }
}
