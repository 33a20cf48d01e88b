// Stand-in for the Unity engine: the physics shortcut properties of Component and GameObject.

namespace UnityEngine
{
    public partial class Component
    {
        /// <summary>The Collider on this object (null if none).</summary>
        public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }

        /// <summary>The Rigidbody on this object (null if none).</summary>
        public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }

        /// <summary>The HingeJoint on this object (null if none).</summary>
        public HingeJoint hingeJoint { get { return GetComponent(typeof(HingeJoint)) as HingeJoint; } }
    }

    public sealed partial class GameObject
    {
        /// <summary>The Collider on this object (null if none).</summary>
        public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }

        /// <summary>The Rigidbody on this object (null if none).</summary>
        public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }
    }
}
