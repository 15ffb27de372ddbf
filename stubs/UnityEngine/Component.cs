// Stand-in for the Unity engine's components: Component, Behaviour, MonoBehaviour, Transform and
// BoxCollider.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        internal override void OnDestroyed()
        {
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null && mb.m_awoken && !m_destroyed)
            {
                PlayerLoop.Invoke(mb, "OnDestroy");
            }
            m_gameObject.m_components.Remove(this);
            base.OnDestroyed();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool m_awoken;
        [NonSerialized]
        internal bool m_started;

        /// <summary>
        /// Runs the routine to its first yield now; the player loop resumes it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            co.MoveNext();
            return co;
        }
    }

    public class Transform : Component
    {
        [NonSerialized]
        private Transform m_parent;
        [NonSerialized]
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// Only z turns: rotation about z in degrees.
        /// </summary>
        public Vector3 localEulerAngles = Vector3.zero;

        /// <summary>
        /// Setting parent leaves localPosition unchanged in this stub, unlike Unity, whose parent
        /// setter keeps the world position and changes the local one.
        /// </summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (m_parent != null)
                {
                    m_parent.m_children.Remove(this);
                }
                m_parent = value;
                if (value != null)
                {
                    value.m_children.Add(this);
                    gameObject.WakeUp();
                }
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        /// <summary>
        /// World position: the parents' scales and positions applied, rotation left out.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (m_parent == null)
                {
                    return localPosition;
                }
                Vector3 scale = m_parent.lossyScale;
                return m_parent.position + new Vector3(localPosition.x * scale.x, localPosition.y * scale.y, localPosition.z * scale.z);
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (m_parent == null)
                {
                    return localScale;
                }
                Vector3 scale = m_parent.lossyScale;
                return new Vector3(localScale.x * scale.x, localScale.y * scale.y, localScale.z * scale.z);
            }
        }

        /// <summary>
        /// Only zAngle is applied in this stub; Unity's Rotate also turns about x and y.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles.z = (localEulerAngles.z + zAngle) % 360f;
        }
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;
    }
}
