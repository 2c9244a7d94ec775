/// <summary>
/// One achievement definition: its name (shown as it is), the tracked id it watches and the
/// value that completes it.
/// </summary>
public class AchievementData
{
    public string Name;
    public string Target;
    public int Goal;

    /// <summary>
    /// True once the tracked value of the target reaches the goal.
    /// </summary>
    public bool Completed
    {
        get { return AchievementManager.GetInstance().Get(Target) >= Goal; }
    }
}
