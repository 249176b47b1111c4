/*
 * Builds a "more games" grid from tile data and textures. loadMoreGames creates one wide or small
 * tile per entry, pairing entry i with textures[i], and parents it under graphicsLayer.
 * setPositionsOfTiles then lays tiles out in rows. Wide tiles fill a row. Small tiles pair up in
 * two columns.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;
using System;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]

	public class MoreGamesScreen : MonoBehaviour
	{
		public GameObject moreGamesTileSmall;
		public GameObject moreGamesTileWide;
		public tk2dUIItem closeButton;

		
		public Action OnClose;
		private Screen screen;
		public GameObject backgroundSprite;
		public GameObject graphicsLayer;

		public static readonly int MAX_LINES = 2;

		private List<GameObject> tiles;
		private Vector3 positionOfFirstTile = new Vector3(-200f,116f,-1f);

		private float paddingY = -137f;
		private float paddingX = 400f;
		
		public MoreGamesScreen()
		{
			tiles = new List<GameObject>();
		}
		
		void Start()
		{
			screen = GetComponent<Screen>();
			
			closeButton.OnClick += onClose;


		}


	   

		public void loadMoreGames (List<MoreGamesTileData> gamesData , List<Texture2D> textures, Texture2D background)
		{
			SpriteRenderer spriteRenderer = (backgroundSprite.GetComponent<SpriteRenderer>() as SpriteRenderer);
			spriteRenderer.sprite = Sprite.Create(background, new Rect(0, 0, background.width, background.height), new Vector2(0.5f, 0.5f), 1);
			
			for (int i = 0; i < gamesData.Count; i++) {
				GameObject moreGamesTileObj;
				if (gamesData[i].isWide) {
					moreGamesTileObj = (GameObject) GameObject.Instantiate(moreGamesTileWide);
				}
				else {
					moreGamesTileObj = (GameObject) GameObject.Instantiate(moreGamesTileSmall);
				}
				
				moreGamesTileObj.SetActive(true);
				
				MoreGamesTile moreGamesTile = moreGamesTileObj.GetComponent<MoreGamesTile>();
				moreGamesTile.tileData = gamesData[i];
				// Needs textures to hold at least as many items as gamesData.
				moreGamesTile.initialize(textures[i]);
				
				moreGamesTileObj.gameObject.transform.parent = graphicsLayer.transform;
				
				tiles.Add(moreGamesTileObj);
			}
			
			setPositionsOfTiles();
		}

		public void setPositionsOfTiles(){
			// True while a small tile sits alone in the left column, waiting for a partner.
			bool hasBuddy = false;
			int count = 0;
			// Drops tiles already destroyed, which Unity compares as null.
			tiles.RemoveAll(t => t == null);
			for (int i = 0; i < tiles.Count; i++) {
				
				if (count>MAX_LINES) {
					GameObject.Destroy(tiles[i]);
				}
				
				MoreGamesTileData tileData = tiles[i].GetComponent<MoreGamesTile>().tileData;
				if(tileData.isWide)
				{
					// A lone small tile's row is closed, so the wide tile starts the next row.
					if (hasBuddy) {
						count++;
					}
					if (count<=MAX_LINES) {
						hasBuddy = false;
						// Row y is 116 plus count times -137. For example, after small, small, the
						// wide tile lands at (0, -21).
						tiles[i].transform.localPosition = new Vector3(0,positionOfFirstTile.y + count*paddingY,positionOfFirstTile.z);
						tileData.index = i;
						count++;
					} else {
						// Wide tiles past row index MAX_LINES are destroyed.
						GameObject.Destroy(tiles[i]);
					}
				}
				else {
					if (hasBuddy) {
						hasBuddy = false;
						// The partner goes 400 to the right, at x 200 beside x -200, and the row
						// ends.
						tiles[i].transform.localPosition = positionOfFirstTile + new Vector3(paddingX,count*paddingY,0);
						count++;
					} else {
						hasBuddy = true;
						tiles[i].transform.localPosition = positionOfFirstTile + new Vector3(0,count*paddingY,0);
					}
					
					tileData.index = i;				
				}
			}
		}

		

		private void onClose()
		{
			screen.Close();
			if(OnClose != null) {
				OnClose();
			}
		}
	}
}
