/*
 * Serializable settings classes describe how slot symbols look, sound, size and animate on the
 * reels, along with related reel, bonus, scatter and win-screen options. SymbolSpritesDefinitions
 * and SymbolsStopDefinitions answer per-symbol lookups by scanning their lists for the first
 * matching entry. SymbolsStopDefinitions also loads stop sounds and particle prefabs through
 * ResourceManager and caches the prefabs. HeightConfiguration gathers its SymbolDimensions fields
 * into a dictionary keyed by item identifier, and every query reads that dictionary. The
 * dictionary is rebuilt only by the constructor, setHasJackpot, setMachineType and Refreash, so
 * edits to its public fields take effect only after one of these runs.
 */
using MelriRia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;
namespace MelriRia {
	[Serializable]
	public class QuickHitJackpotDisplayConfig {	
		public bool ShouldDisplayJackpotWinScreen = true;
	}
	
	/// <summary>
	/// Each lookup does a linear List.Find over symbolsList and uses the first entry that matches,
	/// either by symbol or by itemIdentifier depending on the overload.
	/// </summary>
	[Serializable]
	public class SymbolSpritesDefinitions {
		/// <summary>
		/// Because Find returns the first match, a later entry with the same symbol or identifier
		/// is never reached by these lookups.
		/// </summary>
		public List<SymbolSpriteNames> symbolsList;
		
		
		
		/// <summary>
		/// Matches on the symbol alone and logs an error when no entry has it. The list returned is
		/// the entry's own spriteNames, so a caller that changes it changes the configuration.
		/// </summary>
		public List<string> GetSymbolSpriteNames(OddsData.SYMBOLS symbol) {
			SymbolSpriteNames itemList = symbolsList.Find(x => x.symbol == symbol);
			if(itemList==null){
				LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol);
			}
			return itemList.spriteNames;
        }
		/// <summary>
		/// An identifier match takes priority over a symbol match. For example, an identifier
		/// absent from the list together with NORMAL_1 resolves to the first NORMAL_1 entry's
		/// sprite names.
		/// </summary>
		public List<string> GetSymbolSpriteNames(OddsData.SYMBOLS symbol, string itemIdentifier) {
			SymbolSpriteNames itemList = symbolsList.Find(x => x.itemIdentifier == itemIdentifier);
			if(itemList == null){
				itemList = symbolsList.Find(x => x.symbol   == symbol);
				if(itemList==null){
					LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol);
				}
			}
			return itemList.spriteNames;
		}//GetSymbolSpriteNames
		/// <summary>
		/// Builds a new list holding the regular names followed by the tall names, so the stored
		/// entry is left unchanged. When no entry carries the identifier, it logs an error and
		/// returns null.
		/// </summary>
		public List<string> GetSymbolSpriteNames(string itemIdentifier) {
			SymbolSpriteNames itemList = symbolsList.Find(x => x.itemIdentifier == itemIdentifier);
			if(itemList != null){
				List<string> spriteNames = new List<string>(itemList.spriteNames);
				if(itemList.tallSpriteNames != null && itemList.tallSpriteNames.Count > 0) {
					spriteNames.AddRange(itemList.tallSpriteNames);
				}
				return spriteNames;
			}else{
				LogManager.sharedManager.LogError("Could not find sprite name for:" + itemIdentifier);
			}
			return null;
		}//GetSymbolSpriteNames

		/// <summary>
		/// Looks up by symbol only, with no logging, and returns the entry's own tallSpriteNames
		/// list.
		/// </summary>
		public List<string> GetTallSymbolSpriteNames(OddsData.SYMBOLS symbol)
		{
			SymbolSpriteNames itemList = symbolsList.Find(x => x.symbol== symbol);
			return itemList.tallSpriteNames;
		}
		
		/// <summary>
		/// Returns null without logging when the identifier is unknown, which lets the
		/// SymbolDimensions overload detect the miss and fall back.
		/// </summary>
		public List<string> GetTallSymbolSpriteNames(string itemIdentifier) {
			SymbolSpriteNames itemList = symbolsList.Find(x => x.itemIdentifier == itemIdentifier);
			if (itemList != null) {
				return itemList.tallSpriteNames;
			}
			return null;
		}//GetSymbolSpriteNames
		
		/// <summary>
		/// Tries the item identifier first and the primary symbol second. The fallback also runs
		/// when an entry with that identifier exists but its tallSpriteNames is null.
		/// </summary>
		public List<string> GetTallSymbolSpriteNames(SymbolDimensions symbolDimensions) {
			List<string> spriteNames = GetTallSymbolSpriteNames(symbolDimensions.itemIdentifier);
			if(spriteNames == null) {
				spriteNames = GetTallSymbolSpriteNames(symbolDimensions.symbolIdentifier);
			}
			return spriteNames;
		}
		/// <summary>
		/// Uses the same identifier-then-symbol lookup as GetSymbolSpriteNames.
		/// </summary>
		public List<string> GetTallSymbolSpriteNames(OddsData.SYMBOLS symbol, string itemIdentifier) {
			SymbolSpriteNames itemList = symbolsList.Find(x => x.itemIdentifier == itemIdentifier);
			if(itemList == null){
				itemList = symbolsList.Find(x => x.symbol   == symbol);

				if(itemList==null){
					LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol);
				}
			}
			return itemList.tallSpriteNames;
		}//GetSymbolSpriteNames

		/// <summary>
		/// A symbol with no entry counts as having no sprite animation.
		/// </summary>
		public bool SymbolHasSpriteAnimation(OddsData.SYMBOLS symbol) {
			SymbolSpriteNames itemList = symbolsList.Find(x => x.symbol == symbol);
			if(itemList!=null) {return itemList.hasSpriteAnimation;}
			return false;
		}
		public bool SymbolHasSpriteAnimation(string itemIdentifier) {
			SymbolSpriteNames itemList = symbolsList.Find(x => x.itemIdentifier == itemIdentifier);
			if(itemList!=null) {return itemList.hasSpriteAnimation;}
			return false;
		}
    }
	[Serializable]
	public class SymbolGeneratedGraphicPrefabDefinitions {
		public List<SymbolGeneratedGraphicPrefabNames> symbolsList = new List<SymbolGeneratedGraphicPrefabNames>();
	}
 
 
	/// <summary>
	/// Per-symbol stop behaviour: stop sounds, particle prefabs, win counts and reel limits, all
	/// read from symbolsList. The particle prefab fields are NonSerialized, so they are left out of
	/// serialization and start null on every instance until first requested.
	/// </summary>
	[Serializable]
	public class SymbolsStopDefinitions {
		public List<SymbolStopDefinition> symbolsList = new List<SymbolStopDefinition>();

		[NonSerialized]
		private GameObject bonus_stopped_particle_prefab;

		[NonSerialized]
		private GameObject scatter_stopped_particle_prefab;

		[NonSerialized]
		private GameObject normal_9_stopped_particle_prefab;

		[NonSerialized]
		private GameObject normal_1_stopped_particle_prefab;

		[NonSerialized]
		private GameObject normal_2_stopped_particle_prefab;

		[NonSerialized]
		private GameObject jackpot_stopped_particle_prefab;

		[NonSerialized]
		private GameObject wild_stopped_particle_prefab;

		public bool useSecondarySymbolTypes;

		/// <summary>
		/// The sound number is stopCount capped at the entry's numberOfStopSounds, so the name
		/// encodes how many of this symbol have stopped so far.
		/// </summary>
		public AudioClip GetSymbolStoppedSound(OddsData.SYMBOLS symbol, int stopCount, string resourceRequestTag) {
			SymbolStopDefinition itemList = symbolsList.Find(x => x.symbol == symbol);
			if(itemList==null){
				LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol);
			}

			// More then three goes back to three stopped sound
			int numOfSound = Mathf.Min(stopCount, itemList.numberOfStopSounds);
			// Example: SCATTER with stopCount 5 and numberOfStopSounds 3 gives
			// "scatter_stopped_sound_3", and stopCount 2 gives "scatter_stopped_sound_2".
			string name = string.Format("{0}_stopped_sound_{1}", symbol.ToString().ToLower(), numOfSound.ToString());
			return ResourceManager.sharedManager.LoadSound(name, resourceRequestTag);
		}

		/// <summary>
		/// Seven symbols each have their own cache field. The first request loads the prefab with
		/// the given tag, and later requests return the cached object whatever tag they pass. If
		/// the load returns null, the field stays null and the next call tries again. Any other
		/// symbol logs a warning and gets null.
		/// </summary>
		public GameObject GetSymbolParticleEffect(OddsData.SYMBOLS symbol, string resourceRequestTag) {
			if(symbol.Equals(OddsData.SYMBOLS.BONUS)) {
				if(bonus_stopped_particle_prefab == null) {
					bonus_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("bonus_stopped_particle", resourceRequestTag);	
				}
				return bonus_stopped_particle_prefab;
			}else if(symbol.Equals(OddsData.SYMBOLS.SCATTER)) {			
				if(scatter_stopped_particle_prefab == null) {
					scatter_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("scatter_stopped_particle", resourceRequestTag);	
				}
				return scatter_stopped_particle_prefab;
			}else if(symbol.Equals(OddsData.SYMBOLS.NORMAL_9)) {			
				if(normal_9_stopped_particle_prefab == null) {
					normal_9_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("normal_9_stopped_particle", resourceRequestTag);	
				}
				return normal_9_stopped_particle_prefab;
			}else if(symbol.Equals(OddsData.SYMBOLS.NORMAL_1)) {			
				if(normal_1_stopped_particle_prefab == null) {
					normal_1_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("normal_1_stopped_particle", resourceRequestTag);	
				}
				return normal_1_stopped_particle_prefab;
			}else if(symbol.Equals(OddsData.SYMBOLS.NORMAL_2)) {			
				if(normal_2_stopped_particle_prefab == null) {
					normal_2_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("normal_2_stopped_particle", resourceRequestTag);	
				}
				return normal_2_stopped_particle_prefab;
			}else if(symbol.Equals(OddsData.SYMBOLS.JACKPOT)) {			
				if(jackpot_stopped_particle_prefab == null) {
					jackpot_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("jackpot_stopped_particle", resourceRequestTag);	
				}
				return jackpot_stopped_particle_prefab;
			}else if(symbol.Equals(OddsData.SYMBOLS.WILD)) {			
				if(wild_stopped_particle_prefab == null) {
					wild_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("wild_stopped_particle", resourceRequestTag);	
				}
				return wild_stopped_particle_prefab;
			}
			LogManager.sharedManager.LogWarnning("requested stopped particle effect is unknown");
			return null;
		}

		/// <summary>
		/// A symbol with no entry counts as having no stop sound.
		/// </summary>
		public bool SymbolHasStoppedSound(OddsData.SYMBOLS symbol) {
			SymbolStopDefinition itemList = symbolsList.Find(x => x.symbol == symbol);
			if(itemList!=null) {return itemList.hasSymbolStoppedSound;}
			return false;
		}
		
		/// <summary>
		/// A symbol with no entry counts as having no stop particle.
		/// </summary>
		public bool SymbolHasStoppedParticle(OddsData.SYMBOLS symbol) {
			SymbolStopDefinition itemList = symbolsList.Find(x => x.symbol == symbol);
			if(itemList!=null) {return itemList.hasParticleEffect;}
			return false;
		}
		/// <summary>
		/// Returns 0 for a symbol with no entry. Listed symbols default to 3 through
		/// SymbolStopDefinition.
		/// </summary>
		public int GetRequiredNumOfAppearanceToWin(OddsData.SYMBOLS symbol)
		{
			SymbolStopDefinition itemList = symbolsList.Find(x => x.symbol == symbol);
			if(itemList!=null)
			{
				return itemList.numOfAppearanceToWin;
			}
			return (0);
		}
		/// <summary>
		/// Counts the listed reels whose index is greater than reelIndex. For example,
		/// specificReels {0, 2, 4} with reelIndex 1 gives 2. success is false and the result is 0
		/// when the symbol has no entry or an empty list, so callers can tell "not configured"
		/// apart from "none left".
		/// </summary>
		public int GetReelsLeft(int reelIndex, OddsData.SYMBOLS symbol, out bool success) {
			SymbolStopDefinition itemList = symbolsList.Find(x => x.symbol == symbol);
			int numOfReels = 0;
			success = false;
			if(itemList!=null && itemList.specificReels != null && 0 < itemList.specificReels.Count) {
				success = true;
				for(int index = 0; index < itemList.specificReels.Count; index++) {
					if(reelIndex < itemList.specificReels[index]) {
						numOfReels++;
					}
				}
				
			}
			return numOfReels;
		}
	}
	/// <summary>
	/// One entry of SymbolSpritesDefinitions. It can be found by itemIdentifier or by symbol,
	/// depending on which lookup is used.
	/// </summary>
	[Serializable]
	public class SymbolSpriteNames {
		public string itemIdentifier;
		public OddsData.SYMBOLS symbol;
		public List<string>  spriteNames;
		public List<string>  tallSpriteNames;
		public bool hasSpriteAnimation;
		
	}

	[Serializable]
	public class SymbolGeneratedGraphicPrefabNames {
		public string itemIdentifier;
		public List<string>  GeneratedSymbolPrefabGraphicNames;
	}

	[Serializable]
	public class SymbolLineAnimationsConfig {
		
		public bool useSymbolLineAnimations;

		public SymbolLineAnimationSettings[] animations;
		public const string PREFAB_NAME_SUFFIX = "_SymbolEventAnimation";
	}

	[Serializable]
	public class SymbolLineAnimationSettings {
		
		public string itemIdentifier;
		public SymbolAnimationEvents[] runOn = null;

		public float offsetFromSymbol = -0.1f;

	}
	
	/// <summary>
	/// Per-symbol stop settings read by SymbolsStopDefinitions.
	/// </summary>
	[Serializable]
	public class SymbolStopDefinition {
		public OddsData.SYMBOLS symbol;
		public bool hasSymbolStoppedSound;
		public bool hasParticleEffect;
		public OddsData.SYMBOLS[] spriteSymmbols;
		/// <summary>
		/// Upper bound for the number appended to the stop sound name in GetSymbolStoppedSound.
		/// </summary>
		public int numberOfStopSounds = 3;
		public float offsetFromSymbol = -0.5f;
		public float intervalBetweenSound = 0.35f;
		public int numOfAppearanceToWin = 3;
		public float EffectDestroyDelay = 2.0f;
		/// <summary>
		/// Reel indices used by GetReelsLeft. An empty list makes that method report success as
		/// false.
		/// </summary>
		public List<int> specificReels = new List<int>();
	}
	 
	/// <summary>
	/// Holds the size of every symbol and serves them through a dictionary keyed by itemIdentifier.
	/// Which optional symbols (jackpot, scatter, bonus, mystery box) are present depends on
	/// hasJackpot, machineType and hasMysteryBox at the last rebuild.
	/// </summary>
	[Serializable]
	public class HeightConfiguration {
		public bool useTallWilds;
		/// <summary>
		/// Eight 1x1 regular symbols by default. Their array order fills slots 0 to 7 of
		/// getSizesInArray.
		/// </summary>
		public SymbolDimensions[] regularSymbols = new SymbolDimensions[8]{new SymbolDimensions("NORMAL_1",1,1,OddsData.SYMBOLS.NORMAL_1), new SymbolDimensions("NORMAL_2",1,1,OddsData.SYMBOLS.NORMAL_2), new SymbolDimensions("NORMAL_3",1,1,OddsData.SYMBOLS.NORMAL_3), new SymbolDimensions("NORMAL_4",1,1,OddsData.SYMBOLS.NORMAL_4), new SymbolDimensions("NORMAL_5",1,1,OddsData.SYMBOLS.NORMAL_5), new SymbolDimensions("NORMAL_6",1,1,OddsData.SYMBOLS.NORMAL_6), new SymbolDimensions("NORMAL_7",1,1,OddsData.SYMBOLS.NORMAL_7), new SymbolDimensions("NORMAL_8",1,1,OddsData.SYMBOLS.NORMAL_8)};

		public SymbolDimensions wildDimensions = new SymbolDimensions("WILD",1,1,OddsData.SYMBOLS.WILD);

		/// <summary>
		/// Extra symbols merged into the dictionary. An identifier that is already present is
		/// logged and skipped.
		/// </summary>
		public List<SymbolDimensions> addedSymbols = new List<SymbolDimensions>();

		/// <summary>
		/// Used only as the request tag when the mystery box prefab is loaded, so set it with
		/// setResourceTag before the first setMysteryBoxSprite call.
		/// </summary>
		private string resourceTag = string.Empty;

		public SymbolDimensions scatterDimensions = new SymbolDimensions("SCATTER",1,1,OddsData.SYMBOLS.SCATTER);

		public SymbolDimensions bonusDimensions = new SymbolDimensions("BONUS",1,1,OddsData.SYMBOLS.BONUS);
		
		/// <summary>
		/// Private and fixed at 1x1. It enters the dictionary only while hasJackpot is true.
		/// </summary>
		private SymbolDimensions jackpotDimensions = new SymbolDimensions("JACKPOT", 1, 1, OddsData.SYMBOLS.JACKPOT);
		
		/// <summary>
		/// Enters the dictionary only when hasMysteryBox was true at the last rebuild.
		/// </summary>
		private SymbolDimensions  mysteryBoxtDimensions = new SymbolDimensions("MYSTERY_BOX", 1, 1, OddsData.SYMBOLS.MYSTERY_BOX);
		
		public bool hasMysteryBox;
		
		[NonSerialized]
		private tk2dSpriteCollectionData mysteryBoxSpriteCollectionData;
		
		private Dictionary<string, SymbolDimensions> symbolDimensionDictionary = new Dictionary<string, SymbolDimensions>();

		/// <summary>
		/// Changed only through setHasJackpot, which also rebuilds the dictionary.
		/// </summary>
		private bool hasJackpot;

		private MachineType machineType;

		/// <summary>
		/// Field initializers have already run here, so the first dictionary is built with
		/// hasJackpot false and machineType at its enum default.
		/// </summary>
		public HeightConfiguration() 
		{
			MakeSymbolsDimensionsDictionary();
		}

		/// <summary>
		/// Rebuilds immediately so the jackpot entry appears or disappears from lookups.
		/// </summary>
		public void setHasJackpot(bool hasJackpot) {
			this.hasJackpot = hasJackpot;
			MakeSymbolsDimensionsDictionary();
		}
		/// <summary>
		/// Rebuilds immediately because scatter and bonus are left out for CLASSIC machines.
		/// </summary>
		public void setMachineType(MachineType machineType) {
			this.machineType = machineType;
			MakeSymbolsDimensionsDictionary();
		}
		/// <summary>
		/// Uses IsOfType, so symbols whose secondary identifiers include the type are returned as
		/// well as those whose primary type matches.
		/// </summary>
		public List<SymbolDimensions> getAllSymbolsWithType(OddsData.SYMBOLS type) {
			List<SymbolDimensions> symbolsWithType = new List<SymbolDimensions>();
			foreach(SymbolDimensions symbolDimension in symbolDimensionDictionary.Values) {
				if(symbolDimension.IsOfType(type)) {
					symbolsWithType.Add(symbolDimension);
				}
			}
			return symbolsWithType;
		}

		public void setResourceTag(string resourceTag) {
			this.resourceTag = resourceTag;
		}

		/// <summary>
		/// Call this after editing public fields such as addedSymbols, regularSymbols or
		/// hasMysteryBox so the lookups see the change.
		/// </summary>
		public void Refreash() {			
			MakeSymbolsDimensionsDictionary();
		}

		public bool hasItemID(string itemID) {
			if(symbolDimensionDictionary.ContainsKey(itemID)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// True only when every regular symbol is taller than one row. Wild and the other special
		/// symbols are ignored, and an empty regularSymbols array gives true.
		/// </summary>
		public bool isStackedSymbols() {
			bool result = true;
			foreach(SymbolDimensions symbol in regularSymbols) {
				if(symbol.height <= 1) {
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Clamps regular and wild heights to at least 1, so 0 or -2 becomes 1. Scatter, bonus and
		/// added symbols are not touched.
		/// </summary>
		public void makeSureSizeIsPositive() {
			for(int index = 0; index < regularSymbols.Length; index++) {
				regularSymbols[index].height = Mathf.Max(1, regularSymbols[index].height);
			}
			wildDimensions.height = Mathf.Max(1, wildDimensions.height);
		}
		/// <summary>
		/// Fixed layout: slots 0 to 7 hold regular heights in array order, 8 scatter, 9 bonus, 10
		/// wild and 11 jackpot. The jackpot height is reported even when hasJackpot is false.
		/// </summary>
		public int[] getSizesInArray() {
			int[] sizes = new int[12]; 
			for(int index = 0; index < regularSymbols.Length; index++) {
				sizes[index] = regularSymbols[index].height;
			}
			sizes[8] = scatterDimensions.height;
			sizes[9] = bonusDimensions.height;
			sizes[10] = wildDimensions.height;
			sizes[11] = jackpotDimensions.height;
			return sizes;
		}
		
		/// <summary>
		/// True when a regular symbol or the wild is taller than one row without being marked
		/// isStack. Scatter, bonus and added symbols are not checked.
		/// </summary>
		public bool hasTallNotStack() {
			for(int index = 0; index < regularSymbols.Length; index++) {
				if(1 < regularSymbols[index].height && regularSymbols[index].isStack == false) {
					return true;
				}
			}
			if(1 < wildDimensions.height && wildDimensions.isStack == false) {
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Starts a fresh dictionary each time and inserts entries in this order: jackpot, then
		/// scatter and bonus, then mystery box, then wild, then added symbols, then regular
		/// symbols. Added symbols are checked for duplicates, but regular symbols go in with plain
		/// Add, so their identifiers must differ from every earlier key.
		/// </summary>
		private void MakeSymbolsDimensionsDictionary() {
			symbolDimensionDictionary = new Dictionary<string, SymbolDimensions>();
			if(hasJackpot) {
				symbolDimensionDictionary.Add(jackpotDimensions.itemIdentifier, jackpotDimensions);
			}

			if(machineType != MachineType.CLASSIC) {
				symbolDimensionDictionary.Add(scatterDimensions.itemIdentifier, scatterDimensions);
				symbolDimensionDictionary.Add(bonusDimensions.itemIdentifier, bonusDimensions);
			}
			
			if(hasMysteryBox) {
				symbolDimensionDictionary.Add(mysteryBoxtDimensions.itemIdentifier, mysteryBoxtDimensions);
			}
			symbolDimensionDictionary.Add(wildDimensions.itemIdentifier, wildDimensions);
			
			if(addedSymbols != null) {
				foreach(SymbolDimensions symbolDimension in addedSymbols) {
					if(symbolDimensionDictionary.ContainsKey(symbolDimension.itemIdentifier)) {
						Debug.LogError("symbolDimensionDictionary already contains value by key:" + symbolDimension.itemIdentifier);
					}
					else {
						symbolDimensionDictionary.Add(symbolDimension.itemIdentifier, symbolDimension);
					}
				}
			}
			foreach(SymbolDimensions symbol in regularSymbols) {
				symbolDimensionDictionary.Add(symbol.itemIdentifier, symbol);
			}
		}

		/// <summary>
		/// Returns the live dictionary rather than a copy. A later rebuild replaces it, so a
		/// reference held from before a rebuild no longer reflects the current configuration.
		/// </summary>
		public Dictionary<string, SymbolDimensions> getFullSymbolDimensionList() {
			return symbolDimensionDictionary;
		}
		/// <summary>
		/// An unknown id logs a debug message and returns null.
		/// </summary>
		public SymbolDimensions getSymbolDimensionByItemId(string itemId) {
			if(symbolDimensionDictionary.ContainsKey(itemId)) {
				return symbolDimensionDictionary[itemId];
			}
			Debug.Log("Didn't find : " + itemId );		
			return null;
		}
		
		/// <summary>
		/// Compares only the primary symbolIdentifier, unlike getAllSymbolsWithType, and returns
		/// the identifier of the first matching value it enumerates, or null if none match.
		/// </summary>
		public string getDefaultIdentifierForType(OddsData.SYMBOLS type) {
			foreach(SymbolDimensions symbol in getFullSymbolDimensionList().Values) {
				if(symbol.symbolIdentifier == type) {
					return symbol.itemIdentifier;
				}
			}
			return null;
		}

		/// <summary>
		/// Wild is always in the dictionary, so the result is at least the wild's height. For
		/// example, wild height 3 with all others at 1 gives 3.
		/// </summary>
		public int getMaxSymbolHeight() {
			int maxSymbolHeight = 0;
			foreach(SymbolDimensions symbol in getFullSymbolDimensionList().Values) {
				if(maxSymbolHeight < symbol.height) {
					maxSymbolHeight = symbol.height;
				}
			}
			return maxSymbolHeight;
		}
		
		/// <summary>
		/// Loads the mystery box prefab once, keeps its tk2dSprite collection, and reuses it on
		/// later calls. If the load fails, the next call tries again, and the sprite is left
		/// unchanged with an error logged.
		/// </summary>
		public void setMysteryBoxSprite(tk2dSprite sprite, string spriteName) {
			if(mysteryBoxSpriteCollectionData == null) {
				GameObject mysteryBoxPrefab = ResourceManager.sharedManager.LoadPrefab("mysteryBoxSpritePrefab", resourceTag);
				if(mysteryBoxPrefab != null) {
					mysteryBoxSpriteCollectionData = mysteryBoxPrefab.GetComponent<tk2dSprite>().Collection;
				}
			}
			
			if(mysteryBoxSpriteCollectionData != null) {
				sprite.SetSprite(mysteryBoxSpriteCollectionData, spriteName);
			}else {
				LogManager.instance.LogError("Couldn't find mysteryBox SpriteCollectionData");
			}
			
		}
	}
	
	/// <summary>
	/// Size and type data for one symbol. The copy constructor copies every list into a new list,
	/// so changing the copy's lists leaves the source untouched.
	/// </summary>
	[Serializable]
	public class SymbolDimensions {
		public SymbolDimensions () {}

		public SymbolDimensions (SymbolDimensions otherSymbolDimensions) {
			Construct(otherSymbolDimensions.itemIdentifier, otherSymbolDimensions.width, otherSymbolDimensions.height, otherSymbolDimensions.symbolIdentifier);
			odds = otherSymbolDimensions.odds;
			isStack = otherSymbolDimensions.isStack;
			addedStackedSymbols = new List<int>(otherSymbolDimensions.addedStackedSymbols);
			specificReelsList = new List<int> (otherSymbolDimensions.specificReelsList);
			secondaryIdentifiers = new List<OddsData.SYMBOLS>(otherSymbolDimensions.secondaryIdentifiers);
		}

		public SymbolDimensions (string itemIdentifier, int width, int height, OddsData.SYMBOLS symbolIdentifier) {
			Construct(itemIdentifier, width, height, symbolIdentifier);
		}

		/// <summary>
		/// A non-empty specificReelsList marks the symbol as limited to those reels.
		/// </summary>
		public bool isLimitedToSpecificReels {
			get {
				return specificReelsList.Count > 0;
			}
		}

		/// <summary>
		/// Matches the primary type or any entry in secondaryIdentifiers.
		/// </summary>
		public bool IsOfType(OddsData.SYMBOLS symbolType) {
			if(symbolIdentifier == symbolType) {
				return true;
			}else if(secondaryIdentifiers.Contains(symbolType)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shared by both non-default constructors to set the identifier, type and size.
		/// </summary>
		private void Construct(string itemIdentifier, int width, int height, OddsData.SYMBOLS symbolIdentifier) {
			this.itemIdentifier = itemIdentifier;
			this.symbolIdentifier = symbolIdentifier;
			this.height = height;
			this.width = width;
		}

		public string itemIdentifier;

		public OddsData.SYMBOLS symbolIdentifier;

		public bool isStack = false;
		
		public List<OddsData.SYMBOLS> secondaryIdentifiers = new List<OddsData.SYMBOLS>();
		
		public int height = 1;
		public int width = 1;

		public int odds = 1;
		
		/// <summary>
		/// The list starts empty from its initializer. DefaultValue is only metadata and does not
		/// set the value.
		/// </summary>
		[DefaultValue(0)]
		public List<int> addedStackedSymbols = new List<int>();

		[DefaultValue(0)]
		public List<int> specificReelsList = new List<int>();
	}
	
    /// <summary>
    /// Groups visual-effect flags with nested setting objects. Each nested object is created by its
    /// initializer, so a newly constructed instance has none of them null.
    /// </summary>
    [Serializable]
	public class SpecialEffectsConfiguration {
		public bool disableBetUpHighlight = false;

		public bool animateSymbolsOnWin = false;
		public float animateSymbolsOnWinTargetSize = 0.8f;

		public bool symbolsSpriteAnimationOnWin = false;
		
		public bool scatterTorches = true;

		public bool hasExperienceGainAnimation = false;

		public bool showLineWinAmount;

		public float distanceBetweenLineWins = 2.5f;
		public LineAnimatorType lineAnimatorType = LineAnimatorType.DEFAULT;
		public enum LineAnimatorType
		{
			DEFAULT,
			VEGAS,
		}

		public bool animateSymbolsBeforeLines = false;
		

		public bool animateWinLinesTwice = false;

		public bool quickAutoSpinLineShow;

		public bool drawWinningSquaresBySymbolBounds = false;

		public bool drawWinningLineIn3DLayer = false;

		public float stopSpinSoundFadeDuration = 2.0f;

		public bool hasCustomSpinAnimator = false;

		public bool hasResultPatternSymbolAnimations = false;
		public ReelAnimationSettings reelAnimationSettings = new ReelAnimationSettings();
		
		public ReelPopulationOverrideValues reelPopulationOverrideValues = new ReelPopulationOverrideValues();

		public WinningSquaresDrawSettings winningSquaresDrawSettings = new WinningSquaresDrawSettings();

		public ResultPatternSymbolAnimationSetting  resultPatternSymbolAnimationSetting = new ResultPatternSymbolAnimationSetting();

		public SymbolLineAnimationsConfig symbolLineAnimationsConfig = new SymbolLineAnimationsConfig();
	}
	
	[Serializable]
	public class WinThresholdConfiguration {
		public bool shouldUseThresholdConfiguration = false;
		public double averageLineWin;
		public long averageSideExperienceWin;
		public double averageBonusWin;
		public long averageFlyingSackWin;
		public bool shouldOverrideBigWinsRatio = false;
		public float BigWinRatioCoins = 8;
		public float BigWinRatioPremiumCoins = 1;
		public float MegaWinRatioCoins = 16;
		public float MegaWinRatioPremiumCoins = 2;
		public float UltraWinRatioCoins = 24;
		public float UltraWinRatioPremiumCoins = 4;
	}
	[Serializable]
	public class ResultPatternSymbolAnimationSetting {
		public float timeToWait = 2.0f;

		public ResultPatternSymbolAnimationDefinition[] resultPatternSymbolAnimationDefinitions = new ResultPatternSymbolAnimationDefinition[0];
	}

	[Serializable]
	public class ResultPatternSymbolAnimationDefinition {
		public string symbol;

		public int height;

		public int width;
		/// <summary>
		/// Width comes before height in the name. For example, symbol "WILD" with width 1 and
		/// height 3 gives "result_pattern_WILD_1x3".
		/// </summary>
		public string getPrefabName () {
			return string.Format("result_pattern_{0}_{1}x{2}", symbol, width, height);
		}



	}

	[Serializable]
	public class ShakeReelsOnStopConfiguration {
		public bool shakeReelsOnStop = false;
		public float downTweenDuration = 0.05f;
		public float downTweenSymbolLength = 0.05f;
		public float upTweenDuration = 0.05f;
		public float upTweenSymbolLength = 0.02f;
	}
	
	[Serializable]
	public class OverSizedSymbolsConfig {
		public bool overSizedSymbolsPopInResult = false;
		public float overSizedSymbolsPopDistance = 3.0f;
		public OddsData.SYMBOLS[] overSizedSymbolsIdentifiers = new OddsData.SYMBOLS[0];
	}

	[Serializable]
	public class WinningSquaresDrawSettings {
		public bool drawWinningSquaresByAbsuloteSize = false;
		public float width = 100.0f;
		public float height = 100.0f;
		public float offsetFromSymbol = -3.0f;
		public bool useTallScatterLineWinsAnimations = true;
	}
	
	[Serializable]
	public class ReelAnimationSettings {
		public bool motionBlur = false;
		public ShakeReelsOnStopConfiguration shakeReelsConfiguration = new ShakeReelsOnStopConfiguration();
		public float reelStopTweenPositionDownDuration = 0.1f;
		public float reelStopTweenPositionUpDuration = 0.22f;
		public float tweenDownSymbolLength = 0.5f;
		public float tweenUpSymbolLength = 0.5f;		
		public OverSizedSymbolsConfig overSizedSymbolsConfig = new OverSizedSymbolsConfig();
		public bool resetReelPositionOnSpinEnd = true;
	}
	
	[Serializable]
	public class ReelPopulationOverrideValues {
		public bool hasPopulationOverride = false;
		public int[] reelsNumberOfSymbols;
	}
	
	[Serializable]
	public class BonusConfiguration {
		public bool hasBonus = true;
		public bool fixedOptionBonus = false;
		public FixedOptionBonusType fixedOptionBonusType;
		public int minBonusValue = 75;
		public int maxBonusValue = 625;
	}
	
	[Serializable]
	public class CascadeAnimationSettings
	{
		public float delayPerColumn = 0.0f;
		public float delayPerRow = 0.2f;
		public int numberOfCascadeHitSounds = 1;
	}
	
	[Serializable]
	public class ScatterConfiguration {
		public bool hasRetrigger;
		public int maxRetriggers;
		public int freeSpinsRetrigger;
		public bool hasScatterSummaryScreen = false;
		public string scatterScreenName = "WinScatterScreen";
		public string scatterSceneName = "SceneWinScatter";
		public float showDelay = 2.0f;
		public bool addExperienceDuringFreeSpins = true;
	}
	
	[Serializable]
	public class ScatterBuildupConfiguration {

		public float offsetFromReel = 0;

		public bool hasBuildUpSound = false;

		public bool hasAnticipationStartSound = false;

		/// <summary>
		/// By default, buildup can show on reels 0 through 4.
		/// </summary>
		public List<int> reelsToShowScatterBuildupOn = new List<int> {0, 1, 2, 3, 4};

		/// <summary>
		/// Static, so it belongs to the type and is not stored with any configuration instance.
		/// </summary>
		public static readonly string AnticipationStartSoundName = "anticipation_start_sound";

		public OddsData.SYMBOLS buildUpSymbol = OddsData.SYMBOLS.SCATTER;

		public int scattersNeededForBuildup = 2;

		public int numberOfSounds = 3;
	}
	
	/// <summary>
	/// All three win screens default to the same main prefab and sound names.
	/// </summary>
	[Serializable]
	public class WinScreensDefinitions {
		public WinScreenPrefabNames bigWinScreen = new WinScreenPrefabNames {mainPrefab = "WinBigScreen", soundPrefab = "bigwin_sound"};
		public WinScreenPrefabNames megaWinScreen = new WinScreenPrefabNames{mainPrefab = "WinBigScreen", soundPrefab = "bigwin_sound"};
		public WinScreenPrefabNames ultraWinScreen = new WinScreenPrefabNames{mainPrefab = "WinBigScreen", soundPrefab = "bigwin_sound"};
	}
}
