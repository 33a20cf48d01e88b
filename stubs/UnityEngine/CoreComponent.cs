// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A part attached to a game object.
    /// </summary>
    public partial class Component : Object
    {
        internal GameObject m_GameObject;

        /// <summary>The game object this component is attached to.</summary>
        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        /// <summary>The transform of the game object.</summary>
        public Transform transform
        {
            get { return m_GameObject != null ? m_GameObject.m_Transform : null; }
        }

        /// <summary>Unity 3's shortcut to the game object's own active flag.</summary>
        public bool active
        {
            get { return m_GameObject.active; }
            set { m_GameObject.active = value; }
        }

        /// <summary>The tag of the game object.</summary>
        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal override string GetName()
        {
            return m_GameObject != null ? m_GameObject.m_Name : m_Name;
        }

        internal override void SetName(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.m_Name = value;
            }
            else
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// True when the game object's tag is the given one.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        /// <summary>
        /// The first component of the type on the game object, or null.
        /// </summary>
        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        /// <summary>
        /// The first component whose class has the given name, or null.
        /// </summary>
        public Component GetComponent(string type)
        {
            return m_GameObject.GetComponent(type);
        }

        /// <summary>
        /// The first component of type T on the game object, or null.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            return m_GameObject.GetComponent<T>();
        }

        /// <summary>
        /// Every component of the type on the game object.
        /// </summary>
        public Component[] GetComponents(Type type)
        {
            return m_GameObject.GetComponents(type);
        }

        /// <summary>
        /// Every component of type T on the game object.
        /// </summary>
        public T[] GetComponents<T>() where T : Component
        {
            return m_GameObject.GetComponents<T>();
        }

        /// <summary>
        /// The first component of the type on the game object or below it (active objects only).
        /// </summary>
        public Component GetComponentInChildren(Type type)
        {
            return m_GameObject.GetComponentInChildren(type);
        }

        /// <summary>
        /// The first component of type T on the game object or below it (active objects only).
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        /// <summary>
        /// Every component of the type on the game object and below it.
        /// </summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren(type, includeInactive);
        }

        /// <summary>
        /// Every component of type T on the game object and below it.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Every component of type T on the active objects from the game object down.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// Calls the named method on every enabled behaviour of the game object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        /// <summary>
        /// Calls the named method with a value on every enabled behaviour of the game object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        /// <summary>
        /// Calls the named method on every enabled behaviour of the game object.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, options);
        }

        /// <summary>
        /// Calls the named method with a value on every enabled behaviour of the game object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }

        /// <summary>
        /// Calls the named method on the game object and every parent above it.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.SendMessageUpwards(methodName, value, options);
        }

        /// <summary>
        /// Calls the named method on the game object and every object below it.
        /// </summary>
        public void BroadcastMessage(string methodName)
        {
            m_GameObject.BroadcastMessage(methodName);
        }

        /// <summary>
        /// Calls the named method with a value on the game object and every object below it.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter)
        {
            m_GameObject.BroadcastMessage(methodName, parameter);
        }

        /// <summary>
        /// Calls the named method with a value on the game object and every object below it.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            m_GameObject.BroadcastMessage(methodName, parameter, options);
        }

        /// <summary>
        /// Removes this component from its game object now (OnDisable and OnDestroy first).
        /// </summary>
        internal void DestroyComponent()
        {
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'. Destroy the game object instead.");
                return;
            }
            if (m_GameObject != null && m_GameObject.m_Destroying)
            {
                return;
            }
            m_Destroying = true;
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null && m_GameObject != null && m_GameObject.m_InScene)
            {
                mb.Deactivate();
                mb.StopAllCoroutines();
                if (mb.m_Awoken)
                {
                    Messages.Call(mb, Messages.OnDestroy, null);
                }
            }
            if (m_GameObject != null)
            {
                m_GameObject.m_Components.Remove(this);
            }
            m_Destroyed = true;
        }
    }

    /// <summary>
    /// A component that can be enabled and disabled.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>
        /// Whether the behaviour runs. On a script, a change sends OnEnable or OnDisable while its
        /// game object is active.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || m_Destroyed || m_GameObject == null || !m_GameObject.m_InScene || !mb.m_Awoken)
                {
                    return;
                }
                if (value)
                {
                    if (m_GameObject.activeInHierarchy)
                    {
                        mb.Enable();
                    }
                }
                else
                {
                    mb.Deactivate();
                }
            }
        }
    }

    /// <summary>
    /// Base class of the game's scripts: receives the engine's messages, runs coroutines and Invokes.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Running;
        internal bool m_Started;

        /// <summary>
        /// Awake the first time, then OnEnable if enabled: the object became active.
        /// </summary>
        internal void Activate()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                Messages.Call(this, Messages.Awake, null);
            }
            if (m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                Enable();
            }
        }

        internal void Enable()
        {
            if (!m_Running)
            {
                m_Running = true;
                Messages.Call(this, Messages.OnEnable, null);
            }
        }

        /// <summary>
        /// OnDisable if OnEnable was sent.
        /// </summary>
        internal void Deactivate()
        {
            if (m_Running)
            {
                m_Running = false;
                Messages.Call(this, Messages.OnDisable, null);
            }
        }

        /// <summary>
        /// True when the script gets Update and the other per-frame messages.
        /// </summary>
        internal bool IsRunning
        {
            get { return !m_Destroyed && m_Running && m_Started && m_Enabled && m_GameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Starts a coroutine. It runs at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (m_GameObject == null || !m_GameObject.m_InScene || !m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        /// <summary>
        /// Starts the named method (private ones too) as a coroutine.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        /// <summary>
        /// Starts the named method (private ones too) with an argument as a coroutine.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result;
            if (!Messages.TryInvoke(this, methodName, value, out result))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine(result as IEnumerator, methodName);
        }

        /// <summary>
        /// Stops the coroutines started by this method name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName, null);
        }

        /// <summary>
        /// Stops the coroutine running this enumerator.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, null, routine);
        }

        /// <summary>
        /// Stops every coroutine of this script.
        /// </summary>
        public void StopAllCoroutines()
        {
            Coroutines.Stop(this, null, null);
        }

        /// <summary>
        /// Calls the named method (private ones too) after a delay in seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        /// <summary>
        /// Calls the named method after a delay, then every repeatRate seconds.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        /// <summary>
        /// Cancels every pending Invoke of this script.
        /// </summary>
        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        /// <summary>
        /// Cancels the pending Invokes of the named method.
        /// </summary>
        public void CancelInvoke(string methodName)
        {
            Invokes.Cancel(this, methodName);
        }

        /// <summary>
        /// True when an Invoke of the named method is pending.
        /// </summary>
        public bool IsInvoking(string methodName)
        {
            return Invokes.IsPending(this, methodName);
        }

        /// <summary>
        /// True when any Invoke of this script is pending.
        /// </summary>
        public bool IsInvoking()
        {
            return Invokes.IsPending(this, null);
        }

    }

    /// <summary>
    /// The pending Invoke and InvokeRepeating calls.
    /// </summary>
    internal static class Invokes
    {
        internal sealed class Entry
        {
            public MonoBehaviour target;
            public string method;
            public double time;
            public float repeat;
            public bool cancelled;
        }

        internal static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour target, string method, float delay, float repeat)
        {
            Entry e = new Entry();
            e.target = target;
            e.method = method;
            e.time = Time.s_Time + delay;
            e.repeat = repeat;
            s_Entries.Add(e);
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            for (int i = 0; i < s_Entries.Count; i++)
            {
                Entry e = s_Entries[i];
                if (ReferenceEquals(e.target, target) && (method == null || e.method == method))
                {
                    e.cancelled = true;
                }
            }
        }

        internal static bool IsPending(MonoBehaviour target, string method)
        {
            for (int i = 0; i < s_Entries.Count; i++)
            {
                Entry e = s_Entries[i];
                if (!e.cancelled && ReferenceEquals(e.target, target) && (method == null || e.method == method))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Calls the due Invokes (of live scripts on active objects) in the order of their time.
        /// </summary>
        internal static void Run()
        {
            List<Entry> due = new List<Entry>();
            for (int i = 0; i < s_Entries.Count; i++)
            {
                Entry e = s_Entries[i];
                if (!e.cancelled && e.time <= Time.s_Time)
                {
                    due.Add(e);
                }
            }
            due.Sort(delegate (Entry a, Entry b) { return a.time.CompareTo(b.time); });
            for (int i = 0; i < due.Count; i++)
            {
                Entry e = due[i];
                if (e.cancelled)
                {
                    continue;
                }
                if (Object.IsNull(e.target))
                {
                    e.cancelled = true;
                    continue;
                }
                if (!e.target.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.time += e.repeat;
                }
                else
                {
                    e.cancelled = true;
                }
                object result;
                if (!Messages.TryInvoke(e.target, e.method, null, out result))
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                }
            }
            s_Entries.RemoveAll(delegate (Entry e) { return e.cancelled || Object.IsNull(e.target); });
        }
    }
}
