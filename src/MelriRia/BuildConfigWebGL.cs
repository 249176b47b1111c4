/*
 * Serializable settings for a WebGL page. They cover the background's repeat, size and position
 * modes with their numeric values, and the canvas and loading bar sizes and offsets in pixels.
 * They also hold the loading bar and background colors, the store and like links, and the
 * Lifestreet options. The Space attributes only add gaps between groups in the Unity inspector.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[Serializable()]
	public class BuildConfigWebGL
	{
		public enum BackgroundRepeat
		{
			REPEAT,
			REPEAT_X,
			REPEAT_Y,
			NO_REPEAT,
			INITIAL
		}
		
		public enum BackgroundSize
		{
			AUTO,
			COVER,
			INITIAL,
			LENGTH,
			PERCENTAGE,
			CONTAIN
		}
		
		public enum BackgroundPosition
		{
			PERCENTAGE,
			LOCATION_PX,
			INITIAL
		}
		
		public BackgroundRepeat backgroundRepeat;
		public BackgroundSize backgroundSize;
		public int backgroundSizeValue1;
		public int backgroundSizeValue2;
		public BackgroundPosition backgroundPosition;
		
		[Space(5)]
		public LifestreetConfiguration lifestreetConfigurations;
		
		[Space(5)]
		public string storeLinkURLAndroid;
		public string storeLinkURLIos;
		public string storeLinkURLAmazon;
		
		[Space(5)]
		public string facebookLikeLinkURL;
		
		public int canvasHeightPx = 600;
		public int canvasWidthPx = 840;
		
		public int canvasTopSpacePx 		= 55;
		public int canvasBottomMarginSpacePx = 10;
		
		[Space(5)]
		public int appLoadingBarWidthPx = 300;
		public int appLoadingBarHeightPx = 20;
		public int appLoadingBarTopSpacePx = 510;
		public int appLoadingBarLeftSpacePx = 270;
		/// <summary>
		/// Color32 byte values convert implicitly to Color's 0–1 floats, so 112 becomes about 0.44.
		/// </summary>
		public Color appLoadingBarBackgroundColor = new Color32(112, 128, 144, 255);
		public Color appLoadingBarFillColor = new Color32(32, 77, 116, 255);
		public Color appLoadingBarTextColor = new Color32(248, 248, 255, 255);
		
		[Space(5)]
		public Color backgroundColor = new Color32(255, 255, 255, 255);
		public int backgroundPositionValue1 = 50;
		public int backgroundPositionValue2 = 50;
	}
}
