// Stand-in for Unity's physics (UnityEngine: Collider, BoxCollider, SphereCollider, WheelCollider,
// Collider2D, BoxCollider2D, Rigidbody, Physics raycasts, RaycastHit, Collision). Shapes are their world
// bounds; each fixed step moves the bodies by their velocities and sends OnTrigger*/OnCollision* for
// overlapping pairs. Bodies do not push each other and there is no gravity (nothing holds them up).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    /// <summary>A bare Collider (as RequireComponent(typeof(Collider)) adds) is a unit box.</summary>
    public class Collider : Component
    {
        static readonly List<Collider> all = new List<Collider>();
        static Collider() { Physics.Hook(); Engine.ResetStatics += () => all.Clear(); }
        public Collider() { all.Add(this); }
        internal static IEnumerable<Collider> Live()
        {
            all.RemoveAll(c => c.destroyed);
            return all.Where(c => c.enabled && c.go != null && c.go.activeInHierarchy).ToArray();
        }

        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The shape in local space; a world bounding box of its corners is the collider's bounds.</summary>
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
        internal virtual Bounds WorldBounds()
        {
            var lb = LocalBounds;
            Vector3 mn = lb.min, mx = lb.max;
            var b = new Bounds(transform.TransformPoint(mn), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return b;
        }
        /// <summary>World bounds; empty while the collider is disabled or its object inactive, as in Unity.</summary>
        public Bounds bounds { get { return enabled && go.activeInHierarchy ? WorldBounds() : default(Bounds); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float d;
            if (!enabled || !go.activeInHierarchy || !WorldBounds().IntersectRay(ray, out d) || d > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
        }
    }

    /// <summary>Keeps the torques and steer angle set on it; its pose turns by the steer angle and rolls as its
    /// body moves. It takes part in no trigger or collision pair.</summary>
    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        internal float rollAngle;
        internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius)); }
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.TransformPoint(center);
            quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0) * Quaternion.Euler(rollAngle, 0, 0);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual Vector2 Size { get { return Vector2.zero; } }
        /// <summary>World bounds of the shape in the object's x-y plane; empty while disabled or inactive.</summary>
        public Bounds bounds
        {
            get
            {
                if (!isActiveAndEnabled) return default(Bounds);
                var h = Size / 2;
                var b = new Bounds(transform.TransformPoint(offset - h), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(offset + h));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(h.x, -h.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(-h.x, h.y)));
                return b;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    /// <summary>Each fixed step a body that is not kinematic moves by its velocity and turns by its angular
    /// velocity; forces added since the last step are applied first (inertia is taken as the mass).</summary>
    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> all = new List<Rigidbody>();
        static Rigidbody() { Physics.Hook(); Engine.ResetStatics += () => all.Clear(); }
        public Rigidbody() { all.Add(this); }
        internal static IEnumerable<Rigidbody> Live()
        {
            all.RemoveAll(r => r.destroyed);
            return all.Where(r => r.go != null && r.go.activeInHierarchy).ToArray();
        }

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        Vector3 torquePerSecond, torqueNow;

        /// <summary>A torque in the body's own axes.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            var t = transform.TransformDirection(torque);
            float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? Mathf.Max(mass, 1e-6f) : 1f;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) torquePerSecond += t / m;
            else torqueNow += t / m;
        }

        internal void Integrate(float dt)
        {
            var w = angularVelocity + torquePerSecond * dt + torqueNow;
            torquePerSecond = torqueNow = Vector3.zero;
            if (isKinematic) return;
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            angularVelocity = w;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            transform.position += velocity * dt;
            if (w.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * transform.rotation;
            foreach (var wheel in GetComponentsInChildren<WheelCollider>())
                if (wheel.enabled && wheel.radius > 0) wheel.rollAngle = (wheel.rollAngle + Vector3.Dot(velocity, wheel.transform.forward) / wheel.radius * dt * Mathf.Rad2Deg) % 360f;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    /// <summary>What OnCollisionEnter/Stay/Exit receive: the other collider of the pair.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static Physics()
        {
            Engine.PhysicsStep += Step;
            Engine.ResetStatics += () => contacts.Clear();
        }
        /// <summary>Runs the static constructor, which hooks the step.</summary>
        internal static void Hook() { }

        /// <summary>The nearest collider whose world bounds the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (var c in Collider.Live())
            {
                RaycastHit h;
                if (c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out h, maxDistance)) continue;
                if (!any || h.distance < hitInfo.distance) hitInfo = h;
                any = true;
            }
            return any;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        internal class Contact { public Collider a, b; public bool trigger; }
        /// <summary>The pairs that touched in the last step, by their instance ids (the lower first).</summary>
        internal static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        /// <summary>As in Unity: a trigger pair needs a Rigidbody on either side, a collision pair a Rigidbody
        /// that is not kinematic; colliders of one body never pair. A pair whose collider is disabled,
        /// inactive or destroyed is dropped without an Exit.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var r in Rigidbody.Live()) r.Integrate(dt);
            var live = Collider.Live().Where(c => !(c is WheelCollider)).OrderBy(c => c.GetInstanceID()).ToArray();
            var bodies = live.Select(c => c.attachedRigidbody).ToArray();
            var bounds = live.Select(c => c.WorldBounds()).ToArray();
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra != null && ra == rb || !bounds[i].Intersects(bounds[j])) continue;
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) continue;
                    now[Key(live[i], live[j])] = new Contact { a = live[i], b = live[j], trigger = trigger };
                }
            var alive = new HashSet<Collider>(live);
            var events = new List<KeyValuePair<Contact, string>>();
            foreach (var p in contacts)
            {
                if (!alive.Contains(p.Value.a) || !alive.Contains(p.Value.b)) continue;
                Contact n;
                if (!now.TryGetValue(p.Key, out n) || n.trigger != p.Value.trigger) events.Add(Event(p.Value, "Exit"));
            }
            foreach (var p in now)
            {
                Contact o;
                events.Add(Event(p.Value, contacts.TryGetValue(p.Key, out o) && o.trigger == p.Value.trigger ? "Stay" : "Enter"));
            }
            contacts.Clear();
            foreach (var p in now) contacts[p.Key] = p.Value;
            foreach (var e in events) Send(e.Key.a, e.Key.b, e.Value);
        }

        static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }
        static KeyValuePair<Contact, string> Event(Contact c, string phase)
        {
            return new KeyValuePair<Contact, string>(c, (c.trigger ? "OnTrigger" : "OnCollision") + phase);
        }

        static void Send(Collider a, Collider b, string message)
        {
            bool trigger = message.StartsWith("OnTrigger");
            SendTo(a, message, trigger ? (object)b : Collide(a, b));
            SendTo(b, message, trigger ? (object)a : Collide(b, a));
        }
        static Collision Collide(Collider self, Collider other)
        {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            return new Collision { collider = other, relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero) };
        }
        /// <summary>To the collider's object, and to its Rigidbody's object when that is another one.</summary>
        static void SendTo(Collider c, string message, object arg)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { c.gameObject };
            var r = c.attachedRigidbody;
            if (r != null && r.gameObject != c.gameObject) targets.Add(r.gameObject);
            Engine.Send(targets.ToArray(), message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
