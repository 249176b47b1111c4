// Stand-in for the Vungle video-ads SDK: no ad is ever available; init reports the ad as not playable through adPlayableEvent, and playAd reports a view that was not completed.
using System;

public static class Vungle
{
	public static event Action<bool> adPlayableEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string androidAppId, string iosAppId)
	{
		adPlayableEvent?.Invoke(false);
	}

	public static bool isAdvertAvailable()
	{
		return false;
	}

	public static void playAd()
	{
		onAdFinishedEvent?.Invoke(new AdFinishedEventArgs());
	}
}
