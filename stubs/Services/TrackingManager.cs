// Stand-in for the analytics service, which is not rebuilt: nothing is tracked.
public class TrackingManager
{
    private static TrackingManager instance;

    public static TrackingManager GetInstance()
    {
        if(instance == null)
        {
            instance = new TrackingManager();
        }
        return instance;
    }

    public void RefreshVars()
    {
    }
}
