using UnityEngine;
using Xunit;

public class GameOverTests
{
    // The popup's buttons as the player draws them: "NO" on the left, the coins on the right.
    const string NO = "click 100 560";
    const string PAY = "click 300 560";

    static Poopy Character()
    {
        return GameObject.Find("Poopy").GetComponent<Poopy>();
    }

    static bool Drawn(string text)
    {
        return Host.Drawn.Exists(g => g.Text == text);
    }

    [Fact]
    public void DeathPlaysTheDieAnimationThenTheGameOverPopupAndNoEndsTheRun()
    {
        Play.Start();
        Play.Run("go GameScreen");
        Poopy poopy = Character();

        // No jump: the first obstacle, a jump obstacle, kills when it reaches the character (Y 5).
        LevelElement first = Level.Elements[0];
        Assert.Equal(LevelElement.ElementType.NewJumpObstacle, first.Type);
        Play.Until(poopy.IsDying, 1500);
        Assert.InRange(first.transform.position.y, 3.5f, 6.5f);
        Assert.False(PopupManager.IsShowing());
        Play.Until(PopupManager.IsShowing, 200);
        Play.Run("frames 1");
        Assert.True(Drawn("Game Over") && Drawn("NO"));

        UserManager.LastScore = -1;
        Play.Run(NO);
        Assert.False(PopupManager.IsShowing());
        Play.Run("frames 2");
        Assert.Equal("EndGameScreen", Application.loadedLevelName);
        Assert.Equal((int)MainLogic.Score, UserManager.LastScore);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PayingRevivesTheCharacterInvincibleAtTheNearestPlatform()
    {
        Play.Start();
        PlayerPrefs.SetInt("COINS", 1000);
        Play.Run("go GameScreen");
        Poopy poopy = Character();
        Play.Until(PopupManager.IsShowing, 1500);

        Play.Run(PAY);
        Assert.False(PopupManager.IsShowing());
        Assert.False(poopy.IsDying());
        Assert.Equal(250, UserManager.GetCoins());
        Assert.Equal(1, AchievementManager.GetInstance().Get("SAVE_ME"));
        // The nearest element is brought to the character (Y 5); invincible, it runs through.
        Assert.Contains(Level.Elements, e => Mathf.Abs(e.transform.position.y - 5f) < 0.5f);
        float height = MainLogic.CurrentHeight;
        Play.Run("frames 100");
        Assert.False(poopy.IsDying());
        Assert.True(MainLogic.CurrentHeight > height + 5f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TooFewCoinsLeadToTheCoinShopAndComingBackReplaysThePopupAtTheSameHeight()
    {
        Play.Start();
        MainLogic.ChallengeData = ChallengeManager.GetInstance().GetChallenges()[2];
        Play.Run("go GameScreen");
        Play.Until(PopupManager.IsShowing, 1500);
        // Three coins picked up before the death.
        MainLogic.Score = 3f;
        float height = MainLogic.CurrentHeight;

        Play.Run(PAY, "frames 1");
        Assert.True(PopupManager.IsShowing() && Drawn("Not Enough Coins"));
        Play.Run(PAY, "frames 2");
        Assert.Equal("CoinCarousel", Application.loadedLevelName);

        // Coins bought in the shop, then Back.
        PlayerPrefs.SetInt("COINS", 800);
        Play.Run("key escape", "frames 2");
        Assert.Equal("GameScreen", Application.loadedLevelName);
        Assert.True(PopupManager.IsShowing() && Drawn("Game Over"));
        // Neither zeroed nor sent back to the starting point (20).
        Assert.Equal(height, MainLogic.CurrentHeight);
        Assert.Equal(3f, MainLogic.Score);

        Play.Run(PAY);
        Assert.False(PopupManager.IsShowing());
        Assert.False(Character().IsDying());
        Assert.Equal(50, UserManager.GetCoins());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ADeathInTheTutorialChallengeRollsBackOneUnitAndTheRunGoesOn()
    {
        Play.Start();
        MainLogic.ChallengeData = ChallengeManager.GetInstance().GetChallenges()[0];
        Play.Run("go GameScreen");
        Poopy poopy = Character();

        Play.Until(poopy.IsDying, 1500);
        float height = MainLogic.CurrentHeight;
        Play.Until(() => !poopy.IsDying(), 200);
        Assert.Equal(height - 1f, MainLogic.CurrentHeight, 2);

        // Without a jump it keeps bumping into the obstacle, but on the floor, with no popup.
        Play.Run("frames 300");
        Assert.False(PopupManager.IsShowing());
        Assert.Equal(Scenes.POOPY_X, poopy.transform.position.x, 1);
        Assert.InRange(MainLogic.CurrentHeight, height - 10f, height + 1f);
        Assert.Empty(Host.Errors);
    }
}
