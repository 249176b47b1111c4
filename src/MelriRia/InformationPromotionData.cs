/*
 * Holds an information promotion: an image address and its loaded texture. loadData reads the
 * server's JSON reply and, on success with an image field, loads the image through CachingManager
 * and passes this instance to onSuccess. Readiness depends only on the image being cached or held
 * in memory. loadPromotionTexture serves the texture from memory or reloads it.
 */
using System;
using UnityEngine;
using MergeJSON;

namespace MelriRia
{
	public class InformationPromotionData : IPromotionData
	{
		public Texture2D singlePackTexture;
		public string URL{ get; private set; }
		string imageURL;

		string m_prefabName = "InformationPromotionScreen";
		string m_promotionName = "Information Promotion";
		
		/// <summary>
		/// When not ready, only an error is logged; neither onLoad nor onLoadFailed runs, so a
		/// caller waiting on one of them gets no reply.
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
				LogManager.sharedManager.LogError("information promotion is not ready to display!!");
			}
		}
		
		/// <summary>
		/// Requires success to be a true boolean and image to be a string; otherwise it returns
		/// with no callback.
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
					if(data.hasFieldOfType("image", JSONObject.Type.STRING))
					{						
						var imageField = data.GetField("image");
						imageURL = imageField.str;
						
						CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (UnityEngine.Texture2D texture, object sender)=>{
						
							// The sender check ties each callback to this instance. The texture is
							// stored before onSuccess runs, so a later loadPromotionTexture can
							// return it directly.
							if(sender == this)
							{				
								singlePackTexture = texture;	
								if(onSuccess != null) 
								{ 
									onSuccess((InformationPromotionData)sender, placement); 
								}
							}
						}, (sender)=>
						{							
							if(sender == this)
							{
								LogManager.sharedManager.LogError("Could not load information promotion image");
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
				// Example: with imageURL still null, this is false even when a texture is set.
				bool hasGotImage = imageURL != null && (CachingManager.instance.hasImageInCache(imageURL) || singlePackTexture != null); 					
				return hasGotImage;
			}
		}		
		
		public string promotionType
		{
			get 
			{
				return "information_promotion";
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
