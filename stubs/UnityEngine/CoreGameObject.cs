// Stand-in for the Unity engine: GameObject (activation, components, messages, Find) and PrimitiveType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The shapes GameObject.CreatePrimitive makes.
    /// </summary>
    public enum PrimitiveType
    {
        /// <summary>A sphere.</summary>
        Sphere = 0,
        /// <summary>A capsule.</summary>
        Capsule = 1,
        /// <summary>A cylinder.</summary>
        Cylinder = 2,
        /// <summary>A cube.</summary>
        Cube = 3,
        /// <summary>A plane.</summary>
        Plane = 4,
        /// <summary>A quad.</summary>
        Quad = 5
    }

    /// <summary>
    /// How SendMessage treats a message nobody receives.
    /// </summary>
    public enum SendMessageOptions
    {
        /// <summary>Logs an error when no behaviour has the method.</summary>
        RequireReceiver = 0,
        /// <summary>Says nothing when no behaviour has the method.</summary>
        DontRequireReceiver = 1
    }

    /// <summary>
    /// An object in the scene: a transform, components and child objects.
    /// </summary>
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal bool m_DontDestroyOnLoad;
        internal int m_Layer;
        internal string m_Tag = "Untagged";

        /// <summary>
        /// Creates an empty game object named "New Game Object" in the scene.
        /// </summary>
        public GameObject() : this("New Game Object", true)
        {
        }

        /// <summary>
        /// Creates an empty game object in the scene.
        /// </summary>
        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>
        /// Creates a game object in the scene with the given components.
        /// </summary>
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            for (int i = 0; i < components.Length; i++)
            {
                AddComponent(components[i]);
            }
        }

        /// <summary>
        /// Creates a game object; one outside the scene (a prefab) gets no messages and is not found.
        /// </summary>
        internal GameObject(string name, bool inScene)
        {
            m_Name = name;
            m_Transform = new Transform();
            AttachComponent(m_Transform);
            if (inScene)
            {
                m_InScene = true;
                EngineHost.s_Objects.Add(this);
            }
        }

        /// <summary>The transform of this object.</summary>
        public Transform transform
        {
            get { return m_Transform; }
        }

        /// <summary>The game object itself.</summary>
        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>The layer of the object (0 to 31).</summary>
        public int layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        /// <summary>The tag of the object ("Untagged" by default).</summary>
        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// True when the tag is the given one.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        /// <summary>
        /// The object's own active flag. Setting it sends Awake (the first time) and OnEnable,
        /// or OnDisable, to the objects below that change state.
        /// </summary>
        public bool active
        {
            get { return m_ActiveSelf; }
            set { SetActive(value); }
        }

        /// <summary>
        /// Whether the object takes part in the scene (messages, coroutines, physics, sound): as in
        /// Unity 3, which the game is written for, its own active flag alone decides; a parent's flag
        /// does not reach its children (the game switches a subtree with SetActiveRecursively).
        /// </summary>
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf; }
        }

        /// <summary>
        /// Sets the object's own active flag.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            bool[] before = ActiveStates(tree);
            m_ActiveSelf = value;
            ApplyActivation(tree, before);
        }

        /// <summary>
        /// Sets the active flag of this object and every object below it.
        /// </summary>
        public void SetActiveRecursively(bool state)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            bool[] before = ActiveStates(tree);
            for (int i = 0; i < tree.Count; i++)
            {
                tree[i].m_ActiveSelf = state;
            }
            ApplyActivation(tree, before);
        }

        internal void CollectTree(List<GameObject> tree)
        {
            tree.Add(this);
            List<Transform> children = m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                children[i].m_GameObject.CollectTree(tree);
            }
        }

        internal static bool[] ActiveStates(List<GameObject> tree)
        {
            bool[] states = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++)
            {
                states[i] = tree[i].activeInHierarchy;
            }
            return states;
        }

        /// <summary>
        /// Sends the activation messages to the scene objects of a tree whose state changed.
        /// </summary>
        internal static void ApplyActivation(List<GameObject> tree, bool[] before)
        {
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                if (!go.m_InScene || go.m_Destroyed)
                {
                    continue;
                }
                bool now = go.activeInHierarchy;
                if (now && !before[i])
                {
                    go.Activate();
                }
                else if (!now && before[i])
                {
                    go.Deactivate();
                }
            }
        }

        /// <summary>
        /// Awake (the first time) and OnEnable to the behaviours of an object that became active.
        /// </summary>
        internal void Activate()
        {
            Component[] components = m_Components.ToArray();
            for (int i = 0; i < components.Length; i++)
            {
                MonoBehaviour mb = components[i] as MonoBehaviour;
                if (mb != null)
                {
                    mb.Activate();
                }
            }
        }

        /// <summary>
        /// OnDisable to the running behaviours of an object that became inactive; its coroutines stop.
        /// </summary>
        internal void Deactivate()
        {
            Component[] components = m_Components.ToArray();
            for (int i = 0; i < components.Length; i++)
            {
                MonoBehaviour mb = components[i] as MonoBehaviour;
                if (mb != null)
                {
                    mb.Deactivate();
                    // OnDisable may switch the object back on (and start a coroutine there).
                    if (!activeInHierarchy)
                    {
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        /// <summary>
        /// Puts a tree of detached objects (a clone) into the scene and activates its active objects.
        /// </summary>
        internal static void AddTreeToScene(List<GameObject> tree)
        {
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                go.m_InScene = true;
                EngineHost.s_Objects.Add(go);
                for (int j = 0; j < go.m_Components.Count; j++)
                {
                    MonoBehaviour mb = go.m_Components[j] as MonoBehaviour;
                    if (mb != null)
                    {
                        EngineHost.s_Behaviours.Add(mb);
                    }
                }
            }
            for (int i = 0; i < tree.Count; i++)
            {
                if (!tree[i].m_Destroyed && tree[i].activeInHierarchy)
                {
                    tree[i].Activate();
                }
            }
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        /// <summary>
        /// Adds a component of the type (and the ones it requires); Awake runs at once if the object
        /// is active in the scene.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            object[] required = componentType.GetCustomAttributes(typeof(RequireComponent), true);
            for (int i = 0; i < required.Length; i++)
            {
                RequireComponent r = (RequireComponent)required[i];
                Type[] types = { r.m_Type0, r.m_Type1, r.m_Type2 };
                for (int j = 0; j < types.Length; j++)
                {
                    if (types[j] != null && GetComponent(types[j]) == null)
                    {
                        AddComponent(types[j]);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && m_InScene && !m_Destroyed)
            {
                EngineHost.s_Behaviours.Add(mb);
                if (activeInHierarchy)
                {
                    mb.Activate();
                }
            }
            return c;
        }

        /// <summary>
        /// Adds a component by class name.
        /// </summary>
        public Component AddComponent(string className)
        {
            return AddComponent(EngineHost.FindComponentType(className));
        }

        /// <summary>
        /// Adds a component of type T.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// The first component of the type on this object, or null.
        /// </summary>
        public Component GetComponent(Type type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// The first component whose class has the given name, or null.
        /// </summary>
        public Component GetComponent(string type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// The first component of type T on this object, or null.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        /// <summary>
        /// Every component of the type on this object.
        /// </summary>
        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Every component of type T on this object.
        /// </summary>
        public T[] GetComponents<T>() where T : Component
        {
            return ToArrayOf<T>(GetComponents(typeof(T)));
        }

        /// <summary>
        /// The first component of the type on this object or below it (active objects only).
        /// </summary>
        public Component GetComponentInChildren(Type type)
        {
            Component c = activeInHierarchy ? GetComponent(type) : null;
            if (c != null)
            {
                return c;
            }
            List<Transform> children = m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                c = children[i].m_GameObject.GetComponentInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// The first component of type T on this object or below it (active objects only).
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        /// <summary>
        /// Every component of the type on this object and below it, depth first.
        /// </summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> result = new List<Component>();
            CollectComponentsInChildren(type, includeInactive, result);
            return result.ToArray();
        }

        /// <summary>
        /// Every component of type T on this object and below it, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return ToArrayOf<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        /// <summary>
        /// Every component of type T on the active objects from this one down, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        void CollectComponentsInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (includeInactive || activeInHierarchy)
            {
                for (int i = 0; i < m_Components.Count; i++)
                {
                    Component c = m_Components[i];
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        result.Add(c);
                    }
                }
            }
            List<Transform> children = m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                children[i].m_GameObject.CollectComponentsInChildren(type, includeInactive, result);
            }
        }

        internal static T[] ToArrayOf<T>(Component[] components)
        {
            T[] result = new T[components.Length];
            Array.Copy(components, result, components.Length);
            return result;
        }

        /// <summary>
        /// Calls the named method on every enabled behaviour of this object (if active).
        /// </summary>
        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Calls the named method with a value on every enabled behaviour of this object (if active).
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Calls the named method on every enabled behaviour of this object (if active).
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Calls the named method (private ones too) with a value on every enabled behaviour of this
        /// object, if it is active; a method without a parameter is called without the value.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal bool Deliver(string methodName, object value)
        {
            if (m_Destroyed || !activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            Component[] components = m_Components.ToArray();
            for (int i = 0; i < components.Length; i++)
            {
                MonoBehaviour mb = components[i] as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.m_Enabled)
                {
                    if (Messages.Send(mb, methodName, value))
                    {
                        received = true;
                    }
                }
            }
            return received;
        }

        /// <summary>
        /// Calls the named method on every enabled behaviour of this object and every object below it.
        /// </summary>
        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Calls the named method with a value on this object and every object below it.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Calls the named method with a value on this object and every object below it.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            bool received = false;
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].Deliver(methodName, parameter))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Calls the named method with a value on this object and every parent above it.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.Deliver(methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Destroys this object, its components and every object below it now.
        /// </summary>
        internal void DestroyTree()
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            for (int i = 0; i < tree.Count; i++)
            {
                tree[i].m_Destroying = true;
            }
            if (m_InScene)
            {
                bool[] active = ActiveStates(tree);
                for (int i = 0; i < tree.Count; i++)
                {
                    if (active[i])
                    {
                        tree[i].Deactivate();
                    }
                }
                for (int i = 0; i < tree.Count; i++)
                {
                    Component[] components = tree[i].m_Components.ToArray();
                    for (int j = 0; j < components.Length; j++)
                    {
                        MonoBehaviour mb = components[j] as MonoBehaviour;
                        if (mb != null)
                        {
                            mb.StopAllCoroutines();
                            if (mb.m_Awoken && !mb.m_Destroyed)
                            {
                                Messages.Call(mb, Messages.OnDestroy, null);
                            }
                        }
                    }
                }
            }
            m_Transform.SetParentRaw(null);
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                for (int j = 0; j < go.m_Components.Count; j++)
                {
                    go.m_Components[j].m_Destroyed = true;
                }
                go.m_Destroyed = true;
            }
        }

        /// <summary>
        /// Finds an active scene object by name, or by a path such as "/Root/Child" ("/" first: from a
        /// root object).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            List<GameObject> objects = EngineHost.s_Objects;
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (go.m_Destroyed || !go.m_InScene || go.m_Name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.m_Transform;
                bool match = true;
                for (int p = parts.Length - 2; p >= 0; p--)
                {
                    t = t.m_Parent;
                    if (t == null || t.m_GameObject.m_Name != parts[p])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && (!fromRoot || t.m_Parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// The first active scene object with the tag, or null.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// Every active scene object with the tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            List<GameObject> objects = EngineHost.s_Objects;
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.m_Destroyed && go.m_InScene && go.m_Tag == tag && go.activeInHierarchy)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Creates a game object with a mesh, a renderer and a collider of the shape.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder:
                    go.AddComponent<CapsuleCollider>();
                    break;
                case PrimitiveType.Plane:
                case PrimitiveType.Quad:
                    go.AddComponent<MeshCollider>();
                    break;
                default:
                    go.AddComponent<BoxCollider>();
                    break;
            }
            return go;
        }
    }
}
