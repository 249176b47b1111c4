/*
 * Holds one special gift's amounts, message and two image URLs, and loads the pack and coin
 * textures on demand through CachingManager.
 */
using UnityEngine;

using MelriRia;

namespace MelriRia
{
	public class SpecialGift
	{
		
		private int m_Coins;
		private int m_premiumCoins;
		private int m_Levels;
		private string m_Message;
		
		private string graphics_url;
		private string coingraphics_url;
		
		public Texture2D singlePackTexture;
		public Texture2D coinGraphicsTexture;
		
		public SpecialGift (int coins, int premiumCoins, int levels, string message, string graphics_url, string coingraphics_url)
		{
			this.coingraphics_url = coingraphics_url;
			this.graphics_url = graphics_url;
			
			m_Coins = coins;
			m_Levels = levels;
			m_Message = message;
			m_premiumCoins = premiumCoins;
		}
		
		/// <summary>
		/// Only the pack image counts here; the coin image is not checked.
		/// </summary>
		public bool isReadyToDisplay
		{
			get
			{ return (graphics_url != null)
					&& (CachingManager.instance.hasImageInCache (graphics_url) 
						|| singlePackTexture != null);
			}
		}
		
		public int Coins {
			get {
				return m_Coins;
			}
		}
		
		public int Levels {
			get {
				return m_Levels;
			}
		}
		
		public int PremiumCoins {
			get {
				return m_premiumCoins;
			}
		}
		
		public string Message {
			get {
				return m_Message;
			}
			set {
				m_Message = value;
			}
		}
		
		/// <summary>
		/// Succeeds at once only when both textures are present. An empty pack URL fails without a
		/// request. Otherwise both URLs are fetched together, and each result is matched to its
		/// texture by URL. onLoad runs even if a URL matched nothing, which leaves that texture
		/// null.
		/// </summary>
		public void loadPromotionTexture(System.Action onLoad, System.Action onLoadFailed)
		{
			if (singlePackTexture != null && coinGraphicsTexture != null) {
				onLoad ();
			} else if (string.IsNullOrEmpty (graphics_url)) {
				onLoadFailed ();
			} else {
				CachingManager.instance.LoadImagesFromCacheOrWeb (new string[] { graphics_url, coingraphics_url }, this, delegate(CachingManager.TextureRequest[] textureRequests, object sender) {
					foreach (CachingManager.TextureRequest textureRequest in textureRequests) {
						
						if (textureRequest.url == graphics_url) {
							singlePackTexture = textureRequest.texture;
						}
						
						if (textureRequest.url == coingraphics_url) {
							coinGraphicsTexture = textureRequest.texture;
						}
					}
					
					onLoad ();
				}, delegate(System.Object sender) {
					onLoadFailed ();
				});
			}
		}
	}
}
