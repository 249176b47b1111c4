/*
 * Asks the server whether the player has a special gift and keeps the answer. checkForSpecialGift
 * parses the JSON reply, replaces the stored gift when isgift is true and then calls the caller's
 * callback. Before any reply, HasSpecialGift is false and GetSpecialGift returns an empty gift
 * with zero amounts.
 */
using System;

namespace MelriRia
{
	public class SpecialGiftService
	{
		private bool m_HasSpecialGift;
		private SpecialGift m_Gift;
		
		public SpecialGiftService ()
		{
			
			m_HasSpecialGift = false;
			// A placeholder gift, so GetSpecialGift never returns null.
			m_Gift = new SpecialGift(0, 0, 0, string.Empty, string.Empty, string.Empty);
			
		}
		
		public void checkForSpecialGift(Player player, System.Action onResponseFromServer)
		{
			ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
			
			serverRequest.sendRequest("specialgift.php", 	
			    delegate(ServerResponse www)
			    {
				LogManager.sharedManager.Log("specialgift:" + www.text);
				JSONObject jsonObject = new JSONObject(www.text);
				// An unparseable reply changes no state and does not call the callback.
				if (jsonObject) {
					JSONObject coinsGiftObj = jsonObject.GetField("coinsgift");
					JSONObject premiumCoinsObj = jsonObject.GetField("premiumCoins");
					JSONObject levelsGiftObj = jsonObject.GetField("levelsgift");
					JSONObject giftTextObj = jsonObject.GetField("gifttext");
					JSONObject isgiftObj = jsonObject.GetField("isgift");
					JSONObject imageObj = jsonObject.GetField("graphicURL");
					JSONObject coinImageObj = jsonObject.GetField("coinGraphicsURL");
					
					// A false isgift clears the flag but keeps the previous gift object.
					if (isgiftObj.b) {
						int coins = 0;
						int levels = 0;
						int premiumCoins = 0;
						string imageURL = string.Empty;
						string coinImageURL = string.Empty;
						
						if (coinsGiftObj) {
							// The amounts arrive as strings and are parsed as ints; for example,
							// "150" gives 150, and the rounding leaves it unchanged.
							coins = UnityEngine.Mathf.RoundToInt(int.Parse(coinsGiftObj.str));
							UnityEngine.Debug.Log(string.Format("coins : {0}", coins));
						}
						
						if (levelsGiftObj) {
							levels = UnityEngine.Mathf.RoundToInt(int.Parse(levelsGiftObj.str));
							UnityEngine.Debug.Log(string.Format("levels : {0}", levels));
						}
						
						if (premiumCoinsObj) {
							premiumCoins = UnityEngine.Mathf.RoundToInt(int.Parse(premiumCoinsObj.str));
							UnityEngine.Debug.Log(string.Format("premium coins : {0}", premiumCoins));
						}
						
						if (imageObj) {
							imageURL = imageObj.str;
						}
						
						if (coinImageObj) {
							coinImageURL = coinImageObj.str;
						}
						
						string gifttext = giftTextObj.str;
						
						// The new gift has no textures yet; its loadPromotionTexture must run
						// before it can be shown.
						m_Gift = new SpecialGift (coins, premiumCoins, levels, gifttext, imageURL, coinImageURL);
						m_HasSpecialGift = true;
					} else {
						m_HasSpecialGift = false;
					}
					
					if(onResponseFromServer != null){
						onResponseFromServer();
					}
				}
			});
			
		}
		
		public bool HasSpecialGift ()
		{
			return m_HasSpecialGift;
		}
		
		public SpecialGift GetSpecialGift ()
		{
			return m_Gift;
		}
		
	}
}
