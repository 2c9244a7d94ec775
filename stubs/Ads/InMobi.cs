// Stand-in for the InMobi Android SDK: no interstitial ever loads, so none is ever ready.
using System;
using System.Collections.Generic;

public enum InMobiLogLevel
{
    Debug
}

public enum IMErrorCode
{
}

public static class InMobiAndroid
{
    public static void init(string appId, Dictionary<string, string> parameters)
    {
    }

    public static void loadInterstitial(string appId)
    {
    }

    public static void setLogLevel(InMobiLogLevel level)
    {
    }

    /// <summary>
    /// Never "ready": no interstitial is ever loaded.
    /// </summary>
    public static string getInterstitialState()
    {
        return "init";
    }

    public static void showInterstitial()
    {
    }
}

/// <summary>
/// The SDK's callbacks. Nothing ever loads or fails here, so the events are never raised.
/// </summary>
public static class InMobiAndroidManager
{
#pragma warning disable CS0067
    public static event Action<IMErrorCode> onInterstitialFailedEvent;
    public static event Action onInterstitialLoadedEvent;
#pragma warning restore CS0067
}
