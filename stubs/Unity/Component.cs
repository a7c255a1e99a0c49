// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (life-cycle messages found by name,
// coroutines, Invoke/InvokeRepeating).
//
// Messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, SendMessage targets,
// Invoke targets) are instance methods of any visibility declared on the script's class or
// its bases below MonoBehaviour. What they throw is printed as "[Exception] ..." and the caller goes on, as Unity
// logs it. Coroutines end when the object is deactivated or the behaviour destroyed (not when it is disabled);
// invokes run whatever the active state and end on CancelInvoke or destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Gives each component its game object and passes lookups on to it, and drives a script's life
    /// cycle from flags: Activate sends Awake once and then OnEnable while the behaviour is enabled
    /// on a live object, while Deactivate and the enabled setter send OnDisable. Shutdown sends
    /// OnDisable and then OnDestroy, but OnDestroy only if Awake ran. Coroutines and pending
    /// invokes live in Frames' shared lists, and stopping them only flags them as done or
    /// cancelled, so Frames drops them at the end of its step. Messages finds methods by name and
    /// parameter count on the script's own classes, caches misses as well as hits, and logs what a
    /// called method throws.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (this is Transform)
            {
                Debug.LogError("Destroy: a Transform goes only with its GameObject");
                return;
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                mb.Shutdown();
            }
            m_GameObject.m_Components.Remove(this);
            m_Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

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
                if (mb != null && !m_Destroyed && m_GameObject.m_Live)
                {
                    if (value)
                    {
                        mb.Activate();
                    }
                    else if (mb.m_OnEnabled)
                    {
                        mb.m_OnEnabled = false;
                        mb.SendLifeCycle("OnDisable");
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_OnEnabled;
        internal bool m_Started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // ---- life cycle (called by GameObject and Frames) ----

        internal object SendLifeCycle(string message)
        {
            MethodInfo m = Messages.Find(GetType(), message, 0);
            return m == null ? null : Messages.Call(this, m, null);
        }

        // The object became active (or this was added to an active object, or enabled).
        internal void Activate()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                SendLifeCycle("Awake");
            }
            if (m_Enabled && !m_OnEnabled && !m_Destroyed && m_GameObject.m_Live)
            {
                m_OnEnabled = true;
                SendLifeCycle("OnEnable");
            }
        }

        internal void Deactivate()
        {
            StopAllCoroutines();
            if (m_OnEnabled)
            {
                m_OnEnabled = false;
                SendLifeCycle("OnDisable");
            }
        }

        internal void Shutdown()
        {
            if (m_OnEnabled)
            {
                m_OnEnabled = false;
                SendLifeCycle("OnDisable");
            }
            if (m_Awoken)
            {
                SendLifeCycle("OnDestroy");
            }
            StopAllCoroutines();
            CancelInvoke();
            m_Destroyed = true;
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("StartCoroutine: no routine given");
            }
            if (m_Destroyed || !m_GameObject.m_Live)
            {
                Debug.LogError("StartCoroutine: " + name + " is inactive, so the coroutine does not start");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Frames.s_Coroutines.Add(c);
            c.Resume(false);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Frames.s_Coroutines)
            {
                if (c.m_Owner == this)
                {
                    c.m_Done = true;
                }
            }
        }

        // ---- invoke ----

        public void Invoke(string methodName, float time)
        {
            Frames.s_Invokes.Add(new Frames.PendingInvoke(this, methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0f)
            {
                throw new UnityException("InvokeRepeating needs a positive repeat rate");
            }
            Frames.s_Invokes.Add(new Frames.PendingInvoke(this, methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            CancelInvoke(null);
        }

        public void CancelInvoke(string methodName)
        {
            foreach (Frames.PendingInvoke p in Frames.s_Invokes)
            {
                if (p.owner == this && (methodName == null || p.method == methodName))
                {
                    p.cancelled = true;
                }
            }
        }

        public bool IsInvoking(string methodName)
        {
            foreach (Frames.PendingInvoke p in Frames.s_Invokes)
            {
                if (p.owner == this && !p.cancelled && p.method == methodName)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    // Finds and calls script methods by name.
    static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            MethodInfo found;
            if (s_Cache.TryGetValue(key, out found))
            {
                return found;
            }
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = type; found == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Cache[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Frames.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
