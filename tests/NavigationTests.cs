using System.Linq;
using UnityEngine;
using Xunit;

public class NavigationTests
{
    // Title of the card the carousel shows enlarged in the middle.
    static string Centred() => Object.FindObjectsOfType<ChallengeCarouselItem>().OrderByDescending(c => c.transform.localScale.x).First().Title.text;

    static void Gesture(params Vector2[] deltas)
    {
        Vector2 position = new Vector2(240f, 400f);
        foreach (Vector2 delta in deltas)
        {
            position += delta;
            Host.Touch(new Touch { phase = TouchPhase.Moved, position = position, deltaPosition = delta });
            Host.Frame();
        }
        Host.Touch(new Touch { phase = TouchPhase.Ended, position = position });
        Play.Run("frames 20");
    }

    [Fact]
    public void BackFollowsTheHistoryTheBackNameAndThePopup()
    {
        Play.Start();
        // Revisiting a screen drops what came after it.
        Play.Run("go AchievementCarousel", "go GameScreen", "go AchievementCarousel", "key escape");
        Assert.Equal("MainScreen", Application.loadedLevelName);

        // The challenge list's back name wins over the history.
        Play.Run("go AchievementCarousel", "go ChallengeCarousel", "key escape");
        Assert.Equal("MainScreen", Application.loadedLevelName);

        // In a run Escape pauses through the purchase overlay; again, it presses the popup's one
        // button (its default index 1 lies past it).
        Play.Run("go GameScreen", "frames 30", "key escape");
        Assert.True(PopupManager.IsShowing());
        Play.Run("key escape");
        Assert.False(PopupManager.IsShowing());
        Assert.Equal("GameScreen", Application.loadedLevelName);

        // The main menu resets the history: nothing lies behind it.
        Play.Run("go MainScreen", "key escape");
        Assert.Equal("QuitScreen", Application.loadedLevelName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SwipesMoveTheChallengeCarousel()
    {
        Play.Start();
        Play.Run("go ChallengeCarousel", "swipe left", "frames 20");
        Assert.Equal("First Steps", Centred());
        Play.Run("swipe right", "frames 20");
        Assert.Equal("Tutorial", Centred());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OneSwipePerGestureAboveTheSensitivityByTheDominantAxis()
    {
        Play.Start();
        Play.Run("go ChallengeCarousel", "frames 5");

        // Below the sensitivity (10 squared pixels a frame at 480 wide) nothing happens.
        Gesture(Enumerable.Repeat(new Vector2(-3f, 0f), 10).ToArray());
        Assert.Equal("Tutorial", Centred());

        // Mostly downwards: a Down swipe, which the carousel ignores.
        Gesture(Enumerable.Repeat(new Vector2(-20f, -40f), 5).ToArray());
        Assert.Equal("Tutorial", Centred());

        // A long leftward gesture moves one card, not one per frame.
        Gesture(Enumerable.Repeat(new Vector2(-40f, 20f), 10).ToArray());
        Assert.Equal("First Steps", Centred());

        Gesture(new Vector2(-40f, 0f), new Vector2(-40f, 0f));
        Assert.Equal("Climbing Up", Centred());
        Assert.Empty(Host.Errors);
    }
}
