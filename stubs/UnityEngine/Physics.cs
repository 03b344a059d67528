/*
 * Stand-in for the engine's physics, kept plain: colliders are axis-aligned boxes in world space
 * (the bounds of a box, sphere, capsule or character controller, through the transform's rotation
 * and scale). There is no simulation; what the game relies on is:
 * - CharacterController.Move moves the transform and stops it on the track's floor, y = 0
 *   (the transform's own y); isGrounded is true while it rests there. Its box is a capsule along y
 *   around center (a height under 2 * radius counts as 2 * radius, as the engine does).
 * - Trigger events, checked each frame after Update (an Engine frame hook): when an active, enabled
 *   collider's bounds first meet those of an active, enabled trigger collider, OnTriggerEnter(other)
 *   is sent to both objects' MonoBehaviours (and, as the engine does for compound colliders, to the
 *   object of the collider's Rigidbody when that is a parent). At least one side must be "moving":
 *   a CharacterController, or a collider with a Rigidbody on its object or a parent (so a trigger
 *   child of the player, such as a magnet, needs a kinematic Rigidbody of its own: one on the
 *   player would pass the child's events to the player's scripts too; colliders of one Rigidbody
 *   don't meet each other). Only moving colliders are tested against the others (a few thousand
 *   colliders cost about a millisecond a frame). A CharacterController is tested with the box
 *   swept by its Move calls since the last check, so a fast mover does not jump a thin trigger.
 *   Pairs set with Physics.IgnoreCollision are skipped. A pair fires again only after it has
 *   stopped overlapping (or one side was inactive or disabled) for a frame.
 * - Physics.OverlapSphere, Physics.IgnoreCollision and Collider.Raycast against the bounds.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>A transform's exact local-to-world map: three columns and a translation.</summary>
    internal struct Affine
    {
        public Vector3 c0, c1, c2, t;

        public static readonly Affine identity = new Affine { c0 = Vector3.right, c1 = Vector3.up, c2 = Vector3.forward };

        public static Affine Local(Transform tr)
        {
            Quaternion r = tr.localRotation;
            Vector3 s = tr.localScale;
            return new Affine { c0 = r * new Vector3(s.x, 0, 0), c1 = r * new Vector3(0, s.y, 0), c2 = r * new Vector3(0, 0, s.z), t = tr.localPosition };
        }

        public static Affine Of(Transform tr) => tr.parentTr == null ? Local(tr) : Of(tr.parentTr).Then(Local(tr));

        /// <summary>This map after the child's local map.</summary>
        public Affine Then(Affine child) =>
            new Affine { c0 = Vector(child.c0), c1 = Vector(child.c1), c2 = Vector(child.c2), t = Point(child.t) };

        public Vector3 Vector(Vector3 v) => c0 * v.x + c1 * v.y + c2 * v.z;
        public Vector3 Point(Vector3 p) => Vector(p) + t;

        /// <summary>The world box around a local box.</summary>
        public Bounds Box(Vector3 center, Vector3 e)
        {
            e = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
            return new Bounds
            {
                center = Point(center),
                extents = new Vector3(
                    Math.Abs(c0.x) * e.x + Math.Abs(c1.x) * e.y + Math.Abs(c2.x) * e.z,
                    Math.Abs(c0.y) * e.x + Math.Abs(c1.y) * e.y + Math.Abs(c2.y) * e.z,
                    Math.Abs(c0.z) * e.x + Math.Abs(c1.z) * e.y + Math.Abs(c2.z) * e.z)
            };
        }
    }

    public class Collider : Component
    {
        // Plain fields, so views can set them and Instantiate copies them.
        bool enabledField = true;
        bool isTriggerField;

        public Collider() { Physics.Register(this); }

        public bool enabled { get => enabledField; set => enabledField = value; }
        public bool isTrigger { get => isTriggerField; set => isTriggerField = value; }

        /// <summary>The collider's Rigidbody: on its own object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTr)
                {
                    Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds => WorldBox(Affine.Of(transform));

        /// <summary>The box around the collider, given its transform's local-to-world map.</summary>
        internal virtual Bounds WorldBox(Affine m) => m.Box(Vector3.zero, Vector3.zero);

        /// <summary>The ray's first hit on the collider's bounds within maxDistance (none from inside).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Physics.Live(this)) return false;
            Bounds b = bounds;
            Vector3 min = b.min, max = b.max;
            float tmin = 0, tmax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            hitInfo.point = ray.GetPoint(tmin);
            hitInfo.distance = tmin;
            hitInfo.collider = this;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 centerField = Vector3.zero;
        Vector3 sizeField = Vector3.one;
        public Vector3 center { get => centerField; set => centerField = value; }
        public Vector3 size { get => sizeField; set => sizeField = value; }
        internal override Bounds WorldBox(Affine m) => m.Box(centerField, sizeField * 0.5f);
    }

    public class SphereCollider : Collider
    {
        Vector3 centerField = Vector3.zero;
        float radiusField = 0.5f;
        public Vector3 center { get => centerField; set => centerField = value; }
        public float radius { get => radiusField; set => radiusField = value; }
        internal override Bounds WorldBox(Affine m)
        {
            // The engine scales a sphere by the largest axis of the scale.
            float r = Math.Abs(radiusField) * Math.Max(m.c0.magnitude, Math.Max(m.c1.magnitude, m.c2.magnitude));
            return new Bounds { center = m.Point(centerField), extents = new Vector3(r, r, r) };
        }
    }

    public class CapsuleCollider : Collider
    {
        Vector3 centerField = Vector3.zero;
        float radiusField = 0.5f;
        float heightField = 2f;
        int directionField = 1;
        public Vector3 center { get => centerField; set => centerField = value; }
        public float radius { get => radiusField; set => radiusField = value; }
        public float height { get => heightField; set => heightField = value; }
        /// <summary>The capsule's axis: 0 = x, 1 = y, 2 = z.</summary>
        public int direction { get => directionField; set => directionField = value; }
        internal override Bounds WorldBox(Affine m) => m.Box(centerField, Physics.CapsuleExtents(radiusField, heightField, directionField));
    }

    public class Rigidbody : Component
    {
        bool isKinematicField;
        bool useGravityField = true;
        Vector3 velocityField;
        public Rigidbody() { Physics.Register(this); }
        public bool isKinematic { get => isKinematicField; set => isKinematicField = value; }
        public bool useGravity { get => useGravityField; set => useGravityField = value; }
        public Vector3 velocity { get => velocityField; set => velocityField = value; }
    }

    /// <summary>A capsule along y that Move drives; the floor at y = 0 stops it.</summary>
    public class CharacterController : Collider
    {
        Vector3 centerField = Vector3.zero;
        float radiusField = 0.5f;
        float heightField = 2f;
        [NonSerialized] bool grounded;
        [NonSerialized] Vector3 lastVelocity;
        [NonSerialized] internal bool swept;
        [NonSerialized] internal Bounds sweep;
        [NonSerialized] internal Vector3 sweepEnd;

        public Vector3 center { get => centerField; set => centerField = value; }
        public float radius { get => radiusField; set => radiusField = value; }
        public float height { get => heightField; set => heightField = value; }
        public bool isGrounded => grounded;
        public Vector3 velocity => lastVelocity;

        internal override Bounds WorldBox(Affine m) => m.Box(centerField, Physics.CapsuleExtents(radiusField, heightField, 1));

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            Transform t = transform;
            Bounds before = bounds;
            Vector3 start = t.position, p = start + motion;
            grounded = p.y <= 0;
            if (grounded) p.y = 0;
            t.position = p;
            lastVelocity = Time.deltaTime > 0 ? (p - start) / Time.deltaTime : Vector3.zero;
            Bounds after = bounds;
            sweep = Physics.Union(swept ? sweep : before, Physics.Union(before, after));
            swept = true;
            sweepEnd = p;
            return grounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static readonly List<Collider> all = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly HashSet<long> ignored = new HashSet<long>();
        static HashSet<long> touching = new HashSet<long>();

        static Physics() { Engine.frameHooks.Add(CheckTriggers); }

        internal static void Register(Collider c) { lock (all) all.Add(c); }
        internal static void Register(Rigidbody r) { lock (all) bodies.Add(r); }


        internal static Vector3 CapsuleExtents(float radius, float height, int direction)
        {
            Vector3 e = new Vector3(radius, radius, radius);
            e[Math.Max(0, Math.Min(2, direction))] = Math.Max(height * 0.5f, radius);
            return e;
        }

        internal static Bounds Union(Bounds a, Bounds b)
        {
            Vector3 min = Vector3.Min(a.min, b.min), max = Vector3.Max(a.max, b.max);
            return new Bounds { center = (min + max) * 0.5f, extents = (max - min) * 0.5f };
        }

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2) => IgnoreCollision(collider1, collider2, true);
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignored.Add(Key(collider1, collider2));
            else ignored.Remove(Key(collider1, collider2));
        }

        /// <summary>The active, enabled colliders (triggers too) whose bounds meet the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, -1);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (Collider c in Registered())
            {
                if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                Vector3 min = b.min, max = b.max;
                float d = 0;
                for (int i = 0; i < 3; i++)
                {
                    float v = position[i];
                    if (v < min[i]) d += (min[i] - v) * (min[i] - v);
                    else if (v > max[i]) d += (v - max[i]) * (v - max[i]);
                }
                if (d <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        static Collider[] Registered()
        {
            lock (all)
            {
                all.RemoveAll(c => c.destroyed || c.gameObject != null && c.gameObject.destroyed);
                return all.ToArray();
            }
        }

        /// <summary>Whether any live object has a Rigidbody (if none, no collider needs the walk up for one).</summary>
        static bool LiveBodies()
        {
            lock (all)
            {
                bodies.RemoveAll(r => r.destroyed || r.gameObject != null && r.gameObject.destroyed);
                foreach (Rigidbody r in bodies)
                    if (r.go != null && r.go.live && !r.go.isAsset) return true;
            }
            return false;
        }

        /// <summary>Whether the collider takes part now: live, enabled, and active with all its parents.</summary>
        internal static bool Live(Collider c)
        {
            GameObject go = c.go;
            if (go == null || c.destroyed || go.destroyed || !c.enabled || !go.live || go.isAsset) return false;
            for (Transform t = go.transform; t != null; t = t.parentTr)
                if (!t.gameObject.activeSelfFlag) return false;
            return true;
        }

        /// <summary>The object whose Rigidbody the collider belongs to (its own or a parent's), or null.</summary>
        static GameObject Body(Collider c)
        {
            for (Transform t = c.go.transform; t != null; t = t.parentTr)
                foreach (Component k in t.gameObject.components)
                    if (k is Rigidbody && !k.destroyed) return t.gameObject;
            return null;
        }

        // ---- trigger events, once a frame ----

        static void CheckTriggers()
        {
            Collider[] registered = Registered();
            bool anyBody = LiveBodies();
            var movers = new List<Collider>();
            var moverBodies = new List<GameObject>();
            var others = new List<Collider>();
            foreach (Collider c in registered)
            {
                if (!Live(c)) continue;
                GameObject body = anyBody ? Body(c) : null;
                if (c is CharacterController || body != null) { movers.Add(c); moverBodies.Add(body); }
                else others.Add(c);
            }

            var now = new HashSet<long>();
            var entered = new List<(Collider, Collider)>();
            if (movers.Count > 0)
            {
                var moverBox = new Bounds[movers.Count];
                for (int i = 0; i < movers.Count; i++)
                {
                    Collider m = movers[i];
                    moverBox[i] = m.WorldBox(Affine.Of(m.transform));
                    if (m is CharacterController cc && cc.swept && cc.transform.position == cc.sweepEnd)
                        moverBox[i] = Union(cc.sweep, moverBox[i]);
                }
                // Everything the movers could meet lies in the box around them all.
                Bounds reach = moverBox[0];
                for (int i = 1; i < movers.Count; i++) reach = Union(reach, moverBox[i]);

                for (int j = 0; j < others.Count; j++)
                {
                    Collider o = others[j];
                    Bounds ob = o.WorldBox(Affine.Of(o.transform));
                    if (!ob.Intersects(reach)) continue;
                    for (int i = 0; i < movers.Count; i++)
                        if ((movers[i].isTrigger || o.isTrigger) && moverBox[i].Intersects(ob)) Touch(movers[i], o, now, entered);
                }
                for (int i = 0; i < movers.Count; i++)
                    for (int j = i + 1; j < movers.Count; j++)
                    {
                        Collider m = movers[i], o = movers[j];
                        if (!(m.isTrigger || o.isTrigger)) continue;
                        if (moverBodies[i] != null && ReferenceEquals(moverBodies[i], moverBodies[j])) continue;
                        if (moverBox[i].Intersects(moverBox[j])) Touch(m, o, now, entered);
                    }
            }
            foreach (Collider m in movers)
                if (m is CharacterController cc) cc.swept = false;
            touching = now;

            foreach ((Collider a, Collider b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        static void Touch(Collider a, Collider b, HashSet<long> now, List<(Collider, Collider)> entered)
        {
            long key = Key(a, b);
            if (ignored.Contains(key)) return;
            now.Add(key);
            if (!touching.Contains(key)) entered.Add((a, b));
        }

        static void Send(Collider self, Collider other)
        {
            // A callback may have hidden or destroyed either side meanwhile; hidden objects get no message.
            if (self == null || other == null || !self.gameObject.activeInHierarchy) return;
            GameObject go = self.gameObject;
            go.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
