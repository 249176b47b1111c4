// Stand-in for the Flurry plugin's FlurryAgent: analytics sessions and events; nothing is sent anywhere.
using System.Collections.Generic;

public class FlurryAgent
{
    public void onStartSession(string apiKey) { }
    public void onEndSession() { }
    public void logEvent(string eventName) { }
    public void logEvent(string eventName, Dictionary<string, string> parameters) { }
}
