/*
 * Drives a slot machine's side feature: a key-collect bar along which the Lara object walks, gates
 * that close and reopen to switch between one, two or four reel layouts, and picking bonuses run
 * from a spawned prefab. DisplaySideExperience stores the callback and starts displayRoutine. For
 * wins placed before line display, displayRoutine flies key particles and then advances the bar
 * through runBarFill. For wins placed after line display, it runs the door sequence through
 * handleResultData. In both cases it finishes by passing the win value to the stored callback.
 * previousCollectedAmount carries the bar fill from spin to spin and is seeded by
 * DisplayInitialState; the random-choice screen waits on waitingChoice, which onChoiceMade clears.
 */
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Side-experience displayer for one machine; every animation runs as a coroutine on this
    /// MonoBehaviour, so deactivating or destroying its GameObject halts any sequence still in
    /// progress.
    /// </summary>
    public class WildTunesSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer 
    {
        #region serialized fields
        /// <summary>
        /// Background and foreground art for each reel layout; runDoorsAnimationWithState turns all
        /// six off, then turns on just the pair for the target layout.
        /// </summary>
        [SerializeField] GameObject singleReelSystemBG; 
        [SerializeField] GameObject singleReelSystemFG; 
        [SerializeField] GameObject dualReelSystemBG; 
        [SerializeField] GameObject dualReelSystemFG; 
        [SerializeField] GameObject quadReelSystemBG; 
        [SerializeField] GameObject quadReelSystemFG; 
        
        /// <summary>
        /// Anchor whose position reelSystems[0] takes in the single-machine layout.
        /// </summary>
        [SerializeField] GameObject singleMachinePositioniningObject; 

        /// <summary>
        /// Anchors for the two-machine layout, used by reelSystems[1] (upper) and reelSystems[3]
        /// (lower).
        /// </summary>
        [SerializeField] GameObject dualUpperPositioningObject; 
        [SerializeField] GameObject dualLowerPositioningObject; 

        /// <summary>
        /// Anchors for the four-machine layout, used by reelSystems[1] to reelSystems[4] in the
        /// order upper-left, upper-right, lower-left, lower-right.
        /// </summary>
        [SerializeField] GameObject quadUpperLeftPositioningObject; 
        [SerializeField] GameObject quadUpperRightPositioningObject; 
        [SerializeField] GameObject quadLowerLeftPositioningObject; 
        [SerializeField] GameObject quadLowerRightPositioningObject; 

        /// <summary>
        /// Gates slide 700 local units relative to where they stand: inward in closeGate and back
        /// outward in openGate, so each close must be paired with an open or the gates drift.
        /// </summary>
        [SerializeField] GameObject leftGate;
        [SerializeField] GameObject rightGate;
        [SerializeField] GameObject background;
        /// <summary>
        /// Reveal symbol whose sprite closeGate sets from one of the four sprites below; openGate
        /// fades it out, collapses its scale to zero and restores its color.
        /// </summary>
        [SerializeField] GameObject bonusSymbol;
        [SerializeField] Sprite twoMachinesSymbol;
        [SerializeField] Sprite fourMachinesSymbol;
        [SerializeField] Sprite pickingBonusSymbol;
        [SerializeField] Sprite multiplierBonusSymbol;
        [SerializeField] ParticleSystem smokeScreenOne;
        [SerializeField] ParticleSystem smokeScreenTwo;
        /// <summary>
        /// Reel system objects addressed by fixed index 0 to 4, so the list needs at least five
        /// entries for the two- and four-machine layouts.
        /// </summary>
        [SerializeField] List<GameObject> reelSystems; 
        [SerializeField] GameObject bonusPrefab;
        /// <summary>
        /// Target states for a door transition: the first three choose a reel layout, and the last
        /// two run the picking bonus in its plain or multiplier form.
        /// </summary>
        public enum eWildTunesDoorStates
        {
            REGULAR, 
            TWO_MACHINES, 
            FOUR_MACHINES, 
            PICKING_REGULAR, 
            PICKING_MULTIPLIER
        }
        /// <summary>
        /// Walk waypoints for the Lara object along the bar: A to B spans fill 0–16, C to D spans
        /// 16–32, E to F (or E to Final on the second fill) spans 32–48. G or Final marks the end,
        /// and Z is where she is placed while the bar-complete screen shows.
        /// </summary>
        [SerializeField] GameObject pathPosA;
        [SerializeField] GameObject pathPosB;
        [SerializeField] GameObject pathPosC;
        [SerializeField] GameObject pathPosD;
        [SerializeField] GameObject pathPosE;
        [SerializeField] GameObject pathPosF;
        [SerializeField] GameObject pathPosG;
        [SerializeField] GameObject pathPosZ;
        [SerializeField] GameObject pathPosFinal;

        /// <summary>
        /// Walker moved along the path waypoints; only her x coordinate changes when she is placed
        /// directly, and the animator plays "walk", "light_torch" and "idle".
        /// </summary>
        [SerializeField] GameObject Lara;
        [SerializeField] tk2dSpriteAnimator laraAnimator;
        /// <summary>
        /// Torches lit when the fill crosses 16 and 32; resetBar stops and clears both.
        /// </summary>
        [SerializeField] ParticleSystem torchOne;
        [SerializeField] ParticleSystem torchTwo;
        
        /// <summary>
        /// Bar art; barBackgroundA, B and C are crossfaded to show how many times the bar has been
        /// filled (0, 1 or 2).
        /// </summary>
        [SerializeField] GameObject barObject;
        [SerializeField] GameObject barCompleteScreen;
        [SerializeField] SpriteRenderer barBackgroundA; 
        [SerializeField] SpriteRenderer barBackgroundB; 
        [SerializeField] SpriteRenderer barBackgroundC; 
        [SerializeField] SpriteRenderer spinnerOne;
        [SerializeField] SpriteRenderer spinnerTwo;
        /// <summary>
        /// Glow effects started by goldPileRoutine and stopped and cleared by the next closeGate.
        /// </summary>
        [SerializeField] ParticleSystem glowOne;
        [SerializeField] ParticleSystem glowTwo;

        /// <summary>
        /// Pick screen used when a result is a random bonus; scaled up to show it and collapsed to
        /// zero scale to hide it.
        /// </summary>
        [SerializeField] GameObject randomChoiceScreen; 
        /// <summary>
        /// Parallel arrays indexed by chosenButton: buttons[i] is the clickable item,
        /// buttonsSprites[i] its cover, which fades out to reveal bonusesSprites[i].
        /// </summary>
        [SerializeField] tk2dUIItem[] buttons;
        [SerializeField] SpriteRenderer[] buttonsSprites; 
        [SerializeField] SpriteRenderer[] bonusesSprites; 
        /// <summary>
        /// Flying key particles travel from each symbol through centerOfScreenObject to keyHolder,
        /// after which lockWrapper shakes.
        /// </summary>
        [SerializeField] GameObject keyHolder; 
        [SerializeField] GameObject keyParticleObject; 
        [SerializeField] GameObject centerOfScreenObject; 
        [SerializeField] GameObject lockWrapper; 
        [SerializeField] SpriteRenderer tooltip;
        /// <summary>
        /// Clicking the bar shows the tooltip for a few seconds; DisplayInitialState simulates this
        /// click.
        /// </summary>
        [SerializeField] tk2dUIItem barButton;

        [SerializeField] AudioClip regularBarCompleteSound; 
        [SerializeField] AudioClip finalBarCompleteSound; 
        [SerializeField] AudioClip gateCloseSound; 
        [SerializeField] AudioClip gateOpenSound; 
        [SerializeField] AudioClip torchLightSound; 
        [SerializeField] AudioClip bonusSymbolRevealSound; 
        [SerializeField] AudioClip symbolCollectSound; 
        #endregion

        /// <summary>
        /// Null until the first bar click; once set, each spin start fades the tooltip out.
        /// </summary>
        GoTweenChain toolTipChain;

        //Variables for random bargraph choice logic 
        int chosenButton = -1; 
        /// <summary>
        /// True while runChoiceRoutine waits for a pick; onChoiceMade sets it false.
        /// </summary>
        bool waitingChoice; 

        /// <summary>
        /// Bar fill after the last animated update, compared against the new fill to choose which
        /// segment runBarFill animates; it returns to 0 once it reaches 48.
        /// </summary>
        int previousCollectedAmount; 

        /// <summary>
        /// Callback stored by DisplaySideExperience and invoked once when displayRoutine finishes,
        /// with the additional win value or 0.
        /// </summary>
        System.Action<long> onDisplayComplete;

        #region Monobehaviour stuff
        /// <summary>
        /// Subscribes the click handlers once; the buttons share the single onChoiceMade handler,
        /// which works out from the clicked item which one was pressed.
        /// </summary>
        void Awake() 
        {
            barButton.OnClick += onBarClick; 

            for(int i = 0; i < buttons.Length; i++) 
                buttons[i].OnClickUIItem += onChoiceMade; 
        }

        /// <summary>
        /// At spin start, kills any running tooltip tweens and fades the tooltip out over 0.3 s,
        /// but only after the bar has been clicked at least once.
        /// </summary>
        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            if (toolTipChain != null)
            {
                Go.killAllTweensWithTarget(tooltip);
                GoTween fade = tooltip.Fade(0.3f, 0f);
                Go.addTween(fade);
            }
        }

        /// <summary>
        /// Killing existing tweens first means a repeated click restarts the show/hold/hide
        /// sequence instead of stacking fades.
        /// </summary>
        void onBarClick() 
        {
            Go.killAllTweensWithTarget(tooltip);

            toolTipChain = new GoTweenChain();
            GoTweenFlow showTooltip = new GoTweenFlow();
            GoTween fadeIn = tooltip.Fade(0.3f, 1f);
            GoTweenFlow hideTooltip = new GoTweenFlow();
            GoTween fadeOut = tooltip.Fade(0.3f, 0f);

            showTooltip.insert(0f, fadeIn);
            hideTooltip.insert(0f, fadeOut);
            // Fades in over 0.3 s, holds for 7 s, then fades out over 0.3 s.
            toolTipChain.append(showTooltip).appendDelay(7f).append(hideTooltip);
            toolTipChain.play();
        }

        /// <summary>
        /// Stops tooltip tweens so they do not keep targeting a renderer being destroyed.
        /// </summary>
        void OnDestroy()
        {
            Go.killAllTweensWithTarget(tooltip);
        }
        #endregion

        #region ISideExperienceDisplayer Methods
        /// <summary>
        /// True for a side-experience win whose side type is the wild tunes win.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE &&
                ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.WILD_TUNES_WIN)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Leaving the machine never prompts about losing bar progress.
        /// </summary>
        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        /// <summary>
        /// Supplies no stage data for any context.
        /// </summary>
        public IStageData getStageDataByContext(MachineStageDataContext context)
        {

            return null;
        }
        #endregion
        //Main Display Method
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd) 
        {
            // The callback is kept in a field so displayRoutine can report the win value when its
            // coroutine chain ends.
            onDisplayComplete    = onWinEnd; 
            StartCoroutine       (displayRoutine(win)); 
        }

        /// <summary>
        /// Runs the collect animation or the door sequence depending on winPos. If the win is of
        /// another type, nothing animates and 0 is reported.
        /// </summary>
        IEnumerator displayRoutine(IWin win) 
        {
            long winValue = 0;

            if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE &&
                ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.WILD_TUNES_WIN) 
            {
                WildTunesSideExperienceWin sideXpWin = (WildTunesSideExperienceWin)win; 

                // The key-collect animation needs at least one symbol flagged shouldAnimate;
                // otherwise the bar is not advanced here.
                if(sideXpWin.symbolData != null && 
                   sideXpWin.symbolData.Count > 0 && 
                   sideXpWin.winPos == SideExperienceWinPosition.BEFORE_LINE_DISPLAY && 
                   hasSymbolsToAnimate(sideXpWin.symbolData)) 
                    yield return StartCoroutine(runSymbolCollectAnim(sideXpWin)); 
                        

                // Each wild tunes result runs its door sequence in turn, and each one waits for
                // the previous to finish.
                if (sideXpWin.SideExperienceResultData != null &&
                   sideXpWin.SideExperienceResultData.Count > 0 &&
                   sideXpWin.winPos == SideExperienceWinPosition.AFTER_LINE_DISPLAY)
                {
                    foreach (ISideExperienceResultData resultData in sideXpWin.SideExperienceResultData)
                    {
                        if (resultData.type == SideExperienceDataType.WILD_TUNES_EXPERIENCE)
                        {
                            WildTunesCompositeSideExperienceResultData data = (WildTunesCompositeSideExperienceResultData)resultData;
                            yield return StartCoroutine(handleResultData(data));
                            // Assigned per result, so when there are several, the value of the
                            // last one is reported.
                            winValue = data.additionalWinValue;
                        }
                    }
                }
            }
            // Reached after every awaited coroutine completes, so the caller resumes only when all
            // animations are done.
            onDisplayComplete.Invoke(winValue);
        }

        /// <summary>
        /// Squashes each flagged symbol, flies a key particle from it to the key holder, then
        /// shakes the lock and advances the bar.
        /// </summary>
        IEnumerator runSymbolCollectAnim(WildTunesSideExperienceWin win) 
        {
            List<tk2dSprite> keysSprites = new List<tk2dSprite>();

            //Animate all the key collection symbols 
            foreach(WildTunesCompositeSideExperienceSymbolData symbolData in win.symbolData) 
            {
                if (!symbolData.shouldAnimate)
                    continue;

                GoTweenChain animationChain = new GoTweenChain();

                #region Create collect symbol flying particle 
                // The particle is spawned 3 units nearer the camera on z so it draws over the
                // reels.
                GameObject flyingParticle = Instantiate(
                    keyParticleObject, 
                    symbolData.symbol.transform.position + new Vector3(0, 0, -3), 
                    Quaternion.Euler(Vector3.one));

                // Squash to 0.8 over 0.2 s, then back to full scale over 0.1 s.
                animationChain.append(
                    symbolData.symbol.transform.scaleTo(0.2f, new Vector3(0.8f, 0.8f, 1f)));
                animationChain.append(
                    symbolData.symbol.transform.scaleTo(0.1f, Vector3.one));
                
                animationChain.play();

                // Curved path through three points: the symbol, the screen center and the key
                // holder, each offset by -3 on z.
                Vector3[] path = new Vector3[3];
                path[0] = flyingParticle.transform.position;
                path[1] = centerOfScreenObject.transform.position + new Vector3(0, 0, -3); 
                path[2] = keyHolder.gameObject.transform.position + new Vector3(0, 0, -3); 

                // The list is shared by all particles, so whichever flight finishes first hides
                // the sprites of every particle spawned before its handler runs.
                keysSprites.Add (flyingParticle.GetComponentInChildren<tk2dSprite>()); 
                
                GoTween flyingParticleTween = Go.to(
                    flyingParticle.transform, 
                    1.5f, 
                    new GoTweenConfig().
                    positionPath(new GoSpline(path)));

                flyingParticleTween.setOnCompleteHandler(delegate(AbstractGoTween t) 
                {
                    foreach(tk2dSprite sprite in keysSprites) 
                        sprite.gameObject.SetActive(false); //Hide the collect symbol slinging particle 

                    // The particle object is destroyed 1 s after its flight ends; its sprite has
                    // already been hidden.
                    Destroy(flyingParticle, 1f); 
                });
                Go.addTween(flyingParticleTween);
                #endregion
            }

            // Played once for the whole batch, however many keys fly.
            SoundManager.sharedManager().playEffect(symbolCollectSound);

            // The 1.5 s delay matches the flight time, so the lock shakes as the keys arrive.
            GoTweenChain chainDelayShake = new GoTweenChain();  
            chainDelayShake.appendDelay(1.5f).
            append(lockWrapper.transform.shake(0.5f, new Vector3(0,0,5), GoShakeType.Eulers, 1, true));

            chainDelayShake.play();

            // The bar advance is awaited; the flights and shake run alongside it on their own
            // tweens.
            yield return StartCoroutine(runBarFill(win.SideExperienceResultData)); 
        }

        /// <summary>
        /// Returns true on the first symbol flagged shouldAnimate; an empty list returns false.
        /// </summary>
        bool hasSymbolsToAnimate(List<WildTunesCompositeSideExperienceSymbolData> symbolData) 
        {
            foreach(WildTunesCompositeSideExperienceSymbolData symbol in symbolData) 
            {
                if (symbol.shouldAnimate)
                    return true; 
            }

            return false; 
        }

        //Handles all the experience animations that occur once the machine has finished
        //Spinning. 
        IEnumerator handleResultData(WildTunesCompositeSideExperienceResultData data)
        {

            // The flags are checked in this order and the first set one wins; if none is set, no
            // animation runs.
            if (data.setOneSystem)
            {
                yield return StartCoroutine(runDoorsAnimationWithState(eWildTunesDoorStates.REGULAR, data));
            }
            else if (data.setTwoSystems)
            {
                yield return StartCoroutine(runDoorsAnimationWithState(eWildTunesDoorStates.TWO_MACHINES, data));
            }
            else if (data.setFourSystems)
            {
                yield return StartCoroutine(runDoorsAnimationWithState(eWildTunesDoorStates.FOUR_MACHINES, data));
            }
            else if(data.setRegularPickingBonus) 
            {
                yield return StartCoroutine(runDoorsAnimationWithState(eWildTunesDoorStates.PICKING_REGULAR, data)); 
            }
            else if(data.setMultiplierPickingBonus) 
            {
                yield return StartCoroutine(runDoorsAnimationWithState(eWildTunesDoorStates.PICKING_MULTIPLIER, data)); 
            }
        }

        /// <summary>
        /// Closes the gates, then runs a picking bonus or swaps the reel layout, and reopens the
        /// gates.
        /// </summary>
        IEnumerator runDoorsAnimationWithState(eWildTunesDoorStates stateToTransitionTo, WildTunesCompositeSideExperienceResultData data)
        {
            // Passing isRandomBonus makes closeGate show the pick screen instead of revealing the
            // bonus symbol directly.
            yield return StartCoroutine(closeGate(stateToTransitionTo, data.isRandomBonus));
            
            //Handle all pick bonuses and return. 
            if (stateToTransitionTo == eWildTunesDoorStates.PICKING_MULTIPLIER ||
               stateToTransitionTo == eWildTunesDoorStates.PICKING_REGULAR)
            {
                // Parented under this displayer so the bonus is placed in the machine's hierarchy.
                GameObject bonusInstance = Instantiate(bonusPrefab);
                bonusInstance.transform.parent = transform;
                
                GoldenTreasureBonus bonusScript = bonusInstance.GetComponentInChildren<GoldenTreasureBonus>();

                // Local flag captured by the completion delegate; the loop below polls it once per
                // frame.
                bool isBonusRunning = true;

                //Open gates up so we can see the bonus 
                yield return StartCoroutine(openGate(stateToTransitionTo));

                // The first argument selects the multiplier variant; the remaining data supplies
                // the picks, multiplier and average bet.
                bonusScript.startBonus(
                    data.setMultiplierPickingBonus,
                    delegate () {isBonusRunning = false; }, 
                    data.pickingBonusResults, 
                    data.bonusMultiplier, 
                    data.averageBet);

                while (isBonusRunning)
                    yield return new WaitForEndOfFrame(); 

                // Closing again with REGULAR resets the bar and reactivates barObject behind the
                // gates before the bonus object is removed.
                yield return StartCoroutine(closeGate(eWildTunesDoorStates.REGULAR, false));
                Destroy(bonusInstance); 
                // Reopening with the picking state skips the spin-sound reload and the scatter
                // music that other states trigger in openGate.
                yield return StartCoroutine(openGate(stateToTransitionTo));

                yield break;
            }

            // All six layout objects are switched off first, so exactly one pair is on after the
            // switch below.
            dualReelSystemBG.SetActive(false); 
            dualReelSystemFG.SetActive(false); 
            quadReelSystemBG.SetActive(false); 
            quadReelSystemFG.SetActive(false); 
            singleReelSystemBG.SetActive(false); 
            singleReelSystemFG.SetActive(false); 

            //Set the reelsystems appropriately depending on what state we're transitioning to 
            switch (stateToTransitionTo)
            {
                case eWildTunesDoorStates.REGULAR:
                    singleReelSystemBG.SetActive(true); 
                    singleReelSystemFG.SetActive(true); 
                    // Single layout: only the first reel system is placed on screen.
                    reelSystems[0].transform.position = singleMachinePositioniningObject.transform.position;

                    for (int i = 1; i < reelSystems.Count; i++)
                        reelSystems[i].transform.position = new Vector3(0, 0, 50);
                    break;

                case eWildTunesDoorStates.TWO_MACHINES:  
                    dualReelSystemBG.SetActive(true); 
                    dualReelSystemFG.SetActive(true); 
                    // Two-machine layout uses indices 1 and 3 and parks 0, 2 and 4.
                    reelSystems[0].transform.position = new Vector3(0, 0, 50);
                    reelSystems[1].transform.position = dualUpperPositioningObject.transform.position; 
                    reelSystems[2].transform.position = new Vector3(0, 0, 50); 
                    reelSystems[3].transform.position = dualLowerPositioningObject.transform.position; 
                    reelSystems[4].transform.position = new Vector3(0, 0, 50);
                    break;

                case eWildTunesDoorStates.FOUR_MACHINES:  
                    quadReelSystemBG.SetActive(true); 
                    quadReelSystemFG.SetActive(true); 
                    // Four-machine layout uses indices 1 to 4 and parks 0.
                    reelSystems[0].transform.position = new Vector3(0, 0, 50);
                    reelSystems[1].transform.position = quadUpperLeftPositioningObject.transform.position; 
                    reelSystems[2].transform.position = quadUpperRightPositioningObject.transform.position; 
                    reelSystems[3].transform.position = quadLowerLeftPositioningObject.transform.position; 
                    reelSystems[4].transform.position = quadLowerRightPositioningObject.transform.position;
                    break; 
            }
            //Open gate and allow the player to start spinning again
            yield return StartCoroutine(openGate(stateToTransitionTo));
        }

        /// <summary>
        /// Shakes the background and slides the gates shut. After smoke, it either runs the pick
        /// screen or shows the bar or the bonus symbol for the target state.
        /// </summary>
        IEnumerator closeGate(eWildTunesDoorStates stateToTransitionTo, bool shouldRandom)
        {
            //Close gate 
            SoundManager.sharedManager().playEffect(gateCloseSound);
            // The shake lasts 1.7 s and the gates move for 1.8 s; the wait below starts the smoke
            // just before they meet.
            Go.addTween(background.transform.shake(1.7f, new Vector3(5, 5, 0), GoShakeType.Position)); 

            Go.addTween(leftGate.transform.localPositionTo(1.8f, new Vector3(700f, 0, 0), true)); 
            Go.addTween(rightGate.transform.localPositionTo(1.8f, new Vector3(-700f, 0, 0), true)); 
        
            yield return new WaitForSeconds(1.7f); 
            smokeScreenOne.Play();      
            smokeScreenTwo.Play();      
            // Smoke plays for 1.4 s before it is stopped, giving a total of 3.1 s from the gate
            // start.
            yield return new WaitForSeconds(1.4f); 
            smokeScreenOne.Stop();      
            smokeScreenTwo.Stop();      
            // Clearing the glows removes any effect left from goldPileRoutine before a new state
            // is shown.
            glowOne.Stop(); 
            glowOne.Clear(); 
            
            glowTwo.Stop(); 
            glowTwo.Clear(); 
        
            // The pick screen handles the reveal itself, so the symbol reveal below is skipped.
            if(shouldRandom) 
            {
                yield return StartCoroutine(runChoiceRoutine(stateToTransitionTo)); 
                yield break; 
            }

            SpriteRenderer bonusSymbolRenderer = bonusSymbol.GetComponent<SpriteRenderer>(); 

            switch(stateToTransitionTo) 
            {
                case eWildTunesDoorStates.REGULAR: 
                    // For the single layout, the bar is reset to its empty state and shown; the
                    // other states hide it and set the reveal sprite.
                    resetBar(); 
                    barObject.SetActive(true); 
                    break;
                case eWildTunesDoorStates.TWO_MACHINES: 
                    bonusSymbolRenderer.sprite = twoMachinesSymbol; 
                    barObject.SetActive(false); 
                    break; 
                case eWildTunesDoorStates.FOUR_MACHINES: 
                    bonusSymbolRenderer.sprite = fourMachinesSymbol; 
                    barObject.SetActive(false); 
                    break; 
                case eWildTunesDoorStates.PICKING_REGULAR: 
                    bonusSymbolRenderer.sprite = pickingBonusSymbol; 
                    barObject.SetActive(false); 
                    break; 
                case eWildTunesDoorStates.PICKING_MULTIPLIER: 
                    bonusSymbolRenderer.sprite = multiplierBonusSymbol; 
                    barObject.SetActive(false); 
                    break; 
            }
        
            // Only non-regular states pop the bonus symbol (to 1.1 over 0.5 s, then back over 0.1
            // s) and hold 2 s so it can be seen.
            if(stateToTransitionTo != eWildTunesDoorStates.REGULAR) 
            {
                GoTweenChain scaleChain = new GoTweenChain(); 

                scaleChain.append(bonusSymbol.transform.scaleTo(0.5f, new Vector3(1.1f, 1.1f, 1.0f))); 
                scaleChain.append(bonusSymbol.transform.scaleTo(0.1f, Vector3.one)); 

                scaleChain.play(); 

                SoundManager.sharedManager().playEffect(bonusSymbolRevealSound); 

                yield return new WaitForSeconds(2f); 
            }
        }

        /// <summary>
        /// Shows the pick screen, waits for a button, reveals the bonus behind the chosen button,
        /// then hides and resets the screen.
        /// </summary>
        IEnumerator runChoiceRoutine(eWildTunesDoorStates stateToTransitionTo) 
        {
            // Set before the buttons are enabled so an early click is not overwritten;
            // onChoiceMade clears it.
            waitingChoice = true; 

            // Buttons are enabled here and disabled again in onChoiceMade, so only one pick
            // counts.
            foreach(tk2dUIItem button in buttons) 
                button.enabled = true; 
        
            GoTweenChain chain = new GoTweenChain(); 
            
            // Pop-in: scale to 1.1 over 0.3 s, then to 1 over 0.1 s; the 0.4 s wait below covers
            // both.
            chain.append(randomChoiceScreen.transform.scaleTo(0.3f, new Vector3(1.1f, 1.1f, 1f))).
            append(randomChoiceScreen.transform.scaleTo(0.1f, Vector3.one)); 

            chain.play(); 

            yield return new WaitForSeconds(0.4f); 

            // Polls once per frame until onChoiceMade runs; chosenButton is read only after this
            // loop.
            while(waitingChoice) 
                yield return new WaitForEndOfFrame(); 
        
            switch(stateToTransitionTo)
            {
                case eWildTunesDoorStates.TWO_MACHINES: 
                    bonusesSprites[chosenButton].sprite = twoMachinesSymbol; 
                    barObject.SetActive(false); 
                    break; 
                case eWildTunesDoorStates.FOUR_MACHINES: 
                    bonusesSprites[chosenButton].sprite = fourMachinesSymbol; 
                    barObject.SetActive(false); 
                    break; 
                case eWildTunesDoorStates.PICKING_REGULAR: 
                    bonusesSprites[chosenButton].sprite = pickingBonusSymbol; 
                    barObject.SetActive(false); 
                    break; 
                case eWildTunesDoorStates.PICKING_MULTIPLIER: 
                    bonusesSprites[chosenButton].sprite = multiplierBonusSymbol; 
                    barObject.SetActive(false); 
                    break; 
            }

            // Fading the chosen cover over 0.75 s reveals the bonus sprite set just above.
            Go.addTween(buttonsSprites[chosenButton].Fade(0.75f, 0));

            yield return new WaitForSeconds(1.5f); 
            // Fades the screen out over 0.5 s, collapses it to zero scale, then restores alpha to
            // 1 while it cannot be seen, so the next showing starts opaque.
            randomChoiceScreen.transform.fadeOutRecursively(0.5f, 0); 
            yield return new WaitForSeconds(0.5f); 
            randomChoiceScreen.transform.localScale = new Vector3(0f, 0f, 1f); 
            randomChoiceScreen.transform.fadeOutRecursively(0.1f, 1); 

            // Restores every cover, including the faded one, for the next pick.
            foreach(SpriteRenderer renderer in buttonsSprites) 
                renderer.color = Color.white; 
        }

        /// <summary>
        /// Disables every button and records the index of the clicked one. If the item is not in
        /// the array, chosenButton keeps its earlier value.
        /// </summary>
        void onChoiceMade(tk2dUIItem item) 
        {
            for(int i = 0; i < buttons.Length; i++) 
            {
                buttons[i].enabled = false;  

                if(buttons[i] == item) 
                    chosenButton = i; 
            }

            waitingChoice = false; 
        }

        /// <summary>
        /// Puts out both torches, shows only the first bar background and returns the Lara object
        /// to the bar start.
        /// </summary>
        void resetBar() 
        {
            torchOne.Stop(); 
            torchTwo.Stop(); 
            torchOne.Clear(); 
            torchTwo.Clear(); 

            barBackgroundA.color = Color.white; 
            barBackgroundB.color = new Vector4(1, 1, 1, 0f);
            barBackgroundC.color = new Vector4(1, 1, 1, 0f);
            // Only x changes, so her height and depth set in the scene are kept.
            Lara.transform.position = new Vector3(pathPosA.transform.position.x, Lara.transform.position.y, Lara.transform.position.z);
        }

        /// <summary>
        /// Fades the bonus symbol out, handles spin and scatter sound, and slides the gates open,
        /// taking about 4 s in all.
        /// </summary>
        IEnumerator openGate(eWildTunesDoorStates stateToTransitionTo) 
        {
            // The completion handler collapses the symbol and restores its color, leaving it ready
            // for the next scale-up in closeGate.
            GoTween fadeTween = bonusSymbol.GetComponent<SpriteRenderer>().Fade(1f, 0); 

            fadeTween.setOnCompleteHandler(delegate(AbstractGoTween t) { bonusSymbol.transform.localScale = 
                         new Vector3(0f, 0f, 1f); 
                        bonusSymbol.GetComponent<SpriteRenderer>().color = Color.white; }); 

            Go.addTween(fadeTween); 

            //Stop spinning sound for some dramatic effect! 
            if(stateToTransitionTo == eWildTunesDoorStates.REGULAR) 
                SoundManager.sharedManager().stopSpinSound(1f); 

            yield return new WaitForSeconds(1f); 
        
            //If we come from a scatter state (i.e. 2 or 4 machines), just play background music 
            if(stateToTransitionTo == eWildTunesDoorStates.REGULAR) 
                SoundManager.sharedManager().LoadSpinSound(
                    transform.root.transform.GetComponent<MachineSettings>().MACHINE_TAG, "spin_sound");  

            //Open gate 
            SoundManager.sharedManager().playEffect(gateOpenSound);
            Go.addTween(background.transform.shake(1.7f, new Vector3(5, 5, 0), GoShakeType.Position)); 
            // These offsets reverse the ±700 moves made in closeGate.
            Go.addTween(leftGate.transform.localPositionTo(1.8f, new Vector3(-700f, 0, 0), true)); 
            Go.addTween(rightGate.transform.localPositionTo(1.8f, new Vector3(700f, 0, 0), true)); 

            yield return new WaitForSeconds(1.8f); 
            
            //If we are loading into a scatter bonus, change music and start playing the spins
            if (stateToTransitionTo == eWildTunesDoorStates.TWO_MACHINES ||
                stateToTransitionTo == eWildTunesDoorStates.FOUR_MACHINES)
            {
                SoundManager.sharedManager().changeBackgroundMusic(
                    ResourceManager.sharedManager.LoadSound(
                        "scatter_spin_sound",
                        transform.root.transform.GetComponent<MachineSettings>().MACHINE_TAG));

                SoundManager.sharedManager().playSpinSound();
            }

            // Extra hold after the gates open before control returns to the caller.
            yield return new WaitForSeconds(1.2f); 
        }

        /// <summary>
        /// Moves the Lara object to match each result's barCurrentFill, picking the segment from
        /// previousCollectedAmount. Each 16 fill units span one waypoint pair, and crossing 16 or
        /// 32 adds a torch-lighting stop.
        /// </summary>
        IEnumerator runBarFill(List<ISideExperienceResultData> sideExperienceResultData) 
        {
            foreach (ISideExperienceResultData resultData in sideExperienceResultData)
            {
                if (resultData.type == SideExperienceDataType.WILD_TUNES_EXPERIENCE)
                {
                    WildTunesCompositeSideExperienceResultData data = (WildTunesCompositeSideExperienceResultData)resultData;

                    // First segment. For example, previousCollectedAmount 10 and barCurrentFill 20
                    // take the crossing branch: walk to B, light torch one, then walk to C plus
                    // (20-16) = 4 sixteenths of the C–D distance.
                    if(previousCollectedAmount < 16) 
                    {
                        if(data.barCurrentFill >= 16) 
                        {
                            float distanceBetweenCD = pathPosD.transform.position.x - pathPosC.transform.position.x; 
                            float additionalDistanceToMoveLara = 0; 

                            if (data.barCurrentFill > 16)
                            {
                                // Any overshoot past 16 becomes an x offset beyond C; exactly 16
                                // stops at C.
                                additionalDistanceToMoveLara = 
                                    (data.barCurrentFill - 16) * (distanceBetweenCD / 16f);
                            }

                            // Walk for 1 s, light the torch for 1 s (sound and effect at 0.3 s),
                            // then walk for 1 s: 3 s in all.
                            Go.addTween(Lara.transform.positionTo(1f, pathPosB.transform.position));  
                            laraAnimator.Play("walk"); 

                            yield return new WaitForSeconds(1f); 

                            laraAnimator.Play("light_torch"); 

                            yield return new WaitForSeconds(0.3f);
                            SoundManager.sharedManager().playEffect(torchLightSound); 
                            torchOne.Play();

                            yield return new WaitForSeconds(0.7f);
                            Go.addTween(
                                Lara.transform.positionTo(1f, 
                                pathPosC.transform.position + 
                                additionalDistanceToMoveLara*Vector3.right)); 

                            laraAnimator.Play("walk");  

                            yield return new WaitForSeconds(1f); 
                            laraAnimator.Play("idle"); 
                        }
                        else
                        { 
                            // Staying in the first segment: fill 8 places her 8/16 = halfway from
                            // A to B.
                            float distanceBetweenAB = pathPosB.transform.position.x - pathPosA.transform.position.x; 
                            float additionalDistanceToMoveLara = data.barCurrentFill*(distanceBetweenAB/16f); 

                            Go.addTween(Lara.transform.positionTo(1f, pathPosA.transform.position + 
                                additionalDistanceToMoveLara*Vector3.right));  

                            laraAnimator.Play("walk");  
                            yield return new WaitForSeconds(1f); 
                            laraAnimator.Play("idle"); 
                        }
                    }
                    else if(previousCollectedAmount < 32) 
                    {
                        if(data.barCurrentFill >= 32) 
                        {
                            float additionalDistanceToMoveLara = 0;
                    
                            if (data.barCurrentFill > 32)
                            {
                                // On the second fill, the third segment runs from E to Final;
                                // otherwise it runs from E to F.
                                if (data.numberOfFills == 2)
                                {
                                    float distanceBetweenDE = pathPosFinal.transform.position.x - pathPosE.transform.position.x;
                                    additionalDistanceToMoveLara = (data.barCurrentFill - 32) * (distanceBetweenDE / 16f);
                                }
                                else
                                {
                                    float distanceBetweenDE = pathPosF.transform.position.x - pathPosE.transform.position.x;
                                    additionalDistanceToMoveLara = (data.barCurrentFill - 32) * (distanceBetweenDE / 16f);
                                }
                            }

                    
                            Go.addTween(Lara.transform.positionTo(1f, pathPosD.transform.position));  
                            laraAnimator.Play("walk"); 

                            yield return new WaitForSeconds(1f); 

                            laraAnimator.Play("light_torch"); 

                            yield return new WaitForSeconds(0.3f);
                            SoundManager.sharedManager().playEffect(torchLightSound); 
                            torchTwo.Play();
                            yield return new WaitForSeconds(0.7f);
                            Go.addTween(
                                Lara.transform.positionTo(1f, pathPosE.transform.position + 
                                additionalDistanceToMoveLara*Vector3.right)); 

                            laraAnimator.Play("walk");  

                            yield return new WaitForSeconds(1f); 
                            laraAnimator.Play("idle"); 
                        }
                        else
                        { 
                            // Staying in the second segment: fill 24 gives (24-16) = 8 sixteenths,
                            // so she stops halfway from C to D.
                            float distanceBetweenCD = pathPosD.transform.position.x - pathPosC.transform.position.x; 
                            float additionalDistanceToMoveLara = (data.barCurrentFill-16)*(distanceBetweenCD/16f);

                            Go.addTween(Lara.transform.positionTo(1f, pathPosC.transform.position + 
                                additionalDistanceToMoveLara*Vector3.right));  

                            laraAnimator.Play("walk");  

                            yield return new WaitForSeconds(1f); 
                            laraAnimator.Play("idle"); 
                        }
                    }
                    else 
                    {
                        // Reaching 48 ends the bar. On the third fill she walks to Final and the
                        // gold pile plays; on the first or second fill she walks to G and the
                        // bar-complete screen runs.
                        if (data.barCurrentFill >= 48)
                        {
                            if (data.numberOfFills == 3)
                                Go.addTween(Lara.transform.positionTo(1f, pathPosFinal.transform.position));
                            else
                                Go.addTween(Lara.transform.positionTo(1f, pathPosG.transform.position));

                            laraAnimator.Play("walk");

                            yield return new WaitForSeconds(1f);


                            if (data.numberOfFills == 3)
                                yield return StartCoroutine(goldPileRoutine());

                            if (data.numberOfFills == 1 || data.numberOfFills == 2)
                                yield return StartCoroutine(runBarFinishedSequence(data));
                        }

                        else
                        {
                            // Staying in the third segment: fill 40 gives (40-32) = 8 sixteenths
                            // of the E-to-F or E-to-Final distance.
                            float additionalDistanceToMoveLara = 0;

                            if (data.numberOfFills == 2)
                            {
                                float distanceBetweenDE = pathPosFinal.transform.position.x - pathPosE.transform.position.x;
                                additionalDistanceToMoveLara = (data.barCurrentFill - 32) * (distanceBetweenDE / 16f);
                            }
                            else
                            {
                                float distanceBetweenDE = pathPosF.transform.position.x - pathPosE.transform.position.x;
                                additionalDistanceToMoveLara = (data.barCurrentFill - 32) * (distanceBetweenDE / 16f);
                            }
                               
                            Go.addTween(Lara.transform.positionTo(1f, pathPosE.transform.position + 
                                additionalDistanceToMoveLara*Vector3.right));

                            laraAnimator.Play("walk");
                            yield return new WaitForSeconds(1f);
                            laraAnimator.Play("idle");
                        }
                    } 

                    // Stored for the next update; a full bar (48 or more) returns it to 0 so the
                    // next result starts from the first segment.
                    previousCollectedAmount = data.barCurrentFill; 

                    if (previousCollectedAmount >= 48)
                        previousCollectedAmount = 0; 
                }
            }
        }

        /// <summary>
        /// Shows the bar-complete screen with the fill count and win value, advances the bar
        /// background, and waits for the screen to close before walking the Lara object back to A.
        /// </summary>
        IEnumerator runBarFinishedSequence(WildTunesCompositeSideExperienceResultData data) 
        {
            bool wasScreenClosed = false; 
    
            GameObject barFinish = Instantiate(barCompleteScreen); 
            Screen barFinishScreenComponent = barFinish.GetComponent<Screen>();
            // Spin sound is stopped before the completion sound plays.
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(regularBarCompleteSound);
            barFinish.GetComponent<WildTunesBarCompleteScreen>().runWin(data.numberOfFills, data.additionalWinValue);
            // She is placed at Z at once while the screen covers the bar, and both torches stop.
            Lara.transform.position = new Vector3(pathPosZ.transform.position.x, Lara.transform.position.y, Lara.transform.position.z);
            torchOne.Stop();
            torchTwo.Stop();
    
            // Crossfades the backgrounds over 1 s: after fill 1 from A to B, after fill 2 from B
            // to C, and otherwise from C back to A.
            if (data.numberOfFills == 1)
            {
                Go.addTween(barBackgroundA.Fade(1f, 0));
                Go.addTween(barBackgroundB.Fade(1f, 1));

            }else if(data.numberOfFills == 2) 
            {
                Go.addTween(barBackgroundB.Fade(1f, 0));
                Go.addTween(barBackgroundC.Fade(1f, 1));
            }
            else
            {
                Go.addTween(barBackgroundC.Fade(1f, 0));
                Go.addTween(barBackgroundA.Fade(1f, 1));
            }

            // The close handler sets a local flag, which the loop below polls once per frame.
            barFinishScreenComponent.onClose += delegate(Screen screen)
            {
                wasScreenClosed = true;
            }; 
    
            while(!wasScreenClosed) 
                yield return new WaitForEndOfFrame(); 
    
            // After the screen closes she walks for 1 s back to the bar start and then idles.
            Go.addTween(Lara.transform.positionTo(1f, pathPosA.transform.position));  
            laraAnimator.Play("walk"); 
    
            yield return new WaitForSeconds(1f); 
            laraAnimator.Play("idle"); 
        }
    
        /// <summary>
        /// Starts both glows and the final completion sound, then holds 2 s; the glows keep running
        /// until closeGate clears them.
        /// </summary>
        IEnumerator goldPileRoutine() 
        {
            glowOne.Play(); 
            glowTwo.Play(); 
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(finalBarCompleteSound);
            yield return new WaitForSeconds(2f); 
        }

        /// <summary>
        /// Restores the bar from saved results without animation: the background for the fill
        /// count, her position and the lit torches. It also opens the tooltip.
        /// </summary>
        public void DisplayInitialState(CompositeResultSet compResultSet)
        {
            // Simulating the click runs onBarClick, showing the tooltip for 7 s and setting
            // toolTipChain, so the next spin start fades it out.
            barButton.SimulateClick(); 

            foreach(ISideExperienceResultData resultData in compResultSet.GetSideExperiencesResultData())
            {
                if(resultData.type == SideExperienceDataType.WILD_TUNES_EXPERIENCE) 
                {
                    WildTunesCompositeSideExperienceResultData data = 
                        (WildTunesCompositeSideExperienceResultData)resultData; 

                    // Seeds the stored fill so the first runBarFill after loading animates from
                    // this point.
                    previousCollectedAmount = data.barCurrentFill;

                    // A numberOfFills of 0, 1 or 2 shows only bar background A, B or C; other
                    // values leave the colors as they are.
                    switch(data.numberOfFills) 
                    {
                        case 0: 
                            barBackgroundA.color = Color.white; 
                            barBackgroundB.color = new Vector4(1, 1, 1, 0f);
                            barBackgroundC.color = new Vector4(1, 1, 1, 0f);
                            break; 
                        case 1: 
                            barBackgroundB.color = Color.white; 
                            barBackgroundA.color = new Vector4(1, 1, 1, 0f);
                            barBackgroundC.color = new Vector4(1, 1, 1, 0f);
                            break; 
                        case 2: 
                            barBackgroundC.color = Color.white; 
                            barBackgroundB.color = new Vector4(1, 1, 1, 0f);
                            barBackgroundA.color = new Vector4(1, 1, 1, 0f);
                            break; 
                    }

                    //Handle Lara 
                    if (data.barCurrentFill < 16)
                    {
                        float distanceBetweenAB = pathPosB.transform.position.x - pathPosA.transform.position.x;
                        Lara.transform.position = new Vector3(
                            pathPosA.transform.position.x + (distanceBetweenAB / 16f) * data.barCurrentFill,
                            Lara.transform.position.y,
                            Lara.transform.position.z);
                    }
                    else if (data.barCurrentFill >= 16 && data.barCurrentFill < 32)
                    {
                        // In the second segment the first torch is already lit.
                        torchOne.Play();

                        float distanceBetweenCD = pathPosD.transform.position.x - pathPosC.transform.position.x;
                        Lara.transform.position = new Vector3(
                            pathPosC.transform.position.x + (distanceBetweenCD / 16f) * (data.barCurrentFill - 16f),
                            Lara.transform.position.y,
                            Lara.transform.position.z);
                    }
                    else if (data.barCurrentFill >= 32 && data.barCurrentFill < 48)
                    {
                        torchOne.Play();
                        torchTwo.Play();

                        // On the second fill the third segment runs from E to Final, as in
                        // runBarFill; fill 40 places her halfway there.
                        if (data.numberOfFills == 2)
                        {
                            float distanceBetweenCD = pathPosFinal.transform.position.x - pathPosE.transform.position.x;
                            Lara.transform.position = new Vector3(
                                pathPosE.transform.position.x + (distanceBetweenCD / 16f) * (data.barCurrentFill - 32f),
                                Lara.transform.position.y,
                                Lara.transform.position.z);
                        }
                        else
                        {
                            float distanceBetweenCD = pathPosF.transform.position.x - pathPosE.transform.position.x;
                            Lara.transform.position = new Vector3(
                                pathPosE.transform.position.x + (distanceBetweenCD / 16f) * (data.barCurrentFill - 32f),
                                Lara.transform.position.y,
                                Lara.transform.position.z);
                        }

                        // Only the third-segment branch sets the idle animation here.
                        laraAnimator.Play("idle");
                    }
                }
            }
        }

        #region NOT IMPL 
        /// <summary>
        /// Interface members this feature does not use: the callbacks are ignored and the event
        /// hooks do nothing.
        /// </summary>
        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate) { }
        public void SetOnDisplayWinGain(System.Action<long> onWinGain) { }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) { }

        public void DisplaySideExperienceOnSpinEnd() { }	
        public void DisplayInitialState(ResultSet spinResult) { }

        /// <summary>
        /// Auto-property kept to satisfy the interface; nothing in this class reads or sets it.
        /// </summary>
        public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        /// <summary>
        /// Quick spin and stop spin are never disabled by this feature.
        /// </summary>
        public bool shouldDisableQuickSpin { get { return false; } }
        public bool shouldDisableStopSpin { get { return false; } }
        public void OnMachineExit() { }
        public void onBetUpPressed() { }
        public void onBetDownPressed() { }
        public void onMaxBetPressed() { }
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }
        #endregion
    }
}
