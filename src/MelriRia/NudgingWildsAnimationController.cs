/*
 * Animates wilds nudging into whole columns. RunExpandedWildsAnimation groups the symbol data by
 * column and builds one fake reel per column from copies of the symbols, plus extra wild copies on
 * one side. It slides each fake reel by its number of extra symbols, then plays a wild animation
 * over every visible copy and calls onCompletion. Both dictionaries are created in Awake and
 * cleared at the start of each run. The real symbols become hidden wilds while the fake reel
 * stands in for them, and each fake reel is destroyed after its animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
	public class NudgingWildsAnimationController : WildExpandedAnimationControllerBase {

		/// <summary>
		/// Times in seconds. The wild phase waits DELAY_AFTER_WILD_ANIMATIONS in total rather than
		/// for each reel's staggered animations.
		/// </summary>
		public float REEL_POSITION_TWEEN_DURAION = 0.7f;
		public float DELAY_BETWEEN_SYMBOLS_ANIMATION = 0.05f;
		public float DELAY_AFTER_WILD_ANIMATIONS = 1.1f;
		public float DELAY_AFTER_REEL_POSITION_ANIMATION = 1.0f;

		private Dictionary<int, List<WildExpandedSideExperienceSymbolData>> reelsDict;
		private Dictionary<int, NudgingWildsFakeReel> fakeReelsDict;

		public GameObject wildAnimation;

		[SerializeField]
		private bool m_PlaySymbolAnimations = true;

		public AudioClip nudgingSound;
		public AudioClip wildTransformSound;

		private MachineSettings m_machineSettings;

		public override void destroyExpandedWildSymbols(int reelIndex) {
		}

		/// <summary>
		/// Clears only the column grouping; fake reels are cleared at the start of the next run.
		/// </summary>
		public override void resetAnimations() {
			reelsDict.Clear();
		}

		public override void SetMachineSettings(MachineSettings machineSettings){
			m_machineSettings = machineSettings;
		}

		public override void RunExpandedWildsAnimation(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion) {
			List<int> lastSpinColumIndexes = new List<int>();
			reelsDict.Clear();
			fakeReelsDict.Clear();

			//Break whole symbols bundle into reels.
			breakSymbolsIntoReels (symbolsList);

			//Foreach reel - check and decide it's direction, if nudging, append fake symbols for imitation.
			foreach (int columnIndex in reelsDict.Keys) {
				List<WildExpandedSideExperienceSymbolData> symbolSExList = reelsDict [columnIndex];
				bool isAllWild = true;

				//Check if we ever had a non-wild
				for (int i = 0; i < symbolSExList.Count; i++) {
					if (symbolSExList [i].origItemIdentifier != "WILD") {
						isAllWild = false;
					}
				}

				// Direction is 0 when every original item id is "WILD", so nothing slides. It is 1
				// when the first symbol in the list is not a wild and -1 when it is.
				if (!isAllWild) {
					//see if bottom symbol is a wild. top = -1, bottom = 1;
					if (symbolSExList [0].origSymbolIdentifier != (int)OddsData.SYMBOLS.WILD) {
						buildFakeReel (symbolSExList, 1);
					} else {
						buildFakeReel (symbolSExList, -1);
					}

				} else {
					buildFakeReel (symbolSExList, 0);
				}
			}
			// The wild animation starts only after the slide phase calls back.
			StartCoroutine(reelPostionAnimation(() => {
				StartCoroutine(playWildAnimation(() => {
					onCompletion();
				}));
			}));
		}

		/// <summary>
		/// Keeps each column's symbols in input order; buildFakeReel relies on that order to find
		/// the first and last symbol.
		/// </summary>
		private void breakSymbolsIntoReels(List<WildExpandedSideExperienceSymbolData> symbolsList) {
			foreach (WildExpandedSideExperienceSymbolData symbol in symbolsList) {
				//if the reels dict contaisn the column in question append to the appropriate List key is on the dictionary
				if (reelsDict.ContainsKey (symbol.column)) {
					reelsDict [symbol.column].Add (symbol);
				} else {                                                                    //else - create the list
					List<WildExpandedSideExperienceSymbolData> temp = new List<WildExpandedSideExperienceSymbolData> ();
					temp.Add (symbol);
					reelsDict.Add (symbol.column, temp);
				}
			}
		}

		private void Awake(){
			reelsDict = new Dictionary<int, List<WildExpandedSideExperienceSymbolData>>();
			fakeReelsDict = new Dictionary<int, NudgingWildsFakeReel>();
		}

		/// <summary>
		/// Extra wilds go at lower y below the last symbol for direction 1, or at higher y above
		/// the first for -1, one yDistanceBetweenSymbols apart.
		/// </summary>
		private void buildFakeReel(List<WildExpandedSideExperienceSymbolData> symbolList, int direction) {
			//create copy symbols
			int numOfAppendedwSymbol = 0;
			Vector3 lastSymbolPos = Vector3.zero;

			//If bottom - create N new symbols above the data by transform of original reel to -> the other side clone.
			if (direction == 1) {
				//find last symbol - where the wild is located:
				lastSymbolPos = symbolList [symbolList.Count - 1].symbol.gameObject.transform.position;

				//Count the needed Symbols to be shown
				for (int i = symbolList.Count - 1; i >= 0; i--) {
					// The last non-wild sets the count, e.g. [A, B, WILD] stops at index 1, giving
					// 2 extra wilds, and only the WILD copy stays visible.
					if (symbolList [i].origSymbolIdentifier != (int)OddsData.SYMBOLS.WILD) {
						numOfAppendedwSymbol = (i + 1);
						break;
					}
				}
			} else if (direction == -1) {					//if top: create new offset-phantom symbols
				lastSymbolPos = symbolList [0].symbol.gameObject.transform.position;

				for (int i = 0; i < symbolList.Count; i++) {
					// The first non-wild sets the count, e.g. [WILD, A, B] stops at index 1,
					// giving 3 - 1 = 2 extra wilds.
					if (symbolList [i].origSymbolIdentifier != (int)OddsData.SYMBOLS.WILD) {
						numOfAppendedwSymbol = (symbolList.Count - i);
						break;
					}
				}
			}

			//Clone the reel and nest the clone
			Reel originalReel = symbolList[0].reel;
			GameObject cloneReel = new GameObject("FakeReel");
			float cachedSymbolDistance = originalReel.yDistanceBetweenSymbols;
			originalReel.addReelObject(cloneReel);

			NudgingWildsFakeReel nudgingWildsFakeReel = new NudgingWildsFakeReel(cloneReel, direction, numOfAppendedwSymbol, cachedSymbolDistance, originalReel);

			//Make the original symbols - Not visible
			for (int i = 0; i < symbolList.Count; i++) {
				WildExpandedSideExperienceSymbolData wiledSideExpData = symbolList [i];

				// save original symbols ( for reset state or garbage collection )
				Symbol clonedSymbol = GameObject.Instantiate (wiledSideExpData.symbol);
				// The copy was made before this call, so it keeps the current look while the real
				// symbol becomes a hidden wild.
				wiledSideExpData.symbol.setSymbol ((int)OddsData.SYMBOLS.WILD, m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames (OddsData.SYMBOLS.WILD), m_machineSettings.HEIGHT_CONFIGURATION);
				wiledSideExpData.symbol.gameObject.SetActive (false);

				clonedSymbol.gameObject.transform.position = wiledSideExpData.symbol.gameObject.transform.position - new Vector3 (0, 0, 0.001f);
				clonedSymbol.gameObject.transform.SetParent (cloneReel.transform, false);


				// Keeps only copies that stay on screen after the slide: from numOfAppendedwSymbol
				// on for direction 1, before Count - numOfAppendedwSymbol for -1, and all for 0.
				if ((direction == 1 && i >= numOfAppendedwSymbol) ||
				    direction == 0) {
					nudgingWildsFakeReel.visibleSymbolList.Add (clonedSymbol);
				}

				if (direction == -1 && i < (symbolList.Count - numOfAppendedwSymbol)) {
					nudgingWildsFakeReel.visibleSymbolList.Add (clonedSymbol);
				}

				nudgingWildsFakeReel.originalSymbolsList.Add (wiledSideExpData.symbol);
			}

			//Create N-Symbols Phantom
			if (direction != 0) {
				// Extra wilds are appended for direction 1 and inserted at the front for -1. After
				// the slide, visibleSymbolList[i] then sits where originalSymbolsList[i] was, e.g.
				// [p2, p1, WILD] moved down two steps lines up with [WILD, A, B].
				for(int i = 1; i <= numOfAppendedwSymbol; i++)
				{
					Symbol clonedSymbol = GameObject.Instantiate(symbolList[0].symbol);
					clonedSymbol.gameObject.SetActive(true);
					clonedSymbol.setSymbol((int)OddsData.SYMBOLS.WILD, m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD), m_machineSettings.HEIGHT_CONFIGURATION);
					clonedSymbol.gameObject.transform.SetParent(cloneReel.transform, false);
					clonedSymbol.gameObject.transform.position = lastSymbolPos - new Vector3(0, i * direction * cachedSymbolDistance, 0.001f);

					if (direction == 1) {
						nudgingWildsFakeReel.visibleSymbolList.Add (clonedSymbol);
					}
					if (direction == -1) {
						nudgingWildsFakeReel.visibleSymbolList.Insert (0,clonedSymbol);
					}
				}
			}

			//Add it to the dictionary to later animate it
			fakeReelsDict.Add(symbolList[0].column, nudgingWildsFakeReel);
		}

		/// <summary>
		/// Per-column record: the fake reel, its copies in slide order, the hidden real symbols and
		/// the slide parameters.
		/// </summary>
		private class NudgingWildsFakeReel {
			public GameObject fakeReel;
			public List<Symbol> visibleSymbolList;
			public List<Symbol> originalSymbolsList;
			public int direction;
			public int numOfAddedSymbols;
			public float yDistanceBetweenSymbols;
			public Reel originalReel;

			public NudgingWildsFakeReel(GameObject fakeReel, int directrion, int numOfAddedSymbols, float yDistanceBetweenSymbols, Reel reel) {
				this.originalSymbolsList = new List<Symbol>();
				this.visibleSymbolList = new List<Symbol>();
				this.direction = directrion;
				this.fakeReel = fakeReel;
				this.numOfAddedSymbols = numOfAddedSymbols;
				this.yDistanceBetweenSymbols = yDistanceBetweenSymbols;
				this.originalReel = reel;
			}
		}

		/// <summary>
		/// Slides each fake reel by numOfAddedSymbols × direction × yDistanceBetweenSymbols in
		/// world y, e.g. 2 × 1 × 150 = 300 up. If no reel moved, the callback runs without the
		/// post-slide wait.
		/// </summary>
		private IEnumerator reelPostionAnimation (Action onComplete){
			bool hasTweened = false;
			//start animation here
			foreach(int columnIndex in fakeReelsDict.Keys){
				NudgingWildsFakeReel nudgingWildsFakeReel = fakeReelsDict[columnIndex];

				if (nudgingWildsFakeReel.numOfAddedSymbols > 0) {
					Vector3 offsetPosition = nudgingWildsFakeReel.fakeReel.transform.position + new Vector3 (0, nudgingWildsFakeReel.numOfAddedSymbols * nudgingWildsFakeReel.direction * nudgingWildsFakeReel.yDistanceBetweenSymbols, 0);

					if (nudgingWildsFakeReel.direction != 0) {
						SoundManager.sharedManager().playEffectAndBlockForInterval(nudgingSound, m_machineSettings.MACHINE_TAG, REEL_POSITION_TWEEN_DURAION);	
					}

					Go.addTween(nudgingWildsFakeReel.fakeReel.transform.positionTo(REEL_POSITION_TWEEN_DURAION, offsetPosition));
					hasTweened = true;
				}
			}

			if (hasTweened) {
				yield return new WaitForSeconds(DELAY_AFTER_REEL_POSITION_ANIMATION);
			}
			onComplete();
		}

		/// <summary>
		/// Starts one coroutine per fake reel at the same time, then waits a fixed delay; with
		/// m_PlaySymbolAnimations off it completes at once.
		/// </summary>
		private IEnumerator playWildAnimation (Action onComplete){
			if (!m_PlaySymbolAnimations) {
				onComplete();
				yield break;
			}

			foreach(int columnIndex in fakeReelsDict.Keys){
				NudgingWildsFakeReel nudgingWildsFakeReel = fakeReelsDict[columnIndex];
				StartCoroutine (playWildAnimationPerReel (nudgingWildsFakeReel));
			}

			yield return new WaitForSeconds (DELAY_AFTER_WILD_ANIMATIONS);

			onComplete ();
		}

		/// <summary>
		/// Walks the copies from last to first, one every DELAY_BETWEEN_SYMBOLS_ANIMATION. Both
		/// lists have equal counts and matching positions, as built in buildFakeReel.
		/// </summary>
		private IEnumerator playWildAnimationPerReel(NudgingWildsFakeReel nudgingWildsFakeReel){
			//Add wild animation above container for all symbols in list & nest it into a container gameObject
			GameObject animationContainer = new GameObject ("animationContainer");
			nudgingWildsFakeReel.originalReel.addReelObject (animationContainer);

			for (int i = (nudgingWildsFakeReel.visibleSymbolList.Count-1 ); i >= 0; i--){ 
				Symbol symbol = nudgingWildsFakeReel.visibleSymbolList[i];

				GameObject wildAnimationPrefab = (GameObject)Instantiate(wildAnimation);

				wildAnimationPrefab.transform.position = symbol.transform.position + new Vector3(0, 0, 4.5f);
				wildAnimationPrefab.transform.SetParent(animationContainer.transform);

				// The animation is attached to the hidden real symbol at the same index, so it
				// outlives the fake reel.
				IAnimatedSymbol animatedSymbolFactory = AnimatedSymbolFactory.addAnimatedSymbolToObject(wildAnimationPrefab, nudgingWildsFakeReel.originalSymbolsList[i].dimensions, m_machineSettings);

				if (animatedSymbolFactory != null)
				{
					animatedSymbolFactory.setResourceRequestString(m_machineSettings.MACHINE_TAG);
					nudgingWildsFakeReel.originalSymbolsList[i].setAnimatedSymbol(animatedSymbolFactory);
					nudgingWildsFakeReel.originalSymbolsList[i].animatedSymbol.AnimationGameObject = wildAnimationPrefab;
					nudgingWildsFakeReel.originalReel.addReelObject (wildAnimationPrefab);
				}

				if (nudgingWildsFakeReel.originalSymbolsList[i].animatedSymbol != null)
					nudgingWildsFakeReel.originalSymbolsList[i].animatedSymbol.AnimationGameObject = wildAnimationPrefab;

				SoundManager.sharedManager().playEffectAndBlockForInterval(wildTransformSound, m_machineSettings.MACHINE_TAG, 1f);
				yield return new WaitForSeconds(DELAY_BETWEEN_SYMBOLS_ANIMATION);
			}

			// Destroying the fake reel removes every copy, leaving the animations over the hidden
			// wilds.
			Destroy(nudgingWildsFakeReel.fakeReel);
		}
	}
}
