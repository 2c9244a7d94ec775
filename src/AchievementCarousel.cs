/*
 * Builds a carousel of achievements once the achievement manager reports them loaded, filtered by
 * two static flags, and draws a three-button filter bar (all, completed, incomplete) across the
 * bottom of the screen. A filter button sets the flags and reloads the "AchievementCarousel"
 * screen through ScreenManager.Go, so the list is rebuilt with the new filter when the screen
 * starts again. The flags outlive that reload because they are static. CompletedListEmpty is
 * cleared while the list is built and decides whether an empty-state label appears under the
 * completed-only filter.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AchievementCarousel : BaseCarousel
{
    /// <summary>
    /// Drawn behind each of the three filter buttons before the buttons themselves.
    /// </summary>
    public Texture2D CategoryBackground;

    Rect m_allRect;
    Rect m_completeRect;
    Rect m_notCompleteRect;
    Rect m_completedEmptyRect;
    /// <summary>
    /// The filter bar sits at 20% of screen width and 85% of screen height, 60% wide and 10% tall,
    /// and the buttons split it 25/35/40 left to right; on a 1000x600 screen the bar is 600x60 at
    /// (200, 510), All is 150 wide at x 200, Completed 210 wide at x 350, Incomplete 240 wide at x
    /// 560, ending at 800.
    /// </summary>
    Rect m_enclosingRect;

    /// <summary>
    /// Fetched from the skin on the first OnGUI call rather than in Awake, and kept afterwards.
    /// </summary>
    private GUIStyle m_LeaderboardStyle;
    private GUIStyle m_LeaderboardStyleInactive;

    private Font m_GiorgioFont;
    private Font m_IntroFont;

    /// <summary>
    /// Both true means the All filter; one true means only that group is shown. Static, so the
    /// choice survives the screen reload that applies it.
    /// </summary>
    public static bool ShowCompletedAchievements = true;
    public static bool ShowNotCompletedAchievements = true;
    /// <summary>
    /// Starts true and this class only ever sets it false, so once any completed achievement has
    /// been seen it stays false until the process restarts.
    /// </summary>
    public static bool CompletedListEmpty = true;

    //-----------------------------------------------
    public override void Awake()
    {
        m_strLabel = "TXT_MENU_ACHIEVEMENTS".L();
        base.Awake();

        // Layout is computed once from the screen size at Awake and does not follow later
        // resolution changes.
        m_enclosingRect = new Rect(Screen.width * 0.2f, Screen.height * 0.85f, Screen.width * 0.6f, Screen.height * 0.1f);
        m_allRect = new Rect(m_enclosingRect.x, m_enclosingRect.y, m_enclosingRect.width * 0.25f, m_enclosingRect.height);
        m_completeRect = new Rect(m_enclosingRect.x + m_allRect.width, m_enclosingRect.y, m_enclosingRect.width * 0.35f, m_enclosingRect.height);
        m_notCompleteRect = new Rect(m_enclosingRect.x + m_allRect.width + m_completeRect.width, m_enclosingRect.y, m_enclosingRect.width * 0.4f, m_enclosingRect.height);

        m_completedEmptyRect = new Rect(Screen.width * 0.01f, Screen.height * 0.3f, Screen.width * 0.98f, Screen.height * 0.3f);

        m_GiorgioFont = new Font("Giorgio");
        m_IntroFont = new Font("Intro");
    }
    //-----------------------------------------------

    void Start()
    {

        StartCoroutine(WaitForAchievements());
    }
    //-----------------------------------------------

    private IEnumerator WaitForAchievements()
    {
        // Polls once per frame, since yield return null resumes on the next frame, and has no
        // timeout.
        while (!AchievementManager.GetInstance().IsLoaded())
        {
            yield return null;
        }

        InitAchievements();
    }
    //-----------------------------------------------
    private void InitAchievements()
    {

        AchievementData[] achievements = AchievementManager.GetInstance().GetAchievements();
        // Targets already handled; only incomplete achievements are recorded, so a repeated target
        // is skipped only when an earlier entry with that target was incomplete.
        List<string> achievementsUnderOption = new List<string>();

        foreach (AchievementData achievement in achievements)
        {
            if (!achievementsUnderOption.Contains(achievement.Target))  //Remove duplicate entries from plugin
            {
                // Checked before the filter below, so completed achievements clear the flag even
                // while only incomplete ones are being listed.
                if (CompletedListEmpty && achievement.Completed)
                {
                    CompletedListEmpty = false;
                }

                // Drops achievements the current filter hides; with both flags true nothing is
                // dropped.
                if ((achievement.Completed && !ShowCompletedAchievements) || (!achievement.Completed && !ShowNotCompletedAchievements))
                {
                    continue;
                }

                // Targets starting with "GC" are left out of the carousel but, if incomplete, are
                // still recorded below as handled.
                bool gc = achievement.Target.StartsWith("GC");
                if (!gc)
                {
                    AddItem(achievement.Name, achievement);
                }

                if (!achievement.Completed)
                {
                    achievementsUnderOption.Add(achievement.Target);
                }
            }
        }
    }
    //-----------------------------------------------
    public override void OnGUI()
    {
        GUI.skin = ScreenManager.GetInstance().GetDefaultSkin();

        GUI.DrawTexture(m_allRect, CategoryBackground);
        GUI.DrawTexture(m_completeRect, CategoryBackground);
        GUI.DrawTexture(m_notCompleteRect, CategoryBackground);

        // Font size scales with screen width at 12 per 480 pixels, so a 960-pixel-wide screen gets
        // 24.
        if (m_LeaderboardStyle == null || m_LeaderboardStyleInactive == null)
        {
            m_LeaderboardStyle = GUI.skin.GetStyle("LeaderboardStyle");
            m_LeaderboardStyle.fontSize = (int)(Screen.width * 12f / 480f);

            m_LeaderboardStyleInactive = GUI.skin.GetStyle("LeaderboardStyleInactive");
            m_LeaderboardStyleInactive.fontSize = (int)(Screen.width * 12f / 480f);
        }

        GUIStyle currentStyle;
        // Each button is drawn as selected when the flags match its filter: full alpha with
        // COLORS[1] as background, otherwise half alpha with COLORS[2].
        bool selected = (ShowCompletedAchievements && ShowNotCompletedAchievements);

        currentStyle = selected ? m_LeaderboardStyle : m_LeaderboardStyleInactive;

        // GUI.color and backgroundColor stay set for everything drawn later in this call,
        // including base.OnGUI, unless reset as the empty label does.
        GUI.color = new Color(1, 1, 1, (selected ? 1f : 0.5f));
        GUI.backgroundColor = (selected ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2]);
        if (GUI.Button(m_allRect, "TXT_ALL".L(), currentStyle))
        {
            ShowCompletedAchievements = true;
            ShowNotCompletedAchievements = true;
            // Reloads this same screen so InitAchievements runs again with the new flags; Go does
            // nothing while input is disabled, leaving the flags changed but the list unchanged.
            ScreenManager.GetInstance().Go("AchievementCarousel");
        }

        selected = (ShowCompletedAchievements && !ShowNotCompletedAchievements);
        currentStyle = selected ? m_LeaderboardStyle : m_LeaderboardStyleInactive;

        GUI.color = new Color(1, 1, 1, selected ? 1f : 0.5f);
        GUI.backgroundColor = selected ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];
        if (GUI.Button(m_completeRect, "TXT_COMPLETED".L(), currentStyle))
        {
            ShowCompletedAchievements = true;
            ShowNotCompletedAchievements = false;
            ScreenManager.GetInstance().Go("AchievementCarousel");
        }

        selected = (!ShowCompletedAchievements && ShowNotCompletedAchievements);
        currentStyle = selected ? m_LeaderboardStyle : m_LeaderboardStyleInactive;
        GUI.color = new Color(1, 1, 1, selected ? 1f : 0.5f);
        GUI.backgroundColor = selected ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];
        if (GUI.Button(m_notCompleteRect, "TXT_INCOMPLETE".L(), currentStyle))
        {
            ShowCompletedAchievements = false;
            ShowNotCompletedAchievements = true;
            ScreenManager.GetInstance().Go("AchievementCarousel");
        }

        // Shown only for the completed-only filter when no completed achievement has been seen.
        if (CompletedListEmpty && ShowCompletedAchievements && !ShowNotCompletedAchievements)
        {
            GUI.color = Color.white;
            GUI.Label(m_completedEmptyRect, new GUIContent("TXT_ACHIEVEMENTS_NONE".L()), m_LeaderboardStyleInactive);
        }

        // Drawn last, so the base carousel appears on top of the filter bar.
        base.OnGUI();
    }
}
