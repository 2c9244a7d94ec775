// Stand-in for the Google+ sign-in service, which is not rebuilt: never signed in.
public class GoogleManager
{
    private static GoogleManager instance;

    public static GoogleManager GetInstance()
    {
        if(instance == null)
        {
            instance = new GoogleManager();
        }
        return instance;
    }

    public void Login()
    {
    }
}
