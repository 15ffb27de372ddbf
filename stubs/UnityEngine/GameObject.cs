// Stand-in for the Unity engine's GameObject: active flags, components, SendMessage and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_all = new List<GameObject>();

        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        private readonly Transform m_transform;

        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            m_transform = (Transform)Attach(new Transform());
            s_all.Add(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return m_activeSelf && !m_destroyed
                    && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            m_activeSelf = value;
            WakeUp();
        }

        /// <summary>
        /// Awake for every behaviour of this hierarchy that is active now and has not woken yet.
        /// </summary>
        internal void WakeUp()
        {
            // Only Awake is raised here, and SetActive raises nothing when an object is turned
            // off, unlike Unity, which also calls OnEnable and OnDisable as behaviours become
            // active or inactive.
            if (!PlayerLoop.s_loaded || !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_awoken && !mb.m_destroyed)
                {
                    mb.m_awoken = true;
                    PlayerLoop.Invoke(mb, "Awake");
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.WakeUp();
            }
        }

        internal Component Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        /// <summary>
        /// Unlike Unity's AddComponent, this one needs T to have a public parameterless
        /// constructor, and it never adds the components named by RequireComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Attach(new T());
            WakeUp();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T && !c.m_destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T && !c.m_destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the method of that name on every behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed)
                {
                    PlayerLoop.Invoke(c, methodName, value);
                }
            }
        }

        /// <summary>
        /// Only an exact name matches in this stub, unlike Unity, which also reads a name
        /// containing slashes as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in s_all)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal override void OnDestroyed()
        {
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.OnDestroyed();
            }
            foreach (Component c in m_components.ToArray())
            {
                c.OnDestroyed();
            }
            m_transform.parent = null;
            s_all.Remove(this);
            base.OnDestroyed();
        }
    }
}
