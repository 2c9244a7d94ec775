// Part of the plain UnityEngine stand-in: Application, PlayerPrefs, Resources, WWW, Social, Handheld, Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Always English, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate = 60;
        public static string loadedLevelName => Engine.s_strLevelName;
        public static NetworkReachability internetReachability => Host.Reachability;
        public static string persistentDataPath => Host.DataPath;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name) => Engine.s_strPendingLevel = name;

        /// <summary>No browser here: nothing opens.</summary>
        public static void OpenURL(string url)
        {
        }
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>Kept in Host.DataPath/PlayerPrefs.txt (one "type key value" line a key, escaped), saved on every change.</summary>
    public static class PlayerPrefs
    {
        private const string FILE = "PlayerPrefs.txt";
        private static Dictionary<string, object> s_dictValues;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_dictValues == null)
                {
                    Reload();
                }
                return s_dictValues;
            }
        }

        /// <summary>Every stored key (not in Unity; for the host).</summary>
        public static IEnumerable<string> Keys => Values.Keys.OrderBy(k => k, StringComparer.Ordinal).ToList();

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Host.DataPath);
            IEnumerable<string> lines = Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + " "
                + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(Path.Combine(Host.DataPath, FILE), lines);
        }

        internal static void Reload()
        {
            s_dictValues = new Dictionary<string, object>();
            string path = Path.Combine(Host.DataPath, FILE);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split(' ');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Uri.UnescapeDataString(parts[1]);
                string text = Uri.UnescapeDataString(parts[2]);
                s_dictValues[key] = parts[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                    : parts[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
            }
        }
    }

    /// <summary>Files under Host.ResourcesPath, found by path without extension; loaded once.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_dictCache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            string cacheKey = path + "|" + type.Name;
            if (s_dictCache.TryGetValue(cacheKey, out Object cached))
            {
                return cached;
            }
            string dir = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path) ?? string.Empty);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null)
            {
                return null;
            }
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            byte[] bytes = File.ReadAllBytes(file);
            Object result;
            bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
            bool sound = ext == ".wav" || ext == ".ogg" || ext == ".mp3";
            if (type == typeof(TextAsset) || (!image && !sound))
            {
                result = new TextAsset(bytes);
            }
            else if (image)
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                texture.name = name;
                // A sprite loaded this way always spans the whole texture, with a centered pivot
                // and 100 pixels per unit, rather than taking these from Unity's sprite import
                // settings.
                result = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            else
            {
                // Sound files give an empty AudioClip: the bytes read above are not kept, so the
                // clip carries only its name.
                result = new AudioClip();
            }
            result.name = name;
            if (!type.IsInstanceOfType(result))
            {
                return null;
            }
            s_dictCache[cacheKey] = result;
            return result;
        }
    }

    /// <summary>A real HTTP GET started at once (5 s timeout); yield it in a coroutine to wait for it.</summary>
    public class WWW
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly Task m_task;
        private byte[] m_arrBytes = new byte[0];
        private string m_strError;

        public WWW(string url)
        {
            m_task = Fetch(url);
        }

        public bool isDone => m_task.IsCompleted;
        public string error => isDone ? m_strError : null;
        public byte[] bytes => isDone ? m_arrBytes : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        private async Task Fetch(string address)
        {
            try
            {
                HttpResponseMessage response = await s_client.GetAsync(address).ConfigureAwait(false);
                m_arrBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    m_strError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_strError = e.Message;
            }
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing, unlike Unity, which vibrates the device on handhelds.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    /// <summary>Never signed in: scores are not reported.</summary>
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);

        private class LocalUser : ILocalUser
        {
            public bool authenticated => false;
        }
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// No Android here: calls do nothing and answer false / 0 / null; a call typed AndroidJavaObject
    /// answers an inert object (so the game's Android-only set-up runs through as no-ops).
    /// </summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string method, params object[] args)
        {
        }

        public T Call<T>(string method, params object[] args) => Inert<T>();
        public T CallStatic<T>(string method, params object[] args) => Inert<T>();
        public T GetStatic<T>(string field) => Inert<T>();

        private static T Inert<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(string.Empty) : default(T);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}
