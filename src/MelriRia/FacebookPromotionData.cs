/*
 * Describes the Facebook-connect promotion. loadData reads the coins, premium coins, close-button
 * flag and image URL from a server JSON object, then loads the image through CachingManager and
 * reports success once the texture arrives. isReadyToDisplay and loadPromotionTexture then serve
 * the image, either from the texture kept in memory or from the image cache.
 */
using UnityEngine;

namespace MelriRia
{
	public class FacebookPromotionData : IPromotionData {

		public Texture2D faebookConnectionTexture;
		public long coins;
		private string imageURL;
		private string m_promotionType = "fb_connection_promotion";
		public string m_prefabName = "FBConnectionPromotionScreen";
		public string m_promotionName = "Facebook connect promotion";
		
		public FacebookPromotionData()
		{
			showCloseButton = true;
		}
		
		public long Premiumcoins { get; set; }
		public string promotionType
		{
			get{
				return m_promotionType;
			}
		}
		
		public string prefabName
		{
			get{
				return m_prefabName;
			}
		}
		
		public string promotionName
		{
			get {
				return m_promotionName;
			}
		}
		
		/// <summary>
		/// Needs an image URL plus either a cached image or an already loaded texture.
		/// </summary>
		public bool isReadyToDisplay
		{
			get
			{
				bool isReady = imageURL != null && (CachingManager.instance.hasImageInCache (imageURL)
				|| faebookConnectionTexture != null);
				return isReady;
			}
		}
		
		public bool showCloseButton{ get; private set; }
		
		public string[] visualIndicationTags
		{
			get{
				return null;
			}
		}
		
		/// <summary>
		/// When not ready, it logs an error and calls neither callback.
		/// </summary>
		public void loadPromotionTexture(System.Action<Texture2D> onLoad, System.Action onLoadFailed)
		{
			if (isReadyToDisplay) {
				if(faebookConnectionTexture != null)
				{
					onLoad(faebookConnectionTexture);
				
				}else{
					
					CachingManager.instance.LoadImageFromCacheOrWeb (imageURL, this, delegate(Texture2D texture, System.Object sender) {
					
						onLoad(texture);
				
					}, delegate(System.Object sender) {
					
						onLoadFailed();
				
					});
				}
			}else{
				LogManager.sharedManager.LogError("Facebook promotion is not ready to display!!");
			}
		}
		
		/// <summary>
		/// A null data object or a success field that is not true returns without calling either
		/// callback. A missing coins or premiumCoins value is logged, but the flag is set back to
		/// true before the image load, so loading still goes ahead. The flag only controls the
		/// closing log line.
		/// </summary>
		public void loadData(JSONObject data, string placement, System.Action<IPromotionData, string> onSuccess, System.Action onFailure)
		{
			bool shouldLoadPromotionTexture = true;
			if(data)
			{
				
				//check if was success
				bool wasSuccess = false;
				// A missing success field, or one that is not a bool, counts as failure.
				if(data.hasFieldOfType("success", JSONObject.Type.BOOL))
				{
					JSONObject successField = data.GetField ("success");
					
					wasSuccess = successField.b;
				}
				
				if(wasSuccess)
				{
					
					// The pack is read only when both the pack object and the image string are
					// present.
					if (data.hasFieldOfType ("pack", JSONObject.Type.OBJECT) && data.hasFieldOfType("image", JSONObject.Type.STRING))
					{
						JSONObject packField = data.GetField("pack"); 
					
						if(packField.hasFieldOfType ("coins", JSONObject.Type.NUMBER)){
						    // The JSON number is cast to int, which drops any fraction, so 12.7
						    // becomes 12.
						    coins		= (int)packField.GetField ("coins").n;
						}else{
						    LogManager.instance.LogError("Facebook connection promotion: coins does not exist");
						    shouldLoadPromotionTexture = false;
						}
						
						if(packField.hasFieldOfType ("premiumCoins", JSONObject.Type.NUMBER)){
						    Premiumcoins = (int)packField.GetField ("premiumCoins").n;
						}else{
						    LogManager.instance.LogError("Facebook connection promotion: Premium coins does not exist");
							shouldLoadPromotionTexture = false;
						}
					
					}
					
					
					if(data.hasFieldOfType("showCloseButton", JSONObject.Type.BOOL)){
						showCloseButton = data.GetField ("showCloseButton").b;
					}
					
					
					// image is read only when present as a string; otherwise the load fails.
					if(!data.hasFieldOfType("image", JSONObject.Type.STRING))
					{
						LogManager.sharedManager.LogError("Facebook connection promotion: image does not exist");
						if(onFailure != null)
						{
							onFailure();
						}
						return;
					}
					JSONObject imageField	= data.GetField ("image");
					
					imageURL			= imageField.str;
					
					shouldLoadPromotionTexture = true;
				
					CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, delegate(Texture2D texture, System.Object sender) {
						
						// Acts only on results for requests made by this instance.
						if(sender == this)
						{
							faebookConnectionTexture = texture;
							if(onSuccess != null)
							{
								onSuccess(this, placement);
							}
						}
				
					}, delegate(System.Object sender) {
						
						if(sender == this)
						{
							LogManager.sharedManager.LogError("Could not load facebook connection promotion image");
							if(onFailure != null)
							{
								onFailure();
							}
						}
				
					});
				}
					
				
			}
			
			if(shouldLoadPromotionTexture)
			    LogManager.instance.Log("Succesfully got facebook connection promotion");
			
		}
		
	}
	
}
