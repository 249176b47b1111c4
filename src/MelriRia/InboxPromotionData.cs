/*
 * Holds an inbox promotion fetched from the server: its promo ids, the image address and the
 * loaded texture. loadData reads the JSON reply, stores the ids and image address, then loads the
 * image through CachingManager and passes this instance to onSuccess once the image arrives.
 * isReadyToDisplay also requires InboxService to know the discount promo id. loadPromotionTexture
 * serves the texture only when that readiness check passes.
 */
using System;
using UnityEngine;
using MergeJSON;

namespace MelriRia
{
	public class InboxPromotionData : IPromotionData
	{
		public Texture2D singlePackTexture;
		public string URL{ get; private set; }
		string imageURL;

		string m_prefabName = "InboxPromotionScreen";
		string m_promotionName = "inbox Promotion";
		public string m_PromoId;
		public string m_DiscountPromoId;
		
		/// <summary>
		/// When not ready, only an error is logged and neither callback runs. A texture already
		/// kept by loadData is returned directly; otherwise the image is fetched again from cache
		/// or web.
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
				LogManager.sharedManager.LogError("inbox promotion is not ready to display!!");
			}
		}
		
		/// <summary>
		/// Continues only when success is a true boolean and image is a string. promoid and
		/// discountpromoid are optional and are stored before the image request. Without an image
		/// field, neither callback fires.
		/// </summary>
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
					if(data.hasFieldOfType("promoid", JSONObject.Type.STRING))
					{
						m_PromoId = data.GetField("promoid").str;
					}

					if(data.hasFieldOfType("discountpromoid", JSONObject.Type.STRING))
					{
						m_DiscountPromoId = data.GetField("discountpromoid").str;
					}

					if(data.hasFieldOfType("image", JSONObject.Type.STRING))
					{						
						var imageField = data.GetField("image");
						imageURL = imageField.str;
						
						CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (UnityEngine.Texture2D texture, object sender)=>{
						
							// Callbacks are ignored unless their sender is this instance, so a
							// load started by another object does not complete this one.
							if(sender == this)
							{				
								singlePackTexture = texture;	
								if(onSuccess != null) 
								{ 
									onSuccess((InboxPromotionData)sender, placement); 
								}
							}
						}, (sender)=>
						{								
							if(sender == this)
							{
								LogManager.sharedManager.LogError("Could not load inbox promotion image");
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
				bool hasDiscountPromopId = InboxService.instance.hasDiscountPromotionID(m_DiscountPromoId);
				// True when an image address exists and the image is either cached or already held
				// as a texture.
				bool hasGotImage = imageURL != null && (CachingManager.instance.hasImageInCache(imageURL) || singlePackTexture != null); 
				return hasGotImage && hasDiscountPromopId;
			}
		}		
		
		public string promotionType
		{
			get 
			{
				return "inbox_promotion";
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
		/// <summary>
		/// Returns a new empty array on each call.
		/// </summary>
		public string[] visualIndicationTags    { get{ return new string[0]; 				} 	}
	}
}
