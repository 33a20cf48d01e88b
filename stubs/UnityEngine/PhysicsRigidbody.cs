// Stand-in for the Unity engine: Rigidbody and RigidbodyInterpolation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// How a rigidbody's drawn position is smoothed between physics steps (kept, no effect here).
    /// </summary>
    public enum RigidbodyInterpolation
    {
        /// <summary>No smoothing.</summary>
        None = 0,
        /// <summary>Smoothing from the previous step.</summary>
        Interpolate = 1,
        /// <summary>Smoothing by prediction of the next step.</summary>
        Extrapolate = 2
    }

    /// <summary>
    /// A body moved by the physics step: gravity and forces change its velocity, the velocity moves its transform,
    /// its wheels and the ground hold it up.
    /// </summary>
    public class Rigidbody : Component
    {
        /// <summary>The mass in kilograms.</summary>
        public float mass = 1f;
        /// <summary>Linear drag: the share of the velocity lost per second.</summary>
        public float drag;
        /// <summary>Angular drag (kept; the stand-in does not rotate bodies).</summary>
        public float angularDrag = 0.05f;
        /// <summary>Whether gravity acts on the body.</summary>
        public bool useGravity = true;
        /// <summary>A kinematic body is not moved by the physics step.</summary>
        public bool isKinematic;
        /// <summary>When off, the body's colliders neither collide nor get hit by ray casts.</summary>
        public bool detectCollisions = true;
        /// <summary>Whether physics may rotate the body (the stand-in never does).</summary>
        public bool freezeRotation;
        /// <summary>Smoothing of the drawn position (kept).</summary>
        public RigidbodyInterpolation interpolation;
        /// <summary>The velocity in world space, units per second.</summary>
        public Vector3 velocity;

        bool m_CenterOfMassSet;
        Vector3 m_CenterOfMass;
        Vector3 m_Force;
        // The velocity of the last step before the ground and the wheels stopped the body: the speed of an impact.
        internal Vector3 m_ImpactVelocity;

        /// <summary>
        /// The centre of mass in local space: the centre of the body's colliders until it is set.
        /// </summary>
        public Vector3 centerOfMass
        {
            get
            {
                if (m_CenterOfMassSet)
                {
                    return m_CenterOfMass;
                }
                bool any = false;
                Bounds all = new Bounds();
                Collider[] colliders = GetComponentsInChildren<Collider>();
                for (int i = 0; i < colliders.Length; i++)
                {
                    Collider c = colliders[i];
                    if (c.isTrigger || c is WheelCollider || !ReferenceEquals(c.attachedRigidbody, this))
                    {
                        continue;
                    }
                    if (any)
                    {
                        all.Encapsulate(c.WorldBounds());
                    }
                    else
                    {
                        all = c.WorldBounds();
                        any = true;
                    }
                }
                return any ? transform.InverseTransformPoint(all.center) : Vector3.zero;
            }
            set
            {
                m_CenterOfMass = value;
                m_CenterOfMassSet = true;
            }
        }

        /// <summary>
        /// Adds a force (newtons) for the next physics step.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            m_Force += force;
        }

        /// <summary>
        /// Moves the body to the position at once.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// Turns the body to the rotation at once.
        /// </summary>
        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        /// <summary>
        /// One physics step of this (non-kinematic) body: gravity, forces and suspension to velocity, drag,
        /// velocity to position, then wheels and ground keep it from sinking. Rotation is left to the scripts.
        /// </summary>
        internal void Step(float dt, Collider[] colliders, Rigidbody[] attached)
        {
            float m = mass > 0f ? mass : 1f;
            Vector3 accel = m_Force / m;
            m_Force = Vector3.zero;
            if (useGravity)
            {
                accel += Physics.gravity;
            }

            List<WheelCollider> wheels = new List<WheelCollider>();
            List<Collider> own = new List<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                if (!ReferenceEquals(attached[i], this))
                {
                    continue;
                }
                WheelCollider wheel = colliders[i] as WheelCollider;
                if (wheel != null)
                {
                    wheels.Add(wheel);
                }
                else if (!colliders[i].isTrigger)
                {
                    own.Add(colliders[i]);
                }
            }

            for (int i = 0; i < wheels.Count; i++)
            {
                accel += wheels[i].Suspend(this, colliders, wheels.Count);
            }

            velocity += accel * dt;
            velocity *= Math.Max(0f, 1f - drag * dt);

            Transform t = transform;
            t.position += velocity * dt;
            m_ImpactVelocity = velocity;

            // Fully compressed wheels lift the body so that no wheel sinks into the ground.
            float lift = 0f;
            for (int i = 0; i < wheels.Count; i++)
            {
                lift = Math.Max(lift, wheels[i].Penetration(colliders));
            }
            if (lift > 0f)
            {
                t.position += Vector3.up * lift;
                if (velocity.y < 0f)
                {
                    velocity.y = 0f;
                }
            }

            // The bottom of the body's colliders may not go below the ground a downward ray meets.
            if (own.Count > 0)
            {
                Bounds body = own[0].WorldBounds();
                for (int i = 1; i < own.Count; i++)
                {
                    body.Encapsulate(own[i].WorldBounds());
                }
                Vector3 origin = new Vector3(body.center.x, body.max.y, body.center.z);
                RaycastHit hit;
                if (Physics.CastRay(colliders, origin, Vector3.down, float.PositiveInfinity, -1, false, this, null, true, out hit) && body.min.y < hit.point.y)
                {
                    t.position += Vector3.up * (hit.point.y - body.min.y);
                    if (velocity.y < 0f)
                    {
                        velocity.y = 0f;
                    }
                }
            }
        }
    }
}
