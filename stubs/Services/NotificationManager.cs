// Stand-in for the notification service, which is not rebuilt: nothing is scheduled.
public class NotificationManager
{
    private static NotificationManager instance;

    public static NotificationManager GetInstance()
    {
        if(instance == null)
        {
            instance = new NotificationManager();
        }
        return instance;
    }

    public void SkinLoaded()
    {
    }
}
