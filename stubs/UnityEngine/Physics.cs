// Stand-in for the Unity engine (plain, written for this project): rigidbodies that integrate
// velocity and forces, box and sphere colliders with world bounds, the trigger and collision
// messages between overlapping colliders, and ray, line and sphere queries against them. No
// contact response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    public class PhysicMaterial : Object { }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float drag, angularDrag = 0.05f, mass = 1;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        bool sleeping;
        Vector3 force, torque;

        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            sleeping = false;
            if (mode == ForceMode.Force) force += f / mass;
            else if (mode == ForceMode.Acceleration) force += f;
            else if (mode == ForceMode.Impulse) velocity += f / mass;
            else velocity += f;
        }
        public void AddTorque(Vector3 t) { sleeping = false; torque += t / mass; }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
        public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }

        internal void Step(float dt)
        {
            if (isKinematic || sleeping) { force = torque = Vector3.zero; return; }
            if (useGravity) force += Physics.gravity;
            velocity = (velocity + force * dt) * Mathf.Clamp01(1 - drag * dt);
            angularVelocity = (angularVelocity + torque * dt) * Mathf.Clamp01(1 - angularDrag * dt);
            force = torque = Vector3.zero;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            Vector3 spin = angularVelocity * (dt * Mathf.Rad2Deg);
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) spin.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) spin.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) spin.z = 0;
            transform.position += velocity * dt;
            if (spin.sqrMagnitude > 0) transform.rotation = Quaternion.Euler(spin) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        bool isEnabled = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public bool isTrigger;
        public PhysicMaterial material;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
                return null;
            }
        }
        // As in the engine, a ray that starts inside a collider does not hit it.
        internal virtual bool Hit(Ray ray, out float distance)
        {
            Bounds b = bounds;
            distance = 0;
            return !b.Contains(ray.origin) && b.IntersectRay(ray, out distance);
        }
        internal bool Live { get { return isEnabled && gameObject != null && gameObject.inScene && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal float worldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * worldRadius * 2); } }
        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 c = transform.TransformPoint(center), o = ray.origin - c;
            float r = worldRadius, b = Vector3.Dot(o, ray.direction), q = o.sqrMagnitude - r * r, disc = b * b - q;
            distance = 0;
            if (q <= 0) return false;
            if (disc < 0 || b > 0) return false;
            distance = -b - Mathf.Sqrt(disc);
            return true;
        }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<long> contacts = new HashSet<long>();
        const int IgnoreRaycast = 2;

        static IEnumerable<Collider> All()
        {
            return Engine.scene.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live && !c.destroyed);
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.scene.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
                rb.Step(dt);
            Collider[] all = All().ToArray();
            var touching = new HashSet<long>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || !Overlap(a, b)) continue;
                    long key = Math.Min(a.id, b.id) * 100000000L + Math.Max(a.id, b.id);
                    touching.Add(key);
                    bool first = !contacts.Contains(key);
                    if (a.isTrigger || b.isTrigger)
                    {
                        Tell(a, b, first ? "OnTriggerEnter" : "OnTriggerStay", b);
                        Tell(b, a, first ? "OnTriggerEnter" : "OnTriggerStay", a);
                    }
                    else if (first)
                    {
                        // Only the first step of a contact between two non-trigger colliders sends
                        // anything here, OnCollisionEnter. Unity also sends OnCollisionStay while
                        // the colliders touch and OnCollisionExit when they part. This stub sends
                        // neither of those.
                        Vector3 va = ra == null ? Vector3.zero : ra.velocity, vb = rb == null ? Vector3.zero : rb.velocity;
                        Tell(a, b, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = vb - va });
                        Tell(b, a, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = va - vb });
                    }
                }
            foreach (long key in contacts.Except(touching).ToArray())
            {
                Collider a = Find(all, (int)(key / 100000000L)), b = Find(all, (int)(key % 100000000L));
                if (a != null && b != null && (a.isTrigger || b.isTrigger)) { Tell(a, b, "OnTriggerExit", b); Tell(b, a, "OnTriggerExit", a); }
            }
            contacts = touching;
        }

        static Collider Find(Collider[] all, int id) { return all.FirstOrDefault(c => c.id == id); }

        static void Tell(Collider self, Collider other, string message, object arg)
        {
            if (self.destroyed || other.destroyed) return;
            Engine.SendToObject(self.gameObject, message, arg);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Engine.SendToObject(rb.gameObject, message, arg);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                float r = sa.worldRadius + sb.worldRadius;
                return (sa.bounds.center - sb.bounds.center).sqrMagnitude <= r * r;
            }
            if (a is SphereCollider s1) return b.bounds.SqrDistance(s1.bounds.center) <= s1.worldRadius * s1.worldRadius;
            if (b is SphereCollider s2) return a.bounds.SqrDistance(s2.bounds.center) <= s2.worldRadius * s2.worldRadius;
            return a.bounds.Intersects(b.bounds);
        }

        static RaycastHit[] Hits(Ray ray, float maxDistance, float radius, bool everything)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in All())
            {
                if (!everything && c.gameObject.layer == IgnoreRaycast) continue;
                float d;
                bool hit;
                if (radius > 0)
                {
                    Bounds b = c.bounds;
                    // The sphere is swept as a box. Each collider's bounds grow by the radius on
                    // every side, and the ray is tested against that grown box. Near a box's
                    // corners this reports hits sooner than Unity's true sphere sweep. A sphere
                    // collider also counts here as its bounding box.
                    b.size += Vector3.one * radius * 2;
                    hit = b.IntersectRay(ray, out d);
                }
                else hit = c.Hit(ray, out d);
                if (hit && d <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            }
            return hits.ToArray();
        }

        internal static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, bool everything)
        {
            RaycastHit[] hits = Hits(ray, maxDistance, 0, everything);
            hit = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, false); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, false); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(new Ray(origin, direction), out hit); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) { return Raycast(new Ray(start, end - start), out hit, (end - start).magnitude); }
        // The engine promises no order for these hits; they come farthest first, and of two met at
        // once, the one whose centre is farther from the ray first.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance)
        {
            return Hits(ray, distance, radius, false).OrderByDescending(h => h.distance)
                .ThenByDescending(h => Vector3.Cross(ray.direction, h.collider.bounds.center - ray.origin).magnitude).ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Each collider is tested by its bounds box, not its own shape as in Unity. So a query
            // sphere that reaches the corner of a sphere collider's box counts as overlapping
            // here, even if it misses the sphere itself.
            return All().Where(c => c.gameObject.layer != IgnoreRaycast && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
        /// <summary>
        /// Only the built-in layer names in this table are known. Any layer name a project defines
        /// gives -1 here, whereas Unity gives that layer's index.
        /// </summary>
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }
}
