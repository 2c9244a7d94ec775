// Stand-in for the 9Apps (com.iinmobi) ad SDK: it shows nothing.
public static class AdSdk
{
    public static void start()
    {
    }

    public static void setLocationQuantity(int quantity)
    {
    }

    public static void activityStart()
    {
    }

    public static void activityStop()
    {
    }

    public static void setTimeChestAnimation(bool animate)
    {
    }

    public static void setShowPictureAd(bool show)
    {
    }

    public static void setShowAppList(bool show)
    {
    }
}
