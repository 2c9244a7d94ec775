// Part of the plain UnityEngine stand-in: UnityEngine.GameObject (components by type, active state, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_listComponents = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bPersistent;
        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        private readonly Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.s_listObjects.Add(this);
            m_transform = new Transform();
            Engine.Attach(this, m_transform);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_bActive;
        public bool activeInHierarchy => m_bActive && (m_transform.m_parent is null || m_transform.m_parent.gameObject.activeInHierarchy);
        public Collider2D collider2D => GetComponent<Collider2D>();

        /// <summary>Components of a newly active tree that have not had Awake get it now.</summary>
        public void SetActive(bool value)
        {
            if (m_bActive == value)
            {
                return;
            }
            m_bActive = value;
            // Only Awake is sent here. Unity also sends OnEnable when an object becomes active and
            // OnDisable when it goes inactive, and neither is ever sent in this stub.
            if (value)
            {
                Engine.AwakeTree(this);
            }
        }

        //--------------------------------------------------------------
        public T GetComponent<T>()
        {
            foreach (Component c in m_listComponents)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>() => m_listComponents.OfType<T>().ToArray();

        /// <summary>The components of the active part of the tree.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> result = new List<T>();
            Collect(this, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> result)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            result.AddRange(go.m_listComponents.OfType<T>());
            foreach (Transform child in go.m_transform.m_listChildren)
            {
                Collect(child.gameObject, result);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        /// <summary>The first active object with this name (a "a/b" path walks children).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.s_listObjects)
            {
                if (!go.m_bDestroyed && go.name == parts[0] && go.activeInHierarchy)
                {
                    Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                    if (!(t is null) && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }
    }
}
