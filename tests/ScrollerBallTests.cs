// ScrollerBall, the ball of the scroller mode: no scene holds it, so these tests build it the way a
// scroller scene would, inside the player's GameScreen, and drive its contacts with trigger boxes
// of LevelElements, so the engine's physics sends OnTriggerEnter2D.
using UnityEngine;
using Xunit;

public class ScrollerBallTests
{
    // Above the level: Level removes its elements past Y 25, and Poopy runs at Y 5.
    const float BALL_Y = 30f;

    /// <summary>
    /// The ball (a kinematic body with a solid box) with the sprites, the shadow and the message
    /// text its inspector fields name; its Start runs on the next frame.
    /// </summary>
    static ScrollerBall Ball()
    {
        GameObject go = new GameObject("ScrollerBall");
        go.transform.position = new Vector3(0f, BALL_Y, 0f);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<BoxCollider2D>();
        ScrollerBall ball = go.AddComponent<ScrollerBall>();
        ball.Ball = Child("Ball", go).gameObject;
        ball.Top = Sprite("Top", ball.Ball);
        ball.Center = Sprite("Center", ball.Ball);
        ball.Bottom = Sprite("Bottom", ball.Ball);
        ball.Shadow = Child("Shadow", go).gameObject;
        ball.ShadowTop = Sprite("ShadowTop", ball.Shadow);
        ball.ShadowCenter = Sprite("ShadowCenter", ball.Shadow);
        ball.ShadowBottom = Sprite("ShadowBottom", ball.Shadow);
        ball.Message = Child("Message", go).gameObject;
        ball.Message.AddComponent<MeshRenderer>();
        ball.Message.AddComponent<TextMesh>();
        return ball;
    }

    static Transform Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go.transform;
    }

    static SpriteRenderer Sprite(string name, GameObject parent)
    {
        return Child(name, parent).gameObject.AddComponent<SpriteRenderer>();
    }

    /// <summary>
    /// A level element of that type whose shape (a trigger box, the element's child as
    /// LevelElement.Init makes it) lies on the ball; the ball touches it in the next frame's physics.
    /// </summary>
    static LevelElement Element(LevelElement.ElementType type)
    {
        LevelElement element = new GameObject(type.ToString()).AddComponent<LevelElement>();
        element.Type = type;
        Transform shape = Child("Shape", element.gameObject);
        shape.position = new Vector3(0f, BALL_Y, 1f);
        shape.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        return element;
    }

    static ScrollerBall StartRun()
    {
        Play.Run("go GameScreen", "frames 60");
        ScrollerBall ball = Ball();
        Play.Run("frames 1");
        return ball;
    }

    /// <summary>
    /// Frames (out of 30) in which the ball is drawn floating, i.e. grown or shrunk from scale 1.
    /// </summary>
    static int FloatingFrames(ScrollerBall ball)
    {
        int frames = 0;
        for (int i = 0; i < 30; i++)
        {
            Play.Run("frames 1");
            if (ball.Ball.transform.localScale.x != 1f)
            {
                frames++;
            }
        }
        return frames;
    }

    [Fact]
    public void KickerFloatsOnceAndSlowDownEndsTheFloatEarly()
    {
        Play.Start();
        ScrollerBall ball = StartRun();

        // At the run's speed a kick floats the ball about 10 frames. On each landing the ball's
        // colliders re-enter the kickers (and the slow-down) they still overlap, which do nothing.
        Element(LevelElement.ElementType.StaticKicker);
        int plain = FloatingFrames(ball);
        Assert.InRange(plain, 8, 12);

        Element(LevelElement.ElementType.StaticKicker);
        Play.Run("frames 1");
        Element(LevelElement.ElementType.SlowDown);
        int slowed = FloatingFrames(ball);
        Assert.InRange(slowed, 3, plain - 3);

        Assert.False(PopupManager.IsShowing());
        Assert.Equal(new Vector3(0f, BALL_Y, 0f), ball.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DitchMakesTheBallFallThenLose()
    {
        Play.Start();
        ScrollerBall ball = StartRun();

        Element(LevelElement.ElementType.Ditch);
        Play.Run("frames 1");
        Assert.Equal(MainLogic.IncreasingYSpeed * 0.1f, RollingBackground.Speed.y, 5);

        // 50 frames of shrinking by 5%, input (and so the scroll) blocked, then the game-over popup.
        Play.Run("frames 50");
        Assert.False(PopupManager.IsShowing());
        Assert.InRange(ball.transform.localScale.x, 0.07f, 0.08f);
        Assert.Equal(MainLogic.IncreasingYSpeed * 0.1f, RollingBackground.Speed.y, 5);

        string look = Play.Run("frames 1", "look");
        Assert.True(PopupManager.IsShowing());
        Assert.Contains("Game Over", look);
        Assert.Equal(1f, ball.transform.localScale.x);
        Assert.True(OverlayManager.GetInstance().IsVisible("PurchaseOverlay"));

        // NO (the default, Escape) ends the run.
        Play.Run("key escape", "frames 2");
        Assert.Equal("EndGameScreen", Application.loadedLevelName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OtherHitCutsSpeedAndLosesUnlessSaved()
    {
        Play.Start();
        PlayerPrefs.SetInt("COINS", 1000);
        ScrollerBall ball = StartRun();

        Element(LevelElement.ElementType.StaticBlock);
        string look = Play.Run("frames 1", "look");

        Assert.Equal(MainLogic.IncreasingYSpeed * 0.1f, RollingBackground.Speed.y, 5);
        Assert.True(PopupManager.IsShowing());
        Assert.Contains("Game Over", look);

        // The save-me button (the price) pays and makes the ball invincible: its colliders are off.
        Play.Press(ConstantManager.COINS_SAVEME + " coins");
        Play.Run("frames 1");
        Assert.False(PopupManager.IsShowing());
        Assert.Equal(1000 - ConstantManager.COINS_SAVEME, UserManager.GetCoins());
        Assert.Equal(1, AchievementManager.GetInstance().Get("SAVE_ME"));
        Assert.False(ball.GetComponent<BoxCollider2D>().enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TutorialChallengeRollsBackWithOuch()
    {
        Play.Start();
        MainLogic.ChallengeData = ChallengeManager.GetInstance().GetChallenges()[0];
        ScrollerBall ball = StartRun();
        float height = MainLogic.CurrentHeight;

        LevelElement block = Element(LevelElement.ElementType.StaticBlock);
        string look = Play.Run("frames 1", "look");

        // The height, the floor and every element step back by one; the run goes on.
        Assert.Equal(0f, RollingBackground.Speed.y);
        Assert.Equal(height + MainLogic.IncreasingYSpeed - 1f, MainLogic.CurrentHeight, 4);
        Assert.Equal(BALL_Y - 1f, block.transform.GetChild(0).position.y, 4);
        Assert.False(PopupManager.IsShowing());
        Assert.Contains("Message \"Ouch!\"", look);

        // After the red flash (100 frames) the message shrinks away and the scroll resumes.
        Play.Run("frames 130");
        Assert.False(ball.Message.GetComponent<MeshRenderer>().enabled);
        Assert.True(RollingBackground.Speed.y > 0f);
        Assert.False(PopupManager.IsShowing());
        Assert.Empty(Host.Errors);
    }
}
