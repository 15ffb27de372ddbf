// Stand-in for the Unity engine's UnityEngine.Object: names, destruction and Instantiate, which
// copies the serialized fields of a hierarchy and re-points the references that stay inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        private string m_name = string.Empty;
        [NonSerialized]
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        /// <summary>
        /// Destroys at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                PlayerLoop.s_destroyQueue.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                obj.OnDestroyed();
            }
        }

        internal virtual void OnDestroyed()
        {
            m_destroyed = true;
        }

        /// <summary>
        /// Clones a GameObject, or the GameObject of a component, with its children and components.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Component component = original as Component;
            // Any other Object, such as a texture, fails this cast and throws
            // InvalidCastException, unlike Unity, which clones it.
            GameObject source = component != null ? component.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool loaded = PlayerLoop.s_loaded;
            PlayerLoop.s_loaded = false;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            PlayerLoop.s_loaded = loaded;
            copy.WakeUp();
            return component != null ? map[component] : copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.m_activeSelf = source.m_activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                }
            }
            foreach (Transform child in source.transform.m_children)
            {
                CloneTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Copies what the engine serializes: public fields and [SerializeField] ones, no delegates.
        /// </summary>
        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                    {
                        f.SetValue(to, CloneValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static bool IsSerializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsArray)
            {
                return IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable;
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            // A null value stays null in this stub, unlike Unity, whose serializer gives a null
            // field of a serializable plain class a new instance.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, map));
                }
                return copy;
            }
            object clone = RuntimeHelpers.GetUninitializedObject(value.GetType());
            CopyFields(value, clone, value.GetType(), map);
            return clone;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so adding a component in this stub never adds the component it
        /// requires, unlike Unity, which adds it.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
