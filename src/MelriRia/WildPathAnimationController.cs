/*
 * Animates a wild-path win. First each path symbol is swapped for a spinning wheel prefab, then
 * the cells its swap vector marks turn into wilds, and then the caller's callback fires.
 * RunWildPathAnimation resets the per-run list and the grid of changed cells, then starts one
 * coroutine that runs the phases in order. Timing example with the defaults: 2.3 s of wheel spin,
 * five steps of 0.05 s, 1 s hold, then 0.1 s before onWinEnd, about 3.65 s plus frame time.
 * wildPathSymbolsList and wasSymbolChangedArray are shared between the phases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class WildPathAnimationController : MonoBehaviour, IWildPathAnimationController
    {
        /// <summary>
        /// Public fields are serialized by Unity, so a value set on the prefab overrides these
        /// defaults.
        /// </summary>
        public float ANIMATION_DURATION = 2.3f;
        public float END_ANIMATION_DELAY = 0.1f;
        private const string SUCCESSFUL_TRANSFORMATION_INTERVAL_BLOCK = "successfulTransformation";
        public GameObject specialSymbolPrefab;
        public GameObject wildSymbolGlowPrefab;

        private List<WildPathSideExperienceSymbolData> wildPathSymbolsList;
        /// <summary>
        /// Indexed [column][row]; marks cells already turned into wilds so that two path symbols
        /// reaching one cell animate it once.
        /// </summary>
        private bool[][] wasSymbolChangedArray;

        public AudioClip symbolSpinSound;
        public AudioClip successfulTransformationSound;

        private bool shouldPlaySound;
        
        /// <summary>
        /// The grid size comes from the first path symbol's columns and rows. With no path symbol,
        /// the sound stays off and the grid keeps its previous value, which is null on the first
        /// run. The grid is never read in that case because wildPathSymbolsList stays empty.
        /// </summary>
        private void setDimensions(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData)
        {
            shouldPlaySound = false;

            foreach (var symbol in symbolsSideExperienceData)
            {
                if (symbol.isWildPathSymbol)
                {
                    shouldPlaySound = true;
                    wasSymbolChangedArray = new bool[symbol.columns][];
                    for (int i = 0; i < symbol.columns; i++)
                    {
                        wasSymbolChangedArray[i] = new bool[symbol.rows];
                    }
                    break;
                }
            }
        }
        
        public void RunWildPathAnimation(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, Action onWinEnd)
        {
            wildPathSymbolsList = new List<WildPathSideExperienceSymbolData>();
            
            setDimensions(symbolsSideExperienceData);
            
            // The callback is invoked from the coroutine, not before this method returns.
            StartCoroutine(runMainAnimationRoutine(symbolsSideExperienceData, onWinEnd));
        }

        private IEnumerator runMainAnimationRoutine(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, Action onWinEnd)
        {
            yield return StartCoroutine(runSpecialSymbolsAnimation(symbolsSideExperienceData));
            yield return StartCoroutine(runWildAnimations(symbolsSideExperienceData));
            
            yield return new WaitForSeconds(END_ANIMATION_DELAY);
            if (onWinEnd != null)
            {
                onWinEnd();
            }
        }

        private IEnumerator runSpecialSymbolsAnimation(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData)
        {
            // Started without waiting, so the spin sound plays 0.2 s in while the wheels are
            // already animating.
            StartCoroutine(spinSoundRoutine());

            foreach (var symbol in symbolsSideExperienceData)
            {
                if (symbol.isWildPathSymbol)
                {
                    GameObject wheelObject = Instantiate(specialSymbolPrefab);
                    // The wheel takes the path symbol's position shifted by 4 on z, and the
                    // original symbol is hidden.
                    wheelObject.transform.position = symbol.symbol.transform.position + new Vector3(0, 0, 4);
                    
                    symbol.symbol.gameObject.SetActive(false);
                    
                    symbol.reelObject.addReelObject(wheelObject);
                    
                    var animationScript = wheelObject.GetComponent<CompassSymbolAnimationScript>();
                    
                    // Each wheel gets its own spin angle from the symbol's degrees before its
                    // animation coroutine starts.
                    animationScript.setSpinAngle(symbol.degrees);
                    
                    StartCoroutine(animationScript.startSymbolAnimation());
                    
                    // Only path symbols go into this list, which drives runWildAnimations.
                    wildPathSymbolsList.Add(symbol);

                    symbol.reelObject.addReelObject(wheelObject);
                }
            }
            
            // Waits for the fixed duration rather than for the wheel coroutines to finish.
            yield return new WaitForSeconds(ANIMATION_DURATION);
            
        }
        
        private IEnumerator spinSoundRoutine()
        {
            yield return new WaitForSeconds(0.2f);
            if (shouldPlaySound)
            {
                SoundManager.sharedManager().playEffectFromClip(symbolSpinSound);
            }
        }

        /// <summary>
        /// Step i reads entry i of every path symbol's swap vector, so entries past the fifth are
        /// never used. Example: a vector of {false}, {true at (2,1)} turns column 2, row 1 into a
        /// wild at step 1.
        /// </summary>
        private IEnumerator runWildAnimations(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData)
        {
            List<GameObject> symbolsToEnlarge = new List<GameObject>();
            for (int i = 0; i < 5; i++)
            {

                foreach (var specialSymbol in wildPathSymbolsList)
                {
                    // The count check skips path symbols whose vectors are shorter than the
                    // current step.
                    if (specialSymbol.wildSwapVectorShouldSwap.Count > i && specialSymbol.wildSwapVectorShouldSwap[i].shouldTransformToWild)
                    {
                        if (successfulTransformationSound != null)
                        {
                            // The transformation sound plays on every true flag, including flags
                            // for cells already changed.
                            SoundManager.sharedManager().playEffectAndBlockForInterval(successfulTransformationSound, SUCCESSFUL_TRANSFORMATION_INTERVAL_BLOCK, 3f);
                        }
                        
                        Vector2 transformCell =
                            specialSymbol.wildSwapVectorShouldSwap[i].columnAndRow;
                        // The Vector2 holds column in x and row in y, truncated to ints to index
                        // the grid.
                        int transformColumn = (int) transformCell.x;
                        int transformRow = (int) transformCell.y;

                        if (!wasSymbolChangedArray[transformColumn][transformRow])
                        {
                            Symbol swapSymbol = null;

                            // If several non-path entries share the cell, the last one in the list
                            // wins.
                            foreach (var symbol in symbolsSideExperienceData)
                            {
                                if (symbol.columnOnReels == transformColumn && symbol.rowOnReels == transformRow && !symbol.isWildPathSymbol)
                                {
                                    swapSymbol = symbol.symbol;
                                }
                            }
                            
                            if (swapSymbol != null)
                            {
                                var glowObject = Instantiate(wildSymbolGlowPrefab);
                                glowObject.transform.position = swapSymbol.transform.position + new Vector3(0, 0, 4);
                                
                                glowObject.GetComponent<WildSymbolWildPathScript>().startWildAnimation();
                                
                                // The symbol shrinks to zero width and height over 0.25 s while
                                // the glow plays on top of it, and it is queued to be scaled back
                                // later.
                                var goTween = swapSymbol.gameObject.transform.scaleTo(0.25f, new Vector3(0,0,1));
                                Go.addTween(goTween);
                                symbolsToEnlarge.Add(swapSymbol.gameObject);

                                wasSymbolChangedArray[transformColumn][transformRow] = true;

                                // The glow is added to the path symbol's reel object, not to the
                                // reel of the transformed cell.
                                specialSymbol.reelObject.addReelObject(glowObject);
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(0.05f);
            }
            
            yield return new WaitForSeconds(1f);
            
            // The tweens that restore normal scale are started and not awaited, so onWinEnd may
            // run before they finish.
            foreach (var symbol in symbolsToEnlarge)
            {
                var goTween = symbol.transform.scaleTo(0.01f, Vector3.one);
                Go.addTween(goTween);
            }
        }
    }
}
