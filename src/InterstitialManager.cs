/*
 * Records ad-related analytics through AnalyticsManager. Sliding-offer methods send
 * standard-parameter events. Interstitial methods build placement and source parameters and send a
 * shared event. For Chartboost and MelriRia sources they first send an extra named event. The
 * three-argument click overload forwards "N/A" as to_app_id. sharedManager creates the single
 * instance on first use and returns it after that.
 */
using MelriRia;
using System.Collections.Generic;
using UnityEngine;

public class InterstitialManager
{

	/// <summary>
	/// source.ToString() sends the member name, such as "APPLOVIN", as the "source" parameter.
	/// </summary>
	public enum InterstitialSource
	{
		CHARTBOOST,
		MELRIRIA,
		APPLOVIN,
		UNITYADS,
		ADMOB,
		FBAUDIENCE,
		VUNGLE,
		ADCOLONY
	}

	public static InterstitialManager instance;

	public InterstitialManager()
	{
	}

	public static InterstitialManager sharedManager()
	{
		if(instance == null)
		{
			instance = new InterstitialManager();
		}
		return instance;
	}

	public void reportSlidingAdCalled(IPlayer player)
	{
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("SLIDING_OFFER_CALLED");
	}

	public void reportSlidingAdShown(IPlayer player, int duration)
	{
		// For example, a duration of 5 is sent as "5" under the key "duration shown".
		Dictionary<string, string> parameters = new Dictionary<string, string>
			{
				{ "duration shown", duration.ToString() }
			};
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("SLIDING_OFFER_SHOWN", parameters);
	}

	public void reportSlidingAdClicked(IPlayer player)
	{
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("SLIDING_OFFER_CLICKED");
	}

	public void reportInterstitialCalled(MelriRia.IPlayer player, string placement, InterstitialManager.InterstitialSource source )
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{ "placement", placement },
			{"source", source.ToString()}
		};

		// Chartboost and MelriRia sources also get a legacy named event. Every source then reports
		// the shared INTERSTITIAL_CALLED event as well. The same pattern applies to shown and
		// clicked.
		if(source == InterstitialManager.InterstitialSource.CHARTBOOST)
		{
			AnalyticsManager.sharedManager().reportEvent("Chartboost interstitial was called", parameters);
		}
		else if(source == InterstitialManager.InterstitialSource.MELRIRIA)
		{
			AnalyticsManager.sharedManager().reportEvent("MelriRia interstitial was called", parameters);
		}
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("INTERSTITIAL_CALLED", parameters);
	}

	public void reportInterstitialShown(MelriRia.IPlayer player, string placement, InterstitialManager.InterstitialSource source )
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{ "placement", placement },
			{"source", source.ToString()}
		};

		if(source == InterstitialManager.InterstitialSource.CHARTBOOST)
		{
			AnalyticsManager.sharedManager().reportEvent("Chartboost interstitial was shown", parameters);
		}
		else if(source == InterstitialManager.InterstitialSource.MELRIRIA)
		{
			AnalyticsManager.sharedManager().reportEvent("MelriRia interstitial was shown", parameters);
		}
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("INTERSTITIAL_SHOWN", parameters);
	}

	public void reportInterstitialClicked(MelriRia.IPlayer player,
	                                      string placement, InterstitialManager.InterstitialSource source )
	{
		// Clicks with no known target app are reported with "N/A" under to_app_id.
		reportInterstitialClicked (player, placement, source, "N/A");
	}

	public void reportInterstitialClicked(MelriRia.IPlayer player,
	                                      string placement, InterstitialManager.InterstitialSource source, string to_app_id)
	{

		// Clicks carry to_app_id on top of the placement and source sent with called and shown
		// events.
		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{ "placement", placement },
			{"source", source.ToString()},
			{"to_app_id", to_app_id}
		};
		if(source == InterstitialManager.InterstitialSource.CHARTBOOST)
		{
			AnalyticsManager.sharedManager().reportEvent("Chartboost interstitial was clicked", parameters);
		}
		else if(source == InterstitialManager.InterstitialSource.MELRIRIA)
		{
			AnalyticsManager.sharedManager().reportEvent("MelriRia interstitial was clicked", parameters);
		}
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("INTERSTITIAL_CLICKED", parameters);
	}
}
