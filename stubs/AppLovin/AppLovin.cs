// Stand-in for the AppLovin plugin's AppLovin: no ad is ever available; showing one sends "LOADFAILED" at once to the listener object's onAppLovinEventReceived, as the plugin's messages do.
using UnityEngine;

public static class AppLovin
{
    private static string listenerName;

    public static void SetSdkKey(string sdkKey) { }
    public static void InitializeSdk() { }
    public static void SetUnityAdListener(string gameObjectName) { listenerName = gameObjectName; }

    public static void ShowInterstitial()
    {
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", "LOADFAILED", SendMessageOptions.DontRequireReceiver);
    }
}
