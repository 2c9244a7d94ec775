using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Singleton that loads the taunt texts from the "taunts" resource.
/// </summary>
public class TauntManager
{
    /// <summary>
    /// One taunt: its text and its size (the level text scale is Size * 0.3).
    /// </summary>
    public class Taunt
    {
        public string Text;
        public int Size;
    }

    private static TauntManager instance;

    private List<Taunt> m_arrTaunts;

    public static TauntManager GetInstance()
    {
        if (instance == null)
        {
            instance = new TauntManager();
            instance.LoadXml();
        }

        return instance;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// All taunts in file order.
    /// </summary>
    public List<Taunt> GetTaunts()
    {
        return m_arrTaunts;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Each "taunt" element of the root is one taunt, with Text and Size attributes.
    /// </summary>
    private void LoadXml()
    {
        m_arrTaunts = new List<Taunt>();

        foreach (XmlNode node in Util.LoadXmlElements(ConstantManager.TAUNT_PATH, "taunt"))
        {
            Taunt taunt = new Taunt();
            taunt.Text = node.Attributes["Text"].Value;
            taunt.Size = int.Parse(node.Attributes["Size"].Value);
            m_arrTaunts.Add(taunt);
        }
    }
}
