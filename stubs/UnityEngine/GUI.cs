// Part of the plain UnityEngine stand-in: the immediate-mode GUI (records what is drawn; Button is true on the host's click).
using System.Linq;

namespace UnityEngine
{
    public static class GUI
    {
        internal static Vector2? s_vNextClick;
        private static Vector2? s_vClick;
        private static GUISkin s_skin;
        private static readonly GUISkin s_defaultSkin = new GUISkin();

        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static int depth;

        /// <summary>Set to null, it goes back to the default skin (as at the start of every OnGUI).</summary>
        public static GUISkin skin
        {
            get { return s_skin ?? s_defaultSkin; }
            set { s_skin = value; }
        }

        internal static void BeginFrame()
        {
            s_vClick = s_vNextClick;
            s_vNextClick = null;
        }

        internal static void BeginBehaviour()
        {
            s_skin = null;
            color = backgroundColor = Color.white;
            depth = 0;
        }

        private static void Record(string kind, Rect rect, string text, Texture2D image, GUIStyle style)
        {
            Host.Drawn.Add(new GUIRecord { Kind = kind, Rect = rect, Text = text, Image = image?.name, Style = style?.name, Depth = depth });
        }

        /// <summary>True when this frame's click lies in the rect; the first button hit takes the click.</summary>
        private static bool Hit(Rect rect)
        {
            if (s_vClick.HasValue && rect.Contains(s_vClick.Value))
            {
                s_vClick = null;
                return true;
            }
            return false;
        }

        //--------------------------------------------------------------
        public static bool Button(Rect rect, string text) => Button(rect, text, skin.button);

        /// <summary>
        /// A click counts as soon as its single point lies in the rect during that frame's OnGUI;
        /// Unity's Button needs a press and a release on the same button before it returns true.
        /// </summary>
        public static bool Button(Rect rect, string text, GUIStyle style)
        {
            Record("Button", rect, text, null, style);
            return Hit(rect);
        }

        public static bool Button(Rect rect, Texture2D image, GUIStyle style)
        {
            Record("Button", rect, null, image, style);
            return Hit(rect);
        }

        public static void Label(Rect rect, string text) => Label(rect, text, skin.label);
        public static void Label(Rect rect, string text, GUIStyle style) => Record("Label", rect, text, null, style);
        public static void Label(Rect rect, GUIContent content, GUIStyle style) => Record("Label", rect, content?.text, null, style);
        public static void Box(Rect rect, string text) => Record("Box", rect, text, null, skin.box);
        /// <summary>
        /// The call is only recorded, with the texture's name and no style; nothing is drawn,
        /// whereas Unity stretches the texture over the rect.
        /// </summary>
        public static void DrawTexture(Rect rect, Texture2D image) => Record("DrawTexture", rect, null, image, null);
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle label = new GUIStyle { name = "label" };

        /// <summary>Extra styles, found by name through GetStyle.</summary>
        public GUIStyle[] customStyles = new GUIStyle[0];

        public void AddStyle(GUIStyle style) => customStyles = customStyles.Concat(new[] { style }).ToArray();

        /// <summary>Unity logs a warning and returns a blank style when none has the name; so does this.</summary>
        public GUIStyle GetStyle(string styleName)
        {
            foreach (GUIStyle style in new[] { box, button, label }.Concat(customStyles))
            {
                if (style != null && string.Equals(style.name, styleName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return style;
                }
            }
            return new GUIStyle { name = styleName };
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)System.Activator.CreateInstance(typeof(T), true);
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        /// <summary>
        /// No call here reads fontSize, while Unity sizes the style's text with it.
        /// </summary>
        public int fontSize;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }
}
