// Stand-in for the Facebook service, which is not rebuilt: never signed in, no screenshot, nothing sent.
public class FacebookManager
{
    private static FacebookManager instance;

    public static FacebookManager GetInstance()
    {
        if(instance == null)
        {
            instance = new FacebookManager();
        }
        return instance;
    }

    /// <summary>
    /// The screenshot to share; null: there is none.
    /// </summary>
    public object GetScreenshot()
    {
        return null;
    }

    public void Share(string text)
    {
    }

    public void InviteFriends()
    {
    }

    public void CallFBLogin()
    {
    }
}
