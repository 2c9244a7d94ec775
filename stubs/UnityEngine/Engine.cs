// Part of the plain UnityEngine stand-in: the engine behind Host (object lists, messages, frames, scenes, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_listObjects = new List<GameObject>();
        internal static readonly List<Component> s_listComponents = new List<Component>();
        internal static readonly Dictionary<string, Action> s_dictScenes = new Dictionary<string, Action>();
        internal static readonly List<string> s_listSceneNames = new List<string>();
        internal static string s_strLevelName = string.Empty;
        internal static int s_nLevelIndex;
        internal static string s_strPendingLevel;
        private static int s_nBuilding;
        private static readonly List<Object> s_listToDestroy = new List<Object>();
        private static readonly List<Coroutine> s_listCoroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_dictMessages = new Dictionary<(Type, string, int), MethodInfo>();

        //--------------------------------------------------------------
        internal static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_listComponents.Add(c);
            s_listComponents.Add(c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (c is TextMesh && go.GetComponent<MeshRenderer>() == null)
            {
                Attach(go, new MeshRenderer());
            }
            if (c is BoxCollider2D box)
            {
                box.FitSprite();
            }
            if (s_nBuilding == 0 && go.activeInHierarchy)
            {
                // Only Awake is sent here. Unity follows Awake with OnEnable for an enabled
                // behaviour, and nothing in this stub sends OnEnable.
                Awake(c);
            }
            return c;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return s_listObjects.Where(g => !g.m_bDestroyed && g.activeInHierarchy).ToList();
            }
            return s_listComponents.Where(c => !c.m_bDestroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToList();
        }

        private static List<MonoBehaviour> Behaviours() => s_listComponents.OfType<MonoBehaviour>().ToList();

        private static bool Runs(MonoBehaviour b) => !b.m_bDestroyed && b.m_bStarted && b.enabled && b.gameObject.activeInHierarchy;

        //--------------------------------------------------------------
        private static void Awake(Component c)
        {
            if (c.m_bAwoken || c.m_bDestroyed)
            {
                return;
            }
            c.m_bAwoken = true;
            Send(c, "Awake");
        }

        /// <summary>Awake for the not yet awoken components of an active tree (all objects when root is null), in creation order.</summary>
        internal static void AwakeTree(GameObject root)
        {
            if (s_nBuilding > 0)
            {
                return;
            }
            List<Component> pending = (root is null ? s_listComponents : root.GetComponentsInChildren<Component>().ToList())
                .Where(c => !c.m_bAwoken).OrderBy(c => c.m_nId).ToList();
            foreach (Component c in pending)
            {
                if (!c.m_bDestroyed && c.gameObject.activeInHierarchy)
                {
                    Awake(c);
                }
            }
        }

        //--------------------------------------------------------------
        private static MethodInfo FindMessage(Type type, string message, int argc)
        {
            if (s_dictMessages.TryGetValue((type, message, argc), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition);
                if (found != null)
                {
                    break;
                }
            }
            s_dictMessages[(type, message, argc)] = found;
            return found;
        }

        /// <summary>Calls a message by name (public or not); exceptions are logged like Unity does.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour b))
            {
                return;
            }
            MethodInfo m = FindMessage(c.GetType(), message, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(c, args.Length == 0 ? null : args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(b, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(c.GetType().Name + "." + message, e.InnerException);
            }
        }

        internal static void Report(string where, Exception e)
        {
            string text = "Exception in " + where + ": " + e;
            Host.Errors.Add(text);
            Console.Error.WriteLine(text);
        }

        /// <summary>Sends a message to every behaviour on the object (active objects only).</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_listComponents.ToList())
            {
                if (!c.m_bDestroyed && c.m_bAwoken)
                {
                    Send(c, message, args);
                }
            }
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.m_bDestroyed && b.m_bAwoken && b.gameObject.activeInHierarchy)
                {
                    Send(b, message, args);
                }
            }
        }

        //--------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_owner = owner;
            co.m_stack.Push(routine);
            s_listCoroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the routine until it yields something to wait for.</summary>
        private static void Step(Coroutine co)
        {
            while (co.m_stack.Count > 0 && !co.m_bDone)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report("coroutine of " + co.m_owner.GetType().Name, e);
                    co.m_bDone = true;
                    return;
                }
                if (!more)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_nWaitFrame = Time.frameCount;
                co.m_fResumeTime = current is WaitForSeconds wait ? Time.time + wait.m_fSeconds : 0f;
                co.m_www = current as WWW;
                co.m_waitFor = current as Coroutine;
                return;
            }
            co.m_bDone = true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_listCoroutines.ToList())
            {
                if (co.m_bDone)
                {
                    continue;
                }
                if (co.m_owner.m_bDestroyed || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.m_bDone = true;
                    continue;
                }
                bool ready = Time.frameCount > co.m_nWaitFrame && Time.time >= co.m_fResumeTime
                    && (co.m_www == null || co.m_www.isDone) && (co.m_waitFor == null || co.m_waitFor.m_bDone);
                if (ready)
                {
                    Step(co);
                }
            }
            s_listCoroutines.RemoveAll(co => co.m_bDone);
        }

        //--------------------------------------------------------------
        internal static void Destroy(Object obj)
        {
            if (!Object.IsNull(obj) && !s_listToDestroy.Contains(obj))
            {
                s_listToDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyObject(go, true);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored in this stub, whereas Unity refuses
                // it with an error that says to destroy the GameObject instead.
                if (!(c is Transform))
                {
                    DestroyComponent(c, true);
                }
            }
            else
            {
                obj.m_bDestroyed = true;
            }
        }

        private static void DestroyObject(GameObject go, bool messages)
        {
            if (go.m_bDestroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.m_listChildren.ToList())
            {
                DestroyObject(child.gameObject, messages);
            }
            foreach (Component c in go.m_listComponents.ToList())
            {
                DestroyComponent(c, messages);
            }
            go.transform.m_parent?.m_listChildren.Remove(go.transform);
            go.m_bDestroyed = true;
            s_listObjects.Remove(go);
        }

        private static void DestroyComponent(Component c, bool messages)
        {
            if (c.m_bDestroyed)
            {
                return;
            }
            // Only OnDestroy is sent in this stub, whereas Unity first sends OnDisable to a
            // behaviour that was enabled.
            if (messages && c.m_bAwoken)
            {
                Send(c, "OnDestroy");
            }
            c.m_bDestroyed = true;
            c.gameObject.m_listComponents.Remove(c);
            s_listComponents.Remove(c);
        }

        /// <summary>The end of a frame (or of a scene load): what Destroy queued goes now.</summary>
        private static void DestroyQueued()
        {
            while (s_listToDestroy.Count > 0)
            {
                List<Object> list = s_listToDestroy.ToList();
                s_listToDestroy.Clear();
                list.ForEach(DestroyNow);
            }
        }

        //--------------------------------------------------------------
        internal static void LoadLevel(string name, bool sendLoaded)
        {
            foreach (GameObject go in s_listObjects.ToList())
            {
                if (!go.m_bDestroyed && go.transform.m_parent is null && !go.m_bPersistent)
                {
                    DestroyObject(go, true);
                }
            }
            if (!s_listSceneNames.Contains(name))
            {
                s_listSceneNames.Add(name);
            }
            s_strLevelName = name;
            s_nLevelIndex = s_listSceneNames.IndexOf(name);
            if (s_dictScenes.TryGetValue(name, out Action build))
            {
                s_nBuilding++;
                try
                {
                    build();
                }
                finally
                {
                    s_nBuilding--;
                }
            }
            AwakeTree(null);
            // What Destroy queued during the load (a manager's second copy in its Awake) is gone
            // before the scene gets any further message.
            DestroyQueued();
            if (sendLoaded)
            {
                SendToAll("OnLevelWasLoaded", s_nLevelIndex);
            }
        }

        /// <summary>One frame: input, time, Start, Update, coroutines, physics, OnGUI, end of frame.</summary>
        internal static void Frame()
        {
            Input.BeginFrame();
            Time.Advance();
            for (int i = 0; i < s_listComponents.Count; i++)
            {
                if (s_listComponents[i] is MonoBehaviour b && !b.m_bStarted && b.m_bAwoken && !b.m_bDestroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.m_bStarted = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (Runs(b))
                {
                    Send(b, "Update");
                }
            }
            RunCoroutines();
            // Physics advances once per frame, after Update and the coroutines, by the frame's
            // deltaTime. Unity instead steps physics at a fixed timestep before Update.
            Physics2D.Step(Time.deltaTime);
            RunGUI();
            DestroyQueued();
            if (s_strPendingLevel != null)
            {
                string level = s_strPendingLevel;
                s_strPendingLevel = null;
                LoadLevel(level, true);
            }
            Input.EndFrame();
        }

        /// <summary>OnGUI, front (lowest GUI.depth of the last frame) first, so the front button takes the click.</summary>
        private static void RunGUI()
        {
            Host.Drawn.Clear();
            GUI.BeginFrame();
            List<MonoBehaviour> list = Behaviours().Where(b => Runs(b) && FindMessage(b.GetType(), "OnGUI", 0) != null)
                .OrderBy(b => b.m_nGuiDepth).ToList();
            foreach (MonoBehaviour b in list)
            {
                if (Runs(b))
                {
                    GUI.BeginBehaviour();
                    // OnGUI gets one call per frame in this stub, whereas Unity calls it once per
                    // GUI event, which means at least the layout and repaint events every frame.
                    Send(b, "OnGUI");
                    b.m_nGuiDepth = GUI.depth;
                }
            }
        }

        //--------------------------------------------------------------
        internal static void Reset()
        {
            foreach (GameObject go in s_listObjects.ToList())
            {
                DestroyObject(go, false);
            }
            s_listObjects.Clear();
            s_listComponents.Clear();
            s_listToDestroy.Clear();
            s_listCoroutines.Clear();
            s_dictScenes.Clear();
            s_listSceneNames.Clear();
            s_strPendingLevel = null;
            s_strLevelName = string.Empty;
            s_nLevelIndex = 0;
            s_nBuilding = 0;
        }
    }
}
