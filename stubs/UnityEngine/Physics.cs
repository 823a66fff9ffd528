// Stand-in for the Unity engine (not Unity itself): plain physics with no solver. Box and sphere
// colliders are world boxes and spheres (rotation ignored); rigidbodies move by their velocity, fall
// under gravity and rest on a collider below; touching pairs raise OnCollisionEnter/Stay/Exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal bool Live { get { return enabled && Alive(this) && gameObject.activeInHierarchy && !gameObject.isPrefab; } }
        internal Vector3 WorldCenter { get { return transform.position + Vector3.Scale(transform.lossyScale, center); } }
        internal Rigidbody Body
        {
            get { for (Transform t = transform; t != null; t = t.parent) { var b = t.gameObject.GetComponent<Rigidbody>(); if (b != null) return b; } return null; }
        }

        /// <summary>The closest point of the collider to p (p itself when inside).</summary>
        internal abstract Vector3 ClosestPoint(Vector3 p);
        /// <summary>Distance along a ray to the collider grown by radius, or -1; 0 when the start is inside.</summary>
        internal abstract float Cast(Vector3 origin, Vector3 dir, float radius);
        internal abstract Vector3 Min { get; }
        internal abstract Vector3 Max { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        Vector3 Half { get { Vector3 s = Vector3.Scale(transform.lossyScale, size); return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2; } }
        internal override Vector3 Min { get { return WorldCenter - Half; } }
        internal override Vector3 Max { get { return WorldCenter + Half; } }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 lo = Min, hi = Max;
            return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
        }

        internal override float Cast(Vector3 o, Vector3 d, float radius)
        {
            Vector3 r = Vector3.one * radius, lo = Min - r, hi = Max + r;
            float tmin = 0, tmax = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (os[i] < los[i] || os[i] > his[i]) return -1; continue; }
                float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override Vector3 Min { get { return WorldCenter - Vector3.one * WorldRadius; } }
        internal override Vector3 Max { get { return WorldCenter + Vector3.one * WorldRadius; } }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 d = p - WorldCenter;
            return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
        }

        internal override float Cast(Vector3 o, Vector3 d, float radius)
        {
            float R = WorldRadius + radius;
            Vector3 m = o - WorldCenter;
            float b = Vector3.Dot(m, d), c = m.sqrMagnitude - R * R;
            if (c <= 0) return 0;
            if (b > 0) return -1;
            float disc = b * b - c;
            return disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112, FreezeAll = 126 }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Physics.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Physics.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal const float fixedDeltaTime = 0.02f;
        const float touch = 0.02f;
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Live(int mask)
        {
            // Trigger colliders are always left out of every query here, whereas Unity's queries
            // hit triggers by default.
            return EngineHost.colliders.Where(c => c.Live && !c.isTrigger && (mask & (1 << c.gameObject.layer)) != 0).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            // The mask -1 includes every layer, whereas Unity's default raycast mask leaves out
            // the Ignore Raycast layer.
            return Cast(origin, 0, direction, out hit, maxDistance, -1);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            return Cast(origin, 0, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, 0, direction, out _, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Cast(origin, radius, direction, out hit, maxDistance, -1);
        }

        /// <summary>The nearest hit along the way; a collider that holds the start is skipped.</summary>
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int mask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Live(mask))
            {
                float t = c.Cast(origin, d, radius);
                if (t <= 0 || t > maxDistance || t >= best) continue;
                best = t;
                Vector3 at = origin + d * t;
                hit = new RaycastHit { collider = c, distance = t, point = radius > 0 ? c.ClosestPoint(at) : at };
            }
            return hit.collider != null;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live(-1))
            {
                float t = c.Cast(origin, d, radius);
                if (t < 0 || t > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, distance = t, point = t == 0 ? Vector3.zero : c.ClosestPoint(origin + d * t) });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Live(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        /// <summary>Moves the bodies one frame, then raises the collision messages.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            var live = EngineHost.colliders.Where(c => c.Live && !c.isTrigger).ToList();
            var bodyOf = live.ToDictionary(c => c, c => c.Body);
            foreach (Rigidbody body in bodyOf.Values.Where(b => b != null && !b.isKinematic).Distinct().ToList())
            {
                Vector3 v = body.velocity;
                if (body.useGravity) v += gravity * dt;
                // Only FreezePositionY is honoured; FreezePositionX and FreezePositionZ do not
                // stop movement here, whereas Unity freezes those axes too.
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                body.transform.position += v * dt;
                var own = live.Where(c => bodyOf[c] == body).ToList();
                if (v.y <= 0 && own.Count > 0)
                {
                    float bottom = own.Min(c => c.Min.y);
                    float? rest = null;
                    foreach (Collider other in live)
                    {
                        if (bodyOf[other] == body) continue;
                        Vector3 lo = other.Min, hi = other.Max;
                        if (!own.Any(c => c.Min.x < hi.x && lo.x < c.Max.x && c.Min.z < hi.z && lo.z < c.Max.z)) continue;
                        // Rests on a top it has reached this frame, or on one its middle is still above.
                        bool above = own.Any(c => c.WorldCenter.y >= hi.y);
                        if (hi.y >= bottom - touch && (hi.y <= bottom - v.y * dt + touch || above)) rest = Math.Max(rest ?? hi.y, hi.y);
                    }
                    if (rest.HasValue)
                    {
                        body.transform.position += Vector3.up * Math.Max(0, rest.Value - bottom);
                        v.y = 0;
                    }
                }
                body.velocity = v;
            }

            var boxes = live.Select(c => (c, bodyOf[c], c.Min, c.Max)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i]; var b = boxes[j];
                    // Any pair that is not two static colliders and not one body's own colliders
                    // is reported, so a kinematic body touching a static collider gets collision
                    // messages here, whereas Unity needs at least one non-kinematic rigidbody.
                    if ((a.Item2 == null && b.Item2 == null) || a.Item2 == b.Item2) continue;
                    if (a.Item3.x <= b.Item4.x + touch && b.Item3.x <= a.Item4.x + touch && a.Item3.y <= b.Item4.y + touch
                        && b.Item3.y <= a.Item4.y + touch && a.Item3.z <= b.Item4.z + touch && b.Item3.z <= a.Item4.z + touch)
                        now.Add((a.Item1, b.Item1));
                }
            foreach (var pair in now) Send(pair, contacts.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter");
            foreach (var pair in contacts.ToList())
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live) Send(pair, "OnCollisionExit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Send((Collider, Collider) pair, string message)
        {
            Notify(pair.Item1, pair.Item2, message);
            Notify(pair.Item2, pair.Item1, message);
        }

        static void Notify(Collider self, Collider other, string message)
        {
            if (!Object.Alive(self) || !Object.Alive(other)) return;
            var collision = new Collision { collider = other };
            // Messages reach only scripts on the collider's own object here, whereas Unity also
            // sends them to the scripts on the object of the rigidbody that the collider belongs
            // to.
            foreach (Component c in self.gameObject.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken) EngineHost.Call(mb, message, collision);
        }
    }
}
