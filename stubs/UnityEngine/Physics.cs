// Stands in for Unity's 2D and 3D physics: colliders with bounds at their transforms, point and ray queries against them, and contact messages when the Host reports a contact (nothing moves by itself).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
        public Rigidbody2D rigidbody { get { return collider?.attachedRigidbody; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public partial struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public partial class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider?.gameObject; } }
        public Transform transform { get { return collider?.transform; } }
        public Rigidbody2D rigidbody { get { return collider?.attachedRigidbody; } }
        public ContactPoint2D[] contacts { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint2D GetContact(int index) { return contacts[index]; }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    /// <summary>Keeps velocity and settings; positions change only when the code or the Host moves them.</summary>
    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float mass { get; set; } = 1;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void MovePosition(Vector2 p) { position = p; }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass; }
        public void Sleep() { velocity = Vector2.zero; }
        public void WakeUp() { }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { var r = t.gameObject.GetComponents<Rigidbody2D>().FirstOrDefault(); if (r != null) return r; } return null; } }
        /// <summary>Local size before the transform's scale (1 x 1 unless the collider type says otherwise).</summary>
        protected virtual Vector2 LocalSize { get { return Vector2.one; } }
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, o = offset;
                Vector3 c = transform.position + new Vector3(o.x * s.x, o.y * s.y, 0);
                return new Bounds(c, new Vector3(Mathf.Abs(LocalSize.x * s.x), Mathf.Abs(LocalSize.y * s.y), 0));
            }
        }
        public virtual bool OverlapPoint(Vector2 point) { return bounds.Contains(new Vector3(point.x, point.y, bounds.center.z)); }
    }
    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        protected override Vector2 LocalSize { get { return size; } }
    }
    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        protected override Vector2 LocalSize { get { return Vector2.one * radius * 2; } }
        public override bool OverlapPoint(Vector2 point) { Bounds b = bounds; return ((Vector2)b.center - point).magnitude <= b.extents.x; }
    }
    public enum CapsuleDirection2D { Vertical, Horizontal }
    public partial class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public CapsuleDirection2D direction { get; set; }
        protected override Vector2 LocalSize { get { return size; } }
    }
    public partial class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        protected override Vector2 LocalSize
        {
            get { return points.Length == 0 ? Vector2.zero : new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y)); }
        }
    }

    public static partial class Physics2D
    {
        static IEnumerable<Collider2D> All() { return Object.FindObjectsOfType<Collider2D>(); }
        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPointAll(point).FirstOrDefault(); }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return All().Where(c => c.OverlapPoint(point)).ToArray(); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }
        /// <summary>The nearest collider along the ray (a zero direction tests the origin point only).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D best = default(RaycastHit2D);
            float bestD = float.PositiveInfinity;
            foreach (Collider2D c in All())
            {
                float d;
                if (c.OverlapPoint(origin)) d = 0;
                else if (direction == Vector2.zero || !Physics.RayBox(origin, direction.normalized, c.bounds, out d) || d > distance) continue;
                if (d < bestD) { bestD = d; best = new RaycastHit2D { collider = c, distance = d, point = origin + direction.normalized * d }; }
            }
            return best;
        }

        static void Send(GameObject to, string method, object arg) { if (to != null && to.activeInHierarchy) to.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver); }

        /// <summary>Host hook: the physics engine reports that <paramref name="a"/> touched <paramref name="b"/>. Each side gets
        /// OnTriggerEnter2D(other's Collider2D) when <paramref name="trigger"/> says so (by default: when either 2D collider is a trigger),
        /// else OnCollisionEnter2D(Collision2D); OnTriggerEnter(Collider) for 3D colliders; and OnParticleCollision(other) when a side
        /// holds a ParticleSystem. A scene or prefab object without any collider gets a trigger BoxCollider2D first.</summary>
        public static void ReportContact(GameObject a, GameObject b, bool? trigger = null) { Report(a, b, true, trigger); Report(b, a, true, trigger); }
        /// <summary>Host hook: the contact between <paramref name="a"/> and <paramref name="b"/> ended (OnTriggerExit2D / OnCollisionExit2D / OnTriggerExit).</summary>
        public static void ReportExit(GameObject a, GameObject b, bool? trigger = null) { Report(a, b, false, trigger); Report(b, a, false, trigger); }

        static Collider2D Collider2DOf(GameObject go)
        {
            Collider2D c = go.GetComponents<Collider2D>().OrderBy(x => x.enabled ? 0 : 1).FirstOrDefault();
            if (c == null && go.IsAuto && go.GetComponents<Collider>().Length == 0 && go.GetComponents<ParticleSystem>().Length == 0) { c = go.AddComponent<BoxCollider2D>(); c.isTrigger = true; }
            return c;
        }
        static void Report(GameObject self, GameObject other, bool enter, bool? trigger)
        {
            if (self == null || other == null) return;
            Collider2D mine = Collider2DOf(self), theirs = Collider2DOf(other);
            if (mine != null && theirs != null && mine.enabled && theirs.enabled)
            {
                if (trigger ?? (mine.isTrigger || theirs.isTrigger)) Send(self, enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", theirs);
                else
                {
                    Vector2 n = ((Vector2)(self.transform.position - other.transform.position)).normalized;
                    var contact = new ContactPoint2D { point = theirs.bounds.center, normal = n, collider = theirs, otherCollider = mine };
                    Vector2 rv = (mine.attachedRigidbody?.velocity ?? Vector2.zero) - (theirs.attachedRigidbody?.velocity ?? Vector2.zero);
                    Send(self, enter ? "OnCollisionEnter2D" : "OnCollisionExit2D", new Collision2D { collider = theirs, otherCollider = mine, contacts = new[] { contact }, relativeVelocity = rv });
                }
            }
            Collider mine3 = self.GetComponents<Collider>().FirstOrDefault(), theirs3 = other.GetComponents<Collider>().FirstOrDefault();
            if (mine3 != null && theirs3 != null && mine3.enabled && theirs3.enabled) Send(self, enter ? "OnTriggerEnter" : "OnTriggerExit", theirs3);
            if (!enter) return;
            ParticleSystem ps = self.GetComponents<ParticleSystem>().FirstOrDefault();
            if (ps != null)
            {
                ps.collisions.Add((Time.frameCount, other, new ParticleCollisionEvent { intersection = other.transform.position, normal = (self.transform.position - other.transform.position).normalized, colliderComponent = (Component)theirs ?? theirs3 }));
                Send(self, "OnParticleCollision", other);
                Send(other, "OnParticleCollision", self);
            }
        }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public partial class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, s)); } }
    }

    public static partial class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        /// <summary>The nearest enabled 3D collider whose box the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !RayBox3(ray.origin, ray.direction, c.bounds, out float d) || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hitInfo.collider != null;
        }
        internal static bool RayBox(Vector2 o, Vector2 dir, Bounds b, out float t)
        {
            return RayBox3(new Vector3(o.x, o.y, b.center.z), new Vector3(dir.x, dir.y, 0), b, out t);
        }
        /// <summary>Slab test; an axis the box is flat on (size 0) counts as passed when the ray runs along it.</summary>
        static bool RayBox3(Vector3 o, Vector3 d, Bounds b, out float t)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, mn = { b.min.x, b.min.y, b.min.z }, mx = { b.max.x, b.max.y, b.max.z };
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f) { if (i == 2 && mn[i] == mx[i]) continue; if (oo[i] < mn[i] || oo[i] > mx[i]) return false; continue; }
                float t1 = (mn[i] - oo[i]) / dd[i], t2 = (mx[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            t = tmin;
            return true;
        }
    }
}
