/*
 * Plays runs on GameScreen frame by frame and checks scrolling, level generation, speed-up,
 * scoring, jumps, slashes, deaths, pausing, block motion and the ruler. Obstacles move up the
 * screen towards the character at Y 5, so tests time their taps by waiting on an obstacle's Y.
 * NextObstacle picks the obstacle below 3.5 with the highest Y. In these tests a tap at x 60 jumps
 * and a tap at x 420 slashes. GodMode is set through PlayerPrefs where a run must last without
 * dying.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    static Poopy Character => MainLogic.PoopyObject.GetComponent<Poopy>();

    // The nearest obstacle still coming towards the character (it stands at Y 5).
    static LevelElement NextObstacle()
    {
        // e != null uses Unity's equality, so destroyed elements drop out. First throws when
        // nothing is coming, which fails the test.
        return Level.Elements.Where(e => e != null && e.IsInitialized() && e.transform.position.y < 3.5f
            && (e.Type == LevelElement.ElementType.NewJumpObstacle || e.Type == LevelElement.ElementType.NewSlashObstacle))
            .OrderByDescending(e => e.transform.position.y).First();
    }

    [Fact]
    public void FreeRunScrollsFillsTheLevelAndSpeedsUp()
    {
        Play.Start();
        // GodMode keeps the character alive long enough to pass height 125.
        PlayerPrefs.SetString("DEBUG_GodMode", "true");
        Play.Run("go GameScreen", "frames 5");
        // floor is the highest floor piece with an enabled collider; far is the lowest one with
        // its collider disabled.
        GameObject floor = Host.Objects.Where(g => g.name == "Floor(Clone)" && g.GetComponent<BoxCollider2D>().enabled).OrderByDescending(g => g.transform.position.y).First();
        GameObject far = Host.Objects.Where(g => g.name == "Floor(Clone)" && !g.GetComponent<BoxCollider2D>().enabled).OrderBy(g => g.transform.position.y).First();
        float farY = far.transform.position.y;

        Play.Until(() => MainLogic.CurrentHeight > 125f && MainLogic.Score > 0);

        // Unity's equality makes a destroyed object compare equal to null, so this expects the
        // first floor piece to have been destroyed after scrolling past.
        Assert.True(floor == null);
        Assert.InRange(far.transform.position.y - farY, 10f, 16f);
        // Exactly 30 obstacles exist at once and no element is above Y 25.5, so the level is kept
        // filled to a fixed count ahead.
        Assert.Equal(30, Level.Elements.Count(e => e.Type == LevelElement.ElementType.NewJumpObstacle || e.Type == LevelElement.ElementType.NewSlashObstacle));
        Assert.All(Level.Elements, e => Assert.True(e.transform.position.y < 25.5f));
        // "LEVEL 2" at 120 with its shadow; the target time scale has risen twice.
        TextMesh[] level2 = Host.Objects.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null && t.text == "LEVEL 2").ToArray();
        Assert.Equal(2, level2.Length);
        Assert.Contains(level2, t => t.color == ConstantManager.SHADOW_COLOR);
        // Two rises put the target between 1.15 and 1.25. The actual time scale is only required
        // to be above 1.1.
        Assert.InRange(MainLogic.TargetTimeScale, 1.15f, 1.25f);
        Assert.True(Time.timeScale > 1.1f);
        // Coins equal COIN_VALUE for each whole point of score.
        Assert.Equal(ConstantManager.COIN_VALUE * (int)MainLogic.Score, UserManager.GetCoins());
        // One more frame lets the score text catch up before it is compared with Score.
        Play.Run("frames 1");
        Assert.Equal(MainLogic.Score.ToString(), UnityEngine.Object.FindObjectOfType<MainLogic>().ScoreText.text);
        Assert.False(Character.IsDying());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void JumpsSlashesAndDeaths()
    {
        // (An obstacle not jumped over kills: the game-over test.) A jump, one air jump and no third; a slash destroys the slash obstacle.
        Play.Start();
        Play.Run("go GameScreen");
        Rigidbody2D body = MainLogic.PoopyObject.GetComponent<Rigidbody2D>();
        LevelElement jump = NextObstacle();
        // Waiting until the obstacle passes Y 2 times the tap so the jump clears it.
        Play.Until(() => jump.transform.position.y > 2f);
        Play.Run("tap 60 100", "frames 28");
        Assert.Equal("jump", Host.LastSound);
        Play.Run("tap 60 100");
        // The air jump's speed is read on x, the axis these tests read jumps on. After the third
        // tap x must have dropped by more than 0.4, so no third jump was given.
        float airJump = body.velocity.x;
        Play.Run("tap 60 100");
        Assert.InRange(airJump, 6f, 7f);
        Assert.True(body.velocity.x < airJump - 0.4f);
        LevelElement slash = NextObstacle();
        Assert.Equal(LevelElement.ElementType.NewSlashObstacle, slash.Type);
        Play.Until(() => slash.transform.position.y > 3f);
        Play.Run("tap 420 100");
        // Waits up to 90 frames for the slashed obstacle to be destroyed and compare equal to
        // null.
        Play.Until(() => slash == null, 90);
        Assert.False(Character.IsDying());

        // Jump obstacles are jumped; the first slash obstacle met without a slash kills.
        LevelElement next = null;
        // Goes obstacle by obstacle, jumping the jump obstacles and leaving slash ones alone. Each
        // wait ends when the obstacle passes Y 6.5, beyond the character, or when the death
        // starts.
        while (!Character.IsDying())
        {
            next = NextObstacle();
            Play.Until(() => next.transform.position.y > 2f);
            if (next.Type == LevelElement.ElementType.NewJumpObstacle)
            {
                Play.Run("tap 60 100");
            }
            Play.Until(() => next.transform.position.y > 6.5f || Character.IsDying());
        }
        Assert.Equal(LevelElement.ElementType.NewSlashObstacle, next.Type);
        Assert.Empty(Host.Errors);

        // Falling off the track kills.
        Play.Start();
        Play.Run("go GameScreen", "frames 10");
        // X -16 puts the character off the track. One frame is enough for the death, the collision
        // sound and StartMoving turning false.
        MainLogic.PoopyObject.transform.position = new Vector3(-16f, 5f, 0f);
        Play.Run("frames 1");
        Assert.True(Character.IsDying());
        Assert.Equal("collision", Host.LastSound);
        Assert.False(MainLogic.StartMoving);
    }

    [Fact]
    public void PopupPausesTheRunAndResumeGoesOn()
    {
        Play.Start();
        // The click after 30 frames opens the popup this test checks.
        Play.Run("go GameScreen", "frames 30", "click 28 32");
        Assert.True(PopupManager.IsShowing());
        float height = MainLogic.CurrentHeight;
        LevelElement obstacle = NextObstacle();
        float y = obstacle.transform.position.y;
        Play.Run("frames 60");
        // For 60 frames under the popup neither the height nor the obstacle changes, and the
        // character's body is kinematic.
        Assert.Equal(height, MainLogic.CurrentHeight);
        Assert.Equal(y, obstacle.transform.position.y);
        Assert.True(MainLogic.PoopyObject.GetComponent<Rigidbody2D>().isKinematic);

        // The paused popup's one button only closes it; the run goes on.
        Play.Press("RESUME");
        Assert.False(PopupManager.IsShowing());
        Play.Run("frames 10");
        Assert.True(MainLogic.CurrentHeight > height);
        Assert.Empty(Host.Errors);
    }

    // A block of that type whose shape is the first of the level's, added to the level 10 units
    // ahead of the run.
    static LevelElement Block(LevelElement.ElementType type)
    {
        // Needs a Level in the scene for ShapeTemplates[0], so GameScreen must already be loaded.
        // Adding the block to Level.Elements lets the level move it along with the rest.
        LevelElement block = new GameObject("Block").AddComponent<LevelElement>();
        block.Type = type;
        block.ShapeTemplate = Object.FindObjectOfType<Level>().ShapeTemplates[0];
        block.Height = MainLogic.CurrentHeight + 10f;
        Level.Elements.Add(block);
        return block;
    }

    [Fact]
    public void AMovingBlockSwingsAcrossItsRangeAndAPivotScrollsWithTheLevelInSlowMotion()
    {
        Play.Start();
        PlayerPrefs.SetString("DEBUG_GodMode", "true");
        Play.Run("go GameScreen", "frames 5");
        // From Params[0] = 1 to Params[1] = -1, 10 frames a leg at a time scale of 1.
        LevelElement moving = Block(LevelElement.ElementType.MovingBlock);
        moving.Params = new Vector2(1f, -1f);
        moving.Speed = 0.2f;
        // Radius 0: the pivot block stands on its pivot.
        LevelElement pivot = Block(LevelElement.ElementType.PivotRotatingBlock);
        LevelElement still = Block(LevelElement.ElementType.StaticBlock);
        // A target of 0.5 slows time down. After one frame the time scale only has to have fallen
        // below 0.95, not all the way to 0.5.
        MainLogic.TargetTimeScale = 0.5f;
        Play.Run("frames 1");
        Assert.True(Time.timeScale < 0.95f);

        float x = moving.transform.position.x, least = x, most = x;
        float pivotY = pivot.transform.position.y, stillY = still.transform.position.y;
        // Each frame the block may move at most 0.25. At speed 0.2 a 2-unit leg takes 10 frames at
        // scale 1 and longer when slowed, so 60 frames still reach both ends, near -1 and 1.
        for (int i = 0; i < 60; i++)
        {
            Play.Run("frames 1");
            Assert.InRange(moving.transform.position.x - x, -0.25f, 0.25f);
            x = moving.transform.position.x;
            least = System.Math.Min(least, x);
            most = System.Math.Max(most, x);
        }
        Assert.InRange(least, -1.01f, -0.9f);
        Assert.InRange(most, 0.9f, 1.01f);
        // The pivot block's Y must change exactly as the static block's, to 3 decimals, so the
        // pivot scrolls with the level.
        Assert.Equal(still.transform.position.y - stillY, pivot.transform.position.y - pivotY, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheRulerGivesBackTheMeterItWasSetEvenWithItsTextsCleared()
    {
        Play.Start();
        // Loads GameScreen as challenge 0, in which the test finds a RullerElement.
        MainLogic.ChallengeData = ChallengeManager.GetInstance().GetChallenges()[0];
        Play.Run("go GameScreen");
        RullerElement ruler = Object.FindObjectOfType<RullerElement>();
        Assert.Equal(0, ruler.GetMeter());
        // A negative meter still reads back as set, -2, while the first meter text shows only a
        // minus sign.
        ruler.SetMeter(-2);
        Assert.Equal(-2, ruler.GetMeter());
        Assert.Equal("-", ruler.Meter1.text);
        Assert.Empty(Host.Errors);
    }
}
