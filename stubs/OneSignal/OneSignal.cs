// Stand-in for the OneSignal push-notification SDK: no push service is reachable here, so initialising registers nobody (the ids callback gets a local player id and no push token); tags and the subscription flag are only kept.
using System;
using System.Collections.Generic;

public static class OneSignal
{
	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	public class UnityBuilder
	{
		public void EndInit()
		{
			initialized = true;
		}
	}

	private static bool initialized;
	private static readonly string playerId = Guid.NewGuid().ToString();
	private static readonly Dictionary<string, string> tags = new Dictionary<string, string>();
	private static bool subscribed = true;

	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
	{
		return new UnityBuilder();
	}

	public static void IdsAvailable(IdsAvailableCallback callback)
	{
		if (initialized && callback != null)
		{
			callback(playerId, null);
		}
	}

	public static void SendTag(string key, string value)
	{
		tags[key] = value;
	}

	public static void SetSubscription(bool enable)
	{
		subscribed = enable;
	}
}
