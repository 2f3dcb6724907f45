// Stand-in for the Unity engine (2D physics: colliders, rigidbodies, queries, trigger and mouse messages): written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // World shapes use the transform's position and lossy scale; rotation is ignored (boxes stay axis-aligned).
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> All = new List<Collider2D>();
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 c, h; // world centre and half extents (h.x = radius for circles)
        internal Rigidbody2D rb;

        internal override void OnAddedInternal() { base.OnAddedInternal(); All.Add(this); }
        internal override void OnDestroyInternal() { base.OnDestroyInternal(); All.Remove(this); }

        internal bool Live => enabled && gameObject.activeInHierarchy;
        internal virtual bool Circle => false;
        internal abstract Vector2 LocalCentre { get; }
        internal abstract Vector2 LocalHalf { get; }

        internal void UpdateShape()
        {
            var s = transform.lossyScale;
            var lc = LocalCentre + offset;
            c = transform.TransformPoint(new Vector3(lc.x, lc.y, 0));
            var lh = LocalHalf;
            h = Circle ? Vector2.one * lh.x * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) : new Vector2(lh.x * Mathf.Abs(s.x), lh.y * Mathf.Abs(s.y));
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody2D>(); if (r != null) return r; }
                return null;
            }
        }


        internal bool Contains(Vector2 p)
        {
            var d = p - c;
            return Circle ? d.sqrMagnitude <= h.x * h.x : Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y;
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.Circle && b.Circle) { var r = a.h.x + b.h.x; return (a.c - b.c).sqrMagnitude <= r * r; }
            if (!a.Circle && !b.Circle) return Mathf.Abs(a.c.x - b.c.x) <= a.h.x + b.h.x && Mathf.Abs(a.c.y - b.c.y) <= a.h.y + b.h.y;
            var box = a.Circle ? b : a; var cir = a.Circle ? a : b;
            var q = new Vector2(Mathf.Clamp(cir.c.x, box.c.x - box.h.x, box.c.x + box.h.x), Mathf.Clamp(cir.c.y, box.c.y - box.h.y, box.c.y + box.h.y));
            return (q - cir.c).sqrMagnitude <= cir.h.x * cir.h.x;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Circle => true;
        internal override Vector2 LocalCentre => Vector2.zero;
        internal override Vector2 LocalHalf => new Vector2(radius, radius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalCentre => Vector2.zero;
        internal override Vector2 LocalHalf => size * 0.5f;
    }

    // Its shape is the bounding box of its points.
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0, 0.5f) };
        Vector2 Min { get { var m = points[0]; foreach (var p in points) m = Vector2.Min(m, p); return m; } }
        Vector2 Max { get { var m = points[0]; foreach (var p in points) m = Vector2.Max(m, p); return m; } }
        internal override Vector2 LocalCentre => (Min + Max) * 0.5f;
        internal override Vector2 LocalHalf => (Max - Min) * 0.5f;
    }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> All = new List<Rigidbody2D>();
        public Vector2 velocity;
        public float gravityScale = 1, angularVelocity; // degrees per second
        public bool isKinematic;
        internal override void OnAddedInternal() { base.OnAddedInternal(); All.Add(this); }
        internal override void OnDestroyInternal() { base.OnDestroyInternal(); All.Remove(this); }
        public void AddTorque(float torque) => angularVelocity += torque; // as an impulse on a unit inertia
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly List<Collider2D> live = new List<Collider2D>();
        static HashSet<long> pairs = new HashSet<long>(), oldPairs = new HashSet<long>();
        static readonly List<Collider2D> enters = new List<Collider2D>();
        static GameObject mouseTarget;
        static readonly Comparison<Collider2D> byLeft = (a, b) => (a.c.x - a.h.x).CompareTo(b.c.x - b.h.x);

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        static void CollectLive()
        {
            live.Clear();
            for (int i = Collider2D.All.Count - 1; i >= 0; i--)
            {
                var c = Collider2D.All[i];
                if (c == null) { Collider2D.All.RemoveAt(i); continue; }
                if (c.Live) { c.UpdateShape(); live.Add(c); }
            }
            live.Reverse();
        }

        // Only the overlap test is modelled: the box is not swept along direction.
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, int layerMask = ~4)
        {
            CollectLive();
            // The angle argument is ignored, so the box stays axis-aligned; Unity rotates the box
            // by angle degrees.
            var box = new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y)) * 0.5f;
            var hits = new List<RaycastHit2D>();
            foreach (var c in live)
            {
                if (!InMask(c, layerMask)) continue;
                var q = new Vector2(Mathf.Clamp(c.c.x, origin.x - box.x, origin.x + box.x), Mathf.Clamp(c.c.y, origin.y - box.y, origin.y + box.y));
                bool hit = c.Circle ? (q - c.c).sqrMagnitude <= c.h.x * c.h.x
                    : Mathf.Abs(c.c.x - origin.x) <= c.h.x + box.x && Mathf.Abs(c.c.y - origin.y) <= c.h.y + box.y;
                if (hit) hits.Add(new RaycastHit2D { collider = c });
            }
            return hits.ToArray();
        }

        // Only a zero direction is modelled: the collider under the origin point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~4)
        {
            var c = At(origin, layerMask);
            return new RaycastHit2D { collider = c };
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = ~4) => At(point, layerMask);

        // Of several colliders under the point, the one with the lowest z (nearest the camera).
        static Collider2D At(Vector2 p, int mask)
        {
            CollectLive();
            Collider2D best = null;
            foreach (var c in live)
                if (InMask(c, mask) && c.Contains(p) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best;
        }

        internal static void MouseStep()
        {
            // Only OnMouseDown and OnMouseUp are sent; Unity also sends OnMouseDrag, OnMouseEnter,
            // OnMouseOver, OnMouseExit and OnMouseUpAsButton.
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                var c = At(Camera.main.ScreenToWorldPoint(Input.mousePosition), ~4);
                mouseTarget = c != null ? c.gameObject : null;
                if (c != null) c.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                var g = mouseTarget; mouseTarget = null;
                g.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static void Step()
        {
            // Bodies advance by this frame's deltaTime, whereas Unity steps 2D physics on the
            // fixed timestep.
            float dt = Time.deltaTime;
            for (int i = Rigidbody2D.All.Count - 1; i >= 0; i--)
            {
                var r = Rigidbody2D.All[i];
                if (r == null) { Rigidbody2D.All.RemoveAt(i); continue; }
                if (dt <= 0 || !r.gameObject.activeInHierarchy) continue;
                if (!r.isKinematic) r.velocity += gravity * r.gravityScale * dt;
                var t = r.transform;
                t.position += (Vector3)(r.velocity * dt);
                if (r.angularVelocity != 0) t.rotation = Quaternion.Euler(0, 0, r.angularVelocity * dt) * t.rotation;
            }

            CollectLive();
            foreach (var c in live) c.rb = c.attachedRigidbody;
            live.Sort(byLeft); // sweep along x: a pair is tested only while their x ranges can meet
            (oldPairs, pairs) = (pairs, oldPairs);
            pairs.Clear();
            enters.Clear();
            for (int i = 0; i < live.Count; i++)
            {
                var a = live[i];
                for (int j = i + 1; j < live.Count; j++)
                {
                    var b = live[j];
                    if (b.c.x - b.h.x > a.c.x + a.h.x) break;
                    // Every overlapping pair counts whether or not either collider is a trigger or
                    // has a rigidbody, and nothing is pushed apart; Unity reports OnTriggerEnter2D
                    // only when a trigger is involved, needs a Rigidbody2D on one side, and
                    // resolves solid contacts with OnCollisionEnter2D.
                    if (a.gameObject == b.gameObject || (a.rb != null && a.rb == b.rb) || !Collider2D.Overlap(a, b)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    pairs.Add(key);
                    if (!oldPairs.Contains(key)) { enters.Add(a); enters.Add(b); }
                }
            }
            // Messages go out after detection; a side whose object was deactivated meanwhile gets none.
            for (int i = 0; i < enters.Count; i += 2)
            {
                // Only entering is reported; Unity also sends OnTriggerStay2D while a pair
                // overlaps and OnTriggerExit2D when it separates.
                Enter(enters[i], enters[i + 1]);
                Enter(enters[i + 1], enters[i]);
            }
            enters.Clear();
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            self.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
            if (self.rb != null && self.rb.gameObject != self.gameObject && self.rb.gameObject.activeInHierarchy)
                self.rb.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
