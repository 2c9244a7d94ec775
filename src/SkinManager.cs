using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads one skin zip from Resources and serves its textures, colour arrays and string variables
/// through static lookups.
/// </summary>
public class SkinManager : MonoBehaviour
{
    private static SkinManager instance;

    public static SkinManager GetInstance()
    {
        return instance;
    }
    public class Skin
    {
        public string Id;
        public Dictionary<string, Texture2D> Textures;
        public Dictionary<string, Color[]> Colors;
        public Dictionary<string, string> Vars;

        public Skin()
        {
            Textures = new Dictionary<string, Texture2D>();
            Colors = new Dictionary<string, Color[]>();
            Vars = new Dictionary<string, string>();
        }
    }

    static Skin s_currentSkin = null;

    public void Start()
    {
        if (instance == null)
        {
            instance = this;    
        }
        else
        {
            // A second instance returns early but is not destroyed, and it does not reload the
            // skin.
            return;
        }

        DontDestroyOnLoad(this);
        // The skin must finish loading before the managers below refresh, because they read skin
        // values.
        LoadSkin("Skins/skin");
        TrackingManager.GetInstance().RefreshVars();
        ChallengeManager.GetInstance().RefreshHeights();
        MarketingManager.GetInstance().RefreshIds();
        PurchaseManager.GetInstance().RefreshVars();
        RollingBackground.GetInstance().RefreshVars();
        NotificationManager.GetInstance().SkinLoaded();
    }
    //--------------------------------------------------------------

    public void LoadSkin(string path)
    {
        TextAsset file = Resources.Load(path) as TextAsset;
        // Sets a process-wide SharpZipLib default for entry-name decoding before the archive is
        // opened.
        ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 0;
        byte[] buffer = file.bytes;
        System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer);
        stream.Seek(0, System.IO.SeekOrigin.Begin);
        s_currentSkin = new Skin();

        // parse the zip file
        ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(stream);

        foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zip)
        {
            // Matched by substring, not extension, so any name that contains ".xml" is parsed as
            // XML.
            if (entry.Name.Contains(".xml"))
            {
                ParseXml(zip, entry);
            }
            else if (entry.IsDirectory || entry.Name.Contains(".wav") || entry.Name.Contains(".mp3"))
            {
                // Folder and audio entries are skipped. Every other entry is treated as an image.
                continue;
            }
            else
            {
                ParseTexture(zip, entry);
            }
        }
    }
    //--------------------------------------------------------------

    public void ParseXml(ICSharpCode.SharpZipLib.Zip.ZipFile file, ICSharpCode.SharpZipLib.Zip.ZipEntry entry)
    {
        System.IO.Stream stream = file.GetInputStream(entry);
        
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        // No resolver, so external entities and DTDs are never fetched while loading the document.
        doc.XmlResolver = null;
        doc.Load(stream);
        // Only the children of the root element are read.
        foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
        {
            if (node.Name == "colors")
            {
                string id = node.Attributes["ID"].Value;
                List<Color> colors = new List<Color>();
                foreach (System.Xml.XmlNode child in node.ChildNodes)
                {
                    if (child.Name == "color")
                    {
                        Color color = Util.FromHex(child.InnerText);
                        colors.Add(color);             
                    }
                }
                // Dictionary.Add throws on a duplicate ID, which stops loading the rest of the
                // skin.
                s_currentSkin.Colors.Add(id, colors.ToArray());
            }

            if (node.Name == "vars")
            {
                foreach (System.Xml.XmlNode child in node.ChildNodes)
                {
                    if (child.Name == "var")
                    {
                        string id = child.Attributes["ID"].Value;
                        s_currentSkin.Vars.Add(id, child.InnerText);
                    }
                }
            }
        }
    }
    //--------------------------------------------------------------
    public void ParseTexture(ICSharpCode.SharpZipLib.Zip.ZipFile file, ICSharpCode.SharpZipLib.Zip.ZipEntry entry)
    {
        System.IO.Stream stream = file.GetInputStream(entry);
        // Reads until the whole entry is in; entry.Size must be known and fit in an int.
        byte[] buffer = new byte[(int)entry.Size];
        ICSharpCode.SharpZipLib.Core.StreamUtils.ReadFully(stream, buffer);
        
        Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false, true);
        // The 4x4 size is a placeholder; LoadImage resizes the texture to the decoded image.
        texture.LoadImage(buffer);
        texture.Compress(false);
        // Key is the name up to its first dot, folder path included: "ui/btn.png" becomes
        // "ui/btn", and a name without a dot is kept whole. Duplicate keys throw.
        string name = entry.Name.IndexOf(".") < 0 ? entry.Name : entry.Name.Substring(0, entry.Name.IndexOf("."));
        s_currentSkin.Textures.Add(name, texture);
    
    }

    public static bool IsLoaded()
    {
        return (s_currentSkin != null);
    }

    // check if the current skin has a variable
    public static bool HasVar(string name)
    {
        return (s_currentSkin != null && s_currentSkin.Vars.ContainsKey(name));
    }
    //--------------------------------------------------------------

    // return a variable from the active skin
    public static string GetVar(string name)
    {
        if (s_currentSkin == null || !s_currentSkin.Vars.ContainsKey(name))
        {
            return null;
        }

        return s_currentSkin.Vars[name];
    }
    //--------------------------------------------------------------

    // check if the current skin has the texture
    public static bool HasTexture(string texture)
    {
        // Unlike HasVar, this throws if no skin has been loaded yet.
        return s_currentSkin.Textures.ContainsKey(texture);
    }
    //--------------------------------------------------------------

    // return a particluar texture or null
    public static Texture2D GetTexture(string texture)
    {
        if (!s_currentSkin.Textures.ContainsKey(texture))
        {
            return null;
        }

        return s_currentSkin.Textures[texture];
    }
    //--------------------------------------------------------------
    // return all textures starting with a mask as a list of sprites
    public static List<Sprite> GetAllSprites(string mask)
    {
        List<Sprite> list = new List<Sprite>();
        // Collects mask0, mask1 and onward, stopping at the first gap in the numbering.
        for (int i = 0; HasTexture(mask + i); ++i)
        {
            list.Add(GetTexture(mask + i).ToSprite());
        }
        return list;
    }
    //--------------------------------------------------------------

    // check if the current skin has a particular color in a color type array setting
    public static bool HasColor(string type, int index)
    {
        if (s_currentSkin == null || !s_currentSkin.Colors.ContainsKey(type))
        {
            return false;
        }

        Color[] colors = s_currentSkin.Colors[type];

        // A negative index also returns true here, but GetColor would then throw.
        if (colors.Length > index) 
        {
            return true;
        }
        
        return false;
    }

    public static Color GetColor(string type, int index)
    {
        return s_currentSkin.Colors[type][index];
    }
    //--------------------------------------------------------------

    // return a particular color from a color type array setting
    public static Color[] GetColors(string type)
    {
        return s_currentSkin.Colors[type];
    }
    //--------------------------------------------------------------
}
