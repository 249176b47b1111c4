using UnityEngine;
using MelriRia;
/// <summary>
/// AppLovin interstitial. Results come back as string events sent by the SDK to this GameObject by
/// its name.
/// </summary>
public class AppLovinAdNetwork : MelriRia.AdNetwork
{
	// Use this for initialization
	private void Awake ()
	{
		adNetworkId = MelriRia.AdManager.AdNetworkId.AppLovin;
		AppLovin.SetSdkKey (GameConfig.data.APPLOVIN_SDK_KEY);
		AppLovin.InitializeSdk ();
		// The listener is found by GameObject name, so renaming the object breaks event delivery.
		AppLovin.SetUnityAdListener (this.gameObject.name);

	
	}

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Init()
	{
	}

	public override void ShowInterstitial (string placement)
	{
		base.ShowInterstitial (placement);
		
		AppLovin.ShowInterstitial ();

		InterstitialManager.sharedManager().reportInterstitialCalled(player,placement,InterstitialManager.InterstitialSource.APPLOVIN);
	}
	
	private void onAppLovinEventReceived(string ev)
	{
		// The lookup runs for every event, including ones that ignore it. It throws if no
		// ShowInterstitial has run yet.
		AdNetwork.InterstitialDisplayStatus status = interstitialsStatusDictionary[lastInterstitialPlacement];

		if (string.Equals(ev, "LOADEDINTER"))
		{
			// An ad was loaded.
		}
		if (string.Equals(ev, "LOADFAILED"))
		{
			// An ad was not available.
			status.interstitialLoadFailed = true;
			onInterstitialLoadFailed(this.adNetworkId, lastInterstitialPlacement);
		}
		if (string.Equals(ev, "DISPLAYEDINTER"))
		{
			// An ad was displayed.
			status.interstitialDisplayed = true;
			onInterstitialShow(this.adNetworkId,lastInterstitialPlacement);

			InterstitialManager.sharedManager().reportInterstitialShown(player, lastInterstitialPlacement,
			                                                            InterstitialManager.InterstitialSource.APPLOVIN);
		}
		
		if (string.Equals(ev, "CLICKED"))
		{
				// Clicks are reported with an empty placement instead of the last one requested.
				InterstitialManager.sharedManager().reportInterstitialClicked(player, string.Empty,
				                                                              InterstitialManager.InterstitialSource.APPLOVIN);

		}
		if (string.Equals(ev, "HIDDENINTER"))
		{
			// An ad was hidden.
			onInterstitialClosed(this.adNetworkId, lastInterstitialPlacement);
		}
		if (string.Equals(ev, "VIDEOBEGAN"))
		{
			// A video was started.
		}
		if (string.Equals(ev, "VIDEOSTOPPED"))
		{
			// A video was stopped. If it stopped due to completion, "VIDEOCOMPLETED" should also be received.
		}
	}
	
	
}
