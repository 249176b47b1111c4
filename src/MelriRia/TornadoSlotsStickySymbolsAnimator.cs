/*
 * Places sticky overlays for symbols that become sticky and hands them to reels when the
 * experience ends. RunStickySymbolsAnimation maps each sticky symbol name to a prefab and stores
 * the overlay in a column-by-row grid. When stickyAdditionPrefab is set, it also flies a tornado
 * from the middle symbol to the overlay and fades the overlay in. finishAnimationRoutineForSticky
 * then waits if anything was spawned, removes tornadoes when the experience ends, and calls the
 * completion. setReelSystemForAnimation must run before the grid is used, and SetMachineSettings
 * before tornadoes spawn.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public class TornadoSlotsStickySymbolsAnimator : MonoBehaviour, IStickySymbolAnimator
    {
        /// <summary>
        /// Maps one overlay prefab to every symbol name that uses it.
        /// </summary>
        [Serializable]
        public struct PrefabsToNames {
            public GameObject prefabForSticky;
            public List<string> symbolsForPrefab;
        }

        public GameObject stickyAdditionPrefab;
		public List<PrefabsToNames> stickySymbolsPrefabs;
        private ReelSystem reelSystem;
        public AudioClip whirlpoolSound;

        private List<GameObject> symbolsToDestroy = new List<GameObject>();

        MachineSettings _machineSettings;

        private List<Symbol> symbolsToRecreate;
        /// <summary>
        /// Indexed [column][row]. The grid is created once and kept between calls, so an overlay
        /// stays in its cell until overwritten.
        /// </summary>
        private GameObject[][] symbolsToUseAsWinAnimations;
        private GameObject middleSymbol;
        /// <summary>
        /// Tornado objects spawned so far. They are destroyed in finishAnimationRoutineForSticky on
        /// a call that ends the experience.
        /// </summary>
        private List<GameObject> additionalStickyPrefabs = new List<GameObject>();
        private List<GameObject> stickyAnimationsForRespin = new List<GameObject>();
        private bool shouldEndExperience;
        private SideExperiencesConfiguration sideExperienceConfig;
        private bool shouldDelayNextSpinForAnimation;
        private long winAmount;

		private void Awake()
		{
			symbolsToRecreate = new List<Symbol>();
		}

        public void SetMachineSettings(MachineSettings machineSettings) {
            _machineSettings = machineSettings;
            // The scene object named MiddleSymbol is the start point of every tornado.
            middleSymbol = GameObject.Find("MiddleSymbol");
        }
		
		public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsList, Action onCompletion) {
            shouldEndExperience = false;
		    shouldDelayNextSpinForAnimation = false;
            foreach (var symbols in symbolsList) {
				if (symbols.shouldBecomeSticky) {
				    GameObject stickySymbolToAdd = null;
                    // All prefab lists are scanned with no early exit. If a name appears in more
                    // than one list, each match instantiates a prefab and the last one is kept in
                    // stickySymbolToAdd.
                    foreach (var prefabsToName in stickySymbolsPrefabs) {
                        foreach (var name in prefabsToName.symbolsForPrefab) {
                            if (symbols.symbolName.Equals(name)) {
                                shouldDelayNextSpinForAnimation = true;
                                stickySymbolToAdd = Instantiate(prefabsToName.prefabForSticky);
                            }
                        }
                    }
					// If no prefab lists this symbol name, stickySymbolToAdd is still null here
					// and no sticky symbol is placed.
					if (stickySymbolToAdd != null) {
					// The overlay sits 4 units further along z than the symbol it covers.
					stickySymbolToAdd.transform.position = symbols.symbol.transform.position + new Vector3(0, 0, 4);
					symbolsToUseAsWinAnimations [symbols.column] [symbols.row] = stickySymbolToAdd;
                    if (stickyAdditionPrefab != null) {
				        GameObject additionalStickyPrefab = Instantiate(stickyAdditionPrefab);
						additionalStickyPrefab.transform.position = middleSymbol.transform.position + new Vector3(0, 0, -1);
						additionalStickyPrefabs.Add(additionalStickyPrefab);

						// The tornado travels from the middle symbol to the overlay. Meanwhile
						// transformToWildSymbol fades the overlay's sprite in from 1.2 s, as the
						// tornado shrinks.
						StartCoroutine(additionalStickyPrefab.GetComponent<TornadoSlotsStickyAdditionAnimator>().startWhirlWindRoutine(stickySymbolToAdd.transform.position));
                        SoundManager.sharedManager().playEffectAndBlockForInterval(whirlpoolSound, "whirl", 1);
                        StartCoroutine(transformToWildSymbol(stickySymbolToAdd));
                    }
					}
				}
				// The reel object receives whatever the grid holds for this cell, which can be an
				// overlay from an earlier call. winAmount keeps the value of the last ending
				// symbol.
				if (symbols.reelObject != null && symbols.shouldEndExperience) {
					symbols.reelObject.addReelObject (symbolsToUseAsWinAnimations[symbols.column][symbols.row]);
				    winAmount = symbols.winAmount;
					shouldEndExperience = true;
				}
            }
			StartCoroutine (finishAnimationRoutineForSticky(onCompletion));
		}
        private IEnumerator transformToWildSymbol(GameObject stickySymbol) {
            yield return new WaitForSeconds(1.2f);
            Go.addTween(GoKitExtensions.Fade(stickySymbol.GetComponentInChildren<SpriteRenderer>(), 0.5f, 1));
        }
        private IEnumerator finishAnimationRoutineForSticky(Action onCompletion) {
			//wait some time so that the wild symbols can showcase their animations
		  
			bool shouldRunOnCompletion = true;
            // The 2 s delay applies only when some name matched a prefab, giving the overlays time
            // to show.
            if (shouldDelayNextSpinForAnimation){
                yield return StartCoroutine(delayForAnimation());
            }
            if (stickyAdditionPrefab != null && shouldEndExperience){
                foreach (var additionalStickyPrefab in additionalStickyPrefabs) {
                    Destroy(additionalStickyPrefab);
                }
            }

            if (onCompletion != null && shouldRunOnCompletion)
            {
                onCompletion();
            }
        }

        private IEnumerator delayForAnimation() {
            yield return new WaitForSeconds(2);
        }

        public void setReelSystemForAnimation(ReelSystem system)
        {
            reelSystem = system;
            if (symbolsToUseAsWinAnimations == null) {
                // Every column gets as many rows as reel 0's symbol list, so all reels are taken
                // to share that count. A later call with another system keeps the first grid.
                symbolsToUseAsWinAnimations = new GameObject[system.numberOfReels][];
                for (int reelIndex = 0; reelIndex < system.numberOfReels; reelIndex++)
                {
                    symbolsToUseAsWinAnimations [reelIndex] = new GameObject[system.reelsList[0].symbolList.Count];
                }
            }
        }

		public GameObject[][] getSymbolsForAnimations
		{
			get 
			{ 
				return symbolsToUseAsWinAnimations;
			}
		}

        public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win) {
            yield break;
        }

        public void OnSpinEnd() {
        }
    }
}
