using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    // The names on the cards on screen, in list order.
    static string[] Cards()
    {
        return Object.FindObjectsOfType<CarouselItem>().Where(c => c.gameObject.activeInHierarchy).Select(c => c.Text.text).ToArray();
    }

    // A tab click (GUI space) reloads the screen.
    const string ALL = "click 120 720", COMPLETED = "click 200 720", INCOMPLETE = "click 300 720";

    [Fact]
    public void TabsFilterTheListAndNothingCompletedShowsTheMessage()
    {
        Play.Start();
        Play.Run("go AchievementCarousel", "frames 3", ALL, "frames 3");

        // A second incomplete tier of a target and the "GC" targets are skipped.
        string[] all = Cards();
        Assert.Contains("Play a game", all);
        Assert.DoesNotContain("Play 10 games", all);
        Assert.DoesNotContain("Score 100 points", all);
        Assert.Equal(all.Length, all.Distinct().Count());

        Play.Run(COMPLETED, "frames 3");
        Assert.Contains(Host.Drawn, g => g.Text == "No achievements completed yet.\nKeep playing!");
        Assert.Empty(Cards());

        AchievementManager.GetInstance().Track("GAMES_PLAYED", 1, AchievementManager.TargetType.Increment);
        string look = Play.Run(COMPLETED, "frames 3", "look");
        Assert.DoesNotContain("No achievements completed yet", look);
        Assert.Equal(new[] { "Play a game" }, Cards());

        // A completed tier does not hide the next one.
        Play.Run(INCOMPLETE, "frames 3");
        Assert.Contains("Play 10 games", Cards());
        Assert.DoesNotContain("Play a game", Cards());
        Assert.Equal(all.Length, Cards().Length);

        Assert.Equal("AchievementCarousel", Application.loadedLevelName);
        Assert.Empty(Host.Errors);
    }
}
