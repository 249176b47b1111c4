/*
 * Holds the in-app coin and premium pack catalogue and refreshes it from a server store response.
 * The constructor builds fixed default packs from a price table and the app id in GameConfig.
 * LoadDailySale then asks the server for the store, overwrites pack contents, hands the store type
 * and graphics to CoinStoreManager.instance.parse and records the sale id there. availablePacks
 * and availablePremiumPacks are the pools that lookups and discount removal work on, while
 * coinPacks and premiumCoinPacks are the lists given to callers. A coinPacks slot can be replaced
 * by an entry from availablePacks, so both lists may hold the same objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class CoinStoreService
{	
	public CoinStoreService()
	{	
		// The table has 30 entries. The first six feed the fixed packs, and the loop below reads
		// prices[i - 1], so numberOfPacks must stay at or below 30 or the index goes out of range.
		List<double> prices = new List<double> () {99.99,49.99,19.99,9.99,4.99,0.99, 2.99, 14.99, 29.99, 39.99, 59.99, 69.99, 1.99, 5.99, 7.99, 14.99, 21.99, 24.99, 29.99, 34.99, 39.99, 44.99, 54.99, 59.99, 64.99, 69.99, 74.99, 79.99, 84.99, 89.99};

		coinPacks = new List<CoinPackData> ();
	
		// Tags take the form com.lanvirel.{APP_ID}.coinpackN, the same prefix that
		// getAvailablePackById strips before it compares with server ids.
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack1",GameConfig.data.APP_ID), prices [0], 500000, 3500000,0)); 
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack2",GameConfig.data.APP_ID), prices [1], 250000, 1250000,0)); 
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack3",GameConfig.data.APP_ID), prices [2], 100000, 400000,0)); 
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack4",GameConfig.data.APP_ID), prices [3], 50000, 150000,0)); 
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack5",GameConfig.data.APP_ID), prices [4], 25000, 50000,0)); 
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack6",GameConfig.data.APP_ID), prices [5], 5000, 5000,0)); 

		// availablePacks starts with the same six objects as coinPacks, so a change made through
		// one list shows through the other.
		availablePacks.AddRange (coinPacks);

		// Extra packs start at 6. With numberOfPacks 8 it adds coinpack6 at prices[5] 0.99,
		// coinpack7 at 2.99 and coinpack8 at 14.99; with numberOfPacks below 6 it adds nothing.
		// Since coinpack6 is already in the pool, a lookup by that id returns the earlier object.
		for (int i = 6; i <= GameConfig.data.numberOfPacks; i++) {
			availablePacks.Add (new CoinPackData (string.Format ("com.lanvirel.{0}.coinpack{1}", GameConfig.data.APP_ID, i.ToString ()), prices [i - 1], 500000, 3500000,0));
		}

		// Premium packs reuse the coinpack1 to coinpack5 tags in ascending price order, so an id
		// such as coinpack3 names both a coin pack and a premium pack.
		premiumCoinPacks = new List<CoinPackData>();
		premiumCoinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack5",GameConfig.data.APP_ID), 4.99, 0, 0, 20)); 
		premiumCoinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack4",GameConfig.data.APP_ID), 9.99, 0, 0, 30));
		premiumCoinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack3",GameConfig.data.APP_ID), 19.99, 0, 0, 40)); 
		premiumCoinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack2",GameConfig.data.APP_ID), 49.99, 0, 0, 50));    		
		premiumCoinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack1",GameConfig.data.APP_ID), 99.99, 0, 0, 100));   

		availablePremiumPacks.AddRange (premiumCoinPacks);

		// sale_id keeps "N/A" until a response carries a string saleid.
		salePromoImageURL = null;

		sale_id = "N/A";
	}

	/// <summary>
	/// Lookup pools: getAvailableCoinPackById searches availablePacks, and RemoveDiscounts walks
	/// both pools.
	/// </summary>
	List<CoinPackData> availablePacks = new List<CoinPackData> ();
	List<CoinPackData> availablePremiumPacks = new List<CoinPackData> ();

	/// <summary>
	/// Raised when the server request fails; CoinStoreManager subscribes to it in its constructor.
	/// </summary>
	public event Action OnFailure;

	public List<CoinPackData> coinPacks { get; private set;}

	public List<CoinPackData> premiumCoinPacks { get; private set;}

	public string salePromoImageURL { get; private set;}

	public string defaultCoinPack { get; private set;}

	public string sale_id { get; private set;}
	/// <summary>
	/// Compares ids with the app prefix stripped, e.g. "com.lanvirel.{app}.coinpack3" matches
	/// "coinpack3".
	/// </summary>
	CoinPackData getAvailablePackById(List<CoinPackData> packs, string id){
		// Comparison is exact after the prefix is removed. The first match wins, and null comes
		// back when nothing matches or the list is empty.
		string idPrefix = string.Format ("com.lanvirel.{0}.", GameConfig.data.APP_ID);

		foreach (CoinPackData cPackData in packs) {
			string packName = cPackData.coinPackTag.Replace (idPrefix, string.Empty);

			if (packName == id) {				
				return cPackData;
			}
		}
		return null;
	}

	public CoinPackData getAvailableCoinPackById(string id){
		return getAvailablePackById (availablePacks,id);
	}

	public CoinPackData getAvailablePremiumPackById(string id){
		return getAvailablePackById (premiumCoinPacks,id);
	}

	/// <summary>
	/// CoinStoreManager calls this when the sale id changes from one set value to another.
	/// </summary>
	public void RemoveDiscounts(){
		foreach(CoinPackData cPackData in availablePacks){
			cPackData.RemoveDiscount ();
		}

		foreach(CoinPackData cPackData in availablePremiumPacks){
			cPackData.RemoveDiscount ();
		}
	}

	/// <summary>
	/// onCompletion runs only when a response that evaluates true is parsed to the end. An unknown
	/// itemId returns without calling it, and a failed request raises OnFailure instead.
	/// </summary>
	public void LoadDailySale(Player player,OnCompletion onCompletion){
		ServerRequest serverRequest = Reporter.getStandardServerRequest (player);
		serverRequest.sendRequest ("getcoinstore.php", (ServerResponse www) => {			
			LogManager.sharedManager.Log ("getcoinstore:" + www.text);
			JSONObject storeResponse = new JSONObject(www.text) ;

			if (storeResponse) {
				JSONObject saleImageResponse = storeResponse.GetField ("saleImage");

				if (saleImageResponse) {
					salePromoImageURL = saleImageResponse.str;
				}

				JSONObject defaultPack = storeResponse.GetField ("defaultPack");

				if (defaultPack) {
					defaultCoinPack = defaultPack.str;
				}

				if (JSONObjectExtensions.hasFieldOfType(storeResponse,"storeType", JSONObject.Type.STRING) ) {
					string incomingStoreType = storeResponse.GetField ("storeType").str;
					JSONObject storeData = null;
					if (JSONObjectExtensions.hasFieldOfType(storeResponse,"storeGraphicData", JSONObject.Type.OBJECT) ){
						storeData = storeResponse.GetField ("storeGraphicData");
					}
						
					// parse picks the screen type and may load images before CoinStoreManager
					// counts the store as ready.
					CoinStoreManager.instance.parse (incomingStoreType, storeData);				
				} else {
					LogManager.instance.LogWarnning ("getcoinstore should return store type");
					CoinStoreManager.instance.parse (CoinStoreManager.REGULAR_STORE_TYPE_STRING, null);					
				}


				if (JSONObjectExtensions.hasFieldOfType(storeResponse,"saleid", JSONObject.Type.STRING) ) {
					sale_id = storeResponse.GetField ("saleid").str;
					// The manager's setter clears discounts when this id differs from a non-empty
					// previous one.
					CoinStoreManager.instance.coinStoreSaleId = sale_id;
				} else {
					LogManager.instance.LogError ("getcoinstore should return store saleid");					
				}
				JSONObject coinPackResponse = storeResponse.GetField ("coinpacks");
				if (coinPackResponse) {
					// Walks the coinPacks slots and reads coinpack1 to coinpackN from the
					// response. When a slot has an itemId, it is replaced by the matching
					// availablePacks object before its counts are edited.
					for (int i = 1;i <= coinPacks.Count; i++){
						JSONObject coinPack = coinPackResponse.GetField ("coinpack" + i);
						if(coinPack){
							JSONObject itemId = coinPack.GetField ("itemId");
							if (itemId != null) {
								CoinPackData packData = getAvailableCoinPackById (itemId.str);
								if (packData != null) {
									coinPacks [i - 1] = packData;
								} else {
									LogManager.instance.LogError ("getcoinstore could not find pack by id:" + itemId);
									// Returning here skips the remaining packs, every premium pack
									// and onCompletion.
									return;
								}
							}

							JSONObject coins = coinPack.GetField ("coins");
							JSONObject freeCoins = coinPack.GetField ("freecoins");
							JSONObject displayOptions = coinPack.GetField ("displayOptions");
							CoinPackData cPack = coinPacks [ i - 1];

							// Coin counts change only when coins and freecoins are both present.
							// JSON numbers are truncated to long.
							if (coins && freeCoins) {
								cPack.coins = (long)coins.n;
								cPack.freeCoins = (long)freeCoins.n;
							}

							if (displayOptions != null){								
								// Options are added to whatever the pack already holds; they are
								// not cleared first.
								foreach(JSONObject s in displayOptions.list){
									if (s.IsString){										
										cPack.DisplayProperties.Add (s.str);
									}									
								}								
							}
						}
					}
				}

				JSONObject premiumCoinPackResponse = storeResponse.GetField ("premiumcoinpacks");
				if (premiumCoinPackResponse) {
					// The bound is the response's field count, so it must not exceed the five
					// premiumCoinPacks slots.
					for (int i = 1;i <= premiumCoinPackResponse.Count; i++){
						JSONObject coinPack = premiumCoinPackResponse.GetField ("coinpack" + i);
						if(coinPack){
							JSONObject premiumCoins = coinPack.GetField ("premiumcoins");
							JSONObject id = coinPack.GetField ("id");
							JSONObject dollars = coinPack.GetField ("dollars");
							JSONObject displayOptions = coinPack.GetField ("displayOptions");

							CoinPackData cPack = premiumCoinPacks [ i - 1];

							// Count, tag and price change together only when all three fields
							// exist, and the tag becomes the raw server id.
							if (premiumCoins && id && dollars) {
								cPack.premiumCoins = (int)premiumCoins.n;
								cPack.coinPackTag = id.str;
								cPack.dollars = dollars.n;
							}

							// Premium display properties are reset before new options are added.
							cPack.DisplayProperties.Clear ();

							if (displayOptions != null){
								
								foreach(JSONObject s in displayOptions.list){
									if (s.IsString){										
										cPack.DisplayProperties.Add (s.str);
									}				
								}
							}
						}
					}
				} else {
					Debug.LogError ("Could not parse premium coin packs");
				}

				onCompletion ();
			}
		}, (ServerResponse response)=>{
			if (OnFailure != null) { OnFailure (); }
		});
	}

	public delegate void OnCompletion();
}
