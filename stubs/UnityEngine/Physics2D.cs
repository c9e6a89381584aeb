// Stand-in for the Unity engine's 2D physics (UnityEngine): Rigidbody2D, colliders as axis-aligned boxes, contacts and trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f, mass = 1f;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        public PhysicsMaterial2D sharedMaterial;
        internal Vector2 force;
        public Rigidbody2D() { Physics2D.bodies.Add(this); }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 f)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            force += f;
        }
        /// <summary>
        /// Empty here, since this stub has no sleep state, unlike Unity, where WakeUp wakes a
        /// sleeping body.
        /// </summary>
        public void WakeUp() { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public Collider2D() { Physics2D.colliders.Add(this); }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 LocalSize => Vector2.zero;
        public Bounds bounds
        {
            get
            {
                var h = LocalSize / 2;
                var t = transform;
                var a = t.TransformPoint(offset - h); var b = t.TransformPoint(offset + h);
                var c = t.TransformPoint(new Vector2(offset.x - h.x, offset.y + h.y)); var d = t.TransformPoint(new Vector2(offset.x + h.x, offset.y - h.y));
                var min = Vector3.Min(Vector3.Min(a, b), Vector3.Min(c, d)); var max = Vector3.Max(Vector3.Max(a, b), Vector3.Max(c, d));
                return new Bounds((min + max) / 2, new Vector3(max.x - min.x, max.y - min.y, 0));
            }
        }
        internal bool Live => !destroyed && enabledRaw && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 _size = Vector2.one;
        public bool autoTiling;
        public Vector2 size
        {
            get
            {
                var sr = autoTiling ? GetComponent<SpriteRenderer>() : null;
                return sr != null && sr.drawMode != SpriteDrawMode.Simple ? sr.size : _size;
            }
            set => _size = value;
        }
        internal override Vector2 LocalSize => size;
    }

    public class CompositeCollider2D : Collider2D
    {
        /// <summary>
        /// Because Shape returns null for this type, a composite collider never blocks, touches or
        /// overlaps anything in this stub, unlike Unity, where it collides with the merged outline
        /// of its child shapes.
        /// </summary>
        internal override Vector2 LocalSize => Vector2.zero;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint2D GetContact(int i) => contacts[i];
    }

    public static class Physics2D
    {
        internal const float eps = 0.01f;
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static void Clear() { bodies.Clear(); colliders.Clear(); touching.Clear(); gravity = new Vector2(0, -9.81f); }

        internal static Bounds? Shape(Collider2D c) => c is CompositeCollider2D ? null : c.bounds;

        internal static bool Touching(Bounds a, Bounds b, float e) =>
            a.min.x <= b.max.x + e && b.min.x <= a.max.x + e && a.min.y <= b.max.y + e && b.min.y <= a.max.y + e;

        /// <summary>
        /// The angle is ignored, so the query box is always axis-aligned, unlike Unity, which
        /// rotates it; the default mask of -1 takes every layer, unlike Unity's default, which
        /// leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = -1)
        {
            var box = new Bounds(point, size);
            return colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0)
                .Where(c => Shape(c) is Bounds b && Touching(box, b, 0)).ToArray();
        }

        static bool Active(Rigidbody2D rb) => !rb.destroyed && rb.simulated && rb.gameObject.activeInHierarchy;

        internal static void Simulate(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            var live = colliders.Where(c => c.Live).ToList();
            foreach (var rb in bodies.Where(Active).ToList())
            {
                var fr = rb.constraints;
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.velocity += gravity * rb.gravityScale * dt + rb.force / rb.mass * Time.fixedDeltaTime;
                }
                rb.force = Vector2.zero;
                if ((fr & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity = new Vector2(0, rb.velocity.y);
                if ((fr & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity = new Vector2(rb.velocity.x, 0);
                if ((fr & RigidbodyConstraints2D.FreezeRotation) != 0) rb.angularVelocity = 0;
                if (rb.bodyType == RigidbodyType2D.Static) continue;
                var t = rb.transform;
                t.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0) t.rotation = Quaternion.Euler(0, 0, t.eulerAngles.z + rb.angularVelocity * dt);
                if (rb.bodyType == RigidbodyType2D.Dynamic) Resolve(rb, live);
            }
            Contacts(live);
        }

        // Pushes the body out of solid colliders along the shallower axis and stops (or bounces) it on that axis.
        static void Resolve(Rigidbody2D rb, List<Collider2D> live)
        {
            var own = live.Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToList();
            for (int pass = 0; pass < 4; pass++)
            {
                bool moved = false;
                foreach (var mine in own)
                    foreach (var other in live)
                    {
                        if (other.isTrigger || other.attachedRigidbody == rb) continue;
                        if (!(Shape(mine) is Bounds a) || !(Shape(other) is Bounds b)) continue;
                        float ox = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
                        float oy = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
                        if (ox <= 1e-5f || oy <= 1e-5f) continue;
                        float bounce = Math.Max(mine.sharedMaterial?.bounciness ?? rb.sharedMaterial?.bounciness ?? 0, other.sharedMaterial?.bounciness ?? 0);
                        var v = rb.velocity;
                        var fr = rb.constraints;
                        bool canX = (fr & RigidbodyConstraints2D.FreezePositionX) == 0, canY = (fr & RigidbodyConstraints2D.FreezePositionY) == 0;
                        if (canX && (ox < oy || !canY))
                        {
                            float s = a.center.x < b.center.x ? -1 : 1;
                            rb.transform.position += new Vector3(s * ox, 0, 0);
                            // Only bounciness changes the velocity here, and no friction acts
                            // along the other axis, unlike Unity, where a collider without a
                            // material still has a default friction of 0.4.
                            if (v.x * s < 0) v.x = -v.x * bounce;
                        }
                        else if (canY)
                        {
                            float s = a.center.y < b.center.y ? -1 : 1;
                            rb.transform.position += new Vector3(0, s * oy, 0);
                            if (v.y * s < 0) v.y = -v.y * bounce;
                        }
                        else continue;
                        rb.velocity = v;
                        moved = true;
                    }
                if (!moved) break;
            }
        }

        static bool Dynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic && Active(rb);

        static void Contacts(List<Collider2D> live)
        {
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            var withBody = live.Where(c => c.attachedRigidbody is Rigidbody2D r && Active(r)).ToList();
            foreach (var a in withBody)
                foreach (var b in live)
                {
                    if (a == b || a.attachedRigidbody == b.attachedRigidbody) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (now.ContainsKey(key)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(a.attachedRigidbody) && !Dynamic(b.attachedRigidbody)) continue;
                    if (!(Shape(a) is Bounds ba) || !(Shape(b) is Bounds bb)) continue;
                    if (trigger ? Touching(ba, bb, -1e-5f) : Touching(ba, bb, eps)) now[key] = trigger;
                }
            var old = touching;
            touching = now;
            foreach (var kv in now)
            {
                bool was = old.ContainsKey(kv.Key);
                string phase = was ? "Stay" : "Enter";
                Deliver(kv.Key.Item1, kv.Key.Item2, kv.Value, phase);
            }
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key)) Deliver(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
        }

        static void Deliver(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                Notify(a, "OnTrigger" + phase + "2D", b);
                Notify(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            Notify(a, "OnCollision" + phase + "2D", Make(a, b));
            Notify(b, "OnCollision" + phase + "2D", Make(b, a));
        }

        static Collision2D Make(Collider2D self, Collider2D other)
        {
            var sa = Shape(self) ?? self.bounds; var sb = Shape(other) ?? other.bounds;
            var a = sa.center; var b = sb.center;
            float gx = Math.Max(sa.min.x, sb.min.x) - Math.Min(sa.max.x, sb.max.x);
            float gy = Math.Max(sa.min.y, sb.min.y) - Math.Min(sa.max.y, sb.max.y);
            Vector2 normal = gx > gy ? new Vector2(a.x < b.x ? -1 : 1, 0) : new Vector2(0, a.y < b.y ? -1 : 1);
            float px = normal.x != 0 ? (normal.x < 0 ? sa.max.x : sa.min.x) : (Math.Max(sa.min.x, sb.min.x) + Math.Min(sa.max.x, sb.max.x)) / 2;
            float py = normal.y != 0 ? (normal.y < 0 ? sa.max.y : sa.min.y) : (Math.Max(sa.min.y, sb.min.y) + Math.Min(sa.max.y, sb.max.y)) / 2;
            var cp = new ContactPoint2D { point = new Vector2(px, py), normal = normal, collider = other };
            return new Collision2D { collider = other, contacts = new[] { cp } };
        }

        static void Notify(Collider2D c, string msg, object arg)
        {
            if (c.gameObject.destroyed) return;
            foreach (var mb in c.gameObject.comps.OfType<MonoBehaviour>().ToArray()) if (mb.awoken && !mb.destroyed) Engine.Send(mb, msg, arg);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject)
                foreach (var mb in rb.gameObject.comps.OfType<MonoBehaviour>().ToArray()) if (mb.awoken && !mb.destroyed) Engine.Send(mb, msg, arg);
        }
    }
}
