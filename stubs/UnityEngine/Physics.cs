// Stand-in for the Unity engine: Collider, BoxCollider, Physics raycasts and the orthographic Camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component { public bool enabled = true; public bool isTrigger; }
    public class BoxCollider : Collider { public Vector3 center = Vector3.zero, size = Vector3.one; }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (var g in Engine.SceneObjects)
            {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (var b in g.GetComponents<BoxCollider>())
                    if (b.enabled && Hit(b, origin, dir, out var h) && h.distance <= maxDistance) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(origin, direction, maxDistance, layerMask).Length > 0;

        // OnTriggerEnter/OnTriggerExit(Collider) to both sides while an enabled trigger box starts or stops overlapping another enabled box
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        internal static void Triggers()
        {
            var boxes = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled).ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (var a in boxes.Where(b => b.isTrigger))
                foreach (var b in boxes)
                    if (a != b && !now.Contains((b, a)) && Overlap(a, b)) now.Add((a, b));
            foreach (var p in now.Where(p => !touching.Contains(p))) { p.Item1.gameObject.SendMessage("OnTriggerEnter", p.Item2, SendMessageOptions.DontRequireReceiver); p.Item2.gameObject.SendMessage("OnTriggerEnter", p.Item1, SendMessageOptions.DontRequireReceiver); }
            foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) { p.Item1.gameObject.SendMessage("OnTriggerExit", p.Item2, SendMessageOptions.DontRequireReceiver); p.Item2.gameObject.SendMessage("OnTriggerExit", p.Item1, SendMessageOptions.DontRequireReceiver); }
            touching = now;
        }
        // separating axes of two oriented boxes
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] ua = Axes(a), ub = Axes(b), axes = ua.Concat(ub).Concat(ua.SelectMany(x => ub.Select(y => Vector3.Cross(x, y)))).Where(v => v.sqrMagnitude > 1e-9f).ToArray();
            Vector3 d = b.transform.TransformPoint(b.center) - a.transform.TransformPoint(a.center);
            return axes.All(ax => Mathf.Abs(Vector3.Dot(d, ax)) <= Extent(a, ua, ax) + Extent(b, ub, ax));
        }
        static Vector3[] Axes(BoxCollider b) => new[] { b.transform.rotation * Vector3.right, b.transform.rotation * Vector3.up, b.transform.rotation * Vector3.forward };
        static float Extent(BoxCollider b, Vector3[] u, Vector3 ax)
        {
            var s = b.transform.lossyScale; float r = 0;
            for (int i = 0; i < 3; i++) r += Mathf.Abs(Vector3.Dot(u[i], ax)) * Mathf.Abs(b.size[i] * s[i]) / 2f;
            return r;
        }

        // the ray in the box's own space (position, rotation, lossy scale); a ray starting inside the box does not hit it, as in PhysX
        static bool Hit(BoxCollider b, Vector3 origin, Vector3 dir, out RaycastHit hit)
        {
            hit = default;
            var t = b.transform; var inv = Quaternion.Inverse(t.rotation); var s = t.lossyScale;
            for (int i = 0; i < 3; i++) if (Mathf.Abs(s[i]) < 1e-6f) s[i] = 1e-6f;
            Vector3 o = inv * (origin - t.position), d = inv * dir;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i] / s[i], di = d[i] / s[i], lo = b.center[i] - Mathf.Abs(b.size[i]) / 2f, hi = b.center[i] + Mathf.Abs(b.size[i]) / 2f;
                if (Mathf.Abs(di) < 1e-12f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0f) return false;
            var n = Vector3.zero; n[axis] = -Mathf.Sign(d[axis] / s[axis]);
            hit = new RaycastHit { collider = b, distance = tmin, point = origin + dir * tmin, normal = (t.rotation * n).normalized };
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public static Camera[] allCameras => Engine.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
        public static Camera main { get { var all = allCameras; return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault(); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            return transform.position + transform.rotation * new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / w + 1f) / 2f * Screen.width, (l.y / h + 1f) / 2f * Screen.height, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
    }
}
