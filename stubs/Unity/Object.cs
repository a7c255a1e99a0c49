// Stand-in for the Unity engine: UnityEngine.Object (name, instance id, Unity's null for destroyed objects,
// Destroy, DontDestroyOnLoad, Instantiate cloning a hierarchy with its components).
//
// Instantiate copies a component's fields as Unity copies serialized data: for the game's types the public and
// [SerializeField] fields; for the stand-ins' own types (this assembly) every field, except readonly, [NonSerialized]
// and delegate fields, which keep the values the clone's constructor gave them. References to engine objects inside
// the copied hierarchy point at the clone's counterparts; arrays, List<T> and [Serializable] classes are copied deeply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        int m_InstanceId = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        /// <summary>
        /// A destroyed object's name can still be read and written here; in Unity either access
        /// throws MissingReferenceException.
        /// </summary>
        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other == null ? m_Destroyed : ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // Destroys at the end of the frame (or t seconds of game time later), as Unity does.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                Frames.ScheduleDestroy(obj, Time.time + t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Here any object, including a child or a component on a child, marks its whole root
            // to survive loading, with no message; Unity logs a warning when the object is not a
            // root.
            GameObject go = target as GameObject;
            if (target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_KeepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("Instantiate: no original given");
            }
            GameObject source = original as GameObject;
            if (original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source == null)
            {
                // An asset (material, text...): a shallow copy with its own identity.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_InstanceId = ++s_NextId;
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }

            // Build the copy with no life cycle, copy the fields, place it, then let it wake up.
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = GameObject.CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    Cloner.CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";

            Transform t = clone.transform;
            Transform s = source.transform;
            if (parent == null)
            {
                // Keep the original's place in the world.
                t.localPosition = s.position;
                t.localRotation = s.rotation;
                t.localScale = s.lossyScale;
                t.Attach(parent, true);
            }
            else
            {
                t.Attach(parent, false);
            }
            GameObject.UpdateLive(clone);
            return map[original];
        }
    }

    // Field copying for Instantiate (see the file header).
    static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly object s_Keep = new object();

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            CopyFields(from, to, map, 0);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), map, depth);
                if (v != s_Keep)
                {
                    f.SetValue(to, v);
                }
            }
        }

        static List<FieldInfo> FieldsOf(Type type)
        {
            List<FieldInfo> list;
            if (s_Fields.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type k = type; k != null && k != typeof(Object); k = k.BaseType)
            {
                // The engine's own bookkeeping (game object, hierarchy, life cycle) is set up by CloneTree.
                if (k == typeof(Component) || k == typeof(Behaviour) || k == typeof(MonoBehaviour)
                    || k == typeof(Transform) || k == typeof(RectTransform))
                {
                    continue;
                }
                bool standIn = k.Assembly == typeof(Object).Assembly;
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (FieldInfo f in k.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        list.Add(f);
                    }
                }
            }
            s_Fields[type] = list;
            return list;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null reference stays null in the clone. Unity's serializer has no null for
            // [Serializable] classes, so Instantiate there gives the clone a new instance in that
            // field instead.
            if (v == null)
            {
                return null;
            }
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string)
            {
                return v;
            }
            if (depth > 8)
            {
                return s_Keep;
            }
            if (v is Array)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    copy.SetValue(e == s_Keep ? null : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, depth + 1);
                    list.Add(e == s_Keep ? null : e);
                }
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return s_Keep;
        }
    }
}
