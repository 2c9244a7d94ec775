// Part of the plain UnityEngine stand-in: the host entry (what the Unity player does): scenes, frames, input, what was drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "PlayerData");
        public static string LastSound;
        public static NetworkReachability Reachability = DefaultReachability();

        /// <summary>Exceptions thrown by game messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<string> Errors = new List<string>();

        public static List<GUIRecord> Drawn { get; } = new List<GUIRecord>();
        public static IEnumerable<GameObject> Objects => Engine.s_listObjects.Where(g => !g.m_bDestroyed).ToList();

        /// <summary>build() creates the scene's objects in code.</summary>
        public static void RegisterScene(string name, Action build)
        {
            Engine.s_dictScenes[name] = build;
            if (!Engine.s_listSceneNames.Contains(name))
            {
                Engine.s_listSceneNames.Add(name);
            }
        }

        /// <summary>Builds the scene now (Awake after the builder returns); no OnLevelWasLoaded.</summary>
        public static void LoadFirstScene(string name) => Engine.LoadLevel(name, false);

        public static void Frame() => Engine.Frame();

        public static void Touch(params Touch[] touches) => Input.s_arrNextTouches = touches;

        public static void KeyDown(KeyCode key) => Input.s_listNextKeys.Add(key);

        /// <summary>A GUI click (GUI space, origin top-left) during the next frame's OnGUI.</summary>
        public static void Click(float x, float y) => GUI.s_vNextClick = new Vector2(x, y);

        /// <summary>Sends OnApplicationPause(paused) to every behaviour.</summary>
        public static void Pause(bool paused) => Engine.SendToAll("OnApplicationPause", paused);

        /// <summary>Destroys every object, clears scenes, input, coroutines and time; PlayerPrefs reloaded. For tests.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Input.s_arrNextTouches = null;
            Input.s_listNextKeys.Clear();
            Input.EndFrame();
            GUI.s_vNextClick = null;
            GUI.skin = null;
            Time.Reset();
            Physics2D.Reset();
            Resources.s_dictCache.Clear();
            PlayerPrefs.Reload();
            Drawn.Clear();
            Errors.Clear();
            LastSound = null;
        }

        private static NetworkReachability DefaultReachability()
        {
            try
            {
                return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
            catch (Exception)
            {
                return NetworkReachability.NotReachable;
            }
        }
    }

    /// <summary>One GUI call of the last OnGUI pass ("Button", "Label", "Box", "DrawTexture").</summary>
    public class GUIRecord
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string Image;
        public string Style;
        public int Depth;

        public override string ToString() => Kind + " " + Rect + " '" + (Text ?? Image) + "'" + (Style != null ? " [" + Style + "]" : string.Empty);
    }
}
