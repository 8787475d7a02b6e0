// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    /// <summary>Integrates velocity (gravity times gravityScale unless kinematic); a moving body stops at a solid collider.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public float mass = 1f;
        [NonSerialized] internal Vector2 pendingForce;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity = velocity + force / mass;
            else pendingForce = pendingForce + force;
        }
    }

    /// <summary>Box and circle colliders as axis-aligned boxes taken from the transform.</summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal abstract Vector2 LocalSize { get; }

        /// <summary>
        /// Rotation is ignored here: the box keeps its local size, and only scale and position
        /// apply. Unity's bounds enclose the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var center = transform.TransformPoint(offset);
                var size = LocalSize;
                return new Bounds(new Vector3(center.x, center.y, 0), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal bool Live { get { return enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }

        public bool IsTouching(Collider2D other)
        {
            return other != null && Live && other.Live && Physics2D.Touching(bounds, other.bounds);
        }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int n = 0;
            foreach (var c in Physics2D.Colliders())
            {
                if (n >= results.Length) break;
                if (c == this || (!contactFilter.useTriggers && c.isTrigger)) continue;
                if (contactFilter.useLayerMask && ((1 << c.gameObject.layer) & contactFilter.layerMask) == 0) continue;
                if (Physics2D.Overlap(bounds, c.bounds)) results[n++] = c;
            }
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 LocalSize { get { return size; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize { get { return new Vector2(radius * 2, radius * 2); } }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public ContactFilter2D NoFilter()
        {
            useTriggers = true; useLayerMask = false;
            return this;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        const float ContactSkin = 0.02f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static void Reset() { contacts.Clear(); }

        internal static List<Collider2D> Colliders()
        {
            return Host.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
        }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        internal static bool Touching(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x + ContactSkin && b.min.x <= a.max.x + ContactSkin
                && a.min.y <= b.max.y + ContactSkin && b.min.y <= a.max.y + ContactSkin;
        }

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var bodies = Host.LiveObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList();
            foreach (var body in bodies) Move(body, dt, colliders);
            SendContacts(colliders);
        }

        static void Move(Rigidbody2D body, float dt, List<Collider2D> colliders)
        {
            if (!body.isKinematic)
                body.velocity = body.velocity + gravity * (body.gravityScale * dt) + body.pendingForce * (dt / body.mass);
            body.pendingForce = Vector2.zero;
            var delta = body.velocity * dt;
            if (delta.x == 0 && delta.y == 0) return;
            var own = body.GetComponentsInChildren<Collider2D>().Where(c => !c.isTrigger).ToList();
            var solids = body.isKinematic ? new List<Collider2D>() : colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body).ToList();
            MoveAxis(body, own, solids, new Vector3(delta.x, 0, 0), true);
            MoveAxis(body, own, solids, new Vector3(0, delta.y, 0), false);
        }

        static void MoveAxis(Rigidbody2D body, List<Collider2D> own, List<Collider2D> solids, Vector3 step, bool xAxis)
        {
            if (step.x == 0 && step.y == 0) return;
            body.transform.position = body.transform.position + step;
            foreach (var mine in own)
            {
                foreach (var other in solids)
                {
                    var a = mine.bounds; var b = other.bounds;
                    if (!Overlap(a, b)) continue;
                    Vector3 back;
                    if (xAxis) back = new Vector3(step.x > 0 ? b.min.x - a.max.x : b.max.x - a.min.x, 0, 0);
                    else back = new Vector3(0, step.y > 0 ? b.min.y - a.max.y : b.max.y - a.min.y, 0);
                    body.transform.position = body.transform.position + back;
                    body.velocity = xAxis ? new Vector2(0, body.velocity.y) : new Vector2(body.velocity.x, 0);
                }
            }
        }

        static void SendContacts(List<Collider2D> colliders)
        {
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i]; var b = colliders[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool hit = trigger ? Overlap(a.bounds, b.bounds) : Touching(a.bounds, b.bounds);
                    if (hit) now[(a, b)] = trigger;
                }
            foreach (var pair in now)
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, contacts.ContainsKey(pair.Key) ? "Stay2D" : "Enter2D");
            foreach (var pair in contacts.Where(p => !now.ContainsKey(p.Key)).ToList())
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit2D");
            contacts.Clear();
            foreach (var pair in now) contacts[pair.Key] = pair.Value;
        }

        static void Notify(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                Send(a, "OnTrigger" + phase, b);
                Send(b, "OnTrigger" + phase, a);
                return;
            }
            Send(a, "OnCollision" + phase, MakeCollision(a, b));
            Send(b, "OnCollision" + phase, MakeCollision(b, a));
        }

        static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            var x = self.bounds; var y = other.bounds;
            var point = new Vector2((Mathf.Max(x.min.x, y.min.x) + Mathf.Min(x.max.x, y.max.x)) / 2,
                (Mathf.Max(x.min.y, y.min.y) + Mathf.Min(x.max.y, y.max.y)) / 2);
            // There is only one contact, at the middle of the bounds overlap. Unity reports the
            // solver's contact points, often more than one.
            return new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = point, collider = other } } };
        }

        static void Send(Collider2D receiver, string message, object arg)
        {
            if (receiver.destroyed || receiver.gameObject == null || !receiver.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { receiver.gameObject };
            var body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) mb.Send(message, arg);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, float.PositiveInfinity, ~0);
        }

        /// <summary>
        /// The default mask ~0 hits every layer. Unity's default, DefaultRaycastLayers, leaves out
        /// the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = ~0)
        {
            var dir = direction.normalized;
            RaycastHit2D best = default(RaycastHit2D);
            float bestT = distance;
            foreach (var c in Colliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                var b = c.bounds;
                if (!RayBox(origin, dir, b, out float t) || t > bestT) continue;
                if (best.collider != null && t == bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + dir * t };
            }
            return best;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = ~0)
        {
            return Raycast(start, end - start, Vector2.Distance(start, end), layerMask);
        }

        static bool RayBox(Vector2 o, Vector2 d, Bounds b, out float t)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            t = 0;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(da) < 1e-9f) { if (oa < lo || oa > hi) return false; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            t = tmin;
            return true;
        }
    }
}
