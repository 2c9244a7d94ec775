using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    // The sound a tap makes ("jump", "slash"), null if none.
    static string Sound(string tap)
    {
        Host.LastSound = null;
        Play.Run(tap);
        return Host.LastSound;
    }

    [Fact]
    public void TouchesWaitForThePromptsAndJumpObstaclesDoNotKill()
    {
        Play.Start(false);
        Play.Run("go GameScreen", "frames 20");
        Poopy poopy = MainLogic.PoopyObject.GetComponent<Poopy>();
        LevelElement jumpObstacle = Level.Elements.First(e => e.Type == LevelElement.ElementType.NewJumpObstacle);
        Assert.True(MainLogic.TutorialMode);
        Assert.NotEqual("jump", Sound("tap 60 100"));
        Assert.NotEqual("slash", Sound("tap 420 100"));

        Play.Until(() => MainLogic.WaitingForKey == 1);
        Play.Run("click 40 750");
        Assert.Equal(0, MainLogic.WaitingForKey);
        Assert.NotEqual("jump", Sound("tap 60 100"));

        // The character stays on the floor and the jump obstacle runs into it.
        Play.Until(() => jumpObstacle.transform.position.y > 6.5f);
        Assert.False(poopy.IsDying());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PromptsSlowTheGameAndTheButtonsCompleteTheTutorial()
    {
        Play.Start(false);
        PlayerPrefs.SetString("DEBUG_GodMode", "true");
        Play.Run("go GameScreen");
        MainLogic logic = UnityEngine.Object.FindObjectOfType<MainLogic>();

        // The jump prompt at 10.5 slows the game; only a jump is taken; the attack button does
        // nothing yet, the jump button clears it.
        Play.Until(() => MainLogic.CurrentHeight > 10.5f);
        Assert.Equal("PRESS NOW!", logic.PressText.text);
        Assert.Same(SkinManager.GetTexture("btn_jump"), logic.PressButton.sprite.texture);
        Assert.Equal(1, MainLogic.WaitingForKey);
        Play.Run("frames 60");
        Assert.Equal(ConstantManager.TIMESCALE_ON_KEY_WAIT, MainLogic.TargetTimeScale);
        Assert.True(Time.timeScale < 0.2f);
        Assert.NotEqual("slash", Sound("tap 420 100"));
        Assert.Equal("jump", Sound("tap 60 100"));
        Play.Run("click 436 756");
        Assert.Equal(1, MainLogic.WaitingForKey);
        Play.Run("click 40 750", "frames 30");
        Assert.Equal(1f, MainLogic.TargetTimeScale);
        Assert.True(Time.timeScale > 0.9f);

        // The attack prompt at 23: only a slash is taken; the attack button ends the tutorial.
        Play.Until(() => MainLogic.WaitingForKey == 2);
        Assert.True(MainLogic.CurrentHeight > 23f);
        Assert.Same(SkinManager.GetTexture("btn_attack"), logic.PressButton.sprite.texture);
        Assert.NotEqual("jump", Sound("tap 60 100"));
        Assert.Equal("slash", Sound("tap 420 100"));
        Assert.Equal(0, PlayerPrefs.GetInt("PLAYED_TUTORIAL"));
        Play.Run("click 436 756");
        Assert.False(MainLogic.TutorialMode);
        Assert.Equal(-1, MainLogic.WaitingForKey);
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYED_TUTORIAL"));
        Assert.Equal(1, AchievementManager.GetInstance().Get("TUTORIAL"));

        // The score shows from then on.
        Play.Until(() => MainLogic.Score > 0);
        Play.Run("frames 1");
        Assert.Equal(MainLogic.Score.ToString(), logic.ScoreText.text);
        Assert.Empty(Host.Errors);
    }
}
