/*
 * A tappable tile in the more-games list. initialize puts a downloaded texture on the background
 * sprite and keeps the tile's data. A press reports the tile to AdManager and opens its game URL.
 */
using UnityEngine;

namespace MelriRia
{
	public class MoreGamesTile : MonoBehaviour {
	
		public GameObject backgroundSprite;
		public MoreGamesTileData tileData;
		public tk2dUIItem onPressed;
	
		// Use this for initialization
		void Start () {
			onPressed.OnClick += OnPressed;
		}
		public void initialize(Texture2D texture, MoreGamesTileData data) {
			SpriteRenderer render = backgroundSprite.GetComponent<SpriteRenderer>();
			// Pivot at the centre and one pixel per world unit, so the sprite's world size equals
			// the texture size in pixels.
			render.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height) , new Vector2(0.5f,0.5f), 1);
			tileData = data;
		}
		public void initialize(Texture2D texture) {
			SpriteRenderer render = backgroundSprite.GetComponent<SpriteRenderer>();
			render.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height) , new Vector2(0.5f,0.5f), 1);
		}
		public void setPosition(Vector3 newPosition) {
			gameObject.transform.position = newPosition;
		}
		public void OnPressed() {
			AdManager.instance.reportMoreGamesPress("game_select", tileData.app_id, tileData);
			Tools.openUrl(tileData.GameURL);
		}
	}
	
	public class MoreGamesTileData {
		/// <summary>
		/// Only the two URLs are set to empty here; app_id stays null and index 0 until assigned.
		/// </summary>
		public MoreGamesTileData() {
			ImageURL = GameURL = string.Empty;
			isWide = false;	
		}
		public string ImageURL {get; set;}
		public string GameURL {get; set;}
		public bool isWide {get; set;}
		public string app_id {get;set;}
		public int index {get;set;}
	}
}
