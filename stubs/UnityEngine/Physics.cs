// Stand-in for the Unity engine (UnityEngine): Physics ray/line casts, RaycastHit, Collider, BoxCollider, CharacterController, Rigidbody.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// In this stub -1 includes every layer, so objects on layer 2 are hit by default. Unity's
        /// DefaultRaycastLayers is -5, which leaves out the Ignore Raycast layer (2).
        /// </summary>
        public const int DefaultRaycastLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        /// Nearest hit along the ray within maxDistance, over enabled colliders of active scene objects whose layer is in the mask.
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            float best = maxDistance; bool found = false;
            foreach (var c in Engine.components.ToArray())
            {
                if (!(c is Collider col) || col.destroyed || !col.enabled) continue;
                var go = col.gameObject;
                if (((1 << go.layer) & layerMask) == 0 || !go.activeInHierarchy || !go.inScene) continue;
                if (col.Intersect(origin, d, best, out float t, out Vector3 n) && (!found || t < best))
                {
                    found = true; best = t;
                    hit = new RaycastHit { collider = col, point = origin + d * t, normal = n, distance = t };
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, distance, layerMask, out hitInfo);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Cast(start, end - start, (end - start).magnitude, layerMask, out hitInfo);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) =>
            Cast(start, end - start, (end - start).magnitude, layerMask, out _);
    }

    public class Collider : Component
    {
        bool enabledField = true;
        public bool enabled { get => enabledField; set => enabledField = value; }

        /// The collider's box in its object's local frame.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.zero; }

        /// Ray (unit direction d, world distance) against the local box; a ray starting inside does not hit.
        internal bool Intersect(Vector3 o, Vector3 d, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            LocalBox(out var center, out var size);
            var tr = transform;
            Vector3 lo = tr.InverseTransformPoint(o), ld = tr.InverseTransformPoint(o + d) - lo;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float t0 = 0, t1 = maxDistance; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ld[i]) < 1e-9f) { if (lo[i] < min[i] || lo[i] > max[i]) return false; continue; }
                float a = (min[i] - lo[i]) / ld[i], b = (max[i] - lo[i]) / ld[i], s = -1;
                if (a > b) { (a, b) = (b, a); s = 1; }
                if (a > t0) { t0 = a; axis = i; sign = s; }
                if (b < t1) t1 = b;
                if (t0 > t1) return false;
            }
            if (axis < 0) return false;
            t = t0;
            var ln = Vector3.zero; ln[axis] = sign;
            normal = tr.TransformDirection(ln).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public enum CollisionFlags { None = 0, Below = 4 }

    /// Collides only with the ground plane y = 0; for ray casts it is a box of its height and 2 * radius.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float height = 2f, radius = 0.5f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius); }

        public CollisionFlags Move(Vector3 motion)
        {
            var before = transform.position;
            var p = before + motion;
            isGrounded = p.y <= 0.01f;
            if (p.y < 0) p.y = 0;
            transform.position = p;
            velocity = Time.deltaTime > 0 ? (p - before) / Time.deltaTime : Vector3.zero;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    /// Integrated each frame (no FixedUpdate): gravity, then position; it comes to rest on the ground plane y = 0.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f, drag;
        public bool useGravity = true, isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        internal override void Tick(float dt)
        {
            if (isKinematic || dt <= 0) return;
            if (useGravity) velocity += Physics.gravity * dt;
            if (drag > 0) velocity *= Math.Max(0, 1 - drag * dt);
            var p = transform.position + velocity * dt;
            if (p.y <= 0 && velocity.y <= 0) { p.y = 0; velocity = Vector3.zero; }
            transform.position = p;
        }
    }
}
