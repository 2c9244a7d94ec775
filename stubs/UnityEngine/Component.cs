// Part of the plain UnityEngine stand-in: Component, Behaviour, MonoBehaviour and the coroutine types.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_bAwoken;
        internal bool m_bStarted;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public Renderer renderer => GetComponent<Renderer>();

        public override string name
        {
            get { return m_gameObject is null ? base.name : m_gameObject.name; }
            set { if (m_gameObject is null) base.name = value; else m_gameObject.name = value; }
        }

        public T GetComponent<T>() => m_gameObject is null ? default(T) : m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject is null ? new T[0] : m_gameObject.GetComponents<T>();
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
    }

    /// <summary>
    /// Base of the game's scripts. Messages (Awake, Start, Update, OnGUI...) are found by name
    /// through reflection, so none is declared here.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal int m_nGuiDepth;

        /// <summary>Runs the routine to its first yield now, then once a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_bDone;
        internal int m_nWaitFrame;
        internal float m_fResumeTime;
        internal WWW m_www;
        internal Coroutine m_waitFor;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_fSeconds;

        public WaitForSeconds(float seconds)
        {
            m_fSeconds = seconds;
        }
    }
}
