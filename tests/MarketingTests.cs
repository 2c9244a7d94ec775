/*
 * Checks the marketing prompt shown on scene loads. It covers the popup each MARKETING_TYPE opens,
 * how achievements already done suppress it, and how scene exclusion, frequency, cooldown and an
 * include list gate it. It also checks that Random picks its kind from UnityEngine.Random. The
 * tests overwrite the static ConstantManager settings; xUnit builds a new instance per test and
 * disposes it afterwards, so the fields capture the settings before a test and Dispose puts them
 * back.
 */
using System;
using UnityEngine;
using Xunit;

public class MarketingTests : IDisposable
{
    /// <summary>
    /// Read when xUnit constructs the instance, which is before the test body changes them.
    /// </summary>
    readonly string m_strType = ConstantManager.MARKETING_TYPE;
    readonly int m_nFreq = ConstantManager.MARKETING_FREQ;

    public void Dispose()
    {
        ConstantManager.MARKETING_TYPE = m_strType;
        ConstantManager.MARKETING_FREQ = m_nFreq;
    }

    // Starts the game with the given prompt kind and loads a scene that is not excluded.
    static string Prompt(string type)
    {
        Play.Start();
        ConstantManager.MARKETING_TYPE = type;
        // Returns the look output after the load, so callers can search it for the prompt text.
        return Play.Run("go ChallengeCarousel", "look");
    }

    [Fact]
    public void EachPromptKindShowsOnASceneLoad()
    {
        Assert.Contains("Rate it in the store", Prompt("Rate"));
        Assert.Contains("Connect with Google+", Prompt("Google"));
        Assert.Contains("Connect with Facebook", Prompt("Facebook"));

        PlayerPrefs.SetInt("ACH_FB_CONNECT", 1);
        // With ACH_FB_CONNECT set, the Facebook kind is expected to ask for invites instead. The
        // 1100 frames exceed the 1000 that clear the cooldown in the next test, and escape closes
        // the previous prompt.
        Assert.Contains("Invite your friends", Play.Run("frames 1100", "key escape", "go AchievementCarousel", "look"));

        // Done already: no prompt (Rate falls back to an interstitial, and none is ready).
        Play.Start();
        PlayerPrefs.SetInt("ACH_RATE", 1);
        PlayerPrefs.SetInt("ACH_G+_CONNECT", 1);
        // Each pass waits 1100 frames first so the previous load's cooldown has passed. None is
        // expected never to prompt.
        foreach (string type in new[] { "Rate", "Google", "None" })
        {
            ConstantManager.MARKETING_TYPE = type;
            Play.Run("frames 1100", "go ChallengeCarousel", "frames 700");
            Assert.False(PopupManager.IsShowing());
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScenesFrequencyAndCooldownGateThePrompt()
    {
        Play.Start();
        ConstantManager.MARKETING_TYPE = "Rate";
        // With FREQ 2 a prompt comes on every second counted load. The first counted load
        // (ChallengeCarousel) shows nothing; the second (AchievementCarousel) prompts.
        ConstantManager.MARKETING_FREQ = 2;

        // GameScreen is excluded and does not count.
        Play.Run("go GameScreen", "frames 10", "go ChallengeCarousel");
        Assert.False(PopupManager.IsShowing());
        Play.Run("go AchievementCarousel");
        Assert.True(PopupManager.IsShowing());

        // Within the cooldown the second time does not prompt.
        Play.Run("key escape", "go ChallengeCarousel", "go AchievementCarousel");
        Assert.False(PopupManager.IsShowing());
        // After 1000 frames the cooldown has run out, so the same pair of loads prompts again.
        Play.Run("frames 1000", "go ChallengeCarousel", "go AchievementCarousel");
        Assert.True(PopupManager.IsShowing());

        // A non-empty include list limits prompts to its scenes.
        MarketingManager.GetInstance().IncludeList = new[] { "AchievementCarousel" };
        // Two ChallengeCarousel loads reach the frequency, but that scene is not in the include
        // list, so neither prompts.
        Play.Run("key escape", "frames 1000", "go ChallengeCarousel", "go ChallengeCarousel");
        Assert.False(PopupManager.IsShowing());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RevenueWithNoAdReadyShowsNothingAndTheGameGoesOn()
    {
        Play.Start();
        ConstantManager.MARKETING_TYPE = "Revenue";
        Play.Run("go ChallengeCarousel", "frames 700");

        Assert.False(PopupManager.IsShowing());
        // The tap on the carousel must still start a run even though the Revenue kind had nothing
        // to show.
        Play.Run("tap 240 400", "frames 120");
        Assert.Equal("GameScreen", Application.loadedLevelName);
        Assert.True(MainLogic.CurrentHeight > 0);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RandomPromptsTheKindItDraws()
    {
        Play.Start();
        // A seed whose first draw is Rate.
        int seed = 0;
        // Replays the draw that Random is expected to make: a System.Random with the same bounds,
        // None inclusive to MaxEnum exclusive. The loop finds the first seed whose first draw is
        // Rate and seeds UnityEngine.Random with it. The test therefore holds only while
        // UnityEngine.Random here gives the same first value as System.Random for a seed.
        while (new System.Random(seed).Next((int)MarketingManager.MarketingType.None, (int)MarketingManager.MarketingType.MaxEnum) != (int)MarketingManager.MarketingType.Rate)
        {
            seed++;
        }
        UnityEngine.Random.InitState(seed);
        MarketingManager.GetInstance().TriggerAction(MarketingManager.MarketingType.Random);

        Assert.Contains("Rate it in the store", Play.Run("look"));
    }
}
