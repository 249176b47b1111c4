/*
 * Turns sticky-symbol results into overlay prefabs on the reels. When a respin experience is
 * configured and the sticky experience ends, it hands the ending to the respin controller.
 * setReelSystemForAnimation creates the grid once, and the grid must exist before
 * RunStickySymbolsAnimation fills it by column and row. That call also gathers shine prefabs and
 * overlays for respin symbols. finishAnimationRoutineForSticky then either passes those lists to
 * the respin animator, which takes over the completion callback, or waits and calls completion
 * itself. SetMachineSettings must run first because it reads the side-experience config and finds
 * the respin object.
 */
using System;
using match3.framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class FieryPhoenixStickyAnimationController : MonoBehaviour, IStickySymbolAnimator
    {
        private MachineSettings _machineSettings;
        public GameObject stickyAdditionPrefab;
        [Serializable]
        public struct PrefabsToNames {
            public GameObject prefabForSticky;
            public List<string> symbolsForPrefab;
        }

        public List<PrefabsToNames> stickySymbolsPrefabs;
        private List<Symbol> symbolsToRecreate;

        /// <summary>
        /// Indexed [column][row] and kept across spins; cells are overwritten but not cleared here.
        /// The getter exposes this same array, and the respin ending replaces cells in it.
        /// </summary>
        private GameObject[][] symbolsToUseAsWinAnimations;
        private GameObject respinObject;
        private List<GameObject> symbolsToDestroy = new List<GameObject>();
        private List<GameObject> additionalStickyPrefabs = new List<GameObject>();
        /// <summary>
        /// Overlays whose symbol is a configured respin symbol, handed to the respin controller at
        /// the end of the experience.
        /// </summary>
        private List<GameObject> stickyAnimationsForRespin = new List<GameObject>();

        /// <summary>
        /// Set while results are processed, then read and cleared in
        /// finishAnimationRoutineForSticky.
        /// </summary>
        private bool shouldEndExperience;
        private SideExperiencesConfiguration sideExperienceConfig;
        private bool shouldDelayNextSpinForAnimation;
        private long winAmount;

        void Awake()
        {
            symbolsToRecreate = new List<Symbol>();
        }

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
            sideExperienceConfig = _machineSettings.data.sideExperiencesConfiguration;
            if (sideExperienceConfig.hasRespinSideExperience)
            {
                // Looked up by the exact clone name. If no such object exists, respinObject stays
                // null.
                respinObject = GameObject.Find("RespinExperience(Clone)");    
            }
            
        }
        public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsList, Action onCompletion)
        {
            // Reset on every call and set only when a sticky symbol matches a prefab mapping,
            // which decides the 1 s delay later.
            shouldDelayNextSpinForAnimation = false;
            foreach (StickySymbolsSideExperienceSymbolData symbolData in symbolsList)
            {
                // Column 0 entries only contribute the end flag and get no overlay or animation
                // change.
                if (symbolData.column == 0) {
                    if (symbolData.shouldEndExperience) {
                        shouldEndExperience = true;
                    }
                    continue;
                }
                if (symbolData.shouldBecomeSticky)
                {
                    GameObject prefabToUse = null;
                    // When a name matches more than one mapping, each match makes a prefab and the
                    // last one is used. A sticky symbol with no mapping leaves prefabToUse null,
                    // and no overlay is placed.
                    foreach (PrefabsToNames prefabToNames in stickySymbolsPrefabs) {
                        // Symbol names are compared with string equality, so matching is exact and
                        // case-sensitive.
                        foreach (string symbolName in prefabToNames.symbolsForPrefab) {
                            if (symbolData.symbolName.Equals(symbolName)) {
                                shouldDelayNextSpinForAnimation = true;
                                prefabToUse = Instantiate(prefabToNames.prefabForSticky);
                            }
                        }
                    }
                    if (prefabToUse != null) {
                        // The overlay sits over the symbol, 4 units further in z, and is stored in
                        // the grid at the symbol's cell.
                        prefabToUse.transform.position = symbolData.symbol.gameObject.transform.position + new Vector3(0.0f, 0.0f, 4f);
                        symbolsToUseAsWinAnimations[symbolData.column][symbolData.row] = prefabToUse;

                        if (stickyAdditionPrefab != null) {
                            // Column 0 entries have already been skipped, so every overlay placed
                            // here gets a shine prefab at its position whenever
                            // stickyAdditionPrefab is set.
                            if (!sideExperienceConfig.hasRespinSideExperience || symbolData.column != 0) {
                                GameObject extraPrefab = Instantiate(stickyAdditionPrefab);
                                extraPrefab.transform.position = prefabToUse.transform.position;
                                additionalStickyPrefabs.Add(extraPrefab);
                                extraPrefab.GetComponentInChildren<FieryPhoenixPurpleShineScript>().startAnimation();
                            }
                        }

                        // Only overlays whose symbol name appears among the respin symbol configs
                        // are collected for the respin ending.
                        if (sideExperienceConfig.hasRespinSideExperience &&
                            Array.Exists(sideExperienceConfig.respinSideExperienceConfiguration.symbolConfigs,
                                (match) => {
                                    return match.respinSymbol == symbolData.symbolName;
                                }) && symbolData.column != 0)
                        {
                            stickyAnimationsForRespin.Add(prefabToUse);
                        }
                    }
                }
                // The overlay is read from the grid cell, so it may come from this call or from an
                // earlier spin.
                if (symbolData.shouldChangeSymbolForAnimation) {
                    IAnimatedSymbol desiredAnimationScript = null;
                    foreach (PrefabsToNames prefabToNames in stickySymbolsPrefabs) {
                        foreach (string symbolName in prefabToNames.symbolsForPrefab) {
                            if (symbolName.Equals(symbolData.symbolName)) {
                                desiredAnimationScript = (IAnimatedSymbol) symbolsToUseAsWinAnimations[symbolData.column][symbolData.row].GetComponent(typeof(IAnimatedSymbol));
                                symbolData.symbol.setAnimatedSymbol(desiredAnimationScript);
                            }
                        }
                    }
                }
                // Attaches the cell's overlay to its reel and records this symbol's win. If
                // several entries end the experience, the last one's win is kept.
                if (symbolData.reelObject != null && symbolData.shouldEndExperience) {
                    symbolData.reelObject.addReelObject(symbolsToUseAsWinAnimations[symbolData.column][symbolData.row]);
                    winAmount = symbolData.winAmount;
                    shouldEndExperience = true;
                }
            }
            // Completion is deferred to the coroutine, which may pass it to the respin controller
            // instead.
            StartCoroutine(finishAnimationRoutineForSticky(onCompletion));
        }

        public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win)
        {
            yield break;
        }

        private IEnumerator finishAnimationRoutineForSticky(Action onCompletion)
        {
            // Cleared on the respin hand-off, because the respin controller calls onCompletion
            // itself about 2 s after its coroutine returns.
            bool shouldRunOnCompletion = true;
            if (sideExperienceConfig.hasRespinSideExperience && shouldEndExperience) {
                shouldRunOnCompletion = false;
                IRespinAnimator respinAnimationController = (IRespinAnimator) respinObject.GetComponent(typeof(IRespinAnimator));
                // Fresh lists replace the ones handed over, so later spins start empty without
                // changing the lists the respin controller received.
                yield return StartCoroutine(respinAnimationController.runEndOfExperienceFromStickyExperience(stickyAnimationsForRespin, symbolsToUseAsWinAnimations, onCompletion, winAmount, additionalStickyPrefabs));
                stickyAnimationsForRespin = new List<GameObject>();
                additionalStickyPrefabs = new List<GameObject>();
            } 
            // Captured before the flag is reset, because the shine cleanup below depends on it.
            bool experienceEnded = shouldEndExperience;
            shouldEndExperience = false;
            winAmount = 0;
            
            if (shouldDelayNextSpinForAnimation) {
                yield return StartCoroutine(delayForAnimation());
            }
            
            // Uses the end-of-experience state captured before the flag was cleared.
            if (stickyAdditionPrefab != null && !sideExperienceConfig.hasRespinSideExperience && experienceEnded) {
                // Runs only without a respin experience; in that case each shine prefab is ended
                // and destroyed here and the list is emptied.
                foreach (GameObject extraPrefab in additionalStickyPrefabs) {
                    extraPrefab.GetComponent<StickySymbolSideExperienceAdditionalGraphicsScript>().endAnimation();
                    Destroy(extraPrefab);
                }
                additionalStickyPrefabs.Clear();
            }
            // Skipped after a respin hand-off, so the callback is never invoked twice.
            if (onCompletion != null && shouldRunOnCompletion)
			    onCompletion();

		}

        private IEnumerator delayForAnimation()
        {
            yield return new WaitForSeconds(1.0f);
        }

        public void setReelSystemForAnimation(ReelSystem reelSystem)
        {
            // Only the first call allocates. The column count comes from numberOfReels, and every
            // column uses reel 0's symbol count as its row count.
            if (symbolsToUseAsWinAnimations == null) {
                symbolsToUseAsWinAnimations = new GameObject[reelSystem.numberOfReels][];
                for (int k = 0; k < reelSystem.numberOfReels; k++) {
                    symbolsToUseAsWinAnimations[k] = new GameObject[reelSystem.reelsList[0].symbolList.Count];
                }
            }
        }

        public GameObject[][] getSymbolsForAnimations
        {
            get {
                // Returns the live grid itself, so changes made by callers and by this class are
                // shared.
                return symbolsToUseAsWinAnimations;
            }
        }

        public void OnSpinEnd()
        {
        }
    }
}
