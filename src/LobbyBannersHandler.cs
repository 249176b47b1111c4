/*
 * Fetches a banner base address from the server and builds per-machine banner image paths from it.
 * Only a JSON response with a bannerAddress field stores the path, sets canBannersBePlaced and
 * fires onComplete.
 */
using System;

using Stores;
using UnityEngine;
using MelriRia;

using Facebook.Unity;

using System.Linq;

public class LobbyBannersHandler
{
	private static string bannersPath = null;
	public static Action onComplete = null;

    public static bool canBannersBePlaced = false;
		
	//receiving from the server the banners path
	public static void getBannersPath(IPlayer player)
	{
		ServerRequest request = MelriRia.Reporter.getStandardServerRequest(player);
		request.sendRequest("getlobbybanners.php", delegate(ServerResponse www) 
		{
            LogManager.sharedManager.Log("getlobbybanners:"+www.text);

            JSONObject banners = new JSONObject(www.text, false);
			if (banners)                
			{
				JSONObject bannersAddressObj = banners.GetField("bannerAddress");
				if (bannersAddressObj)
				{
					bannersPath = bannersAddressObj.str;
                    canBannersBePlaced = true;
					if ((onComplete != null))
					{
						onComplete();
					}
				}
			}
				
		});
	}

	public static string getBannerPathForMachine(string machineName)
	{
		// Before a successful fetch bannersPath is null, which concatenates as empty, so the
		// result is "/" plus the machine name plus ".png".
		return bannersPath + "/" + machineName + ".png";
	}
}
