// Stand-in for the Unity engine: GameObject (components, active state and the life cycle it drives, Find,
// SendMessage/BroadcastMessage).
//
// A GameObject remembers the active state it last announced to its behaviours (m_Live); whenever SetActive,
// a parent change or a destroy may change activeInHierarchy, UpdateLive announces the difference down the
// hierarchy: Awake (once) and OnEnable when it becomes active, OnDisable (and the end of its coroutines) when not.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        // Every live GameObject, in creation order.
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;
        internal bool m_Live;
        internal bool m_Dying;
        internal bool m_KeepOnLoad;

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        GameObject(string name, Type transformType, bool live)
        {
            this.name = name;
            layer = 0;
            tag = "Untagged";
            AddComponentRaw(transformType);
            s_All.Add(this);
            m_Live = live;
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        /// <summary>The object itself, as in Unity.</summary>
        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here because this stub keeps no list of defined tags, whereas
        /// Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison, so a tag that is not defined just gives false
            // here, whereas Unity reports an error for it.
            return this.tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Dying)
                {
                    return false;
                }
                Transform p = transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value)
            {
                m_ActiveSelf = value;
                UpdateLive(this);
            }
        }

        internal static void UpdateLive(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now == go.m_Live)
            {
                return;
            }
            go.m_Live = now;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.m_Live != now)
                {
                    return; // a callback changed it again, and that change has been announced
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed)
                {
                    if (now)
                    {
                        mb.Activate();
                    }
                    else
                    {
                        mb.Deactivate();
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                UpdateLive(child.gameObject);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return ReplaceTransform();
            }
            Component c = AddComponentRaw(componentType);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && m_Live)
            {
                mb.Activate();
            }
            return c;
        }

        Component AddComponentRaw(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour)
            {
                Frames.s_Behaviours.Add((MonoBehaviour)c);
            }
            return c;
        }

        // A UI object's RectTransform takes the place of its Transform, as in Unity.
        RectTransform ReplaceTransform()
        {
            Transform old = transform;
            RectTransform rt = old as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            rt = new RectTransform();
            rt.m_GameObject = this;
            rt.CopyLocal(old);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            m_Components[0] = rt;
            old.m_Destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_Children)
            {
                CollectInChildren(child.gameObject, includeInactive, list);
            }
        }

        // ---- find ----

        // Active objects only; "a/b" matches an object b whose parent is a; a leading '/' anchors the path at a root.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/", StringComparison.Ordinal);
            string[] parts = (rooted ? name.Substring(1) : name).Split('/');
            foreach (GameObject go in s_All)
            {
                if (go.activeInHierarchy && Matches(go.transform, parts, rooted))
                {
                    return go;
                }
            }
            return null;
        }

        static bool Matches(Transform t, string[] parts, bool rooted)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.m_Parent;
            }
            return !rooted || t == null;
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage: nothing on " + name + " takes " + methodName);
            }
        }

        // This object and its active children.
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage: nothing under " + name + " takes " + methodName);
            }
        }

        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            bool received = go.Deliver(methodName, parameter);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    received |= Broadcast(child.gameObject, methodName, parameter);
                }
            }
            return received;
        }

        // Calls the method on every MonoBehaviour of this object that has it, with the value or without a parameter.
        bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                {
                    continue;
                }
                MethodInfo m = Messages.Find(mb.GetType(), methodName, 1);
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    object arg = value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value;
                    Messages.Call(mb, m, new object[] { arg });
                    received = true;
                    continue;
                }
                m = Messages.Find(mb.GetType(), methodName, 0);
                if (m != null)
                {
                    Messages.Call(mb, m, null);
                    received = true;
                }
            }
            return received;
        }

        // ---- destroy and clone ----

        internal override void DestroyNow()
        {
            if (m_Destroyed || m_Dying)
            {
                return;
            }
            MarkDying(this);
            UpdateLive(this); // OnDisable across the hierarchy
            DestroyTree(this);
            Transform t = transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
        }

        static void MarkDying(GameObject go)
        {
            go.m_Dying = true;
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDying(child.gameObject);
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed)
                {
                    mb.Shutdown();
                }
                c.m_Destroyed = true;
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.m_Destroyed = true;
            s_All.Remove(go);
        }

        // Copies the hierarchy and its components without running any life cycle; map gets original -> copy.
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType(), false);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            go.transform.CopyLocal(source.transform);
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = go.AddComponentRaw(c.GetType());
                if (c is Behaviour)
                {
                    ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }
    }
}
