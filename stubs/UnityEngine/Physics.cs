// Stand-in for the Unity engine: Physics (ray casts, ignored pairs, the fixed-step simulation), RaycastHit, Collision and ContactPoint.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Global physics, plain: ray casts test the world bounds of the enabled colliders of active objects; each fixed
    /// step moves the rigidbodies, keeps them on the ground and sends the trigger and collision messages.
    /// Ground fallback: a ray pointing down (within about 45 degrees of straight down) that meets no collider hits a
    /// ground plane at y = 0 instead, whatever its layer mask; that hit reports the plane's own collider, a box on the
    /// default layer outside the scene. Bodies and character
    /// controllers rest on the same plane where nothing is below them.
    /// </summary>
    public static class Physics
    {
        /// <summary>The gravity applied to every rigidbody that uses gravity and to CharacterController.SimpleMove.</summary>
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // A ray whose normalized direction has y at or below this counts as pointing down (ground fallback).
        const float DownwardRay = -0.7f;
        // Bounds closer than this count as touching.
        const float ContactSlop = 0.001f;

        static HashSet<Pair> ignoredPairs = new HashSet<Pair>();
        static Collider groundPlane;

        /// <summary>The collider that a hit on the ground plane reports (not part of the scene, so nothing else meets it).</summary>
        static Collider GroundPlane
        {
            get
            {
                if (groundPlane == null)
                {
                    groundPlane = (Collider)new GameObject("Ground", false).AddComponent(typeof(BoxCollider));
                }
                return groundPlane;
            }
        }
        static Dictionary<Pair, Contact> contacts = new Dictionary<Pair, Contact>();

        /// <summary>
        /// Casts a ray against all colliders on the layers in layerMask (triggers included, as Unity 3 does).
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return CastRay(LiveColliders(), origin, direction, distance, layerMask, true, null, null, true, out hitInfo);
        }

        /// <summary>
        /// Casts a ray against all colliders on the layers in layerMask (triggers included, as Unity 3 does).
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return CastRay(LiveColliders(), ray.origin, ray.direction, distance, layerMask, true, null, null, true, out hitInfo);
        }

        /// <summary>
        /// Makes the two colliders pass through each other: no blocking, no trigger or collision messages.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        /// <summary>
        /// Makes the two colliders pass through each other (ignore) or collide again (not ignore).
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null)
            {
                return;
            }
            Pair pair = new Pair(collider1, collider2);
            if (ignore)
            {
                ignoredPairs.Add(pair);
            }
            else
            {
                ignoredPairs.Remove(pair);
            }
        }

        /// <summary>
        /// One fixed step (called by the engine loop after the FixedUpdate messages): moves every non-kinematic
        /// rigidbody, solves the hinges, then sends the trigger and collision messages of the overlapping colliders.
        /// </summary>
        internal static void Simulate(float dt)
        {
            Collider[] colliders = LiveColliders();
            Rigidbody[] attached = new Rigidbody[colliders.Length];
            for (int i = 0; i < colliders.Length; i++)
            {
                attached[i] = colliders[i].attachedRigidbody;
            }

            Object[] bodies = Object.FindObjectsOfType(typeof(Rigidbody));
            for (int i = 0; i < bodies.Length; i++)
            {
                Rigidbody body = (Rigidbody)bodies[i];
                if (!body.isKinematic)
                {
                    body.Step(dt, colliders, attached);
                }
            }
            for (int i = 0; i < bodies.Length; i++)
            {
                Rigidbody body = (Rigidbody)bodies[i];
                if (!body.isKinematic)
                {
                    foreach (HingeJoint hinge in body.GetComponents<HingeJoint>())
                    {
                        hinge.Solve(body, dt);
                    }
                }
            }

            UpdateContacts(colliders, attached);
        }

        /// <summary>
        /// The colliders of the live scene objects.
        /// </summary>
        internal static Collider[] LiveColliders()
        {
            Object[] found = Object.FindObjectsOfType(typeof(Collider));
            Collider[] colliders = new Collider[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                colliders[i] = (Collider)found[i];
            }
            return colliders;
        }

        internal static bool IsIgnored(Collider a, Collider b)
        {
            return ignoredPairs.Count > 0 && ignoredPairs.Contains(new Pair(a, b));
        }

        /// <summary>
        /// True when the collider takes part in collisions: not a wheel, not on a rigidbody that has
        /// detectCollisions off.
        /// </summary>
        internal static bool Collides(Collider collider, Rigidbody body)
        {
            if (collider is WheelCollider)
            {
                return false;
            }
            return body == null || body.detectCollisions;
        }

        /// <summary>
        /// The ray cast all queries share. It skips wheels, colliders of rigidbodies with detectCollisions off,
        /// the colliders of skipBody, the colliders ignored with ignoreWith, and the colliders whose bounds hold
        /// the origin. A ray pointing down that meets nothing hits the ground plane y = 0 when groundFallback is set.
        /// </summary>
        internal static bool CastRay(Collider[] colliders, Vector3 origin, Vector3 direction, float distance, int layerMask, bool triggers, Rigidbody skipBody, Collider ignoreWith, bool groundFallback, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float length = direction.magnitude;
            if (length < 1E-06f)
            {
                return false;
            }
            Vector3 dir = direction / length;
            bool found = false;
            float best = distance;

            for (int i = 0; i < colliders.Length; i++)
            {
                Collider c = colliders[i];
                if (c is WheelCollider || (!triggers && c.isTrigger))
                {
                    continue;
                }
                int layer = c.gameObject.layer;
                if ((layerMask & (1 << layer)) == 0)
                {
                    continue;
                }
                float hitDistance;
                Vector3 normal;
                Bounds b = c.WorldBounds();
                if (!RayBox(origin, dir, b.min, b.max, out hitDistance, out normal) || hitDistance > best)
                {
                    continue;
                }
                if (ignoreWith != null && IsIgnored(ignoreWith, c))
                {
                    continue;
                }
                Rigidbody body = c.attachedRigidbody;
                if (body != null && (!body.detectCollisions || (skipBody != null && ReferenceEquals(body, skipBody))))
                {
                    continue;
                }
                best = hitDistance;
                found = true;
                hitInfo.collider = c;
                hitInfo.distance = hitDistance;
                hitInfo.point = origin + dir * hitDistance;
                hitInfo.normal = normal;
            }

            if (!found && groundFallback && dir.y <= DownwardRay && origin.y >= 0f)
            {
                float groundDistance = origin.y / -dir.y;
                if (groundDistance <= distance)
                {
                    found = true;
                    hitInfo.collider = GroundPlane;
                    hitInfo.distance = groundDistance;
                    hitInfo.point = new Vector3(origin.x + dir.x * groundDistance, 0f, origin.z + dir.z * groundDistance);
                    hitInfo.normal = Vector3.up;
                }
            }
            return found;
        }

        /// <summary>
        /// Slab test of a ray (dir normalized) against a box. A ray starting inside the box does not hit it.
        /// </summary>
        internal static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            int nearAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : (axis == 1 ? origin.y : origin.z);
                float d = axis == 0 ? dir.x : (axis == 1 ? dir.y : dir.z);
                float lo = axis == 0 ? min.x : (axis == 1 ? min.y : min.z);
                float hi = axis == 0 ? max.x : (axis == 1 ? max.y : max.z);
                if (Math.Abs(d) < 1E-09f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    nearAxis = axis;
                }
                if (t2 < tFar)
                {
                    tFar = t2;
                }
                if (tNear > tFar)
                {
                    return false;
                }
            }
            if (nearAxis < 0 || tNear < 0f)
            {
                return false;
            }
            distance = tNear;
            float sign = (nearAxis == 0 ? dir.x : (nearAxis == 1 ? dir.y : dir.z)) > 0f ? -1f : 1f;
            normal = nearAxis == 0 ? new Vector3(sign, 0f, 0f) : (nearAxis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign));
            return true;
        }

        /// <summary>
        /// The world bounds of a box given in the transform's local space (center and half size, before scale).
        /// </summary>
        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 halfSize)
        {
            Vector3 scale = t.lossyScale;
            Vector3 h = new Vector3(Math.Abs(halfSize.x * scale.x), Math.Abs(halfSize.y * scale.y), Math.Abs(halfSize.z * scale.z));
            Quaternion rotation = t.rotation;
            Vector3 ax = rotation * new Vector3(h.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, h.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, h.z);
            Vector3 extents = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(t.TransformPoint(center), extents * 2f);
        }

        /// <summary>
        /// Finds the overlapping pairs, separates the solid ones, and sends Enter, Stay and Exit messages.
        /// A pair counts only with a moving side: triggers need a rigidbody or character controller on one side,
        /// collisions a non-kinematic rigidbody. Pairs inside one rigidbody hierarchy and ignored pairs never count.
        /// </summary>
        static void UpdateContacts(Collider[] colliders, Rigidbody[] attached)
        {
            int n = colliders.Length;
            Bounds[] bounds = new Bounds[n];
            bool[] usable = new bool[n];
            bool[] moving = new bool[n];
            List<int> movers = new List<int>();
            for (int i = 0; i < n; i++)
            {
                Collider c = colliders[i];
                CharacterController controller = c as CharacterController;
                usable[i] = Collides(c, attached[i]) && (controller == null || controller.detectCollisions);
                if (usable[i])
                {
                    bounds[i] = c.WorldBounds();
                    moving[i] = attached[i] != null || controller != null;
                    if (moving[i])
                    {
                        movers.Add(i);
                    }
                }
            }

            Dictionary<Pair, Contact> now = new Dictionary<Pair, Contact>();
            for (int m = 0; m < movers.Count; m++)
            {
                int i = movers[m];
                Collider a = colliders[i];
                Rigidbody bodyA = attached[i];
                bool dynamicA = bodyA != null && !bodyA.isKinematic;
                for (int j = 0; j < n; j++)
                {
                    // A pair of two moving colliders is taken once, from its lower index.
                    if (j == i || !usable[j] || (moving[j] && j < i))
                    {
                        continue;
                    }
                    Collider b = colliders[j];
                    Rigidbody bodyB = attached[j];
                    bool dynamicB = bodyB != null && !bodyB.isKinematic;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !dynamicA && !dynamicB)
                    {
                        continue;
                    }
                    Vector3 minA = bounds[i].min, maxA = bounds[i].max, minB = bounds[j].min, maxB = bounds[j].max;
                    float ox = Math.Min(maxA.x, maxB.x) - Math.Max(minA.x, minB.x);
                    float oy = Math.Min(maxA.y, maxB.y) - Math.Max(minA.y, minB.y);
                    float oz = Math.Min(maxA.z, maxB.z) - Math.Max(minA.z, minB.z);
                    if (ox < -ContactSlop || oy < -ContactSlop || oz < -ContactSlop)
                    {
                        continue;
                    }
                    if (IsIgnored(a, b) || SameHierarchy(bodyA, bodyB) || Jointed(bodyA, bodyB) || Jointed(bodyB, bodyA))
                    {
                        continue;
                    }

                    Contact contact = new Contact();
                    contact.trigger = trigger;
                    contact.bodyA = bodyA;
                    contact.bodyB = bodyB;
                    contact.point = new Vector3(
                        (Math.Max(minA.x, minB.x) + Math.Min(maxA.x, maxB.x)) * 0.5f,
                        (Math.Max(minA.y, minB.y) + Math.Min(maxA.y, maxB.y)) * 0.5f,
                        (Math.Max(minA.z, minB.z) + Math.Min(maxA.z, maxB.z)) * 0.5f);
                    contact.velocityA = VelocityOf(a, bodyA);
                    contact.velocityB = VelocityOf(b, bodyB);
                    now[new Pair(a, b)] = contact;

                    if (!trigger)
                    {
                        Separate(bounds, i, j, ox, oy, oz, dynamicA ? bodyA : null, dynamicB ? bodyB : null);
                    }
                }
            }

            Dictionary<Pair, Contact> before = contacts;
            contacts = now;
            foreach (KeyValuePair<Pair, Contact> entry in now)
            {
                Contact old;
                if (before.TryGetValue(entry.Key, out old))
                {
                    if (old.trigger == entry.Value.trigger)
                    {
                        Send(entry.Key, entry.Value, "Stay");
                        continue;
                    }
                    Send(entry.Key, old, "Exit");
                }
                Send(entry.Key, entry.Value, "Enter");
            }
            foreach (KeyValuePair<Pair, Contact> entry in before)
            {
                if (!now.ContainsKey(entry.Key))
                {
                    Send(entry.Key, entry.Value, "Exit");
                }
            }
        }

        /// <summary>
        /// Pushes the dynamic side(s) of a solid pair apart along the axis of least overlap and removes the
        /// velocity that drives them into each other.
        /// </summary>
        static void Separate(Bounds[] bounds, int i, int j, float ox, float oy, float oz, Rigidbody bodyA, Rigidbody bodyB)
        {
            if (bodyA == null && bodyB == null)
            {
                return;
            }
            Vector3 delta = bounds[i].center - bounds[j].center;
            Vector3 normal;
            float depth;
            if (oy <= ox && oy <= oz)
            {
                depth = oy;
                normal = new Vector3(0f, delta.y >= 0f ? 1f : -1f, 0f);
            }
            else if (ox <= oz)
            {
                depth = ox;
                normal = new Vector3(delta.x >= 0f ? 1f : -1f, 0f, 0f);
            }
            else
            {
                depth = oz;
                normal = new Vector3(0f, 0f, delta.z >= 0f ? 1f : -1f);
            }
            if (depth <= ContactSlop)
            {
                return;
            }
            float share = bodyA != null && bodyB != null ? 0.5f : 1f;
            if (bodyA != null)
            {
                Vector3 push = normal * (depth * share);
                bodyA.transform.position += push;
                bounds[i].center += push;
                float into = Vector3.Dot(bodyA.velocity, normal);
                if (into < 0f)
                {
                    bodyA.velocity -= normal * into;
                }
            }
            if (bodyB != null)
            {
                Vector3 push = normal * (-depth * share);
                bodyB.transform.position += push;
                bounds[j].center += push;
                float into = Vector3.Dot(bodyB.velocity, -normal);
                if (into < 0f)
                {
                    bodyB.velocity += normal * into;
                }
            }
        }

        /// <summary>
        /// True when both rigidbodies are the same or one sits below the other in the hierarchy (a ragdoll in
        /// its character, for instance).
        /// </summary>
        static bool SameHierarchy(Rigidbody a, Rigidbody b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            return ReferenceEquals(a, b) || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform);
        }

        /// <summary>
        /// True when a joint of body a holds body b: bodies coupled by a joint do not collide with each other.
        /// </summary>
        static bool Jointed(Rigidbody a, Rigidbody b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            foreach (HingeJoint joint in a.GetComponents<HingeJoint>())
            {
                if (ReferenceEquals(joint.connectedBody, b))
                {
                    return true;
                }
            }
            return false;
        }

        static Vector3 VelocityOf(Collider collider, Rigidbody body)
        {
            if (body != null)
            {
                return body.isKinematic ? body.velocity : body.m_ImpactVelocity;
            }
            CharacterController controller = collider as CharacterController;
            if (controller != null)
            {
                return controller.velocity;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Sends OnTrigger{phase}(Collider other) or OnCollision{phase}(Collision) to both sides: to the
        /// collider's object and, when different, to its rigidbody's object. Destroyed sides get nothing.
        /// </summary>
        static void Send(Pair pair, Contact contact, string phase)
        {
            if (contact.trigger)
            {
                Deliver(pair.a, contact.bodyA, "OnTrigger" + phase, pair.b);
                Deliver(pair.b, contact.bodyB, "OnTrigger" + phase, pair.a);
            }
            else
            {
                Deliver(pair.a, contact.bodyA, "OnCollision" + phase, new Collision(pair.b, contact.bodyB, contact.point, contact.velocityB - contact.velocityA));
                Deliver(pair.b, contact.bodyB, "OnCollision" + phase, new Collision(pair.a, contact.bodyA, contact.point, contact.velocityA - contact.velocityB));
            }
        }

        static void Deliver(Collider self, Rigidbody body, string message, object argument)
        {
            if (self == null)
            {
                return;
            }
            GameObject go = self.gameObject;
            go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != null && !ReferenceEquals(body.gameObject, go))
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>An unordered pair of colliders, compared by reference.</summary>
        struct Pair : IEquatable<Pair>
        {
            public Collider a;
            public Collider b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b)) || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }

        /// <summary>What a step saw of an overlapping pair.</summary>
        class Contact
        {
            public bool trigger;
            public Rigidbody bodyA;
            public Rigidbody bodyB;
            public Vector3 point;
            public Vector3 velocityA;
            public Vector3 velocityB;
        }
    }

    /// <summary>
    /// What a ray cast hit.
    /// </summary>
    public struct RaycastHit
    {
        /// <summary>The hit point in world space.</summary>
        public Vector3 point;
        /// <summary>The normal of the surface hit.</summary>
        public Vector3 normal;
        /// <summary>The distance from the ray's origin to the hit point.</summary>
        public float distance;
        /// <summary>The collider hit.</summary>
        public Collider collider;
    }

    /// <summary>
    /// A contact point of a collision.
    /// </summary>
    public struct ContactPoint
    {
        /// <summary>The contact point in world space.</summary>
        public Vector3 point;
        /// <summary>The other collider in contact.</summary>
        public Collider otherCollider;
    }

    /// <summary>
    /// Describes a collision, passed to OnCollisionEnter, OnCollisionStay and OnCollisionExit.
    /// </summary>
    public class Collision
    {
        Collider m_Collider;
        Rigidbody m_Rigidbody;
        ContactPoint[] m_Contacts;
        Vector3 m_RelativeVelocity;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 point, Vector3 relativeVelocity)
        {
            m_Collider = other;
            m_Rigidbody = otherBody;
            m_RelativeVelocity = relativeVelocity;
            ContactPoint contact = new ContactPoint();
            contact.point = point;
            contact.otherCollider = other;
            m_Contacts = new ContactPoint[] { contact };
        }

        /// <summary>The collider hit.</summary>
        public Collider collider { get { return m_Collider; } }

        /// <summary>The transform hit: the rigidbody's if the collider has one, else the collider's.</summary>
        public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; } }

        /// <summary>The object hit: the rigidbody's if the collider has one, else the collider's.</summary>
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }

        /// <summary>The contact points.</summary>
        public ContactPoint[] contacts { get { return m_Contacts; } }

        /// <summary>The relative linear velocity of the two objects.</summary>
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
    }
}
