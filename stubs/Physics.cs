// Stand-in for Unity's physics, plainly: each fixed step moves every Rigidbody by its velocity (no
// gravity, no push-back), sphere and box colliders (box axis-aligned, scale ignored) send
// OnTriggerEnter or OnCollisionEnter when they start to overlap, and Raycast finds the nearest hit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        /// <summary>
        /// The velocity changes at once here, so a read straight after the call already shows it;
        /// in Unity a force is only applied to the velocity at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force * (Time.deltaTime / mass); }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        internal Vector3 worldCenter { get { return transform.position + center; } }
        internal abstract Vector3 Closest(Vector3 p);
        internal abstract bool Ray(Vector3 origin, Vector3 dir, out float distance);

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() != null)
                        return t.GetComponent<Rigidbody>();
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - worldCenter;
            return d.magnitude <= radius ? p : worldCenter + d.normalized * radius;
        }
        internal override bool Ray(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 oc = origin - worldCenter;
            float b = Vector3.Dot(oc, dir);
            float disc = b * b - (oc.sqrMagnitude - radius * radius);
            distance = -b - Mathf.Sqrt(Math.Max(disc, 0f));
            return disc >= 0f && distance > 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        Vector3 min { get { return worldCenter - size / 2f; } }
        Vector3 max { get { return worldCenter + size / 2f; } }
        internal override Vector3 Closest(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
        internal override bool Ray(Vector3 origin, Vector3 dir, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        far = -1f;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near > 0f;
        }

        // The way out of the box for a point inside it: along the axis with the least depth.
        internal Vector3 Out(Vector3 p)
        {
            Vector3 d = p - worldCenter;
            float[] depth = { size.x / 2f - Math.Abs(d.x), size.y / 2f - Math.Abs(d.y), size.z / 2f - Math.Abs(d.z) };
            int axis = Array.IndexOf(depth, depth.Min());
            return axis == 0 ? new Vector3(Math.Sign(d.x) >= 0 ? 1 : -1, 0, 0) : axis == 1 ? new Vector3(0, Math.Sign(d.y) >= 0 ? 1 : -1, 0) : new Vector3(0, 0, Math.Sign(d.z) >= 0 ? 1 : -1);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        // A pair whose trigger state changes while it overlaps makes a new contact, as in Unity.
        static HashSet<(Collider, Collider, bool)> touching = new HashSet<(Collider, Collider, bool)>();

        static Collider[] Active()
        {
            return UnityPlayer.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToArray();
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is BoxCollider boxA && b is BoxCollider boxB)
                return Boxes(boxA, boxB);
            var sphere = (SphereCollider)(a is SphereCollider ? a : b);
            Collider other = sphere == (object)a ? b : a;
            return Vector3.Distance(other.Closest(sphere.worldCenter), sphere.worldCenter) <= sphere.radius;
        }

        static bool Boxes(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.worldCenter - b.worldCenter, s = (a.size + b.size) / 2f;
            return Math.Abs(d.x) <= s.x && Math.Abs(d.y) <= s.y && Math.Abs(d.z) <= s.z;
        }

        // The contact normal points from the other collider to this one.
        static Vector3 Normal(Collider self, Collider other)
        {
            Vector3 c = self.worldCenter;
            if (self is SphereCollider && other is SphereCollider)
                return (c - other.worldCenter).normalized;
            if (self is BoxCollider && other is SphereCollider)
                return -Normal(other, self);
            Vector3 away = c - other.Closest(c);
            return self is SphereCollider && away.sqrMagnitude > 1e-8f ? away.normalized : ((BoxCollider)other).Out(c);
        }

        internal static void Step()
        {
            foreach (Rigidbody body in UnityPlayer.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
                body.transform.position += body.velocity * Time.deltaTime;
            Collider[] colliders = Active();
            var now = new HashSet<(Collider, Collider, bool)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !Overlap(a, b))
                        continue;
                    var pair = (a, b, a.isTrigger || b.isTrigger);
                    now.Add(pair);
                    if (!touching.Contains(pair) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                        Enter(a, b);
                }
            touching = now;
        }

        /// <summary>
        /// Only the Enter messages exist in this stub: a pair that stays in contact or separates
        /// sends nothing, unlike Unity, which also sends the Stay and Exit messages for triggers
        /// and collisions.
        /// </summary>
        static void Enter(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                UnityPlayer.SendAll(a.gameObject, "OnTriggerEnter", b);
                UnityPlayer.SendAll(b.gameObject, "OnTriggerEnter", a);
                return;
            }
            var toA = new Collision { collider = b, contacts = new[] { new ContactPoint { point = b.Closest(a.worldCenter), normal = Normal(a, b) } } };
            var toB = new Collision { collider = a, contacts = new[] { new ContactPoint { point = a.Closest(b.worldCenter), normal = Normal(b, a) } } };
            UnityPlayer.SendAll(a.gameObject, "OnCollisionEnter", toA);
            UnityPlayer.SendAll(b.gameObject, "OnCollisionEnter", toB);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 dir = direction.normalized;
            foreach (Collider c in Active())
                if (c.Ray(origin, dir, out float distance) && distance <= maxDistance && distance < hitInfo.distance)
                {
                    Vector3 point = origin + dir * distance;
                    hitInfo = new RaycastHit { collider = c, point = point, distance = distance, normal = c is BoxCollider box ? box.Out(point) : (point - c.worldCenter).normalized };
                }
            return hitInfo.collider != null;
        }
    }
}
