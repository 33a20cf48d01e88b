// Stand-in for the Unity engine: the attributes scripts put on their classes and fields.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Places the script in the editor's component menu (kept as a value only).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>The menu path.</summary>
        public readonly string componentMenu;

        /// <summary>
        /// Places the script under the menu path.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
            componentMenu = menuName;
        }
    }

    /// <summary>
    /// Hides a serialized field in the inspector; it is still serialized and cloned.
    /// </summary>
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Makes a script run in the editor as well; no effect here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>
    /// Serializes a private field (it is read from prefabs and copied by Instantiate).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// The components AddComponent adds first when a script needs them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>The first required component type.</summary>
        public Type m_Type0;
        /// <summary>The second required component type, or null.</summary>
        public Type m_Type1;
        /// <summary>The third required component type, or null.</summary>
        public Type m_Type2;

        /// <summary>
        /// Requires one component type.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        /// <summary>
        /// Requires two component types.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        /// <summary>
        /// Requires three component types.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }
}
