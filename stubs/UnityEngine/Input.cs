// Part of the plain UnityEngine stand-in: Time (1/60 s frames), Screen (480x800), Input and Touch as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private const float FRAME = 1f / 60f;

        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = FRAME;
        public static float smoothDeltaTime => deltaTime;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            // deltaTime is always 1/60 s times timeScale in this stub, unlike Unity, which
            // measures the real frame time.
            deltaTime = FRAME * timeScale;
            time += deltaTime;
            // realtimeSinceStartup grows by a fixed 1/60 s per frame here, where Unity reads the
            // real clock.
            realtimeSinceStartup += FRAME;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = 0f;
            deltaTime = FRAME;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width => 480;
        public static int height => 800;
    }

    public static class Input
    {
        internal static Touch[] s_arrNextTouches;
        internal static readonly List<KeyCode> s_listNextKeys = new List<KeyCode>();
        private static readonly List<KeyCode> s_listKeys = new List<KeyCode>();
        private static Touch[] s_arrTouches = new Touch[0];

        public static Touch[] touches => (Touch[])s_arrTouches.Clone();
        public static int touchCount => s_arrTouches.Length;
        public static bool GetKeyDown(KeyCode key) => s_listKeys.Contains(key);

        internal static void BeginFrame()
        {
            s_arrTouches = s_arrNextTouches ?? new Touch[0];
            s_arrNextTouches = null;
            s_listKeys.Clear();
            s_listKeys.AddRange(s_listNextKeys);
            s_listNextKeys.Clear();
        }

        internal static void EndFrame()
        {
            s_arrTouches = new Touch[0];
            s_listKeys.Clear();
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
