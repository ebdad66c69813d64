// Stand-in for the Unity engine, written for this project: 2D colliders and rigidbodies with overlap
// detection (trigger and collision callbacks, point raycasts) and the orthographic Camera. No forces
// or collision response are simulated: bodies move only where the scripts put them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // The rigidbody on this object or the nearest ancestor with one.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb) return rb;
                }
                return null;
            }
        }
        internal Vector2 Center => transform.TransformPoint(offset);
        // Axis-aligned world bounds (a rotated box gives the box around it).
        public abstract Bounds bounds { get; }
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var rot = transform.rotation;
                Vector3 ax = rot * new Vector3(size.x * s.x / 2, 0, 0), ay = rot * new Vector3(0, size.y * s.y / 2, 0);
                var half = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x), Math.Abs(ax.y) + Math.Abs(ay.y), 0);
                return new Bounds(Center, half * 2);
            }
        }
        public override bool OverlapPoint(Vector2 p)
        {
            var b = bounds;
            return Math.Abs(p.x - b.center.x) <= b.extents.x && Math.Abs(p.y - b.center.y) <= b.extents.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override Bounds bounds => new Bounds(Center, new Vector3(WorldRadius * 2, WorldRadius * 2, 0));
        public override bool OverlapPoint(Vector2 p) => Vector2.Distance(p, Center) <= WorldRadius;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        // The rigidbody's transform when the collider has one, else the collider's own.
        public Transform transform => collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform);
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // Pairs overlapping at the last check: key = (lower instance id, higher instance id).
        static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in EngineHost.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider2D col && col.enabled && !col.destroyed) list.Add(col);
            return list;
        }

        // Only a collider containing the point is reported (the scripts cast with a zero direction);
        // among several, the one nearest the camera (lowest z), then the earliest created.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null;
            foreach (var c in Colliders())
                if (c.OverlapPoint(origin) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return new RaycastHit2D { collider = best, point = origin };
        }

        internal static void Reset() => contacts.Clear();

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.Center, cb.Center) < ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D) (a, b) = (b, a);
            var ba = a.bounds;
            if (b is CircleCollider2D c)
            {
                Vector2 p = c.Center;
                float dx = Math.Max(Math.Abs(p.x - ba.center.x) - ba.extents.x, 0), dy = Math.Max(Math.Abs(p.y - ba.center.y) - ba.extents.y, 0);
                return dx * dx + dy * dy < c.WorldRadius * c.WorldRadius;
            }
            var bb = b.bounds;
            return Math.Abs(ba.center.x - bb.center.x) < ba.extents.x + bb.extents.x && Math.Abs(ba.center.y - bb.center.y) < ba.extents.y + bb.extents.y;
        }

        // Run once a frame: Enter/Stay/Exit callbacks for trigger pairs (one a trigger, one with a
        // rigidbody) and collision pairs (neither a trigger, one with a rigidbody).
        internal static void Simulate()
        {
            var cols = Colliders();
            var bodies = new Rigidbody2D[cols.Count];
            for (int i = 0; i < cols.Count; i++) bodies[i] = cols[i].attachedRigidbody;
            var now = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (bodies[i] == null && bodies[j] == null) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
                    now[key] = (a, b, a.isTrigger || b.isTrigger);
                }
            var old = contacts;
            contacts = now;
            foreach (var kv in now)
                Send(kv.Value.Item1, kv.Value.Item2, kv.Value.Item3, old.ContainsKey(kv.Key) ? "Stay" : "Enter");
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key) && kv.Value.a && kv.Value.b) Send(kv.Value.a, kv.Value.b, kv.Value.trigger, "Exit");
        }

        static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            var message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Deliver(a, b, trigger, message);
            Deliver(b, a, trigger, message);
        }

        // Sent to every MonoBehaviour of the collider's object (and of its rigidbody's object), disabled
        // ones too, as the engine does.
        static void Deliver(Collider2D self, Collider2D other, bool trigger, string message)
        {
            object arg = trigger ? other : new Collision2D { collider = other };
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour m && !m.destroyed && go.activeInHierarchy) EngineHost.Call(m, message, arg);
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        // The enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.objects)
                    if (!go.destroyed && go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }
        public float aspect => (float)Screen.width / Screen.height;

        // Screen pixels (origin bottom left) to world units; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            var local = new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(local.x / unit + Screen.width / 2f, local.y / unit + Screen.height / 2f, local.z);
        }
    }
}
