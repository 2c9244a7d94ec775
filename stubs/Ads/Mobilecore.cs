// Stand-in for the Mobilecore Android plugin: no interstitial or stickee is ever ready or showing.
using UnityEngine;

namespace UnityAndroid
{
    public class MobilecoreUserProperties
    {
        public void setAgeRange(int min, int max)
        {
        }
    }

    public class MobilecoreAndroid
    {
        public MobilecoreAndroid(string devHash, int logType, GameObject listener, MobilecoreUserProperties properties, params string[] adUnits)
        {
        }

        public bool IsStickeeReady()
        {
            return false;
        }

        public void SetStickeezPosition(int position)
        {
        }

        public void ShowStickee()
        {
        }

        public void HideStickee()
        {
        }

        public bool IsStickeeShowing()
        {
            return false;
        }

        public bool isInterstitialReady()
        {
            return false;
        }

        public void ShowInterstitial()
        {
        }
    }
}
