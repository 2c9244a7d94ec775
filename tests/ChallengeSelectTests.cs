/*
 * Drives the challenge carousel through the scripted Play host and checks three things: which
 * cards it shows, what a tap on the centred card starts, and whether completion survives a
 * restart. It also checks that the screen background comes from the skin and fades in. Each test
 * begins with Play.Start before its scripted steps. Complete marks challenges done by their index
 * in the list ChallengeManager returns, and Cards gathers the visible carousel items that the
 * assertions index into.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeSelectTests
{
    // The cards of the carousel on screen, in challenge order.
    static ChallengeCarouselItem[] Cards()
    {
        // The assertions read an index into this array as the challenge index. The Where drops
        // items whose objects are inactive, so hidden cards do not shift the indices.
        return Object.FindObjectsOfType<ChallengeCarouselItem>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    static void Complete(params int[] indices)
    {
        foreach (int i in indices)
        {
            // Each index must be inside the challenge list, or the indexer fails the test before
            // anything is asserted.
            ChallengeManager.GetInstance().GetChallenges()[i].Complete(null);
        }
    }

    [Fact]
    public void CarouselOpensAfterTheLastCompletedAndATapStartsIt()
    {
        Play.Start();
        Complete(0, 1);
        // With challenges 0 and 1 done, the carousel is expected to open on index 2, the one after
        // the last completed, so the later centre tap starts challenge 2.
        Play.Run("go ChallengeCarousel", "frames 5");

        ChallengeCarouselItem[] cards = Cards();
        Assert.Equal(ChallengeManager.GetInstance().GetChallenges().Count, cards.Length);
        Assert.Equal(new[] { "REPLAY", "REPLAY", "PLAY" }, cards.Take(3).Select(c => c.Text.text));
        // Card 3 is still locked because card 2 is not completed, so its play text is hidden and
        // the unlock text stands in its place.
        Assert.False(cards[3].Text.gameObject.activeSelf);
        Assert.Equal("COMPLETE\nLEVEL 2 FIRST", cards[3].UnlockText.text);
        // Completed cards show CompletedReward, the others Reward.
        Assert.Equal(new[] { "0", "20", "200", "300" }, cards.Take(4).Select(c => c.RewardCoinsText.text));
        Assert.Equal("Completed", cards[1].RibbonText.text);

        // The same point is tapped after a swipe in the next test, so it stands for whichever card
        // is centred.
        Play.Run("tap 240 400", "frames 3");

        Assert.Equal("GameScreen", Application.loadedLevelName);
        Assert.Equal(2, MainLogic.ChallengeData.Index);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LockedCardStartsNothingAndAllDoneOpensOnTheLast()
    {
        Play.Start();
        // With nothing completed the carousel opens on card 0, and one swipe centres card 1, which
        // is locked. The tap must then leave the scene as it is and set no ChallengeData.
        Play.Run("go ChallengeCarousel", "frames 5", "swipe left", "frames 30", "tap 240 400", "frames 3");

        Assert.Equal("ChallengeCarousel", Application.loadedLevelName);
        Assert.Null(MainLogic.ChallengeData);

        Complete(0, 1, 2, 3, 4, 5);
        // With all six done (0 to 5) the carousel opens on the last, index 5, and that challenge
        // loads AllTextsScreen instead of GameScreen.
        Play.Run("go ChallengeCarousel", "frames 5", "tap 240 400", "frames 3");

        Assert.Equal("AllTextsScreen", Application.loadedLevelName);
        Assert.Equal(5, MainLogic.ChallengeData.Index);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UnlockingAndCompletionAreKeptAcrossAReload()
    {
        Play.Start();
        Complete(0);

        // The test expects this restart to keep what Complete saved, so card 0 reads REPLAY and
        // card 1 is unlocked.
        Play.Start(restart: true);
        Play.Run("go ChallengeCarousel", "frames 5");

        Assert.Equal(new[] { "REPLAY", "PLAY" }, Cards().Take(2).Select(c => c.Text.text));
        Assert.False(Cards()[2].Text.gameObject.activeSelf);
    }

    [Fact]
    public void ScreenBackgroundComesFromTheSkinAndFadesIn()
    {
        Play.Start();
        Play.Run("go ChallengeCarousel");

        GameObject background = ScreenManager.GetInstance().GetScreen().Background;
        SpriteRenderer sprite = background.GetComponent<SpriteRenderer>();
        Assert.Same(SkinManager.GetTexture("screen_background"), sprite.sprite.texture);
        // Read right after the load, the alpha must be partway into its fade; 20 frames later it
        // must be fully opaque.
        Assert.InRange(sprite.color.a, 0.01f, 0.5f);

        Play.Run("frames 20");
        Assert.Equal(1f, sprite.color.a);

        // The all-texts challenge's screen is an in-game screen.
        MainLogic.ChallengeData = ChallengeManager.GetInstance().GetChallenges()[5];
        // ChallengeData is set directly, so the screen loads as it would for challenge 5 without
        // going through the carousel.
        Play.Run("go AllTextsScreen");
        Assert.Same(SkinManager.GetTexture("screen_background_ingame"), ScreenManager.GetInstance().GetScreen().Background.GetComponent<SpriteRenderer>().sprite.texture);
        Assert.Empty(Host.Errors);
    }
}
