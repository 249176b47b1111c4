/*
 * Holds one interstitial's image URL, ad URL, placement and target app id. Both URLs start empty.
 */
using UnityEngine;

public class InterstitialData{

	public InterstitialData()
	{
		ImageURL = string.Empty;
		AdURL = string.Empty;
	}

	public string ImageURL{
		get;
		set;
	}
	public string AdURL{
		get;
		set;
	}

	public string placement{
		get;
		set;
	}

	public string to_app_id{
		get;
		set;
	}
}
