using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Singleton that keeps the tracked achievement values in PlayerPrefs and loads the achievement
/// definitions from the "achievements" resource.
/// </summary>
public class AchievementManager
{
    /// <summary>
    /// How Track combines a new value with the stored one.
    /// </summary>
    public enum TargetType
    {
        Increment,
        Overwrite,
        IfLarger
    }

    private static AchievementManager instance;

    private const string ACHIEVEMENTS_PATH = "achievements";
    private const string VALUE_KEY = "ACH_";

    private AchievementData[] m_arrAchievements;

    public static AchievementManager GetInstance()
    {
        if (instance == null)
        {
            instance = new AchievementManager();
            instance.LoadXml();
        }

        return instance;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// True once the definitions are loaded.
    /// </summary>
    public bool IsLoaded()
    {
        return m_arrAchievements != null;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// All achievement definitions in file order.
    /// </summary>
    public AchievementData[] GetAchievements()
    {
        return m_arrAchievements;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Stored value of a target id; 0 when it was never tracked.
    /// </summary>
    public int Get(string id)
    {
        return PlayerPrefs.GetInt(VALUE_KEY + id, 0);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Adds the value to the stored one, replaces it, or raises it to the value, by type.
    /// </summary>
    public void Track(string id, int value, TargetType type)
    {
        int current = Get(id);

        switch (type)
        {
            case TargetType.Increment:
                PlayerPrefs.SetInt(VALUE_KEY + id, current + value);
                break;

            case TargetType.Overwrite:
                PlayerPrefs.SetInt(VALUE_KEY + id, value);
                break;

            case TargetType.IfLarger:
                if (value > current)
                {
                    PlayerPrefs.SetInt(VALUE_KEY + id, value);
                }
                break;
        }
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Each "achievement" element of the root is one definition, with Name, Target and Goal
    /// attributes.
    /// </summary>
    private void LoadXml()
    {
        List<AchievementData> achievements = new List<AchievementData>();

        foreach (XmlNode node in Util.LoadXmlElements(ACHIEVEMENTS_PATH, "achievement"))
        {
            AchievementData achievement = new AchievementData();
            achievement.Name = node.Attributes["Name"].Value;
            achievement.Target = node.Attributes["Target"].Value;
            achievement.Goal = int.Parse(node.Attributes["Goal"].Value);
            achievements.Add(achievement);
        }

        m_arrAchievements = achievements.ToArray();
    }
}
