// Stand-in for the AppLovin ad SDK: no ad network is reached; it keeps what its calls set.
public static class AppLovin
{
    public static bool initialized { get; private set; }
    public static bool interstitialPreloaded { get; private set; }
    public static string listener { get; private set; }
    public static void InitializeSdk() { initialized = true; }
    public static void PreloadInterstitial() { interstitialPreloaded = true; }
    public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }
}
