/*
 * Static helpers shared across the game: number, price and byte-size formatting for display, tk2d
 * button enabling and sprite swapping, weighted random picks, and tween-driven effects. The coin
 * helpers turn a total duration and a coin count into per-coin delays and load a prefab from
 * Resources. Each clone then gets a GoKit chain of a delay followed by a flight, and the coin is
 * destroyed on arrival. fadeOutRecursively gathers a transform's hierarchy and starts fades on its
 * sprite and text components.
 */
using System;
using UnityEngine;
using System.Collections;
using CreativeSpore.SmartColliders;
using System.Collections.Generic;
using MelriRia;
using System.Text;
using Prime31;
using SmartLocalization;
using System.Linq;

namespace MelriRia
{
	public static class Tools
	{
		/// <summary>
		/// Resources paths loaded by the coin-shooting helpers below.
		/// </summary>
		public const string k_coinToShootAtBalanceName = "Prefabs/coin_to_shoot_at_balance_object";
		public const string k_premiumCoinToShootAtBalanceName = "Prefabs/premium_coin_to_shoot_at_balance_object";

		/// <summary>
		/// "N0" adds group separators with no decimals in the current culture, so under an English
		/// culture 1234567 gives "1,234,567"; the float overload rounds to a whole number.
		/// </summary>
		public static string getNumericFormatString(long value)
		{
			return value.ToString ("N0");
		}
		public static string getNumericFormatString(int value){
			return value.ToString ("N0");
		}
		public static string getNumericFormatString(float value){
			return value.ToString ("N0");
		}
		public static string getPriceString(double price)
		{
			// Formats with the invariant culture so the decimal separator is always '.'. 1234.5
			// gives "$1,234<sup>50</sup>".
			string[] splitedPrice = price.ToString("N2", System.Globalization.CultureInfo.InvariantCulture).Split('.');
			// N2 always yields two decimals, so the split always has a second part.
			string priceString = "$" + splitedPrice[0] + "<sup>"+ splitedPrice[1] +"</sup>";
			
			return priceString;
		}
		static readonly string[] memorySizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
		/// <summary>
		/// Integer division truncates at every step, so 1536 gives "1 KB" and 1048576 gives "1 MB".
		/// Values below 1024, negatives included, stay in bytes, and even long.MaxValue stops at
		/// index 6.
		/// </summary>
		public static string convertToMemoryStringFormat(long value)
		{
			int mag = 0;
			
			while (value / 1024 >= 1)
			{
				value /= 1024;
				mag++;
			}
			return String.Format("{0} {1}", value, memorySizeSuffixes[mag]);
		}

		/// <summary>
		/// Picks the suffix from the digit count of the decimal string and divides by the matching
		/// power of ten. For 1234567 the length is 7, which gives M and exponent 6, so 1234567 /
		/// 1000000 = 1 and the result is "1M". Up to three digits the exponent is 0, so the value
		/// is unchanged.
		/// </summary>
		public static string convetToThreeDigitWithEnding(long value)
		{
			int length = value.ToString().Length;
			string prefix = string.Empty;
			int prefixExponenet = 0;
			if (length > 3 && length <= 6)
			{
				prefix = "K";
				prefixExponenet = 3;
			}
			else if (length > 6 && length <= 9)
			{
				prefix = "M";
				prefixExponenet = 6;
			}
			else if (length > 9 && length <= 12)
			{
				prefix = "B";
				prefixExponenet = 9;
			}
			else if(length > 12)
			{
				prefix = "T";
				prefixExponenet = 12;
			}

			long tmpValue = (value / (long)Mathf.Pow (10, prefixExponenet));

			return getNumericFormatString (tmpValue) + prefix;
		}

		public static string convertToThreeDigitWithDecimal(float value)
		{

			if (value < 1000) {
				// A fraction within 0.01 of a whole number prints as the nearest integer, so
				// 4.995 prints "5".
				if (value % 1 == 0 || value % 1 < 0.01f || 1 - (value % 1) < 0.01f) {
					return Mathf.RoundToInt(value).ToString ();
				} else {
					return value.ToString ("0.00");
				}
			}
			// Chooses how many decimals fit in three digits from the length of the value's string.
			// For 1234 the length is 4 (4 % 3 = 1), giving two decimals and "1.23K". For 12345 the
			// length is 5, giving one decimal and "12.3K". For 123456 the length is 6, which goes
			// to the integer form "123K".
			int length = value.ToString().Length;
			string prefix = string.Empty;
			int numOfDecimals = 0;

			if (length > 3) {
				if (length % 3 == 1)
					numOfDecimals = 2;
				else if (length % 3 == 2)
					numOfDecimals = 1;
				else
					return convetToThreeDigitWithEnding ((long)value);
			}

			string decimals = "0.";
			for (int i = 0; i < numOfDecimals; i++) {
				decimals += "0";
			}
			
			if (value >= 1000 && value < 1000000)
			{
				prefix = "K";
				value /= 1000f;
			}
			else if (value >= 1000000 && value < 1000000000)
			{
				prefix = "M";
				value /= 1000000f;
			}
			else if (value >= 1000000000)
			{
				prefix = "B";
				value /= 1000000000f;
			}
			string retVal = value.ToString (decimals);
			
			// Trims a trailing zero: 1200 gives "1.20", then "1.2K". With one decimal the digit
			// and the point both go, so 12000 gives "12.0", then "12K".
			if (numOfDecimals == 2 && retVal [retVal.Length - 1] == '0') {
				retVal = retVal.Remove (retVal.Length - 1, 1);
			} else if (numOfDecimals == 1 && retVal [retVal.Length - 1] == '0') {		
				retVal = retVal.Remove (retVal.Length - 2, 2);
			}
			
			return retVal + prefix;
		}

		/// <summary>
		/// Prefers a LocalisedText on the button or its children and falls back to a tk2dTextMesh.
		/// If neither is found, nothing changes.
		/// </summary>
		public static void changeText(tk2dUIItem button, string newEnglishText)
		{
			if (button == null) 
				return;

			var locText = button.GetComponentInChildren<LocalisedText>();
			if(locText != null)
			{
				locText.SetText( newEnglishText );
			}
			else
			{
				var tkText = button.GetComponentInChildren<tk2dTextMesh> ();
				if (tkText != null)
					tkText.text = newEnglishText;
			}
		}

		/// <summary>
		/// Always logs, but only opens a non-empty url.
		/// </summary>
		public static void openUrl(string url)
		{
			Debug.Log ("Opened url: "+ url);
			if (!string.IsNullOrEmpty (url)) {
				Application.OpenURL(url);
			}
		}

		/// <summary>
		/// Has to be run through StartCoroutine. It waits the given seconds, then to the end of
		/// that frame, before calling then.
		/// </summary>
		public static IEnumerator waitRoutine(float wait,Action then)
		{
			yield return new WaitForSeconds(wait);     
			yield return new WaitForEndOfFrame();
			then();
		}

		/// <summary>
		/// Only dims the button's look, setting alpha 0.5 on every child text mesh and swapping the
		/// sprite when a name is given. Input stays enabled, and disableButton adds that.
		/// </summary>
		public static void showAsDisabled(tk2dUIItem targetButton,string disabledSpriteName)
		{
			if (targetButton == null) 
				return;
			
			tk2dTextMesh[] textObjects = targetButton.GetComponentsInChildren<tk2dTextMesh>();

			if (disabledSpriteName != null) {
				replaceSprite (targetButton,disabledSpriteName);
			}
			for (int i = 0;i < textObjects.Length;i++) {
				Color c = textObjects [i].color;
				c.a = 0.5f;
				textObjects [i].color = c;
			}
		}

		public static void disableButton(tk2dUIItem targetButton,string disabledSpriteName)
		{
			if (targetButton == null) 
				return;

			targetButton.enabled = false;
			showAsDisabled (targetButton, disabledSpriteName);
		}
		public static bool IS_IPad()
		{
			return false;
		}
		public static string getPlatformName()
		{		
			string ret = Application.platform.ToString ();
			ret = "Android";
			return ret;
		}
		/// <summary>
		/// Reverses disableButton: it turns input back on, restores full alpha and always swaps the
		/// sprite, even for a null name.
		/// </summary>
		public static void enableButton(tk2dUIItem targetButton,string enabledSpriteName)
		{
			if (targetButton == null) 
				return;
			
			targetButton.enabled = true;
			tk2dTextMesh[] textObjects = targetButton.GetComponentsInChildren<tk2dTextMesh>();
			replaceSprite (targetButton, enabledSpriteName);
			for (int i = 0;i < textObjects.Length;i++) {
				Color c = textObjects [i].color;
				c.a = 1f;
				textObjects [i].color = c;
			}
		}

		public static void replaceSprite(tk2dUIItem target,string spriteName)
		{
			if (target == null) 
				return;

			tk2dSprite sprite = target.GetComponentInChildren<tk2dSprite> ();
			if (sprite) {
				sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
			}
		}

		/// <summary>
		/// Ten percent of duration is each coin's flight time and the rest is spread as start
		/// delays. With duration 2 and 10 coins, the flight is 0.2 and the delay 0.18, so the last
		/// coin starts at 1.8 and lands at 2.0.
		/// </summary>
		public static void ShootCoinsAt(Vector3 from, Vector3 to, float duration,int numberOfCoins, MonoBehaviour target)
		{
			float speed = 0.1f * duration;
			float actualDuration = duration - speed;
			float delayBetweenCoins =  actualDuration/numberOfCoins;
			shootCoinsAtBalance(new ShootingCoinsData(){delayBetweenCoins = delayBetweenCoins,duration = actualDuration,numberOfCoins =numberOfCoins,shootFrom = from, shootTo = to, speed = speed});
		}

		public static void ShootPremiumCoinsAt(Vector3 from, Vector3 to, float duration,int numberOfCoins, MonoBehaviour target)
		{
			float speed = 0.1f * duration;
			float actualDuration = duration - speed;
			float delayBetweenCoins =  actualDuration/numberOfCoins;
			shootPremiumCoinsAtBalance(new ShootingCoinsData(){delayBetweenCoins = delayBetweenCoins,duration = actualDuration,numberOfCoins =numberOfCoins,shootFrom = from, shootTo = to, speed = speed});
		}

		static void shootPremiumCoinsAtBalance(ShootingCoinsData data)
		{
			float offset = 0;
			GameObject coinPrefab = Resources.Load<GameObject>(k_premiumCoinToShootAtBalanceName);

			for(int i = 0;i < data.numberOfCoins;i++)
			{
				GameObject newCoinObject = GameObject.Instantiate (coinPrefab)as GameObject;
				// The offset is added before use, so the first coin waits one full delay.
				shootCoin (data.shootFrom, data.shootTo, data.speed, offset += data.delayBetweenCoins, newCoinObject);
			}
		}

		static void shootCoinsAtBalance(ShootingCoinsData data)
		{
			float offset = 0;
			GameObject coinPrefab = Resources.Load<GameObject>(k_coinToShootAtBalanceName);

			for(int i = 0;i < data.numberOfCoins;i++)
			{
				GameObject newCoinObject = GameObject.Instantiate (coinPrefab)as GameObject;
				shootCoin (data.shootFrom, data.shootTo, data.speed, offset += data.delayBetweenCoins, newCoinObject);
			}
		}

		/// <summary>
		/// The coin stays hidden until its flight begins, so coins waiting in their delay do not
		/// show at the start point. On completion it plays the hit sound and destroys the coin.
		/// </summary>
		static void shootCoin(Vector3 from, Vector3 to, float speed, float delay, GameObject coinObject)
		{
			coinObject.SetActive(false);
			coinObject.transform.position = from;
			
			var tweenConfig = new GoTweenConfig();
			var positionProperty = new PositionTweenProperty(to);
			tweenConfig.addTweenProperty(positionProperty);
			tweenConfig.setEaseType(GoEaseType.SineOut);
			GoTween coinFlightTween = new GoTween(coinObject.transform, speed, tweenConfig);
			coinFlightTween.setOnBeginHandler((tween)=>{coinObject.SetActive(true);});

			var tweenChain = new GoTweenChain();
			tweenChain.appendDelay(delay);
			tweenChain.append(coinFlightTween);

			tweenChain.setOnCompleteHandler((tween)=>{ 
				SoundManager.sharedManager().playEffect( "Sounds/coin_hit_balance_tune" );
				GameObject.DestroyImmediate(coinObject.gameObject);}
			);
			tweenChain.play();
		}

		/// <summary>
		/// Draws from 1 to the sum inclusive, since the int Range excludes its max, and subtracts
		/// weights until the value reaches zero or below. With weights {2,0,3} the sum is 5: draws
		/// 1–2 give index 0 and draws 3–5 give index 2, while a zero weight is never picked. An
		/// empty or all-zero array returns -1.
		/// </summary>
		public static int getRandomIndexFromWeightsArray(int[] weightsArray)
		{
			int weightSum = 0;
			for(int i=0;i<weightsArray.Length;i++)
			{
				weightSum += weightsArray[i];
			}
			
			if (weightSum == 0)
			{
				return -1;
			}
			
			int value = UnityEngine.Random.Range(1, weightSum + 1);    
			
			for (int i = 0; i < weightsArray.Length; i++)
			{
				value -= weightsArray[i];
				if (value <= 0)
				{
					return i;
				}
			}
			
			return -1;
		}

		/// <summary>
		/// Draws from 0 to sum-1 and returns the first item whose running total exceeds the draw.
		/// With all-zero weights, Range(0,0) gives 0, no total exceeds it, and the first element is
		/// returned.
		/// </summary>
		public static T getRandomProperty<T>(T[] weighted_properties) where T : IWeightedProperty
		{
			int sum_of_weights = 0;
			int current;
			int selected_weight;

			for (int i = 0; i < weighted_properties.Length; i++)
				sum_of_weights += weighted_properties [i].Weight;
			selected_weight = UnityEngine.Random.Range (0, sum_of_weights);
			current = 0;
			
			for (int i = 0; i < weighted_properties.Length; i++)
			{
				current += weighted_properties [i].Weight;
				if (selected_weight < current)
					return weighted_properties [i];
			}
			return weighted_properties [0];
		}

		/// <summary>
		/// Joins pairs as key=value separated by ';' in the dictionary's enumeration order; an
		/// empty dictionary gives an empty string.
		/// </summary>
		public static string dictionaryToString(Dictionary<string,string> dictionary)
		{
			StringBuilder sb = new StringBuilder ();
			bool firstLoop = true;
			foreach (KeyValuePair<string, string> kvp in dictionary) {
				if(firstLoop)
					firstLoop = false;
				else
					sb.Append(";");
				sb.AppendFormat("{0}={1}", kvp.Key, kvp.Value);
			}
			var retVal = sb.ToString ();
			return retVal;
		}

		/// <summary>
		/// Depth-first: it sets the layer on the object, then on each child's subtree.
		/// </summary>
		public static void SetLayerRecursively(GameObject objectToChange, int newLayer)
		{
			if(null == objectToChange)
			{
				return;
			}
			
			objectToChange.layer = newLayer;
			
			foreach(Transform child in objectToChange.transform)
			{
				if(null == child)
				{
					continue;
				}
				
				SetLayerRecursively(child.gameObject, newLayer);
			}
		}

		/// <summary>
		/// Stops existing sprite tweens before adding the new fades, so the fades do not compete
		/// with them. onComplete is driven by a property-less tween of the same length on a
		/// temporary object, which destroys that object before calling back.
		/// </summary>
		public static void fadeOutRecursively(Transform transformToFade, float fadeTime, float targetAlpha, Action onComplete = null)
		{
			List<Transform> allTransforms = new List<Transform> ();
			allTransforms = getChildrenOfTransRecursive(transformToFade);

			foreach (Transform trans in allTransforms) {
				if (trans.GetComponent<tk2dSprite>() != null) {
					Go.killAllTweensWithTarget(trans.GetComponent<tk2dSprite>());
					Go.addTween(trans.GetComponent<tk2dSprite>().Fade(fadeTime, targetAlpha));
				}
				if (trans.GetComponent<SpriteRenderer>() != null) {
					Go.killAllTweensWithTarget(trans.GetComponent<SpriteRenderer>());
					Go.addTween(trans.GetComponent<SpriteRenderer>().Fade(fadeTime, targetAlpha));
				}
				if (trans.GetComponent<TMPro.TextMeshPro>() != null) {
					Go.addTween(trans.GetComponent<TMPro.TextMeshPro>().Fade(fadeTime, targetAlpha));
				}
			}

			if(onComplete != null)
			{
				GameObject completionObject = new GameObject();
				Go.addTween(new GoTween(completionObject.transform, fadeTime, new GoTweenConfig(), t=>
				                                          {
					GameObject.Destroy(completionObject);
					onComplete();
				}));
			}
		}

		/// <summary>
		/// GetComponentsInChildren includes the root itself and, by default, only active
		/// descendants.
		/// </summary>
		static List<Transform> getChildrenOfTransRecursive(Transform transformToRecurse)
		{
			List<Transform> retVal = new List<Transform> ();

			retVal.AddRange (transformToRecurse.GetComponentsInChildren<Transform>());

			List<Transform> tempArray = new List<Transform>();
			foreach (Transform t in transformToRecurse) {
				tempArray.AddRange (getChildrenOfTransRecursive(t));
			}

			retVal.AddRange (tempArray);

			return retVal;
		}

		/// <summary>
		/// Carries the values from the public shoot methods to the loaders. speed is used as the
		/// flight duration in seconds.
		/// </summary>
		private class ShootingCoinsData
		{
			public int numberOfCoins { get; set; }
			public float delayBetweenCoins { get; set; }
			public float duration { get; set; }
			public Vector3 shootFrom { get; set; }
			public Vector3 shootTo { get; set; }
			public float speed { get; set; }
		}
	}
}
