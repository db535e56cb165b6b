// Stand-in for Unity's physics: RaycastHit, LayerMask, colliders, Rigidbody, CharacterController, NavMeshAgent, Physics (ray/line casts, triggers, plain falling).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the distance is kept in this stub, while Unity's RaycastHit also gives the hit point,
    /// normal and collider.
    /// </summary>
    public struct RaycastHit
    {
        public float distance { get; set; }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>
    /// This stub makes LayerMask a static class of name lookups, whereas Unity's LayerMask is a
    /// struct holding a mask value that converts to and from int.
    /// </summary>
    public static class LayerMask
    {
        // Unity's built-in layers, then the game's own layers on free numbers from 8.
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "Ignore"; names[9] = "ImageEffect"; names[10] = "ImageEffectActive";
        }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? string.Empty : string.Empty; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        [SerializeField] PhysicMaterial m_Material = null; // set as the scene file would
        PhysicMaterial m_Instance;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        // As in Unity, reading gives this collider its own copy; with none assigned it is Unity's "Default".
        public PhysicMaterial material
        {
            get
            {
                if (m_Instance == null) m_Instance = new PhysicMaterial((m_Material != null ? m_Material.name : "Default") + " (Instance)");
                return m_Instance;
            }
        }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return BoxBounds(transform, Vector3.zero, Vector3.zero); } }

        internal bool IsLive { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

        // Distance along the ray to the shape's surface, entering from outside; the world AABB by default.
        internal virtual bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            return Slab(origin, dir, b.min, b.max, maxDistance, out distance, out normal);
        }

        // World AABB of a box given in the transform's local space.
        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f, lo = Vector3.zero, hi = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
                lo = i == 0 ? p : Vector3.Min(lo, p); hi = i == 0 ? p : Vector3.Max(hi, p);
            }
            var b = new Bounds(); b.SetMinMax(lo, hi); return b;
        }

        // Ray against an oriented box given in the transform's local space (the local map is affine, so t stays a world distance).
        internal static bool BoxIntersect(Transform t, Vector3 center, Vector3 size, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 o = t.InverseTransformPoint(origin), d = t.InverseTransformPoint(origin + dir) - o;
            if (!Slab(o, d, center - size * 0.5f, center + size * 0.5f, maxDistance, out distance, out normal)) return false;
            normal = (t.rotation * normal).normalized;
            return true;
        }

        // Slab test of a ray against an axis-aligned box; a ray starting inside does not hit, as in Unity.
        internal static bool Slab(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, float maxDistance, out float distance, out Vector3 normal)
        {
            float[] o = ToArray(origin), d = ToArray(dir), lo = ToArray(min), hi = ToArray(max), n = new float[3];
            float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
            normal = Vector3.zero; distance = 0f;
            int axisIn = -1; float signIn = 0f;
            for (int a = 0; a < 3; a++)
            {
                if (Math.Abs(d[a]) < 1e-12f) { if (o[a] < lo[a] || o[a] > hi[a]) return false; continue; }
                float t1 = (lo[a] - o[a]) / d[a], t2 = (hi[a] - o[a]) / d[a], s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tIn) { tIn = t1; axisIn = a; signIn = s; }
                if (t2 < tOut) tOut = t2;
            }
            if (axisIn < 0 || tIn > tOut || tIn < 0f || tIn > maxDistance) return false;
            n[axisIn] = signIn; normal = ToVector(n); distance = tIn;
            return true;
        }

        internal static float[] ToArray(Vector3 v) { return new[] { v.x, v.y, v.z }; }
        internal static Vector3 ToVector(float[] f) { return new Vector3(f[0], f[1], f[2]); }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public override Bounds bounds { get { return BoxBounds(transform, m_Center, m_Size); } }
        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            return BoxIntersect(transform, m_Center, m_Size, origin, dir, maxDistance, out distance, out normal);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        float WorldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2f * WorldRadius)); } }
        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(m_Center), m = origin - c;
            float r = WorldRadius, b = Vector3.Dot(m, dir), cc = Vector3.Dot(m, m) - r * r, disc = b * b - cc;
            distance = 0f; normal = Vector3.zero;
            if (cc <= 0f || disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            distance = t; normal = (origin + dir * t - c).normalized;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
    }

    // No navigation mesh here: the agent keeps its destination and velocity.
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public Vector3 velocity { get; set; }
    }

    public class Collision
    {
    }

    public class ControllerColliderHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    // An upright capsule (Unity keeps it vertical whatever the rotation), handled as its bounding box.
    public class CharacterController : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)), h = Math.Max(m_Height * Math.Abs(s.y) * 0.5f, r);
                return new Bounds(transform.TransformPoint(m_Center), new Vector3(2f * r, 2f * h, 2f * r));
            }
        }

        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            return Slab(origin, dir, b.min, b.max, maxDistance, out distance, out normal);
        }

        const float Contact = 0.001f;

        // Moves by the motion one axis at a time (y, x, z), stopping flush against non-trigger colliders.
        public CollisionFlags Move(Vector3 motion)
        {
            // Unity's controller is a capsule with a slope limit, step offset and skin width; here
            // a box moves straight along each axis, so it neither slides up slopes nor climbs
            // steps.
            var obstacles = new List<Collider>();
            foreach (var c in Physics.LiveColliders())
                if (c != this && !c.isTrigger && c.gameObject != gameObject && !Physics.GetIgnoreLayerCollision(gameObject.layer, c.gameObject.layer))
                    obstacles.Add(c);
            Bounds start = bounds;
            float[] lo = ToArray(start.min), hi = ToArray(start.max), m = ToArray(motion);
            var flags = CollisionFlags.None;
            var hits = new List<ControllerColliderHit>();
            foreach (int a in new[] { 1, 0, 2 })
            {
                float d = m[a];
                if (d == 0f) continue;
                Collider blocker = null;
                foreach (var c in obstacles)
                {
                    Bounds ob = c.bounds;
                    float[] olo = ToArray(ob.min), ohi = ToArray(ob.max);
                    if (!OverlapOthers(lo, hi, olo, ohi, a)) continue;
                    if (d > 0f && hi[a] <= olo[a] + Contact && hi[a] + d > olo[a]) { d = olo[a] - hi[a]; blocker = c; }
                    else if (d < 0f && lo[a] >= ohi[a] - Contact && lo[a] + d < ohi[a]) { d = ohi[a] - lo[a]; blocker = c; }
                }
                lo[a] += d; hi[a] += d;
                if (blocker == null) continue;
                flags |= a == 1 ? (m[a] < 0f ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
                float[] n = new float[3]; n[a] = m[a] < 0f ? 1f : -1f;
                Bounds bb = blocker.bounds;
                // The contact point: the blocker's face point nearest the controller's centre.
                float[] p = ToArray(Vector3.Max(bb.min, Vector3.Min(bb.max, (ToVector(lo) + ToVector(hi)) * 0.5f)));
                p[a] = m[a] < 0f ? ToArray(bb.max)[a] : ToArray(bb.min)[a];
                hits.Add(new ControllerColliderHit { point = ToVector(p), normal = ToVector(n) });
            }
            // Standing on something counts as below even without downward motion.
            if ((flags & CollisionFlags.Below) == 0 && m[1] <= 0f)
                foreach (var c in obstacles)
                {
                    Bounds ob = c.bounds;
                    if (OverlapOthers(lo, hi, ToArray(ob.min), ToArray(ob.max), 1) && Math.Abs(lo[1] - ob.max.y) <= Contact) { flags |= CollisionFlags.Below; break; }
                }
            transform.position += ToVector(lo) - start.min;
            collisionFlags = flags;
            foreach (var hit in hits) gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            return flags;
        }

        static bool OverlapOthers(float[] lo, float[] hi, float[] olo, float[] ohi, int axis)
        {
            for (int i = 0; i < 3; i++)
                if (i != axis && (hi[i] <= olo[i] + Contact || lo[i] >= ohi[i] - Contact)) return false;
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly bool[,] ignored = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer2 < 0) return;
            ignored[layer1, layer2] = ignore; ignored[layer2, layer1] = ignore;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return layer1 >= 0 && layer2 >= 0 && ignored[layer1, layer2];
        }

        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.IsLive) list.Add(c);
            return list;
        }

        // The nearest hit along the ray (triggers too, as Unity's queries hit triggers by default).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float dist;
                if (c.Intersect(origin, dir, maxDistance, out dist, out _) && (!found || dist < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { distance = dist };
                }
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool IsMover(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

        // Run by the frame loop before Update: falls rigidbodies, then sends trigger enter/exit for changed overlaps.
        internal static void Step()
        {
            var live = LiveColliders();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) Fall(body, live);

            var now = new HashSet<(Collider, Collider)>();
            var boxes = new Bounds[live.Count];
            for (int i = 0; i < live.Count; i++) boxes[i] = live[i].bounds;
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!IsMover(a) && !IsMover(b)) continue;
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody)) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !boxes[i].Intersects(boxes[j])) continue;
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            var old = touching;
            touching = now;
            // Only enter and exit messages are sent, and only from bounding-box overlap; Unity
            // also sends OnTriggerStay each frame and tests the real shapes.
            foreach (var p in old) if (!now.Contains(p)) Send(p.Item1, p.Item2, "OnTriggerExit");
            foreach (var p in now) if (!old.Contains(p)) Send(p.Item1, p.Item2, "OnTriggerEnter");
        }

        static void Send(Collider a, Collider b, string message)
        {
            if (a != null && b != null && a.gameObject.activeInHierarchy) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (a != null && b != null && b.gameObject.activeInHierarchy) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        // A plain falling body: gravity speeds it up; moving into a solid collider stops it and sends OnCollisionEnter.
        static void Fall(Rigidbody body, List<Collider> live)
        {
            if (body == null || body.isKinematic || !body.gameObject.activeInHierarchy) return;
            // Drag, mass and angularVelocity play no part here, unlike in Unity: velocity only
            // gains gravity and then moves the transform.
            if (body.useGravity) body.velocity += gravity * Time.deltaTime;
            Vector3 move = body.velocity * Time.deltaTime;
            if (move == Vector3.zero) return;
            var own = new List<Collider>();
            foreach (var c in live) if (!c.isTrigger && c.attachedRigidbody == body) own.Add(c);
            Collider other = null, mine = null;
            foreach (var m in own)
            {
                Bounds before = m.bounds, after = before; after.center += move;
                foreach (var c in live)
                    if (!c.isTrigger && c.attachedRigidbody != body && !GetIgnoreLayerCollision(m.gameObject.layer, c.gameObject.layer)
                        && after.Intersects(c.bounds) && !before.Intersects(c.bounds)) { other = c; mine = m; break; }
                if (other != null) break;
            }
            if (other == null) { body.transform.position += move; return; }
            // The body stops where it was, short of the other collider, rather than coming to rest
            // against it as it would in Unity.
            body.velocity = Vector3.zero;
            // The Collision passed is empty in this stub, while Unity's carries the other
            // collider, contact points and relative velocity; no OnCollisionStay or
            // OnCollisionExit is sent here, unlike Unity.
            body.gameObject.SendMessage("OnCollisionEnter", new Collision(), SendMessageOptions.DontRequireReceiver);
            if (other.gameObject.activeInHierarchy)
                other.gameObject.SendMessage("OnCollisionEnter", new Collision(), SendMessageOptions.DontRequireReceiver);
        }
    }
}
