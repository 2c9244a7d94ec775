// Stand-in for the 9Apps SdkUnityPlugin (SDKUnityCore is a MonoBehaviour there): init does nothing.
namespace SdkUnityPlugin
{
    public static class SDKUnityProtocolKeys
    {
        public static string APP_ID = "app_id";
        public static string PRI_KEY = "pri_key";
        public static string PUB_KEY = "pub_key";
    }

    public static class SDKUnityCore
    {
        public static void init(string json)
        {
        }
    }
}
