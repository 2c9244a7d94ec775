// Stand-in for the online score service, which is not rebuilt: nothing is sent.
public class MultiplayerManager
{
    private static MultiplayerManager instance;

    public static MultiplayerManager GetInstance()
    {
        if(instance == null)
        {
            instance = new MultiplayerManager();
        }
        return instance;
    }

    public void PublishScore()
    {
    }
}
