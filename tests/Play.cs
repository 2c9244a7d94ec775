// Starts the game the way the player does, on fresh PlayerPrefs, and drives it with the player's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>
    /// A first start: the player's scenes, MainScreen loaded and one frame run. With restart, a
    /// later start of the player: the saved PlayerPrefs are kept.
    /// </summary>
    public static void Start(bool tutorialDone = true, bool restart = false)
    {
        Host.Reset();
        if (!restart)
        {
            PlayerPrefs.DeleteAll();
        }
        if (tutorialDone)
        {
            PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
        }
        Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The statics a new process starts with.
        MainLogic.ChallengeData = null;
        MainLogic.TutorialMode = false;
        AchievementCarousel.CompletedListEmpty = AchievementCarousel.ShowCompletedAchievements = AchievementCarousel.ShowNotCompletedAchievements = true;
        Scenes.RegisterAll();
        Host.LoadFirstScene("MainScreen");
        Host.Frame();
    }

    /// <summary>
    /// Runs the player's commands and returns what they printed.
    /// </summary>
    public static string Run(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
        {
            Commands.Run(line, output);
        }
        return output.ToString();
    }

    /// <summary>
    /// Runs frames until done holds (at most max) and fails if it never does.
    /// </summary>
    public static void Until(Func<bool> done, int max = 3000)
    {
        for (int i = 0; i < max && !done(); i++)
        {
            Run("frames 1");
        }
        Assert.True(done());
    }

    /// <summary>
    /// Clicks the middle of the button with that text that the last frame drew.
    /// </summary>
    public static void Press(string text)
    {
        GUIRecord button = Host.Drawn.First(g => g.Kind == "Button" && g.Text == text);
        Run("click " + button.Rect.center.x + " " + button.Rect.center.y);
    }
}
