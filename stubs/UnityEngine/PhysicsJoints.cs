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
    /// The base of the joints that tie a rigidbody to another. The stand-in keeps the settings; no joint solver runs.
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
    /// A joint that swings around one axis, with optional limits and spring (settings kept).
    /// </summary>
    public class HingeJoint : Joint
    {
        /// <summary>The swing limits, used when useLimits is on.</summary>
        public JointLimits limits;
        /// <summary>Whether the limits apply.</summary>
        public bool useLimits;
        /// <summary>The spring, used when useSpring is on.</summary>
        public JointSpring spring;
        /// <summary>Whether the spring applies.</summary>
        public bool useSpring;
    }

    /// <summary>
    /// A ragdoll joint (settings kept).
    /// </summary>
    public class CharacterJoint : Joint
    {
    }
}
