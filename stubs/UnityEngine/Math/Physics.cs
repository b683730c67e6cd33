// Stand-in for UnityEngine.Physics, RaycastHit, Collider, BoxCollider and SphereCollider (engine): ray tests against box and sphere colliders only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Carries only the collider and distance in this stub, whereas Unity's RaycastHit also reports
    /// the hit point, normal and more.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider hitCollider;
        internal float hitDistance;

        public Collider collider { get { return hitCollider; } }
        public float distance { get { return hitDistance; } }
        public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float d;
            if (!enabled || !gameObject.activeInHierarchy || !Intersect(ray, out d) || d > maxDistance)
            {
                return false;
            }
            hitInfo.hitCollider = this;
            hitInfo.hitDistance = d;
            return true;
        }

        // Distance along the ray to the entry point; a ray starting inside hits nothing, as in the engine.
        internal virtual bool Intersect(Ray ray, out float distance)
        {
            // Collider types other than the box and sphere here never report a hit, unlike Unity,
            // where every collider shape can be hit.
            distance = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        // Slab test in the collider's local space, so position, rotation and scale all count.
        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] lo = { o.x, o.y, o.z };
            float[] ld = { d.x, d.y, d.z };
            float[] c = { center.x, center.y, center.z };
            float[] h = { Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float min = c[i] - h[i], max = c[i] + h[i];
                if (Math.Abs(ld[i]) < 1e-9f)
                {
                    if (lo[i] < min || lo[i] > max)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min - lo[i]) / ld[i], t2 = (max - lo[i]) / ld[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < tmin || tmin < 0f)
            {
                return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (Vector3.Dot(oc, oc) - r * r);
            if (disc < 0f)
            {
                return false;
            }
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            distance = t;
            return true;
        }
    }

    public static class Physics
    {
        // Objects have no layers here: every collider counts as layer 0 ("Default").
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit hit in Hits(ray, maxDistance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Hits(ray, float.PositiveInfinity, -1).ToArray();
        }

        static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if ((layerMask & 1) == 0)
            {
                return hits;
            }
            foreach (Object o in Engine.FindObjects(typeof(Collider)))
            {
                RaycastHit hit;
                if (((Collider)o).Raycast(ray, out hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }
            return hits;
        }
    }

    public static class RectTransformUtility
    {
        // The rectangle's world corners are read as screen pixels (a screen-space canvas); the camera is not used.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Rect r = rect.rect;
            Vector3 a = rect.TransformPoint(new Vector3(r.x, r.y, 0f));
            Vector3 b = rect.TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            return screenPoint.x >= Math.Min(a.x, b.x) && screenPoint.x <= Math.Max(a.x, b.x)
                && screenPoint.y >= Math.Min(a.y, b.y) && screenPoint.y <= Math.Max(a.y, b.y);
        }
    }
}
