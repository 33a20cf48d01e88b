// Stand-in for the Unity engine: Joint, HingeJoint, CharacterJoint, JointLimits and JointSpring.

namespace UnityEngine
{
    /// <summary>
    /// The angle limits of a joint, in degrees.
    /// </summary>
    public struct JointLimits
    {
        /// <summary>The lower limit.</summary>
        public float min;
        /// <summary>The upper limit.</summary>
        public float max;
        /// <summary>The bounce at the lower limit.</summary>
        public float minBounce;
        /// <summary>The bounce at the upper limit.</summary>
        public float maxBounce;
    }

    /// <summary>
    /// A spring: its force per unit of displacement and its damper.
    /// </summary>
    public struct JointSpring
    {
        /// <summary>The force that pulls back to the target.</summary>
        public float spring;
        /// <summary>The force that slows the motion.</summary>
        public float damper;
    }

    /// <summary>
    /// The base of the joints that tie a rigidbody to another. The stand-in keeps the settings; only the hinge is solved.
    /// </summary>
    public class Joint : Component
    {
        /// <summary>The body this joint ties its own body to (null = the world).</summary>
        public Rigidbody connectedBody;
        /// <summary>The joint's position in the object's local space.</summary>
        public Vector3 anchor = Vector3.zero;
        /// <summary>The joint's axis in the object's local space.</summary>
        public Vector3 axis = Vector3.right;
        /// <summary>The force that breaks the joint.</summary>
        public float breakForce = float.PositiveInfinity;
        /// <summary>The torque that breaks the joint.</summary>
        public float breakTorque = float.PositiveInfinity;
    }

    /// <summary>
    /// A joint that swings around one axis, with optional limits (the spring setting is kept).
    /// </summary>
    public class HingeJoint : Joint
    {
        Rigidbody m_Solved;
        Vector3 m_ConnectedAnchor;
        Vector3 m_LastPosition;

        /// <summary>The swing limits, used when useLimits is on.</summary>
        public JointLimits limits;
        /// <summary>Whether the limits apply.</summary>
        public bool useLimits;
        /// <summary>The spring, used when useSpring is on.</summary>
        public JointSpring spring;
        /// <summary>Whether the spring applies.</summary>
        public bool useSpring;

        /// <summary>
        /// After a physics step, for the joint's own (non-kinematic) body: the body turns about the vertical so that
        /// the line from its centre to the anchor points at the connected body's anchor (a trailer following its
        /// truck), within the limits, then moves so that both anchors meet. Its velocity is the distance moved since
        /// the last step.
        /// </summary>
        internal void Solve(Rigidbody body, float dt)
        {
            if (connectedBody == null)
            {
                return;
            }
            Transform own = transform;
            Transform other = connectedBody.transform;
            if (!ReferenceEquals(m_Solved, connectedBody))
            {
                m_Solved = connectedBody;
                m_ConnectedAnchor = other.InverseTransformPoint(own.TransformPoint(anchor));
                m_LastPosition = own.position;
            }
            Vector3 target = other.TransformPoint(m_ConnectedAnchor);
            Vector3 from = own.TransformPoint(anchor) - own.position;
            Vector3 to = target - own.position;
            float yaw = own.eulerAngles.y + Mathf.DeltaAngle(Mathf.Atan2(from.x, from.z) * Mathf.Rad2Deg, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
            if (useLimits)
            {
                yaw = other.eulerAngles.y + Mathf.Clamp(Mathf.DeltaAngle(other.eulerAngles.y, yaw), limits.min, limits.max);
            }
            Vector3 euler = own.eulerAngles;
            own.eulerAngles = new Vector3(euler.x, yaw, euler.z);
            own.position += target - own.TransformPoint(anchor);
            body.velocity = (own.position - m_LastPosition) / dt;
            m_LastPosition = own.position;
        }
    }

    /// <summary>
    /// A ragdoll joint (settings kept).
    /// </summary>
    public class CharacterJoint : Joint
    {
    }
}
