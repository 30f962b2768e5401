// A plain stand-in for Unity's physics: bodies move by their velocity, colliders are bounding
// spheres for triggers, and rays meet spheres, boxes and mesh bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parentT)
                    if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
                return null;
            }
        }

        // A world-space sphere around the collider, for trigger overlaps.
        internal virtual void Sphere(out Vector3 center, out float radius)
        {
            Bounds b = LocalBounds();
            center = transform.TransformPoint(b.center);
            radius = Vector3.Scale(b.extents, transform.lossyScale).magnitude;
        }

        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);

        // The ray taken into local space, against the local box; the distance stays the world one.
        internal virtual bool Raycast(Ray ray, out float distance)
        {
            Bounds b = LocalBounds();
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
            float[] mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Sphere(out Vector3 c, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Sphere(out Vector3 c, out float r);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
            distance = disc < 0f ? -1f : -b - (float)Math.Sqrt(disc);
            if (distance < 0f && disc >= 0f) distance = -b + (float)Math.Sqrt(disc);
            return distance >= 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds() => new Bounds(center, size);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override Bounds LocalBounds() => (sharedMesh ?? GetComponent<MeshFilter>().sharedMesh).bounds;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Host.Live().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        // Enabled colliders on active objects, triggers left out, as in Unity with "Queries Hit Triggers" off.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders().Where(c => !c.isTrigger))
                if (c.Raycast(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d });
            return hits.ToArray();
        }

        // Moves the bodies, then sends OnTriggerEnter and OnTriggerExit to both objects of each pair
        // that starts or stops overlapping, where one is a trigger and one has a body.
        internal static void Step(float dt)
        {
            // Bodies move only by their own velocity here: unlike Unity, this stub applies no
            // gravity from Physics.gravity and no collision response, so a moving body passes
            // straight through solid colliders.
            foreach (GameObject g in Host.Live())
                if (g.GetComponent<Rigidbody>() is Rigidbody body && body.velocity != Vector3.zero)
                    body.position += body.velocity * dt;

            List<Collider> all = Colliders();
            var spheres = all.Select(c => { c.Sphere(out Vector3 p, out float r); return (p, r); }).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.go == b.go || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.attachedRigidbody is null && b.attachedRigidbody is null) continue;
                    if (Vector3.Distance(spheres[i].p, spheres[j].p) < spheres[i].r + spheres[j].r)
                        now.Add(a.instanceId < b.instanceId ? (a, b) : (b, a));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToArray())
            {
                Host.SendToObject(a.go, "OnTriggerEnter", b);
                Host.SendToObject(b.go, "OnTriggerEnter", a);
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (a.destroyed || b.destroyed) continue;
                Host.SendToObject(a.go, "OnTriggerExit", b);
                Host.SendToObject(b.go, "OnTriggerExit", a);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // A press goes to the nearest collider under the cursor.
        internal static void MouseDown()
        {
            Camera cam = Camera.main;
            if (cam is null) return;
            // Unlike Unity, where OnMouseDown can reach triggers when Queries Hit Triggers is on,
            // this stub's press never reaches a trigger collider, because RaycastAll always leaves
            // triggers out.
            RaycastHit[] hits = RaycastAll(cam.ScreenPointToRay(Input.mousePosition), Mathf.Infinity);
            if (hits.Length == 0) return;
            Collider nearest = hits.OrderBy(h => h.distance).First().collider;
            foreach (MonoBehaviour b in nearest.go.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabled) Host.Send(b, "OnMouseDown");
        }
    }
}
