// Part of the plain UnityEngine stand-in: Component, Behaviour, MonoBehaviour and the coroutine types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_bAwoken;
        internal bool m_bStarted;

        public Component()
        {
        }

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public string tag => m_gameObject?.tag;
        public Renderer renderer => GetComponent<Renderer>();
        public Collider2D collider2D => GetComponent<Collider2D>();
        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

        public override string name
        {
            get { return m_gameObject is null ? base.name : m_gameObject.name; }
            set { if (m_gameObject is null) base.name = value; else m_gameObject.name = value; }
        }

        public T GetComponent<T>() => m_gameObject is null ? default(T) : m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject?.GetComponent(type);
        public T[] GetComponents<T>() => m_gameObject is null ? new T[0] : m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_gameObject is null ? default(T) : m_gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject is null ? new T[0] : m_gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool m_bEnabled = true;

        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled && !value)
                {
                    OnDisabled();
                }
                m_bEnabled = value;
            }
        }

        internal virtual void OnDisabled()
        {
        }

        public bool isActiveAndEnabled => m_bEnabled && !(m_gameObject is null) && m_gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Base of the game's scripts. Messages (Awake, Start, Update, OnGUI...) are found by name
    /// through reflection, so none is declared here.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal int m_nGuiDepth;

        public MonoBehaviour()
        {
        }

        /// <summary>Runs the routine to its first yield now, then once a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_bDone = true;
            }
        }

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_bDone;
        internal int m_nWaitFrame;
        internal float m_fResumeTime;
        internal WWW m_www;
        internal Coroutine m_waitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_fSeconds;

        public WaitForSeconds(float seconds)
        {
            m_fSeconds = seconds;
        }
    }
}
