// Stand-in for the Unity engine: ScriptableObject (data objects that are not attached to a game object).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base class of data objects that live outside the scene.
    /// </summary>
    public class ScriptableObject : Object
    {
        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// Creates an instance of T.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
