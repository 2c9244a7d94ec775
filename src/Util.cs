using UnityEngine;
using System.Globalization;
using System.Xml;

/// <summary>
/// Small helpers shared by the managers: colours from hex text, the data lists of the XML
/// resources and the interstitial shortcut.
/// </summary>
public class Util
{
    public delegate void GenericCallback();

    //--------------------------------------------------------------

    /// <summary>
    /// Colour from six hex digits without '#', e.g. "59B4FF" or "25fff0"; fully opaque.
    /// </summary>
    public static Color FromHex(string hex)
    {
        int r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        int g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        int b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// The elements with that name among the children of the root of the XML resource at path.
    /// </summary>
    public static XmlNodeList LoadXmlElements(string path, string name)
    {
        TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(asset.text);

        return xmlDoc.DocumentElement.SelectNodes(name);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Gives the ad networks up to INTERSTITIAL_WAIT_TIME seconds to get an ad ready, then shows
    /// the first interstitial that is.
    /// </summary>
    public static void ShowInterstitial()
    {
        MarketingManager.GetInstance().WaitForInterstitial(delegate()
        {
            MarketingManager.GetInstance().ShowInterstitial();
        });
    }
}
