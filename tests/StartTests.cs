/*
 * Smoke test: once Play.Start reports the skin loaded, 120 frames on GameScreen must move the run,
 * set StartMoving and spawn at least one slash obstacle, with no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FreeRunScrollsFromThePlayersFirstScene()
    {
        Play.Start();
        Assert.Contains("skin loaded: True", Play.Run("look"));

        Play.Run("go GameScreen", "frames 120");

        Assert.Equal("GameScreen", Application.loadedLevelName);
        Assert.True(MainLogic.CurrentHeight > 0);
        Assert.True(MainLogic.StartMoving);
        Assert.Contains(Host.Objects, o => o.GetComponent<LevelElement>() != null && o.GetComponent<LevelElement>().Type == LevelElement.ElementType.NewSlashObstacle);
        Assert.Empty(Host.Errors);
    }
}
