// Stand-in for the AdBuddiz Android SDK: no ad is ever ready.
public static class AdBuddizBinding
{
    public static void SetAndroidPublisherKey(string key)
    {
    }

    public static void CacheAds()
    {
    }

    public static bool IsReadyToShowAd()
    {
        return false;
    }

    public static void ShowAd()
    {
    }
}
