/*
 * Holds a URL promotion: the target URL, the image address and the loaded texture. loadData reads
 * the JSON reply, requiring a pack object with a url string and an image string, then loads the
 * image through CachingManager and passes this instance to onSuccess once it arrives. Readiness
 * depends only on the image being cached or held in memory. loadPromotionTexture serves the
 * texture from memory or reloads it.
 */
using System;
using UnityEngine;
using MergeJSON;

namespace MelriRia
{
	public class URLPromotionData : IPromotionData
	{
		public Texture2D singlePackTexture;
		public string URL{ get; private set; }
		string imageURL;

		string m_prefabName = "URLPromotionScreen";
		string m_promotionName = "URL Promotion";
		
		/// <summary>
		/// When not ready, only an error is logged and neither callback runs.
		/// </summary>
		public void loadPromotionTexture (Action<Texture2D> onLoad, Action onLoadFailed)
		{
			if(isReadyToDisplay)
			{
				if(singlePackTexture != null)
				{
					onLoad(singlePackTexture);
				}
				else
				{						
					CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (UnityEngine.Texture2D texture, object sender)=>{
										
						onLoad((Texture2D)texture);
					}, (object sender)=>
                    {
						onLoadFailed();
					});
				}
			}
			else
			{
				LogManager.sharedManager.LogError("url promotion is not ready to display!!");
			}
		}
		
		public void loadData (JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
		{
			if(data)
			{
				bool success = false;
				if(data.hasFieldOfType("success", JSONObject.Type.BOOL))
				{
					var succeedField = data.GetField("success");
					success = succeedField.b;
				}
							
				if(success)
				{
					// Both pack and image must be present with these types; otherwise nothing is
					// stored and no callback fires.
					if(data.hasFieldOfType("pack", JSONObject.Type.OBJECT) && data.hasFieldOfType("image", JSONObject.Type.STRING))
					{
						var packField = data.GetField("pack");
						
						// A pack without a url string returns before the image address or URL is
						// stored.
						if(!packField.hasFieldOfType("url", JSONObject.Type.STRING))
						{						
							LogManager.sharedManager.LogError ("url not specified for url promotion");
							return;
						}
						
						var imageField = data.GetField("image");
						imageURL = imageField.str;
						
						URL = packField.GetField("url").str;
						
						CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (UnityEngine.Texture2D texture, object sender)=>{
						
							// Only callbacks from this instance's own request are handled. The
							// texture is kept so loadPromotionTexture can reuse it.
							if(sender == this)
							{				
								singlePackTexture = texture;	
								if(onSuccess != null) 
								{ 
									onSuccess((URLPromotionData)sender, placement); 
								}
							}
						}, (sender)=>
						{								
							if(sender == this)
							{
								LogManager.sharedManager.LogError("Could not load url promotion image");
								if(onFailure != null) 
								{ 
									onFailure(); 
								}
							}
						});
					}
				}
			}
		}
					
		public bool isReadyToDisplay
		{
			get
			{
				// Example: with imageURL null, this is false even when a texture is set.
				bool hasGotImage = imageURL != null && (CachingManager.instance.hasImageInCache(imageURL) || singlePackTexture != null); 					
				return hasGotImage;
			}
		}		
		
		public string promotionType
		{
			get 
			{
				return "url_promotion";
			}
		}
		
		public string prefabName
		{
			get 
			{
				return m_prefabName;
			}
		}
		
		public string promotionName 			{ get{ return m_promotionName; 				} 	}
		public string[] visualIndicationTags    { get{ return new string[0]; 				} 	}
		
	}
}
