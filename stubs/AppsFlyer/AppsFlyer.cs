// Stand-in for the AppsFlyer plugin's AppsFlyer: attribution tracking; nothing is sent anywhere.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { }
    public static void setCustomerUserID(string id) { }
    public static void setCurrencyCode(string currencyCode) { }
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
