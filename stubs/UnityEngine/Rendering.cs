// Part of the plain UnityEngine stand-in: renderers, text, camera and assets (Sprite, Texture2D, TextAsset, Font, Material, audio).

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Adding a TextMesh also adds a MeshRenderer (Unity's RequireComponent).</summary>
    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public int fontSize;
        public float offsetZ;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public TextAlignment alignment = TextAlignment.Left;
        public Font font;
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleCenter,
        MiddleRight
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
    }

    /// <summary>An orthographic camera; Camera.main is created on demand.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get
            {
                Camera found = null;
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                    // With no camera tagged MainCamera, this falls back to the first camera found,
                    // and with no camera at all it creates one at z = -10, whereas Unity's
                    // Camera.main returns null in both cases.
                    found = found ?? c;
                }
                if (found == null)
                {
                    GameObject go = new GameObject("Main Camera");
                    go.tag = "MainCamera";
                    found = go.AddComponent<Camera>();
                    go.transform.position = new Vector3(0, 0, -10);
                }
                return found;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture != null ? texture.name : string.Empty;
            return s;
        }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height)
        {
        }

        /// <summary>Reads the width and height from a PNG or JPEG header; false for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = BigEndian(data, i + 5, 2);
                        width = BigEndian(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return false;
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }

        /// <summary>
        /// A no-op: the texture holds no pixels to compress, only the size that LoadImage read.
        /// </summary>
        public void Compress(bool highQuality)
        {
        }
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_arrBytes;

        public TextAsset(byte[] bytes)
        {
            m_arrBytes = bytes;
        }

        public byte[] bytes => m_arrBytes;
        public string text => new System.IO.StreamReader(new System.IO.MemoryStream(m_arrBytes), System.Text.Encoding.UTF8, true).ReadToEnd();
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing; Play and PlayOneShot set Host.LastSound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip sound)
        {
            if (sound != null)
            {
                Host.LastSound = sound.name;
            }
        }
    }
}
