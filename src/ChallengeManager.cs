using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// Singleton that loads the challenge list from the "challenges" resource, ordered by Index.
/// </summary>
public class ChallengeManager
{
    private static ChallengeManager instance;

    private SortedDictionary<int, Challenge> m_arrChallenges;

    public static ChallengeManager GetInstance()
    {
        if (instance == null)
        {
            instance = new ChallengeManager();
            instance.LoadXml();
        }

        return instance;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// All challenges keyed and ordered by Index.
    /// </summary>
    public SortedDictionary<int, Challenge> GetChallenges()
    {
        return m_arrChallenges;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Scales the starting and end points by the skin's HEIGHT_MULTIPLIER, when the skin has one.
    /// </summary>
    public void RefreshHeights()
    {
        if (!SkinManager.HasVar("HEIGHT_MULTIPLIER"))
        {
            return;
        }

        float multiplier = float.Parse(SkinManager.GetVar("HEIGHT_MULTIPLIER"), CultureInfo.InvariantCulture);
        foreach (Challenge challenge in m_arrChallenges.Values)
        {
            challenge.StartingPoint *= multiplier;
            challenge.EndPoint *= multiplier;
        }
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Each "challenge" element of the root is one challenge, its fields as attributes.
    /// </summary>
    private void LoadXml()
    {
        m_arrChallenges = new SortedDictionary<int, Challenge>();

        foreach (XmlNode node in Util.LoadXmlElements(ConstantManager.LOCAL_CHALLENGE_PATH, "challenge"))
        {
            Challenge challenge = new Challenge();
            challenge.Index = int.Parse(node.Attributes["Index"].Value);
            challenge.Title = node.Attributes["Title"].Value;
            challenge.Description = node.Attributes["Description"].Value;
            challenge.File = node.Attributes["File"].Value;
            challenge.Reward = int.Parse(node.Attributes["Reward"].Value);
            challenge.CompletedReward = int.Parse(node.Attributes["CompletedReward"].Value);
            challenge.DefaultColor = int.Parse(node.Attributes["DefaultColor"].Value);
            challenge.BackgroundColor = int.Parse(node.Attributes["BackgroundColor"].Value);
            challenge.PrevColor = int.Parse(node.Attributes["PrevColor"].Value);
            challenge.NextColor = int.Parse(node.Attributes["NextColor"].Value);
            challenge.StartingPoint = float.Parse(node.Attributes["StartingPoint"].Value, CultureInfo.InvariantCulture);
            challenge.EndPoint = float.Parse(node.Attributes["EndPoint"].Value, CultureInfo.InvariantCulture);

            // The card icon is optional: a texture in Resources named by the Image attribute.
            if (node.Attributes["Image"] != null)
            {
                challenge.Image = Resources.Load(node.Attributes["Image"].Value, typeof(Texture2D)) as Texture2D;
            }

            m_arrChallenges.Add(challenge.Index, challenge);
        }
    }
}
