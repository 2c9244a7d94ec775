using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeRunTests
{
    static SortedDictionary<int, Challenge> Challenges()
    {
        return ChallengeManager.GetInstance().GetChallenges();
    }

    // A start with the debug god mode on, so that the runs reach their end points.
    static void StartInGodMode()
    {
        Play.Start();
        PlayerPrefs.SetString("DEBUG_GodMode", "true");
        UnityEngine.Random.seed = 1;
    }

    [Fact]
    public void AChallengeRunsFromItsStartingPointToItsEndPointAndIsWon()
    {
        StartInGodMode();
        Challenge challenge = Challenges()[2];
        MainLogic.ChallengeData = challenge;
        Play.Run("go GameScreen");
        Assert.InRange(MainLogic.CurrentHeight, 20f, 20.5f);
        Assert.Equal(ConstantManager.BK_COLORS[challenge.BackgroundColor], Camera.main.backgroundColor);
        Assert.False(Challenges()[3].Unlocked);

        // (The applause is heard in the all-texts test: here a step sound follows it in the same frame.)
        Play.Until(() => Application.loadedLevelName == "EndGameScreen", 1500);
        Assert.True(challenge.Completed);
        Assert.InRange(MainLogic.CurrentHeight, 100f, 100.5f);
        Assert.True(Challenges()[3].Unlocked);
        // The first win pays the full reward; the score is saved with its achievements.
        Assert.Equal(200, UserManager.LastReward);
        Assert.True(UserManager.LastScore > 0);
        Assert.Equal(UserManager.LastScore, PlayerPrefs.GetInt("MAX_SCORE"));
        Assert.Equal(UserManager.LastScore, AchievementManager.GetInstance().Get("SCORE_HIGH"));
        Assert.Equal(UserManager.LastScore, AchievementManager.GetInstance().Get("SCORE_CURRENT"));

        // Played again: once more from the starting point, for the smaller reward.
        Play.Run("go GameScreen");
        Assert.InRange(MainLogic.CurrentHeight, 20f, 20.5f);
        Assert.Equal(0f, MainLogic.Score);
        Play.Until(() => Application.loadedLevelName == "EndGameScreen", 1500);
        Assert.Equal(challenge.CompletedReward, UserManager.LastReward);

        // A free run after it starts at 0.
        MainLogic.ChallengeData = null;
        Play.Run("go GameScreen");
        Assert.True(MainLogic.CurrentHeight < 0.5f);
        Assert.Equal(0f, MainLogic.Score);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AllTextsLaysOutEveryTauntAndItsEndPointGoesBackToAllTexts()
    {
        StartInGodMode();
        Challenge challenge = Challenges()[5];
        MainLogic.ChallengeData = challenge;
        Play.Run("go AllTextsScreen");

        List<TauntManager.Taunt> taunts = TauntManager.GetInstance().GetTaunts();
        List<LevelElement> texts = Level.Elements.Where(e => e.Type == LevelElement.ElementType.Text).ToList();
        Assert.Equal(taunts.Select(t => t.Text), texts.Select(e => e.Text));
        for (int i = 1; i < texts.Count; i++)
        {
            Assert.Equal(texts[i - 1].Height + 3f, texts[i].Height);
        }
        Assert.Equal(texts.Last().Height + 10f, challenge.EndPoint);
        Assert.DoesNotContain(Host.Drawn, g => g.Text == "||");

        bool applause = false;
        Play.Until(() => { applause |= Host.LastSound == "applause"; return challenge.Completed; }, 600);
        Assert.True(applause);
        Play.Run("frames 3");
        Assert.Equal("AllTextsScreen", Application.loadedLevelName);
        Assert.True(MainLogic.CurrentHeight < 1f);
        Assert.DoesNotContain(Host.Drawn, g => g.Text == "||");
        Assert.Empty(Host.Errors);
    }
}
