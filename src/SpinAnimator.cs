/*
 * Animates a slot machine's reel spin with GoKit tweens. animateSpin loads the result into the
 * ReelSystem and starts a coroutine. For each reel that should move, the coroutine plays a chain
 * of an eased one-symbol drop followed by a long linear drop across its populated strip. When a
 * reel's linear drop completes, it gets a stop chain chosen by machine type: a bounce for SPIN and
 * COMPOSITE machines or a drop and shake for CLASSIC ones. Each stop chain sets that reel's entry
 * in reelsEndMovementFlags, and once all are set animationEnd stops the spin sound, pops oversized
 * symbols and calls onAnimationEnd. Tween ids carry the reel index into completion handlers, and
 * Construct must run before any spin.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MelriRia;

public class SpinAnimator : MonoBehaviour, ISpinAnimator
{
    #region Fields

    /// <summary>
    /// Raised once per reel by the normal-mode stop sequence, after the reel's strip is reset, with
    /// the reel index.
    /// </summary>
    public event reelAnimationEndDelegate onReelAnimationEnded;

    /// <summary>
    /// Called for each of the first reelLengths symbols of a reel when its normal-mode drop
    /// completes; skipped while null.
    /// </summary>
    public Action<Symbol> onSymbolStoppedOnReel { get; set; }

    /// <summary>
    /// Invoked directly by animationEnd without a null check, so it needs to be assigned before any
    /// spin can finish.
    /// </summary>
    public Action onAnimationEnd { get; set; }

    //variables calculated from later defined values       
    private ReelSystem reelSystem;
    /// <summary>
    /// World positions of each reel's first symbol, captured once in Construct;
    /// moveSymbolsToProperPosition measures how far to pull a reel down against these.
    /// </summary>
    private Vector3[] topSymbolsPosition;
    /// <summary>
    /// Per-reel chain of the eased start and the linear spin; stays null for a reel until it first
    /// animates, which currentReelCanBeStopped relies on.
    /// </summary>
    public GoTweenChain[] tweensForContinuousMovement;
    /// <summary>
    /// Per-reel stop chains, rebuilt each time a reel's linear spin reaches its end.
    /// </summary>
    private GoTweenChain[] tweensForEndMovement;
    /// <summary>
    /// One flag per reel, true once its stop sequence has finished or the reel was skipped for this
    /// spin; animationEnd runs only when all are true.
    /// </summary>
    private bool[] reelsEndMovementFlags;

    /// <summary>
    /// Handle of the looped spin sound while it plays, and null otherwise, so the sound is stopped
    /// at most once per spin.
    /// </summary>
    private AudioSource reelSpinSound;

    //total amount of time eased in motion takes
    private const float k_TOTAL_MOVEMENT_TIME_FOR_EASE_IN_TWEEN = 0.15f;
    /// <summary>
    /// Default and upper bound, in seconds, for the time the linear spin takes to travel one symbol
    /// height.
    /// </summary>
    private const float k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT = 0.075f;

    /// <summary>
    /// Per-symbol travel time for the current spin after clamping and the speed factor; it also
    /// sets the duration of the stop drops.
    /// </summary>
    private float n_TimeToCoverSingleSymbolLengthInContinuousMovement;

    private MachineTableDimensions machineDimensions;
    private String resourceRequestTag;
    private bool hasReelSpinSound;
    private MachineType machineType;
    //check if the graphics are being animated
    public bool f_isAnimatingSpin { get; private set; }
    private SPIN_SPEED_SETTINGS e_speedSpin;
    private MachineSettings machineSettings;
    /// <summary>
    /// Gates startFinalReelMovement: while false, reels reaching the end of their linear spin build
    /// no stop chain, so their end flags are not set there.
    /// </summary>
    public bool gotSpinResults = true;
	/// <summary>
	/// Result of the prior spin; reels compare it with the current one to decide whether to animate
	/// and how to modify themselves first.
	/// </summary>
	private ISpinResult m_previousSpinResult;
	private ISpinResult m_currentSpinResult;

	/// <summary>
	/// Latest linear spin tween of each reel, kept apart from the chain that holds it.
	/// </summary>
	public GoTween[] m_ActiveReelTween;
    #endregion

    #region Public Methods

    /// <summary>
    /// Caches settings and allocates every per-reel array with one slot per column, then records
    /// the top symbol positions. Because that reads reelsList entries 0 to columns minus one, the
    /// reel system must already hold that many reels, each with at least one symbol.
    /// </summary>
    public void Construct(ReelSystem reelSystem, MachineSettings machineSettings)
    {
        //get tag for acquiring resources like audio
        resourceRequestTag = machineSettings.MACHINE_TAG;
        //how many symbols are shown on single row
        machineDimensions = machineSettings.GetMachineTableDimensions();
        hasReelSpinSound = machineSettings.HAS_REAL_SPIN_SOUND;
        machineType = machineSettings.MACHINE_TYPE;
        this.machineSettings = machineSettings; 
        int reelCount = machineDimensions.numOfColumns;
        topSymbolsPosition = new Vector3[reelCount];
        //store tweens for change reel positions & eased in Tweens for motions
        tweensForContinuousMovement = new GoTweenChain[reelCount];
        tweensForEndMovement = new GoTweenChain[reelCount];
        //flags that check if respective animations have finished
        reelsEndMovementFlags = new bool[reelCount];

        //reference to mono behaviourr
        this.reelSystem = reelSystem;

        updateActualTopSymbolPosition();
        resetFalgsForStopSpin();
        f_isAnimatingSpin = false;
        e_speedSpin = SPIN_SPEED_SETTINGS.DEFAULT;
		m_ActiveReelTween = new GoTween[reelSystem.reelsList.Count];
    }

    static Action<AbstractGoTween> clg;
    /// <summary>
    /// Records the speed, loads the result into the reel system and marks the spin as running
    /// before the reel loop starts.
    /// </summary>
    public void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
    {
        e_speedSpin = speed;
        reelSystem.loadSpin(spinResult);
        f_isAnimatingSpin = true;
		m_currentSpinResult = spinResult;
        StartCoroutine(startSpinAnimation());
		// StartCoroutine runs startSpinAnimation up to its first yield before returning, so the
		// reel loop has already compared against the old previous result when this line replaces
		// it for the next spin.
		m_previousSpinResult = spinResult;
    }

    /// <summary>
    /// True only while a spin is running and this reel's linear chain is still playing.
    /// </summary>
    public bool CanStopReelAnimation(int reelIndex)
    {
        return f_isAnimatingSpin && currentReelCanBeStopped(reelIndex);
    }

    public bool IsAnimatingSpin()
    {
        return f_isAnimatingSpin;
    }

    public int getStartingScatterBuildupReelIndex()
    {
        return reelSystem.getScatterBuildupStartingReel();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Seeds the previous result from the initial result set only when no spin has stored one yet,
    /// giving the first spin something to compare against; later calls change nothing.
    /// </summary>
    public void handleInitialresultSetData(ResultSet resultSet)
    {
        if (m_previousSpinResult == null)
        {
            m_previousSpinResult = new SpinResult(resultSet);
        }
    }

    private void updateActualTopSymbolPosition()
    {
        for (var i = 0; i < topSymbolsPosition.Length; i++)
        {
            // Reads symbol 0 of each reel in world space, so every reel needs at least one symbol
            // at this point.
            topSymbolsPosition[i] = reelSystem.reelsList[i].symbolList[0].gameObject.transform.position;
        }
    }

    //reset comp insert symbol flags
    private void resetFalgsForStopSpin()
    {
        for (var i = 0; i < reelsEndMovementFlags.Length; i++)
        {
            resetReelFalgForStopSpin(i);
        }
    }

    //reset reel flag for next animation
    private void resetReelFalgForStopSpin(int reelIndex)
    {
        reelsEndMovementFlags[reelIndex] = false;
    }

    //called after animation has ended
    private void animationEnd()
    {
        f_isAnimatingSpin = false;
        if (machineSettings.data.specialEffects.reelAnimationSettings.resetReelPositionOnSpinEnd)
        {
            reelSystem.ResetReelsPosition();
        }
        //put oversized symbols in different z axis position
        if (machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopInResult)
        {
            foreach (Reel reel in reelSystem.reelsList)
            {
                foreach (Symbol symbol in reel.symbolList)
                {
                    // Shifts each oversized symbol along negative z by the pop distance; the break
                    // stops a symbol that matches several identifiers from being moved more than
                    // once.
                    foreach (OddsData.SYMBOLS oversizedsymbol in
                             machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig
                                            .overSizedSymbolsIdentifiers)
                    {
                        if (symbol.dimensions.IsOfType(oversizedsymbol))
                        {
                            symbol.transform.position +=
                                new Vector3(0, 0,
                                            -machineSettings.SpecialEffects.reelAnimationSettings
                                                            .overSizedSymbolsConfig.overSizedSymbolsPopDistance);
                            break;
                        }
                    }
                }
            }
        }
        // Stops the loop here when onReelFinishAnimation has not already done so.
        stopReelSpinSound();
        //start any follow up animations on game window
        onAnimationEnd();
    }

    private void stopReelSpinSound()
    {
        if (reelSpinSound != null)
        {
            SoundManager.sharedManager().StopEffectLooped(reelSpinSound);
            reelSpinSound = null;
        }
    }

    //check if all reels have finished animation
    private bool allReelsHaveFinishedAnimation()
    {
        bool haveFinishedAnimation = true;
        for (int i = 0; i < this.reelsEndMovementFlags.Length; i++)
        {
            if (reelsEndMovementFlags[i] == false)
            {
                haveFinishedAnimation = false;
            }
        }
        return haveFinishedAnimation;
    }

   
    //start normal spin animation for a single reel
    private IEnumerator startSpinAnimation()
    {
        bool isAnyReelAnimated = false;
        reelSystem.resetScatterBuildupStartingReel();
        if (machineSettings.data.specialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopInResult)
        {
            // Runs under the same setting that makes animationEnd shift oversized symbols along z.
            reelSystem.ResetReelsPosition();
        }
        if (hasReelSpinSound)
        {
            // Keeps the looped sound's handle so stopReelSpinSound can end it later.
            reelSpinSound = SoundManager.sharedManager().PlayEffectLooped(ResourceManager.sharedManager.LoadSound("reel_spin_sound", resourceRequestTag));
        }
        // Must run before the chains are built, since setContinuousMotionForReel reads the
        // resulting per-symbol time.
        setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement();

        for (int reelIndex = 0; reelIndex < tweensForContinuousMovement.Length; reelIndex++)
        {
            if (!reelSystem.reelsList[reelIndex].shouldAnimateReel(reelIndex, m_previousSpinResult, m_currentSpinResult))
            {
                reelsEndMovementFlags[reelIndex] = true;
                reelSystem.populateStrip(reelIndex, 0);
                continue;
            }
            isAnyReelAnimated = true;
            reelSystem.reelsList[reelIndex].modifyReelBeforeAnimation(m_previousSpinResult, m_currentSpinResult);
            reelSystem.populateStrip(reelIndex, reelSystem.getPopulatedSymbolsForReel(reelIndex));
            resetReelFalgForStopSpin(reelIndex);
            tweenForContinuousReelMovement(reelIndex);
        }

        // With nothing animating, no tween callback would ever end the spin, so it ends here after
        // one frame.
        if (!isAnyReelAnimated)
        {
            yield return null;
            animationEnd();
        }
        yield return null;

    }

    //perform a continuous cyclic vertical movement on a reel
    private void tweenForContinuousReelMovement(int reelIndex)
    {
        tweensForContinuousMovement[reelIndex] = new GoTweenChain();

        GoTween tweenForReelCircularSpin = setEaseInTweenForReel(reelIndex);
        //first ease in
        tweensForContinuousMovement[reelIndex].append(tweenForReelCircularSpin);
        //next linear move
        tweenForReelCircularSpin = setContinuousMotionForReel(reelIndex);
		m_ActiveReelTween[reelIndex] = tweenForReelCircularSpin;
        tweensForContinuousMovement[reelIndex].append(tweenForReelCircularSpin);

        tweensForContinuousMovement[reelIndex].play();
    }

    /// <summary>
    /// set time taken for a single symbol height to be covered in animation.
    /// </summary>
    private void setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement()
    {
        float movementTimeForSingleSymbolHeight;
        if (machineSettings.data.reelSpinDurationPerSymbol < 0.025f ||
            machineSettings.data.reelSpinDurationPerSymbol > k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT)
        {
            LogManager.sharedManager.LogWarnning(
                "reel symbol speed in milliseconds is higher or lower than usual, check machine settings, using default speed");
            movementTimeForSingleSymbolHeight = k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT;
        }
        else
        {
            movementTimeForSingleSymbolHeight = machineSettings.data.reelSpinDurationPerSymbol;
        }
        float speedFactor = ((e_speedSpin == SPIN_SPEED_SETTINGS.QUICK)
                                  ? 0.5f
                                  : 1f);
        n_TimeToCoverSingleSymbolLengthInContinuousMovement = movementTimeForSingleSymbolHeight*speedFactor;
    }

    //ease in motion for a reel till constant acceleration is reached
    private GoTween setEaseInTweenForReel(int reelIndex)
    {

        // Relative local move down one unscaled symbol height over 0.15 seconds with SineIn, so
        // the reel accelerates into the linear phase.
        Vector3 to = new Vector3(0, -reelSystem.symbolHeightUnscaled, 0);
        PositionTweenProperty positionMoveProperty = new PositionTweenProperty(to, true, true);

        GoTweenConfig config = new GoTweenConfig();
        config.addTweenProperty(positionMoveProperty);
        config.setEaseType(GoEaseType.SineIn);

        GoTween tweenForReelCircularSpin = new GoTween(reelSystem.reelsList[reelIndex].gameObject.transform,
            k_TOTAL_MOVEMENT_TIME_FOR_EASE_IN_TWEEN, config, null);
        return tweenForReelCircularSpin;
    }

    /// <summary>
    /// Builds, without playing it, a linear relative move of half a symbol height whose sign
    /// follows direction, tagged with the reel index.
    /// </summary>
    private GoTween setEaseInTweenForReelStart(int reelIndex, int direction, float duration)
    {

        Vector3 to = new Vector3(0, direction * reelSystem.symbolHeightUnscaled / 2, 0);
        PositionTweenProperty positionMoveProperty = new PositionTweenProperty(to, true, true);

        GoTweenConfig config = new GoTweenConfig();
        config.addTweenProperty(positionMoveProperty);
        config.setEaseType(GoEaseType.Linear);	
        config.id = reelIndex;

        GoTween tweenForReelCircularSpin = new GoTween(reelSystem.reelsList[reelIndex].gameObject.transform,
            duration, config, null);

        return tweenForReelCircularSpin;
    }
 

    //perform a continuous vertical upward movement for reel
    private GoTween setContinuousMotionForReel(int reelIndex)
    {
        // Travel in symbols is the populated count minus one more than the visible rows. Example:
        // 20 populated symbols and 3 rows give 16 symbols; at 0.075 seconds each, the tween drops
        // 16 heights over 1.2 seconds.
        int numberOfSymbols = reelSystem.getPopulatedSymbolsForReel(reelIndex) - (machineDimensions.numOfRows + 1);
        float offsetLength = this.reelSystem.symbolHeightUnscaled*numberOfSymbols;

		PositionTweenProperty positionMoveProperty = new PositionTweenProperty(new Vector3 (0, -offsetLength, 0), true, true);
        GoTweenConfig config = new GoTweenConfig();
        config.addTweenProperty(positionMoveProperty);
        // The id lets the begin and complete handlers below find the reel through c.id.
        config.id = reelIndex;
        GoTween tweenForReelContinuousMovement;

        float reelSpinDuration = numberOfSymbols*n_TimeToCoverSingleSymbolLengthInContinuousMovement;

        tweenForReelContinuousMovement =
            new GoTween(reelSystem.reelsList[reelIndex].gameObject.transform, reelSpinDuration, config, null);
        if (machineSettings.SpecialEffects.reelAnimationSettings.motionBlur)
        {
            // With motion blur, completion restores the tint and scale that the begin handler set
            // on the strip graphics, then hands over to the stop sequence.
            tweenForReelContinuousMovement.setOnCompleteHandler(c =>
            {
                for (int i = 0; i < reelSystem.reelsList[c.id].stripList.Count; i++)
                {
                    reelSystem.reelsList[c.id].stripList[i].graphicsNode.color = new Color(0, 0, 1, 1);
                    reelSystem.reelsList[c.id].stripList[i].graphicsNode.scale = new Vector3(1, 1, 1);
                }
                onReelContinuousAnimationEnd(reelIndex);
            });

        }
        else
        {
            tweenForReelContinuousMovement.setOnCompleteHandler(c =>
            {
                onReelContinuousAnimationEnd(reelIndex);
            });
        }
        if (machineSettings.SpecialEffects.reelAnimationSettings.motionBlur)
        {
            // Tints the strip graphics and stretches them to 1.5 times their height while the
            // linear spin runs.
            tweenForReelContinuousMovement.setOnBeginHandler(_t =>
            {
                for (int i = 0; i < reelSystem.reelsList[_t.id].stripList.Count; i++)
                {
                    reelSystem.reelsList[_t.id].stripList[i].graphicsNode.color = new Color(0, 0.5f, 1, 1);
                    reelSystem.reelsList[_t.id].stripList[i].graphicsNode.scale = new Vector3(1, 1.5f, 1);
                }
            });
        }
        return tweenForReelContinuousMovement;
    }

    //call back to be invoked after circular reel movement completed
    private void onReelContinuousAnimationEnd(int reelIndex)
    {     
        startFinalReelMovement(reelIndex);
    }


    /// <summary>
    /// Picks the stop sequence by machine type only when results are in; other machine types and
    /// the false case build no chain. The reel is told its movement stopped either way.
    /// </summary>
    private void startFinalReelMovement(int reelIndex)
    {
        if (gotSpinResults)
        {
            if (machineType == MachineType.SPIN    
                || machineType == MachineType.COMPOSITE)
            {
                stopNormalSpinAnimation(reelIndex);
            }
            else if (machineType == MachineType.CLASSIC)
            {
                stopClassicalSpinAnimation(reelIndex);
            }
        }
        reelSystem.reelsList[reelIndex].onReelMovementStop();
    }

    //stop animation in normal mode
    private void stopNormalSpinAnimation(int reelIndex)
    {
        MachineTableDimensions machineDimensions = this.machineDimensions;
        tweensForEndMovement[reelIndex] = new GoTweenChain();

        // Example: 3 rows of unscaled height 100 give a 300-unit drop lasting three times the
        // per-symbol time.
        var distanceForOutOfScreenMovement = reelSystem.symbolHeightUnscaled*machineDimensions.numOfRows;
        PositionTweenProperty positionMoveProperty = new PositionTweenProperty(new Vector3 (0, -distanceForOutOfScreenMovement, 0), true, true);
        GoTweenConfig outOfScreenConfig = new GoTweenConfig();
        outOfScreenConfig.addTweenProperty(positionMoveProperty);
        outOfScreenConfig.id = reelIndex;

        float symbolLengthForReelAnimation = machineSettings.SpecialEffects.reelAnimationSettings.tweenDownSymbolLength;
        PositionTweenProperty theDownPositionTweenProperty = new PositionTweenProperty(new Vector3 (0, -reelSystem.symbolHeightUnscaled*symbolLengthForReelAnimation, 0), true, true);
        GoTweenConfig config = new GoTweenConfig();
        config.addTweenProperty(theDownPositionTweenProperty);
        config.setEaseType(GoEaseType.SineOut);
        config.id = reelIndex;

        float symbolLengthForReelAnimationUp = machineSettings.SpecialEffects.reelAnimationSettings.tweenUpSymbolLength;
        PositionTweenProperty upTo = new PositionTweenProperty(new Vector3 (0, reelSystem.symbolHeightUnscaled*symbolLengthForReelAnimationUp, 0), true, true);
        GoTweenConfig upTweenConfig = new GoTweenConfig();
        upTweenConfig.addTweenProperty(upTo);
        upTweenConfig.id = reelIndex;

        Transform transform = reelSystem.reelsList[reelIndex].gameObject.transform;
        //tweens for chain animation

        GoTween hideSymbols = new GoTween(transform, n_TimeToCoverSingleSymbolLengthInContinuousMovement *machineDimensions.numOfRows,
                                          outOfScreenConfig, 
										c =>
                                          {
                                              playReelStopSound();
                                              if (onSymbolStoppedOnReel != null)
                                              {
                                                  // Reports the first reelLengths[c.id] symbols of the
                                                  // reel in list order, right after the stop sound is
                                                  // played.
                                                  for (int i = machineDimensions.reelLengths[c.id], j = 0; j < i ; j++)
                                                  {
                                                      Symbol symbol = reelSystem.reelsList[c.id].symbolList[j];
                                                      onSymbolStoppedOnReel(symbol);
                                                  }
                                              }
                                          });
        GoTween tweenDown = new GoTween(transform, machineSettings.SpecialEffects.reelAnimationSettings.reelStopTweenPositionDownDuration, config, null);
        GoTween tweenUp = new GoTween(transform, machineSettings.SpecialEffects.reelAnimationSettings.reelStopTweenPositionUpDuration, upTweenConfig, null);
        tweensForEndMovement[reelIndex].append(hideSymbols);
        tweensForEndMovement[reelIndex].append(tweenDown);
        tweensForEndMovement[reelIndex].append(tweenUp);

        // Tracks whichever tween ends the chain so the finish handler is attached to it.
        AbstractGoTween up = tweenUp;
        if (machineSettings.SpecialEffects.reelAnimationSettings.shakeReelsConfiguration.shakeReelsOnStop)
        {
            float downTweenDuration = machineSettings.SpecialEffects.reelAnimationSettings.shakeReelsConfiguration.downTweenDuration;
            float downTweenSymbolLength = machineSettings.SpecialEffects.reelAnimationSettings.shakeReelsConfiguration.downTweenSymbolLength;
            GoTween shakeDownTween = transform.localPositionTo(downTweenDuration, new Vector3(0, -reelSystem.symbolHeightUnscaled * downTweenSymbolLength, 0), true);
            shakeDownTween.easeType = GoEaseType.QuadInOut;
            tweensForEndMovement[reelIndex].append(shakeDownTween);

            // A small fixed rebound of 2% of a symbol height over 0.05 seconds.
            GoTween shakeUpTween = transform.localPositionTo(0.05f, new Vector3(0, reelSystem.symbolHeightUnscaled * 0.02f, 0), true);
            shakeUpTween.easeType = GoEaseType.QuadInOut;
            tweensForEndMovement[reelIndex].append(shakeUpTween);
            // The finish handler reads c.id, so this last tween needs the reel index; the
            // shake-down tween is not last and is given none.
            shakeUpTween.id = reelIndex;
            up = shakeUpTween;
        }
        //animate oversized complete symbols
        if (machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopInResult)
        {

            // Pops oversized symbols along negative z when the overshoot begins, as animationEnd
            // does; the break keeps a symbol from being shifted twice.
            tweenDown.setOnBeginHandler(_t =>
            {
                foreach (var symbol in reelSystem.reelsList[_t.id].symbolList)
                {
                    foreach (OddsData.SYMBOLS oversizedsymbol in
                             machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig
                                            .overSizedSymbolsIdentifiers)
                    {
                        if (symbol.dimensions.IsOfType(oversizedsymbol))
                        {
                            symbol.transform.position +=
                                new Vector3(0, 0,
                                            -machineSettings.SpecialEffects.reelAnimationSettings
                                                            .overSizedSymbolsConfig.overSizedSymbolsPopDistance);
                            break;
                        }
                    }
                }
            });
        }
        up.setOnCompleteHandler(c =>
                                {
                                    onReelFinishAnimation(c.id);
                                });

        // A relative move of zero changes nothing, so the tween built from this config only waits.
        PositionTweenProperty positionReset = new PositionTweenProperty(new Vector3 (0, 0, 0), true, true);
        GoTweenConfig resetPositionTweenConfig = new GoTweenConfig();
        resetPositionTweenConfig.addTweenProperty(positionReset);
        resetPositionTweenConfig.id = reelIndex;

        // Its duration is read after every append, so it covers the whole chain including any
        // shake; its callback resets the reel's strip and notifies listeners with the index.
        GoTween cleanGo = new GoTween(transform, this.tweensForEndMovement[reelIndex].duration, resetPositionTweenConfig, c=>
            {
                reelSystem.reelsList[c.id].resetStrip();
                if (onReelAnimationEnded != null)
                {
                    onReelAnimationEnded(c.id);
                }
            });

        tweensForEndMovement[reelIndex].play();
        Go.addTween(cleanGo);
    }

    //method to stop the animation in classical mode
    private void stopClassicalSpinAnimation(int reelIndex)
    {
        //variable to maintain a time gap between tweens
        float timeGap = 0.2f;
        MachineTableDimensions machineDimensions = this.machineDimensions;

        tweensForEndMovement[reelIndex] = new GoTweenChain();
		// Holds a duration in seconds, the drop time plus the shake gap, used by the finishing
		// timer.
		var distanceForOutOfScreenMovementHide = n_TimeToCoverSingleSymbolLengthInContinuousMovement * machineDimensions.numOfRows + timeGap;
		PositionTweenProperty heightAdjustmentProperty = new PositionTweenProperty(new Vector3(0,0,0), true, true);
        GoTweenConfig tweenConfigHeightAdjustment = new GoTweenConfig();
		tweenConfigHeightAdjustment.addTweenProperty(heightAdjustmentProperty);
        tweenConfigHeightAdjustment.id = reelIndex;
		GoTween tweenForHeightAdjustment = new GoTween(reelSystem.reelsList[reelIndex].gameObject.transform, distanceForOutOfScreenMovementHide, tweenConfigHeightAdjustment, c =>
		{
			onReelFinishAnimation(c.id);
			reelSystem.reelsList[c.id].resetStrip();
		});

        //instantiate tweens
		GoTween tweenForAnimationToClose = new GoTween(reelSystem.reelsList[reelIndex].gameObject.transform, n_TimeToCoverSingleSymbolLengthInContinuousMovement*machineDimensions.numOfRows, tweenConfigHeightAdjustment, c =>
		{ 
			playReelStopSound();
		});
			
		var distanceForOutOfScreenMovement = reelSystem.symbolHeight*machineDimensions.numOfRows;
		PositionTweenProperty downTweeingPosition = new PositionTweenProperty(new Vector3 (0, -distanceForOutOfScreenMovement, 0), true, true);
		GoTweenConfig outOfScreenConfig = new GoTweenConfig();
		outOfScreenConfig.addTweenProperty(downTweeingPosition);
        outOfScreenConfig.id = reelIndex;
		GoTween tweenForDownWardSymbolMovement = new GoTween(reelSystem.reelsList[reelIndex].gameObject.transform, n_TimeToCoverSingleSymbolLengthInContinuousMovement*machineDimensions.numOfRows, outOfScreenConfig, c =>
		{ 
		});

		GoTweenConfig tweenConfigSymbolShaking = new GoTweenConfig();
		tweenConfigSymbolShaking.setEaseType(GoEaseType.Linear);
		// Vertical shake of magnitude 5, lasting the time gap.
		ShakeTweenProperty positionShakeProperty = new ShakeTweenProperty(new Vector3(0, 5, 0), GoShakeType.Position, 1, false);
		tweenConfigSymbolShaking.addTweenProperty(positionShakeProperty);
		GoTween tweenForSymbolPartialShaking = new GoTween(reelSystem.reelsList[reelIndex].gameObject.transform, timeGap, tweenConfigSymbolShaking, null);

			
        tweensForEndMovement[reelIndex].append(tweenForDownWardSymbolMovement);
        tweensForEndMovement[reelIndex].append(tweenForSymbolPartialShaking);
        tweensForEndMovement[reelIndex].play();

        Go.addTween(tweenForHeightAdjustment);
        Go.addTween(tweenForAnimationToClose);
    }

    private void onReelFinishAnimation(int reelIndex)
    {
		// The looped spin sound stops when the second to last reel finishes, or else when the spin
		// animation ends. The check needs at least two reels to match any index.
		if (reelIndex == reelSystem.reelsList.Count - 2 && hasReelSpinSound)
        {
			stopReelSpinSound();
        }
        // The flag is set before the check below so the reel that just finished counts itself.
        this.reelsEndMovementFlags[reelIndex] = true;
        if (allReelsHaveFinishedAnimation())
        {
            // In classic mode every tween still targeting any reel transform is killed before the
            // spin ends.
            if (machineType == MachineType.CLASSIC)
            {
                foreach (var reel in reelSystem.reelsList)
                {
                    Go.killAllTweensWithTarget(reel.gameObject.transform);
                }
            }
            animationEnd();
        }
    }

    private void resetAllStrips()
    {
        foreach (var reel in reelSystem.reelsList)
        {
            reel.resetStrip();
        }
    }

    #endregion

    //stop current spin as animation has come to end. Called same time as new result is loaded.
    public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {

        if (currentReelCanBeStopped(reelIndex))
        {
            stopCurrentReel(reelIndex);
            // Captured before insertVisibleSymbolsInProperPosition overwrites strip slots.
            Symbol[] currentVisibleSymbols = captureCurrentSymbolsVisibleOnReel(reelIndex, currentFirstVisibleSymbolOnReel);
            insertVisibleSymbolsInProperPosition(reelIndex, currentVisibleSymbols);
			moveSymbolsToProperPosition (reelIndex, currentFirstVisibleSymbolOnReel);

        }
		else
		{
			return;

		}

    }

	/// <summary>
	/// Uses its own bounds, 0.05 to 0.075 seconds with 0.075 as fallback, and no QUICK factor. The
	/// duration scales with the gap in symbol heights; a gap of 2.5 heights at 0.06 seconds each
	/// takes 0.15 seconds. On completion it calls complete on the reel's stored spin chain.
	/// </summary>
	private void moveSymbolsToProperPosition(int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
		float movementTimeForSingleSymbolHeight;
		if (machineSettings.data.reelSpinDurationPerSymbol < 0.05f ||
			machineSettings.data.reelSpinDurationPerSymbol > k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT)
		{
			
			movementTimeForSingleSymbolHeight = k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT;
		}
		else
		{
			movementTimeForSingleSymbolHeight = machineSettings.data.reelSpinDurationPerSymbol;
		}
		Vector3 leastSymbolPosition =  reelSystem.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel].transform.position;
		// Only the vertical gap counts, taken as an absolute value, so the move is always
		// downward.
		float distanceToMove = Math.Abs(leastSymbolPosition.y - topSymbolsPosition[reelIndex].y);
		Vector3 to = new Vector3(0, -distanceToMove, 0);
		PositionTweenProperty positionMoveProperty = new PositionTweenProperty(to, true, true);
		GoTweenConfig config = new GoTweenConfig();
		config.addTweenProperty(positionMoveProperty);
		config.id = reelIndex;

		float movementDuration = (distanceToMove / reelSystem.symbolHeight) * movementTimeForSingleSymbolHeight;

		GoTween tween = new GoTween(reelSystem.reelsList[reelIndex].gameObject.transform, movementDuration, config, (c) =>
			{
				moveReelToEndOfContinuousMovement(reelIndex);
			}
		);

		Go.addTween(tween);

	}

	/// <summary>
	/// Pauses and then destroys the reel's spin chain so the linear spin stops advancing; the chain
	/// object stays in the array.
	/// </summary>
	private void stopCurrentReel(int reelIndex)
	{
		tweensForContinuousMovement[reelIndex].pause();
		tweensForContinuousMovement[reelIndex].destroy();
	}

	/// <summary>
	/// Copies references to the numOfRows strip entries starting at
	/// currentFirstVisibleSymbolOnReel; that index plus rows minus one must lie inside stripList.
	/// </summary>
	private Symbol[] captureCurrentSymbolsVisibleOnReel(int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
		Symbol[] currentVisibleSymbols = new Symbol[machineDimensions.numOfRows];

		for (int i = 0; i < machineDimensions.numOfRows; i++)
		{
			currentVisibleSymbols[i] = reelSystem.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel + i];
		}
		return currentVisibleSymbols;
	}

	private void moveReelToEndOfContinuousMovement(int reelIndex)
	{
		tweensForContinuousMovement[reelIndex].complete();
	}

	/// <summary>
	/// Writes each captured symbol into a strip slot past the rows plus an offset. offsetRows is
	/// the tallest symbol height minus one, at least 1; 3 rows and a tallest height of 3 give
	/// offset 2 and target slots 5, 6 and 7. A captured symbol's animation object is moved to the
	/// target's x and y, keeping its own z.
	/// </summary>
	private void insertVisibleSymbolsInProperPosition(int reelIndex, Symbol[] currentVisibleSymbols)
	{
        int offsetRows = Math.Max((machineSettings.HEIGHT_CONFIGURATION.getMaxSymbolHeight() - 1), 1);
		for (var i = 0; i < currentVisibleSymbols.Length; i++)
		{
			Symbol symbolToBeChanged = reelSystem.reelsList[reelIndex].stripList[machineDimensions.numOfRows + i + offsetRows];
			Symbol moveToSymbol = currentVisibleSymbols[i];
			
			int symbolType = moveToSymbol.symbolIndex;
			
			List<String> definition = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames( ( OddsData.SYMBOLS ) symbolType, moveToSymbol.dimensions.itemIdentifier);

			if (moveToSymbol.animatedSymbol != null && moveToSymbol.animatedSymbol.AnimationGameObject != null)
			{
				moveToSymbol.animatedSymbol.AnimationGameObject.transform.position = new Vector3(symbolToBeChanged.transform.position.x, symbolToBeChanged.transform.position.y, moveToSymbol.animatedSymbol.AnimationGameObject.transform.position.z);
			}
			symbolToBeChanged.setSymbol(symbolType, definition, machineSettings.HEIGHT_CONFIGURATION);
		}
	}

	/// <summary>
	/// False before a reel's first spin, while its chain is null, and once that chain is no longer
	/// running.
	/// </summary>
	private bool currentReelCanBeStopped(int reelIndex)
	{
		return tweensForContinuousMovement[reelIndex] != null && tweensForContinuousMovement[reelIndex].state == GoTweenState.Running;
	}

	private void playReelStopSound()
	{
		// Passes a blocking interval of 0.2 seconds at DEFAULT speed and 0.1 otherwise, under the
		// key stopReel.
		float soundStopDuration = e_speedSpin.Equals(SPIN_SPEED_SETTINGS.DEFAULT) ? (0.2f) : (0.1f);
		SoundManager.sharedManager().playEffectAndBlockForInterval(ResourceManager.sharedManager.LoadSound("reelstopsound1", resourceRequestTag), "stopReel", soundStopDuration);
	}
}
