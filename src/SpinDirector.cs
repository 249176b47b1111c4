/*
 * Drives one slot-machine spin from its start to the end of its win display, as a Unity
 * MonoBehaviour. Construct wires it to a spin animator, a line animator and a reel system, and
 * builds the list of side-experience directors from the machine settings; startSpin then hands
 * each result to beginSpin, which starts the reel animation. When the spin animator reports that
 * its animation has ended, onSpinAnimationEnd starts a win-display coroutine chosen by machine
 * type, which fires onWinCallBack for each line and special win and raises onSpinEnd once through
 * EndSpin. Between steps the coroutine stops at named pause spots, where listeners told through
 * onPauseSpotEnter can hold it by calling Pause with a key and release it with Continue.
 * Side-experience wins are gathered per SideExperienceWinPosition and emptied as each position is
 * shown, and the spin-type coroutine ends by cycling the winning lines until the next startSpin
 * stops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Construct must run before any other member, since every path reads machineSettings, the
/// animators or the eight side-experience lists that Construct creates.
/// </summary>
public class SpinDirector : MonoBehaviour
{

    /// <summary>
    /// Raised with the current result once per spin: in the classic path before its display
    /// coroutine starts, and in the spin path after the DISPLAY_WIN_START pause spot.
    /// </summary>
    public delegate void DisplaySpinResultCallBack(ISpinResult spinResult);
    public event DisplaySpinResultCallBack displaySpinResultCallBack;

    public delegate void OnSpinAnimationEnd();
    /// <summary>
    /// Raised first in onSpinAnimationEnd, before any win display starts, and only when it has
    /// subscribers.
    /// </summary>
    public event OnSpinAnimationEnd spinAnimationEnd;

    public delegate void spinEndCallback(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed);
    /// <summary>
    /// Raised only from EndSpinRoutine or oldEndSpin, behind the spinEnded guard, so it fires at
    /// most once between two startSpin calls; it carries the speed passed to beginSpin even when an
    /// override was used for the animation.
    /// </summary>
    public event spinEndCallback onSpinEnd;

    public delegate void spinStartCallback(ISpinResult spinResult);
    /// <summary>
    /// Raised in beginSpin after the previous spin's side-experience wins are cleared and
    /// spinResult is set, but before the reels and the spin animator start.
    /// </summary>
    public event spinStartCallback onSpinStart;

    public delegate void StopSpinCanBePerformed();
    /// <summary>
    /// Raised right after spinAnimator.animateSpin returns, when it has subscribers.
    /// </summary>
    public event StopSpinCanBePerformed onStopSpinCanBePerformedEvent;

    /// <summary>
    /// When this is the concrete SpinAnimator, its per-reel end event also feeds the scatter
    /// build-up logic in OnReelAnimationEnded.
    /// </summary>
    protected MelriRia.ISpinAnimator spinAnimator;
    protected ILineAnimator m_lineAnimator;
    /// <summary>
    /// Found by scanning the scene in findEntryPointsAnimator and may be null, so every use checks
    /// it first.
    /// </summary>
    protected IEntryPointsAnimator m_EntryPointsAnimations;
    protected MelriRia.ReelSystem reelSystem;

    /// <summary>
    /// Speed passed to the most recent beginSpin; getCurrentSpeed returns it unless an override is
    /// pending.
    /// </summary>
    private SPIN_SPEED_SETTINGS e_spinSpeed;
    private SPIN_SPEED_SETTINGS e_overridingSpinSpeed;
    protected ISpinResult spinResult;
    /// <summary>
    /// Index of the next line win to show in the line loops; startSpin resets it to 0, and the
    /// classic path only ever draws the line at this index.
    /// </summary>
    private int winIndex;
    /// <summary>
    /// Reset to 0 in startSpin and read in hasSpecialResultToDisplay, where it makes that check
    /// true whenever the result has any special win.
    /// </summary>
    private int specialWinIndex;
    /// <summary>
    /// Together with wasInScatter, tracks a free-spin run in handleScatterPreSpinAnimation so the
    /// scatter spin animation skips the first free spin and plays once more after the last.
    /// </summary>
    private bool isFirstScatter = true;
    /// <summary>
    /// True while currentPauseKeys holds any key; PauseRoutine and the special-win loops poll it.
    /// </summary>
    private bool wasPaused;
    protected bool spinEnded;
    
    /// <summary>
    /// Called with the spot's position each time PauseSpot is reached while not paused; a listener
    /// can call Pause from inside it to hold the sequence at that spot.
    /// </summary>
    public System.Action<ePauseSpotPosition> onPauseSpotEnter;

    private DirectorDisplayBehaviour displayBehaviour;
    private bool isDisplayingFlyingSack;
    /// <summary>
    /// Set when the line loop begins and cleared only by startSpin.
    /// </summary>
    private bool isDisplayingLines;
    /// <summary>
    /// True from the start of line drawing in displayWinCoroutine until just before the line loop
    /// starts.
    /// </summary>
    private bool isDisplayingWins;

    /// <summary>
    /// Extra wait, in seconds, after a losing classic spin when the behaviour asks for a delayed
    /// loss or auto-spin.
    /// </summary>
    private const float delayLoseTime = 0.5f;

    protected bool isAutoSpinOn = false;

    /// <summary>
    /// Handle of the display coroutine started by onSpinAnimationEnd, used by startSpin and
    /// StopWinCoroutine to stop it.
    /// </summary>
    private IEnumerator runningWinCoroutine = null;
    public delegate void winCallBack(IWin win);
    
    public event winCallBack onWinCallBack;
    /// <summary>
    /// Set by StopReelMovement and cleared by startSpin; while set, OnReelAnimationEnded starts no
    /// new scatter build-up.
    /// </summary>
    private bool wasSpinStoppedManualy = false;
    /// <summary>
    /// Makes the next beginSpin animate at e_overridingSpinSpeed; beginSpin clears it, so an
    /// override lasts one spin.
    /// </summary>
    private bool shouldOverrideSpinSpeed = false;
    private bool wasInScatter = false;

    /// <summary>
    /// One list per win position; SumUpSideExperiencesForWinPosition fills them, and they are
    /// emptied when displayed or at the next beginSpin.
    /// </summary>
    private Dictionary<MelriRia.SideExperienceWinPosition, List<IWin>> SideExperienceWinsDictionary = new Dictionary<MelriRia.SideExperienceWinPosition, List<IWin>>();
    /// <summary>
    /// Free spins still expected: raised by each result's freeSpins and lowered once per spin in
    /// handleScatterPreSpinAnimation; displayWinCoroutine runs the free-spin end animations while
    /// it is above zero.
    /// </summary>
    private int freeSpinCounter = 0;
    private MelriRia.MachineSettings machineSettings;
    /// <summary>
    /// Number of reels that have triggered the scatter build-up this spin, reset in beginSpin and
    /// passed to the line animator.
    /// </summary>
    private int scatterBuildUp;
    private bool isInFreeSpins = false;
    private int currentFreeSpinsSum;
    private int currentFreeSpinsLeft;
    private long currentFreeSpinsWinAmount;
    /// <summary>
    /// The order of this list is the order in which directors are asked for wins, decorate line
    /// wins and are checked for disabling the end-of-spin lines.
    /// </summary>
    private List<MelriRia.ISideExperienceDirector> sideExperienceDirectors = new List<MelriRia.ISideExperienceDirector>();

    protected bool skipLineAnimation = false;

    /// <summary>
    /// Keys of every active pause; duplicates are never stored.
    /// </summary>
    private List<string> currentPauseKeys = new List<string>();
    /// <summary>
    /// Per-spin count of stops seen for each symbol type, cleared in beginSpin; the counts decide
    /// whether stop sounds and particles play.
    /// </summary>
    private Dictionary<OddsData.SYMBOLS, int> symbolStops = new Dictionary<OddsData.SYMBOLS, int>();
    private static Action<AbstractGoTween> clk;

    /// <summary>
    /// Must be called once before any spin. It subscribes to the line and spin animators, looks up
    /// the entry-points animator, creates the side-experience lists and adds one director per
    /// enabled configuration flag, in the order of the checks below.
    /// </summary>
    public void Construct(MelriRia.ISpinAnimator spinAnimator, ILineAnimator i_LineAnimator, MelriRia.ReelSystem reelSystem, MelriRia.MachineSettings machineSettings)
    {
        this.machineSettings = machineSettings;
        this.m_lineAnimator = i_LineAnimator;
        // Lines shown by the line animator come back through onLineDisplayed, which turns them
        // into IWin objects for onWinCallBack.
        m_lineAnimator.onLineShown += onLineDisplayed;

        this.m_EntryPointsAnimations = findEntryPointsAnimator();

        this.reelSystem = reelSystem;
        this.spinAnimator = spinAnimator;
        // Every position gets an empty list here; getSideExperienceWinList and
        // clearAllSideExperienceWins index the dictionary directly and would throw
        // KeyNotFoundException for a missing key.
        SideExperienceWinsDictionary.Add(MelriRia.SideExperienceWinPosition.AFTER_LINE_DISPLAY, new List<IWin>());
        SideExperienceWinsDictionary.Add(MelriRia.SideExperienceWinPosition.BEFORE_LINE_DISPLAY, new List<IWin>());
        SideExperienceWinsDictionary.Add(MelriRia.SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY, new List<IWin>());
        SideExperienceWinsDictionary.Add(MelriRia.SideExperienceWinPosition.AFTER_SCATTER_DISPLAY, new List<IWin>());
        SideExperienceWinsDictionary.Add(MelriRia.SideExperienceWinPosition.AFTER_BONUS_DISPLAY, new List<IWin>());
        SideExperienceWinsDictionary.Add(MelriRia.SideExperienceWinPosition.AT_SPIN_START, new List<IWin>());
        SideExperienceWinsDictionary.Add(MelriRia.SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY, new List<IWin>());
        SideExperienceWinsDictionary.Add(MelriRia.SideExperienceWinPosition.BEFORE_SPIN_END, new List<IWin>());
        // The reel-end event exists only on the concrete SpinAnimator, so scatter build-up is
        // wired only for it, and OnReelAnimationEnded can therefore cast spinAnimator to
        // SpinAnimator.
        if (this.spinAnimator is SpinAnimator)
        {
            ((SpinAnimator)this.spinAnimator).onReelAnimationEnded += OnReelAnimationEnded;            
        }
        // Each stopping symbol goes through the secondary-identifier handler, which forwards one
        // or more calls to onSymbolStoppedOnReel.
        this.spinAnimator.onSymbolStoppedOnReel += onSymbolStoppedOnReelWithSecondary;
        this.spinAnimator.onAnimationEnd += onSpinAnimationEnd;
        // Each enabled flag adds one director; the order of these checks fixes the order of the
        // directors list and so the order in which their wins are collected and shown.
        if (machineSettings.data.sideExperiencesConfiguration.hasScatterToStickyWildSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.ScatterToStickyWildSideExperienceDirector());
        }
        
        if (machineSettings.data.sideExperiencesConfiguration.hasWildTunesSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.WildTunesSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasTimedChallengeExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.TimedChallengeSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasNightOfTheWolfExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.NightOfTheWolfSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasTeslaCoilExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.TeslaSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.TornadoSlotsSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.PuzzleSideExperienceDirector());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.WildDragonSideExperienceDirector());
        }
        
        if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.GenieSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.SymbolSideBarSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasCoinRain)
        {
            this.sideExperienceDirectors.Add(new MelriRia.CoinRainDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds)
        {
            this.sideExperienceDirectors.Add(new MelriRia.WildExpandedSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasEnforceReelStateExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.EnforceReelStateSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.JumpingWildsSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.WildMultiplierSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.ConstReelsChangedDuringFreeSpinsSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.SelectConstReelByItemSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.MatchAnySideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasSecondStrikeSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.SecondStrikeDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.AllwaysWildSideExperienceDirector());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience)
        {
            // The respin and sticky-symbols directors take the reel system and a flag from their
            // own configuration block; the others take no arguments or only the reel system.
            this.sideExperienceDirectors.Add(new MelriRia.RespinSideExperienceDirector(reelSystem, machineSettings.data.sideExperiencesConfiguration.respinSideExperienceConfiguration.disableLinesDuringRespin));
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.SymbolSwappingSideExperienceDirector());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.SymbolsToWildSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.StickySymbolsSideExperienceDirector(reelSystem, machineSettings.data.sideExperiencesConfiguration.stickySymbolsDisableBigWin));
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolOddsScatterChangeSideExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.SymbolOddsScatterChangeSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsRewardFreeSpinsExperience)
        {
            this.sideExperienceDirectors.Add(new MelriRia.SymbolsRewardFreeSpinsSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience)
        {
            MelriRia.ConsecutiveWinsSideExperienceDirector director = new MelriRia.ConsecutiveWinsSideExperienceDirector();
            this.sideExperienceDirectors.Add(director);
        }
         if (machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience)
        {
            this.sideExperienceDirectors.Add(new WildPathSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience)
        {
    
            this.sideExperienceDirectors.Add(new FreeSpinNumberGeneratorDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience)
        {
            this.sideExperienceDirectors.Add(new OnReelsWildDirector(reelSystem));
        }    
        if (machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol){
            MelriRia.AdditionalFreeSpinsSymbolDirector director = new MelriRia.AdditionalFreeSpinsSymbolDirector();
            this.sideExperienceDirectors.Add(director);
        }
        // Unlike the other checks, this one reads the scatter configuration rather than the
        // side-experience block.
        if (machineSettings.SCATTER_CONFIGURATION.hasScatterSummaryScreen)
        {
            MelriRia.FreeSpinSummaryDirector director = new FreeSpinSummaryDirector();
            this.sideExperienceDirectors.Add(director);            
        }
        if (machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience)
        {
            this.sideExperienceDirectors.Add(new TallSymbolLockSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasDragonChiliSideExperience)
        {
            this.sideExperienceDirectors.Add(new DragonChiliDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience)
        {
            this.sideExperienceDirectors.Add(new CluedoSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.has3dReelsExperience)
        {
            this.sideExperienceDirectors.Add(new GoldenReelsDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.hasLuckyCallExperience)
        {
            this.sideExperienceDirectors.Add(new LuckyCallDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience)
        {
            this.sideExperienceDirectors.Add(new RewardFromSymbolSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience)
        {
            this.sideExperienceDirectors.Add(new WildLineWinMultiplierSideExperienceDirector());
        }
        if (machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience)
        {
            this.sideExperienceDirectors.Add(new RewardOnTriggerSideExperienceDirector());
        }       
        if (machineSettings.data.sideExperiencesConfiguration.hasRespinsLeftIndication)
        {
            this.sideExperienceDirectors.Add(new RespinsLeftDirector());
        }    
        if (machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience)
        {
            this.sideExperienceDirectors.Add(new ThundercatSideExperienceDirector());
        } 
        if (machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration.hasBunnyHopSideExperience)
        {
            this.sideExperienceDirectors.Add(new BunnyHopSideExperienceDirector());
        } 
        if(machineSettings.data.sideExperiencesConfiguration.HasFrenzyExperience){
            this.sideExperienceDirectors.Add(new FrenzyProgressiveValuesSideExperienceDirector());
        }
        if(machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions.HasHotRoadExperience){
            this.sideExperienceDirectors.Add(new HotRoadExperienceDirector());
        }
        if(machineSettings.data.sideExperiencesConfiguration.useDancingWildSideExperience){
            this.sideExperienceDirectors.Add(new DancingWildSideExperienceDirector());
        }
        if(machineSettings.data.sideExperiencesConfiguration.raccoonHoodConfiguration.hasRaccoonHoodExperience){
            this.sideExperienceDirectors.Add(new RaccoonHoodSideExperienceDirector());
        }


        // Stage data is handled last, so a challenge director, when added, ends the list.
        handleStageData(machineSettings.data.instanceStageData.stageData);
    }

    /// <summary>
    /// Public, so it can also be called after Construct; each call with CHALLENGE stage data
    /// appends another ChallengeDirector, while null stage data or any other type adds nothing.
    /// </summary>
    public void handleStageData(MelriRia.IStageData stageData)
    {
        if (stageData != null && stageData.getStageDataType() == MelriRia.eStageDataType.CHALLENGE){
            this.sideExperienceDirectors.Add(new ChallengeDirector());
        }
    }

    /// <summary>
    /// Converts the symbol's numeric index into the SYMBOLS value at that position in
    /// Enum.GetValues, which lists the values in the order of their underlying numbers.
    /// </summary>
    private void onSymbolStoppedOnReelWithSecondary(Symbol symbol)
    {             
        var SymbolIdentifier = (OddsData.SYMBOLS)Enum.GetValues(typeof(OddsData.SYMBOLS)).GetValue(symbol.symbolIndex);
        // With secondary types, each secondary identifier is counted and judged on its own while
        // the primary identifier is still passed for choosing the particle effect; otherwise the
        // primary identifier plays both roles.
        if (machineSettings.SYMBOL_STOP_DEFINITIONS.useSecondarySymbolTypes)
        {
            foreach(OddsData.SYMBOLS secondaryid in symbol.dimensions.secondaryIdentifiers)
            {
                onSymbolStoppedOnReel(secondaryid, symbol, SymbolIdentifier);
            }
        }
        else
        {
            onSymbolStoppedOnReel(SymbolIdentifier, symbol, SymbolIdentifier);
        }        
    }
    /// <summary>
    /// Decides whether a stopped symbol still counts toward a possible win and, if so, plays its
    /// stop sound and particle. The counts live in symbolStops, so the outcome depends on every
    /// earlier stop of the same type in this spin.
    /// </summary>
    private void onSymbolStoppedOnReel(OddsData.SYMBOLS SymbolIdentifier, Symbol symbol, OddsData.SYMBOLS SymbolIdentifierSprite)
    { 
        // Stays -1 if the symbol is on no reel; when it is on several, the loop keeps the last
        // matching reel.
        int reel = -1;
        if (!symbolStops.ContainsKey(SymbolIdentifier))
        {
            symbolStops.Add(SymbolIdentifier, 0);
        }
        symbolStops[SymbolIdentifier]++;
        
        for (int i = 0; i < reelSystem.reelsList.Count; i++)
        {
            if (reelSystem.reelsList[i].symbolList.Contains(symbol))
            {
                reel = i;
            }
        }
        
        bool ShouldPlaySymbolParticlesAndSounds = false;
        // Continuous mode plays only while the symbol has appeared once per reel from the first: a
        // stop on reel index 2 plays only if it is the third stop of that type, so a gap on an
        // earlier reel silences all later stops.
        if (machineSettings.data.useContinousSpecialSymbolWin)
        {
            ShouldPlaySymbolParticlesAndSounds = reel + 1 == symbolStops[SymbolIdentifier];
        }
        else
        {
            // Otherwise the stop plays while enough reels remain to reach the required count.
            // Example: 3 needed and this is the first stop, so 2 more are needed; on reel index 2
            // of 5 with no configured entry, ReelsLeft is 4 - 2 = 2 and 2 <= 2 plays, while the
            // same stop on reel index 3, with 1 reel left, would not.
            int numReelsLeftToWin = machineSettings.SYMBOL_STOP_DEFINITIONS.GetRequiredNumOfAppearanceToWin(SymbolIdentifier) - symbolStops[SymbolIdentifier];                
            
            bool wasFound = false;
            // GetReelsLeft may supply a per-symbol count; when it reports no entry, the number of
            // reels to the right of this one is used instead.
            int ReelsLeft = machineSettings.SYMBOL_STOP_DEFINITIONS.GetReelsLeft(reel, SymbolIdentifier, out wasFound);

            if (!wasFound)
            {
                ReelsLeft = (reelSystem.reelsList.Count-1) - reel;
            }

            ShouldPlaySymbolParticlesAndSounds = numReelsLeftToWin <= ReelsLeft;
        }
        
        if (ShouldPlaySymbolParticlesAndSounds)
        {
            // The sound is chosen by the running count, so the second stop of a type asks for the
            // sound at index 2.
            if (machineSettings.SYMBOL_STOP_DEFINITIONS.SymbolHasStoppedSound(SymbolIdentifier))
            {
                int indexRelativeToSymbolStops = symbolStops[SymbolIdentifier];
                AudioClip stopSound = machineSettings.SYMBOL_STOP_DEFINITIONS.GetSymbolStoppedSound(SymbolIdentifier, indexRelativeToSymbolStops, machineSettings.MACHINE_TAG);
                var stopFound = machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList.Find(x => x.symbol == SymbolIdentifier);
                MelriRia.SoundManager.sharedManager().playEffectAndBlockForInterval(stopSound, stopFound.symbol.ToString() + machineSettings.MACHINE_TAG, stopFound.intervalBetweenSound);
            }
          
            if (machineSettings.SYMBOL_STOP_DEFINITIONS.SymbolHasStoppedParticle(SymbolIdentifier))
            {
                // The particle's offset and lifetime come from the stop definition of the counted
                // identifier, but the effect prefab is chosen by the sprite identifier; the two
                // differ only for secondary types.
                MelriRia.SymbolStopDefinition ParticleReferencedDefinition = machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList.Find(x => x.symbol == SymbolIdentifier);
                GameObject EffectResource = machineSettings.SYMBOL_STOP_DEFINITIONS.GetSymbolParticleEffect(SymbolIdentifierSprite, machineSettings.MACHINE_TAG);                        

                // Parented without keeping world position so it sits on the symbol, pushed along z
                // by offsetFromSymbol, and registered with the reel so it is also removed when the
                // next spin starts.
                GameObject o = Instantiate(EffectResource);
                o.transform.SetParent(symbol.transform, false);
                o.transform.localPosition = new Vector3(0, 0, ParticleReferencedDefinition.offsetFromSymbol);
                reelSystem.reelsList[reel].addReelObjectsToDestroyOnSpinStart(o);
                float EffectDestroyDelay = ParticleReferencedDefinition.EffectDestroyDelay;

                // A configured delay of 0 means the effect is destroyed after 2 seconds.
                if (EffectDestroyDelay == 0)
                {
                    EffectDestroyDelay = 2;
                }
                
                Destroy(o, EffectDestroyDelay);
            }
        }
    }

    /// <summary>
    /// Runs after each reel stops when scatter build-up is enabled; a negative starting index from
    /// the animator means no build-up this spin.
    /// </summary>
    private void OnReelAnimationEnded(int reelIndex)
    { 
        if (machineSettings.HAS_SCATTER_BUILD_UP)
        {
            int startingReelIndex = ((SpinAnimator)this.spinAnimator).getStartingScatterBuildupReelIndex();
            if (startingReelIndex < 0)
            {
                return;
            }
            // The previous build-up is stopped for every ending reel, before deciding whether this
            // reel starts a new one.
            m_lineAnimator.stopPreviousBuildup();
            // Reel 0 never builds up, nor do reels before startingReelIndex - 1, nor any reel
            // after a manual stop. Example: with a starting index of 3, reels 2, 3 and 4 qualify
            // and scatterBuildUp counts 1, 2 and 3 as they end.
            if (0 < reelIndex && startingReelIndex - 1 <= reelIndex && !wasSpinStoppedManualy)
            {
                scatterBuildUp++;
                // reelsToShowScatterBuildupOn holds 1-based reel numbers, hence the +1; the same
                // number is passed to the animator.
                int x = reelIndex + 1;
                if (machineSettings.data.scatterBuildupConfiguration.reelsToShowScatterBuildupOn.Contains(x))
                {
                    // The tween stored for this reel index, if any, gets a timeScale of 10 before
                    // the build-up animation starts.
                    if (((SpinAnimator)this.spinAnimator).m_ActiveReelTween[reelIndex] != null)
                    {
                        ((SpinAnimator)this.spinAnimator).m_ActiveReelTween[reelIndex].timeScale = 10;
                    }
                    m_lineAnimator.ExecuteScatterBuildUpAnimation(reelIndex + 1, scatterBuildUp, 2);
                }
            }
        }
    }

    /// <summary>
    /// Clears any drawn line first, then shows every line up to heighestActiveLine, passing 0.5 as
    /// the display time.
    /// </summary>
    public void ShowAllActiveLines(int heighestActiveLine)
    {
        m_lineAnimator.clearLine();
        m_lineAnimator.showActiveLines(heighestActiveLine, 0.5f);
    }

    /// <summary>
    /// Only waits; callers start it without yielding on it, so it does not delay them.
    /// </summary>
    IEnumerator lineClearDelayRoutine(float delayDuration)
    {
        yield return new WaitForSeconds(delayDuration);
    }

    public bool isPaused()
    {
        return this.wasPaused;
    }

    /// <summary>
    /// Subscribed to spinAnimator.onAnimationEnd in Construct, so it runs once the reels finish; it
    /// is the only place where either display coroutine is started.
    /// </summary>
    public void onSpinAnimationEnd()
    {
        if (this.spinAnimationEnd != null)
        {
            this.spinAnimationEnd();
        }
        
        // Spin, cascade and composite use the full sequence. Classic sends the result callback
        // before its own shorter sequence. Other types start nothing.
        if (machineSettings.MACHINE_TYPE == MelriRia.MachineType.SPIN || machineSettings.MACHINE_TYPE == MelriRia.MachineType.CASCADE || machineSettings.MACHINE_TYPE == MelriRia.MachineType.COMPOSITE)
        {
            runningWinCoroutine = displayWinCoroutine();
            // Starts the spin, cascade or composite display sequence. The handle is kept so
            // startSpin and StopWinCoroutine can stop it, because the sequence ends in an endless
            // line loop and never finishes by itself.
            StartCoroutine(runningWinCoroutine);
        }
        else if (machineSettings.MACHINE_TYPE == global::MelriRia.MachineType.CLASSIC)
        {
            this.displaySpinResultCallBack(spinResult);
            runningWinCoroutine = displayWinCoroutineClassic(spinResult);
            StartCoroutine(runningWinCoroutine);
        }
    }

   
    /// <summary>
    /// Returns the started coroutine so callers can yield on it and continue only after the
    /// BEFORE_SPIN_END wins and its pause spot are done.
    /// </summary>
    protected Coroutine EndSpin()
    {
        return StartCoroutine(EndSpinRoutine());
    }

    /// <summary>
    /// The spinEnded check makes later calls in the same spin do nothing, as displayWinCoroutine
    /// can reach EndSpin more than once. BEFORE_SPIN_END wins are gathered only here, since no
    /// earlier step fills that list.
    /// </summary>
    protected IEnumerator EndSpinRoutine()
    {
        if (!spinEnded)
        {
            SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition.BEFORE_SPIN_END);
            yield return DisplaySideExperienceWin(spinResult, MelriRia.SideExperienceWinPosition.BEFORE_SPIN_END);
            yield return PauseSpot(ePauseSpotPosition.END_SPIN_ROUTINE);
            // Set only after the awaited steps, just before the event is raised.
            spinEnded = true;
            this.onSpinEnd(this.spinResult, this.e_spinSpeed);
        }
    }

    /// <summary>
    /// Ends the spin at once, skipping the BEFORE_SPIN_END wins and the pause spot, but shares the
    /// spinEnded guard with EndSpinRoutine, so whichever runs first raises onSpinEnd.
    /// </summary>
    protected void oldEndSpin()
    {
        if (!spinEnded)
        {
            spinEnded = true;
            this.onSpinEnd(this.spinResult, this.e_spinSpeed);
        }
    }

    public bool IsDisplayingLines()
    {
        return isDisplayingLines;
    }

    /// <summary>
    /// Virtual; the base answer is whether the spin animator is still animating.
    /// </summary>
    public virtual bool canStopAnimationInProgress()
    {
        return this.spinAnimator.IsAnimatingSpin();
    }

    /// <summary>
    /// The listener is told only when not already paused, so a spot reached during an existing
    /// pause is not announced. The returned coroutine ends at once if nothing is paused, otherwise
    /// when every pause key has been released.
    /// </summary>
    public Coroutine PauseSpot(ePauseSpotPosition pauseSpotPosition)
    {
        if (!wasPaused)
        {
            onPauseSpotEnter(pauseSpotPosition);
        }
        return StartCoroutine(PauseRoutine());
    }

    /// <summary>
    /// Polls once per physics step until wasPaused turns false.
    /// </summary>
    public IEnumerator PauseRoutine()
    {
        while (wasPaused)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Shorter display sequence for classic machines: the line at winIndex, a pay-table blink and
    /// coin shower sized by the win-to-bet ratio, then jackpot, big win and level up, each preceded
    /// by a pause spot, and EndSpin at the end. Unlike the spin path it has no side-experience,
    /// bonus, mystery-box or scatter steps and no line loop.
    /// </summary>
    IEnumerator displayWinCoroutineClassic(ISpinResult spinResult)
    {
        Debug.Log("CLASSIC coroutine ======");
        bool hasBigWin = (spinResult.bigWinType != BIG_WIN_TYPE.NONE);
        bool hasLevelUp = spinResult.hasLevelUp;
        bool hasJackpot = spinResult.hasJackpot;
        bool isAutoSpinBehaviour = displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
        bool waitForLineDisplay = displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY
            || displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE
            || displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;

        yield return PauseSpot(ePauseSpotPosition.DISPLAY_WIN_START_CLASSIC);

        // Ends the spin before any display when nothing needs the player to wait; a jackpot does
        // not count here. The EndSpin at the end then does nothing, because spinEnded is already
        // set.
        if (!waitForLineDisplay && !hasBigWin && !hasLevelUp)
        {
            yield return EndSpin();
        }

        if (0 < spinResult.lineWinsList.Count)
        {  
            float blinkingTimeDuration = 0f;
            // Whole multiples of the bet, from integer division: 350 on a bet of 100 gives 3, so
            // the blink lasts 2 seconds; 500 to 899 gives 5 to 8 and 4 seconds; 900 and up gives 6
            // seconds; below 3 times the bet there is no blink.
            long winFactor = spinResult.lineWinAmount / spinResult.bet;

            if ((winFactor) < 5 && (winFactor) >= 3)
            {
                blinkingTimeDuration = 2f;
            }
            else if ((winFactor) >= 5 && (winFactor) <= 8)
            {
                blinkingTimeDuration = 4f;
            }
            else if ((winFactor) > 8)
            {
                blinkingTimeDuration = 6f;
            }
            
            float delayTimeTillTheCoinsFallStarts = 0.5f;
            this.m_lineAnimator.BlinkPayTable(blinkingTimeDuration, this);
            // winIndex is 0 after startSpin, so the first line win is drawn, for half a second
            // before the coins start.
            this.m_lineAnimator.showLineWithSquares(spinResult.lineWinsList[winIndex]);
            yield return new WaitForSeconds(delayTimeTillTheCoinsFallStarts);
            this.m_lineAnimator.clearLine();
            if (machineSettings.SpecialEffects.animateSymbolsOnWin)
            {
                animateSymbolsInARow(winIndex);
            }
            if (blinkingTimeDuration > 0)
            {
                // Coins fall only when there is a blink time, and the last argument is true when
                // there is no big win; only auto-spin waits for the shower to end, and only
                // without a big win.
                m_lineAnimator.ShootCoinsFromClassicMachine(blinkingTimeDuration, this, ! hasBigWin);
                if(isAutoSpinBehaviour && !hasBigWin)
                    yield return new WaitForSeconds(blinkingTimeDuration);

            }
            else 
            {
                // A win below 3 times the bet still waits one second under auto-spin.
                if(isAutoSpinBehaviour)
                    yield return new WaitForSeconds(1);
            }
        }
        else 
        {
            // With no line wins, losingSpin is true exactly when there is no big win.
            bool losingSpin = spinResult.lineWinsList.Count == 0 && !hasBigWin;
            if (losingSpin)
            {
                if (displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || isAutoSpinBehaviour)
                {
                    yield return new WaitForSeconds(delayLoseTime);
                }
            }
        }

        yield return PauseSpot(ePauseSpotPosition.BEFORE_JACKPOT_CLASSIC);

        // Each special step uses the same loop: while paused it waits in 0.1-second steps;
        // otherwise it shows the win once and waits a second, and on the next pass it clears the
        // line and drops the flag, so an unpaused loop runs twice.
        bool jackpotWasCalled = false;
        while (hasJackpot)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (jackpotWasCalled) 
            {
                this.m_lineAnimator.clearLine();
                hasJackpot = false;
            }
            else
            {
                // Draws the first JACKPOT entry in specialWins.
                WinningSymbolsCombination jackpotWin = spinResult.specialWins.Find(win => win.symbolType == OddsData.SYMBOLS.JACKPOT);
                this.m_lineAnimator.showLineWithSquares(jackpotWin, false);
                jackpotWasCalled = true;
                yield return new WaitForSeconds(1f);
            }
        }

        yield return PauseSpot(ePauseSpotPosition.BEFORE_BIG_WIN_CLASSIC);

        bool bigWinWasCalled = false;
        while (hasBigWin)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (bigWinWasCalled) 
            {
                this.m_lineAnimator.clearLine();
                hasBigWin = false;
            }
            else
            {
                // Listeners get a BigWin carrying the whole spin's win amount and big-win type.
                onWinCallBack(new BigWin(spinResult.winAmount, spinResult.bigWinType));
                bigWinWasCalled = true;
                yield return new WaitForSeconds(1f); 
            }
        }

        yield return PauseSpot(ePauseSpotPosition.BEFORE_LEVEL_UP_CLASSIC);


        bool levelUpWasCalled = false;
        while (hasLevelUp)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (levelUpWasCalled) 
            {
                this.m_lineAnimator.clearLine();
                hasLevelUp = false;
            }
            else
            {
                onWinCallBack(new LevelUp(spinResult.levelUpAmount));
                levelUpWasCalled = true;
                yield return new WaitForSeconds(1f);
            }
        }


        yield return PauseSpot(ePauseSpotPosition.BEFORE_END_SPIN_CLASSIC);

        yield return EndSpin();
    }

    /// <summary>
    /// Replaces the result that the display steps and callbacks read, without restarting anything;
    /// a running coroutine keeps the flags it copied at its start but reads the new result for
    /// everything it looks up later.
    /// </summary>
    public void changeSpinResult(ISpinResult spinResult)
    {
        this.spinResult = spinResult;
    }

    /// <summary>
    /// True if any position's list is non-empty. Because beginSpin fills the AFTER_LINE_DISPLAY
    /// list, a pending after-line win alone makes the spin count as having a special result.
    /// </summary>
    private bool hasSideExperienceWins()
    {   
        bool experienceWins = false;
        foreach (MelriRia.SideExperienceWinPosition key in SideExperienceWinsDictionary.Keys)
        {
            if (getSideExperienceWinList(key).Count > 0)
            {
                experienceWins = true;
                break;
            }
        }
        return experienceWins;
    }

    /// <summary>
    /// Any special win, level up, pending side-experience win or scatter keeps the spin-type
    /// coroutine from ending the spin early and from treating it as a loss.
    /// </summary>
    public bool hasSpecialResultToDisplay()
    {
        bool hasScatter = spinResult.hasScatter;
        return (specialWinIndex < spinResult.specialWins.Count)
                    || spinResult.hasLevelUp
                    || hasSideExperienceWins()
                    || hasScatter;
    }

    private bool hasBigWin()
    {
        return spinResult.bigWinType != BIG_WIN_TYPE.NONE;
    }

    /// <summary>
    /// MATCH_ANY machines always wait for line display, whatever the behaviour.
    /// </summary>
    private bool getShouldWaitForLineDisplayByMachineType(DirectorDisplayBehaviour currentBehaviour)
    {
        if (machineSettings.CALCULATION_TYPE == CalculationType.MATCH_ANY)
            return true;

        return currentBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY
        || currentBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE
        || currentBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
    }

    /// <summary>
    /// Looks for width-by-height blocks of one symbol on the result grid, indexed [reel][row], that
    /// touch at least one line-win position, and plays a prefab animation on each. Definitions are
    /// tried in their configured order and matched cells are marked used, so earlier definitions
    /// and windows claim cells before later ones. Example: a 2-by-2 definition on 5 reels of 3 rows
    /// tries reel starts 0 to 3 and row starts 0 to 1.
    /// </summary>
    private IEnumerator DisplayResultPatternSymbolAnimations(MelriRia.MachineSettings settings, ISpinResult spinResult)
    {
        List<GameObject> animations = new List<GameObject>();
        
        var symbols = spinResult.resultSet.actualSymbols;        
        
        bool[][] inUseResultSetTable = new bool[symbols.Length][];
        
        for (int i = 0; i < inUseResultSetTable.Length; i++)
        {
            inUseResultSetTable[i] = new bool[symbols[i].Length];
        }
        foreach (MelriRia.ResultPatternSymbolAnimationDefinition definition in settings.SpecialEffects.resultPatternSymbolAnimationSetting.resultPatternSymbolAnimationDefinitions)
        {            
            for (int reelIndex = 0; reelIndex <= symbols.Length - definition.width; reelIndex++)
            {            
                for (int rowIndex = 0; rowIndex <= symbols[reelIndex].Length - definition.height; rowIndex++)
                {               
                    bool matchesSymbol = true;
                    bool fallsOnWin = false;
                    for (int i = 0; i < definition.width; i++)
                    {
                        for (int j = 0; j < definition.height; j++)
                        {                            
                            // A window fails if any cell is already used or holds another symbol;
                            // the scan still covers every cell, so fallsOnWin sees the whole
                            // window.
                            if (inUseResultSetTable[i + reelIndex][j + rowIndex] || symbols[i + reelIndex][j + rowIndex].itemIdentifier != definition.symbol)
                            {                                
                                matchesSymbol = false;
                            }
                            foreach (WinningSymbolsCombination lineWin in spinResult.lineWinsList)
                            {                                
                                foreach (Vector2 v in lineWin.winningSymbols)
                                {
                                    // Line-win positions are stored as Vector2, with x as the reel
                                    // and y as the row.
                                    if ((int)v.x == i + reelIndex && (int)v.y == j + rowIndex)
                                    {
                                        fallsOnWin = true;
                                    }
                                }
                            }
                        }
                    }
                    if (matchesSymbol && fallsOnWin)
                    {
                        GameObject animation = Instantiate(ResourceManager.sharedManager.LoadPrefab(definition.getPrefabName(), machineSettings.MACHINE_TAG));
                        // Placed at the window's first symbol, with z set to 0 by scaling with (1,
                        // 1, 0).
                        animation.transform.position = Vector3.Scale(Vector3.up + Vector3.right, reelSystem.reelsList[reelIndex].symbolList[rowIndex].transform.position);
                        animations.Add(animation.gameObject);
                        for (int i = 0; i < definition.width; i++)
                        {
                            for (int j = 0; j < definition.height; j++)
                            {
                                inUseResultSetTable[i + reelIndex][j + rowIndex] = true;
                            }
                        }
                        AbstractResultPatternAnimation abstractResultPatternAnimation = animation.GetComponent<AbstractResultPatternAnimation>();
                        // Prefabs without an AbstractResultPatternAnimation component are placed
                        // but not initialised.
                        if (abstractResultPatternAnimation)
                        {
                            abstractResultPatternAnimation.init(reelSystem,reelIndex, rowIndex);
                        }
                    }
                }
            }
        }
        // Waits the configured time only if something matched, then destroys every spawned
        // animation.
        if (animations.Count > 0)
        {
            yield return new WaitForSeconds(machineSettings.SpecialEffects.resultPatternSymbolAnimationSetting.timeToWait);

        }
        
        foreach (GameObject go in animations)
        {
            Destroy(go);
        }        
    }

    /// <summary>
    /// Wraps the routine so callers can yield until every win at the position has been shown.
    /// </summary>
    private Coroutine DisplaySideExperienceWin(ISpinResult spinResult, MelriRia.SideExperienceWinPosition winPosition)
    {
        return StartCoroutine(DisplaySideExperienceWinRoutine(spinResult, winPosition));
    }

    /// <summary>
    /// Each stored win goes to onWinCallBack and is followed by a SIDE_EXPERIENCE_WIN pause spot,
    /// so a listener can hold the sequence after each win; the list is emptied only after all are
    /// shown.
    /// </summary>
    private IEnumerator DisplaySideExperienceWinRoutine(ISpinResult spinResult, MelriRia.SideExperienceWinPosition winPosition)
    { 
        foreach (IWin win in getSideExperienceWinList(winPosition))
        {
            if (win != null)
            {
                this.onWinCallBack(win);
            }
            yield return PauseSpot(ePauseSpotPosition.SIDE_EXPERIENCE_WIN);
        }
        getSideExperienceWinList(winPosition).Clear();
    }

    private List<IWin> getSideExperienceWinList(MelriRia.SideExperienceWinPosition winPosition)
    {
        return SideExperienceWinsDictionary[winPosition];
    }

    /// <summary>
    /// Like the routine, but sends every win at once with no pause spots; beginSpin uses it for
    /// AT_SPIN_START, when no display coroutine is running.
    /// </summary>
    private void DisplaySideExperienceWins(ISpinResult spinResult, MelriRia.SideExperienceWinPosition winPosition)
    {
        foreach (IWin win in getSideExperienceWinList(winPosition))
        {
            if (win != null)
            {
                this.onWinCallBack(win);
            }
        }
        getSideExperienceWinList(winPosition).Clear();
    }

    /// <summary>
    /// Asks every director, in list order, for a win at the position and appends any non-null one
    /// to that position's list. The two line positions have their own director calls and every
    /// other position uses the generic call. Wins are appended, so summing a position twice before
    /// it is shown adds a second set.
    /// </summary>
    private void SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition winPosition)
    {
        foreach (MelriRia.ISideExperienceDirector experienceDirector in this.sideExperienceDirectors){
            if (winPosition == MelriRia.SideExperienceWinPosition.BEFORE_LINE_DISPLAY){
                IWin tempWin = experienceDirector.getExperienceWinBeforeLineDisplay(spinResult);
                if (tempWin != null)
                {
                    SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.BEFORE_LINE_DISPLAY].Add(tempWin);
                }
            }
            else if (winPosition == MelriRia.SideExperienceWinPosition.AFTER_LINE_DISPLAY)
            {
                IWin tempWin = experienceDirector.getExperienceWinAfterLines(spinResult);
                if (tempWin != null)
                {
                    SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.AFTER_LINE_DISPLAY].Add(tempWin);
                }
            }
            else
            {   
                IWin tempWin = experienceDirector.getExperienceWinForPosition(spinResult, winPosition);
                if (tempWin != null)
                {
                    getSideExperienceWinList(winPosition).Add(tempWin);
                }
            }
        }        
    }
    /// <summary>
    /// Empties all eight lists; beginSpin calls it before summing, so no win carries over from the
    /// previous spin.
    /// </summary>
    private void clearAllSideExperienceWins(){
        this.SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.AFTER_LINE_DISPLAY].Clear();
        this.SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.BEFORE_LINE_DISPLAY].Clear();
        this.SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY].Clear();
        this.SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.AFTER_SCATTER_DISPLAY].Clear();
        this.SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.AFTER_BONUS_DISPLAY].Clear();
        this.SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.AT_SPIN_START].Clear();
        this.SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY].Clear();
        this.SideExperienceWinsDictionary[MelriRia.SideExperienceWinPosition.BEFORE_SPIN_END].Clear();
    }

    /// <summary>
    /// Display sequence for spin, cascade and composite machines. It plays pattern and line-win
    /// animations, raises displaySpinResultCallBack and draws all lines, then handles bonus,
    /// jackpot, mystery box, big win, level up and scatter in that order, with side-experience wins
    /// at their positions and a pause spot before each step; it then ends the spin and cycles the
    /// winning lines without end.
    /// </summary>
    IEnumerator displayWinCoroutine()
    {   
        if(m_EntryPointsAnimations != null)
        {
            m_EntryPointsAnimations.onWinCoroutineStart();
        }
        
        // Set when the spin is ended early, so the normal EndSpin after the scatter step is
        // skipped.
        bool spinAnimationEnded = false;
        
        // The flags are copied from the result here; the loops below clear only these copies and
        // leave spinResult unchanged.
        bool hasBonus = spinResult.hasBonus;
        bool hasScatter = spinResult.hasScatter;
        bool hasRespin = spinResult.hasRespin;
        bool hasLevelUp = spinResult.hasLevelUp;
        bool hasJackpot = spinResult.hasJackpot;
        bool hasMysteryBox = spinResult.hasMysteryBox;
        bool isAutoSpinBehaviour = displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
        bool soundsShouldPlay = true;

        if (machineSettings.SpecialEffects.hasResultPatternSymbolAnimations)
        {
            yield return StartCoroutine(DisplayResultPatternSymbolAnimations(machineSettings, spinResult));
        }

        // This list was filled in beginSpin, so it is shown before the line wins without being
        // summed again.
        yield return DisplaySideExperienceWin(spinResult, MelriRia.SideExperienceWinPosition.BEFORE_LINE_DISPLAY);        
        if (0 < spinResult.lineWinsList.Count)
        {
            foreach (WinningSymbolsCombination lineWin in spinResult.lineWinsList){
                // Each line-win animation is awaited in turn, so long animations delay every later
                // step.
                foreach(IEnumerator animation in this.m_lineAnimator.showAnimationForLineWin(lineWin, MelriRia.SymbolAnimationEvents.ON_LINE_DISPLAY_WIN))
                {// in case an animation is running
                    yield return StartCoroutine(animation);
                }
            }
        }

        yield return PauseSpot(ePauseSpotPosition.DISPLAY_WIN_START);

        this.displaySpinResultCallBack(spinResult);

        bool waitForLineDisplay = getShouldWaitForLineDisplayByMachineType(displayBehaviour);

        // Symbol animations run before the lines are drawn only when both the sprite-animation and
        // animate-before-lines settings are on and there are line wins.
        if (machineSettings.SpecialEffects.symbolsSpriteAnimationOnWin
             && 0 < spinResult.lineWinsList.Count
             && machineSettings.data.specialEffects.animateSymbolsBeforeLines)
        {
            yield return StartCoroutine(runSymbolsAnimationRoutine(MelriRia.SymbolAnimationEvents.ON_WINNING_LINE_DRAWING));
        }
        
        // An early end needs no special result, no big win and a behaviour that does not wait for
        // lines; the display then goes on while the game already treats the spin as ended.
        if (!hasSpecialResultToDisplay() && !waitForLineDisplay && !hasBigWin())
        {                      
           yield return EndSpin();                  
            spinAnimationEnded = true;
        }
        
        this.isDisplayingWins = true;
        if (0 < spinResult.lineWinsList.Count)
        {
            // Jump to line display
            if(m_EntryPointsAnimations != null)
            {
                m_EntryPointsAnimations.beforeAllLinesShow();
            }
        
            // Show lines player won
            float timeToWaitForLineDisplay = 0.75f;
            float timeToDisplayAllLines = 0;
            if (isAutoSpinBehaviour){
                timeToDisplayAllLines = 0.5f;                
            }
            else
            {
                timeToDisplayAllLines = 0.7f;                               
            }

            m_lineAnimator.showAllLines(spinResult.lineWinsList, timeToDisplayAllLines);

            yield return new WaitForSeconds(timeToWaitForLineDisplay);
            m_lineAnimator.clearLine();

            if(m_EntryPointsAnimations != null)
            {
                m_EntryPointsAnimations.runWinLinesAnimation(spinResult);
            }
        }
        else
        {
            if (m_EntryPointsAnimations != null)
            {
                m_EntryPointsAnimations.resetEntryPointsData();
            }

            // A loss gets a 0.5-second wait only under the delayed-loss or auto-spin behaviour.
            bool losingSpin = spinResult.lineWinsList.Count == 0 && !hasSpecialResultToDisplay() && !hasBigWin();
            if (losingSpin)
            {
                if (displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || isAutoSpinBehaviour)
                {
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }

        yield return PauseSpot(ePauseSpotPosition.AFTER_FIRST_LINE_DISPLAY);

        // Filled in beginSpin, like the before-line list.
        yield return DisplaySideExperienceWin(spinResult, MelriRia.SideExperienceWinPosition.AFTER_LINE_DISPLAY);

        bool bonusWasCalled = false;
        // The entry-points bonus animation is started once before the loop and is not awaited.
        if (m_EntryPointsAnimations != null && hasBonus)
        {
            m_EntryPointsAnimations.runBonusWinAnimation();
        }
        while (hasBonus)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (bonusWasCalled)
            {
                this.m_lineAnimator.clearLine();
                hasBonus = false;
            }
            else
            {
                WinningSymbolsCombination bonusWin = spinResult.specialWins.Find(win => win.symbolType == OddsData.SYMBOLS.BONUS);
                foreach(IEnumerator animation in m_lineAnimator.showAnimationForLineWin(bonusWin, MelriRia.SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY))
                { // in case there is an animation
                    yield return StartCoroutine(animation);
                }
                this.m_lineAnimator.showLineWithSquares(bonusWin, false);
                bonusWasCalled = true;
                yield return new WaitForSeconds(1f);
            }
        }
        // AFTER_BONUS_DISPLAY wins are gathered only once the bonus has been shown, so a pause
        // inside the loop delays them too.
        if (bonusWasCalled)
        {
            SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition.AFTER_BONUS_DISPLAY);
            yield return DisplaySideExperienceWin(spinResult, MelriRia.SideExperienceWinPosition.AFTER_BONUS_DISPLAY);
        }

        yield return PauseSpot(ePauseSpotPosition.BEFORE_JACKPOT);

        bool jackpotWasCalled = false;
        if (m_EntryPointsAnimations != null && hasJackpot)
        {
            m_EntryPointsAnimations.runJackpotWinAnimation();
        }
        // Ends with break rather than clearing hasJackpot, so the flag stays true for the big-win
        // check below.
        while (hasJackpot)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (jackpotWasCalled)
            {
                this.m_lineAnimator.clearLine();
                break;                
            }
            else
            {
                WinningSymbolsCombination jackpotWin = spinResult.specialWins.Find(win => win.symbolType == OddsData.SYMBOLS.JACKPOT);
                foreach (IEnumerator animation in m_lineAnimator.showAnimationForLineWin(jackpotWin, MelriRia.SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY))
                { // in case there is an animation
                    yield return StartCoroutine(animation);
                }
                this.m_lineAnimator.showLineWithSquares(jackpotWin, false);
                jackpotWasCalled = true;
                yield return new WaitForSeconds(1f);
            }
        }

        bool mysteryBoxCalled = false;
        while (hasMysteryBox)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (mysteryBoxCalled)
            {
                this.m_lineAnimator.clearLine();
                hasMysteryBox = false;
            }
            else
            {
                WinningSymbolsCombination mysteryBoxWin = spinResult.specialWins.Find(win => win.symbolType == OddsData.SYMBOLS.MYSTERY_BOX);
                foreach (IEnumerator animation in m_lineAnimator.showAnimationForLineWin(mysteryBoxWin, MelriRia.SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY))
                { // in case there is an animation
                    yield return StartCoroutine(animation);
                }
                this.m_lineAnimator.showLineWithSquares(mysteryBoxWin, false);
                mysteryBoxCalled = true;
                yield return new WaitForSeconds(1f);
            }
        }

        yield return PauseSpot(ePauseSpotPosition.BEFORE_BIG_WIN);

        bool bigWinWasCalled = false;
        var shouldDisplayBigWin = this.hasBigWin();
        // With shouldDisableBigWinOnJackpot set, a jackpot suppresses the big-win step together
        // with its AFTER_BIG_WIN_DISPLAY wins, since those are gathered only if the big win was
        // shown.
        if (machineSettings.data.jackpotConfiguration.shouldDisableBigWinOnJackpot && hasJackpot)
        {
            shouldDisplayBigWin = false;
        }
        while (shouldDisplayBigWin)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (bigWinWasCalled)
            {
                this.m_lineAnimator.clearLine();
                shouldDisplayBigWin = false;
            }
            else
            {
                var bigwin = new BigWin(spinResult.winAmount, spinResult.bigWinType);
                // The entry-points animation runs only for wins whose type is BIG_WIN, while
                // listeners receive every big-win tier.
                if (m_EntryPointsAnimations != null && bigwin.getWinType() == WIN_TYPE.BIG_WIN)
                {
                    m_EntryPointsAnimations.runBigWinAnimation(bigwin);
                }    
                onWinCallBack(bigwin);
                bigWinWasCalled = true;
                yield return new WaitForSeconds(1f);
            }
        }
        if (bigWinWasCalled)
        {
            SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY);
            yield return DisplaySideExperienceWin(spinResult, MelriRia.SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY);
        }

        yield return PauseSpot(ePauseSpotPosition.BEFORE_LEVEL_UP);

        bool levelUpWasCalled = false;
        // Unlike the other steps there is no one-second wait after the callback, so the line is
        // cleared on the very next pass, in the same frame.
        while (hasLevelUp)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (levelUpWasCalled)
            {
                this.m_lineAnimator.clearLine();
                hasLevelUp = false;
            }
            else
            {
                onWinCallBack(new LevelUp(spinResult.levelUpAmount));
                levelUpWasCalled = true;
            }
        }

        yield return PauseSpot(ePauseSpotPosition.BEFORE_SCATTER);

        bool scatterWasCalled = false;
        if (m_EntryPointsAnimations != null && hasScatter)
        {
            m_EntryPointsAnimations.runScatterWinAnimation();
        }
        while (hasScatter)
        {
            if (wasPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else if (scatterWasCalled)
            {
                this.m_lineAnimator.clearLine();
                hasScatter = false;
            }
            else
            {
                // BEFORE_SCATTER_DISPLAY wins are gathered and shown inside the loop, once the
                // scatter step is not paused.
                SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY);
                yield return DisplaySideExperienceWin(spinResult, MelriRia.SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY);
                WinningSymbolsCombination scatterWin = spinResult.specialWins.Find(win => win.symbolType == OddsData.SYMBOLS.SCATTER);
                // Without a SCATTER entry in specialWins the scatter is reported directly with the
                // result's free-spin count; with one, only its animation and squares are shown
                // here.
                if (scatterWin == null)
                {
                    onWinCallBack(new ScatterWin(spinResult.freeSpins));
                }
                else
                {
                    foreach (IEnumerator animation in m_lineAnimator.showAnimationForLineWin(scatterWin, MelriRia.SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY))
                    { // in case there is an animation
                        yield return StartCoroutine(animation);
                    }
                    this.m_lineAnimator.showLineWithSquares(scatterWin, false);
                    yield return new WaitForSeconds(1f);
                }
                scatterWasCalled = true;
            }
        }
        if (scatterWasCalled)
        {
            SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition.AFTER_SCATTER_DISPLAY);
            yield return DisplaySideExperienceWin(spinResult, MelriRia.SideExperienceWinPosition.AFTER_SCATTER_DISPLAY);
        }

        yield return PauseSpot(ePauseSpotPosition.BEFORE_LINE_ITERATIONS);

        // A counter above zero means free spins remain, so the free-spin end animation plays
        // before the spin ends.
        if (!spinAnimationEnded)
        {
            if(freeSpinCounter > 0) //at the end of every spin in free spins
            {
                yield return StartCoroutine(runSymbolsAnimationRoutine(SymbolAnimationEvents.ON_BEFORE_SPIN_ENDED_DURING_FREESPINS));
            }
            yield return EndSpin();
           
        }
        // Waits one frame before marking the win display finished and starting the line cycle.
        yield return null;
        this.isDisplayingWins = false;

        bool allLineWinsDisplayed = false;
        bool isToDisplayAllLines = false;

    
        this.isDisplayingLines = true;

        bool disableSpinEndLines = false;
        // Any single director can skip the line cycle; the spin is then ended and the coroutine
        // stops, leaving isDisplayingLines true until the next startSpin.
        foreach (MelriRia.ISideExperienceDirector experienceDirector in this.sideExperienceDirectors)
        {
            if (experienceDirector.disableSpinEndLines(spinResult))
            {
                disableSpinEndLines = true;
                break;
            }
        }
        if (disableSpinEndLines)
        {
            yield return EndSpin();
            yield break;
        }


        int winningLines = spinResult.lineWinsList.Count;
        // This loop never exits, so the plain loop below runs only when animateWinLinesTwice is
        // off; startSpin or StopWinCoroutine stop either loop.
        if (machineSettings.data.specialEffects.animateWinLinesTwice)
        {
            bool isFirstShow = true;
            bool shouldAnimationsPlay = true;
            // Each view stays for 0.375 seconds, then the screen stays clear for 0.375 seconds, or
            // for 1.125 seconds after the second all-lines view.
            float halfIntervalBetweenLineShows = 0.75f / 2f;
            bool shouldDelayAfterAllLines = false;
            while (true)
            {
                shouldDelayAfterAllLines = false;
                this.m_lineAnimator.clearLine();
                if (winIndex < spinResult.lineWinsList.Count)
                {
                    isToDisplayAllLines = false;
                    m_lineAnimator.showLineWithSquares(spinResult.lineWinsList[winIndex]);

                    if (isFirstShow && shouldAnimationsPlay )
                    {
                        if (machineSettings.SpecialEffects.animateSymbolsOnWin)
                        {
                            animateSymbolsInARow(winIndex);
                        }
                        if (machineSettings.SpecialEffects.symbolsSpriteAnimationOnWin)
                        {
                            StartCoroutine(runSymbolAnimationsOnWinningLineCoroutine(winIndex, soundsShouldPlay));
                        }
                    }
                    if (!isFirstShow)
                    {
                        winIndex += 1;
                    }
                    isFirstShow = !isFirstShow;                    
                }
                else
                {
                    shouldAnimationsPlay = false;
                    if (0 < spinResult.lineWinsList.Count)
                    {
                        m_lineAnimator.showAllLines(spinResult.lineWinsList, 0.7f);                           
                        StartCoroutine(lineClearDelayRoutine(0.7f));
                        isToDisplayAllLines = true;
                    }
                    if (!isFirstShow)
                    {
                        winIndex = 0;
                        shouldDelayAfterAllLines = true;
                    }
                    isFirstShow = !isFirstShow;
                }
                // winningLines drops once per shown pair, so sounds stop after the first round:
                // with 2 lines it reaches 0 after the fourth view, and the next pass turns sounds
                // off.
                if (winningLines > 0 && isFirstShow)
                {
                    winningLines--;
                }
                else if (winningLines <= 0)
                {
                    soundsShouldPlay = false;
                }
                yield return new WaitForSeconds(halfIntervalBetweenLineShows);
                m_lineAnimator.clearLine();
                if (shouldDelayAfterAllLines)
                {
                    yield return new WaitForSeconds(halfIntervalBetweenLineShows * 3f);
                }
                else
                {
                    yield return new WaitForSeconds(halfIntervalBetweenLineShows);
                }
            }
        }

        // Plain cycle: one line per pass for 1 second, then all lines for 1.5 seconds with
        // winIndex reset to 0.
        while (true)
        {
            this.m_lineAnimator.clearLine();
            if (winIndex < spinResult.lineWinsList.Count)
            {
                isToDisplayAllLines = false;

                m_lineAnimator.showLineWithSquares(spinResult.lineWinsList[winIndex]);
                if (machineSettings.SpecialEffects.animateSymbolsOnWin)
                {
                    animateSymbolsInARow(winIndex);
                }
                if (machineSettings.SpecialEffects.symbolsSpriteAnimationOnWin)
                {
                    StartCoroutine(runSymbolAnimationsOnWinningLineCoroutine(winIndex, soundsShouldPlay));
                }
                winIndex += 1;
            }
            else
            {
                if (!allLineWinsDisplayed)
                {
                    allLineWinsDisplayed = true;
                }
                if (0 < spinResult.lineWinsList.Count)
                {
                    m_lineAnimator.showAllLines(spinResult.lineWinsList, 0.7f);
                    StartCoroutine(lineClearDelayRoutine(0.7f));
                    m_lineAnimator.clearLine();
                    isToDisplayAllLines = true;
                }
                winIndex = 0;
            }
            float timeToDisplayFor = isToDisplayAllLines ? 1.5f : 1f;
            // Counts down once per pass from the number of line wins, so sounds play for that many
            // passes: with 3 lines, the first three line views play sounds and every later view is
            // silent.
            if (winningLines > 0)
            {
                winningLines--;
            }
            else
            {
                soundsShouldPlay = false;
            }

            yield return new WaitForSeconds(timeToDisplayFor);
        }
   }
    /// <summary>
    /// Plays each winning symbol's line-drawing animation in order, awaiting each, then waits 0.05
    /// seconds times its position: no wait after the first, 0.15 seconds after the fourth. Symbols
    /// with no animation for the event are skipped with no wait.
    /// </summary>
    IEnumerator runSymbolAnimationsOnWinningLineCoroutine(int lineIndex, bool soundShouldPlay = true)
    {   
        WinningSymbolsCombination lineWinData = spinResult.lineWinsList[lineIndex];
        List<Vector2> winningSymbolsIndexes = lineWinData.winningSymbols;
        for (int i = 0; i < winningSymbolsIndexes.Count; i++)
        {
            Symbol symbol = reelSystem.getSymbol((int)winningSymbolsIndexes[i].x, (int)winningSymbolsIndexes[i].y);
            IEnumerator animation = symbol.getAnimationForEvent(MelriRia.SymbolAnimationEvents.ON_WINNING_LINE_DRAWING, i,soundShouldPlay);
            if (animation != null)// in case a line was win there will probably be an animation
            {                
                yield return StartCoroutine(animation);
                yield return new WaitForSeconds(0.05f * i);
            }
        }
        yield break;
    }

    /// <summary>
    /// Collects the positions of all line wins, keeping repeats when a symbol is on several lines,
    /// plays each symbol's animation for the event in turn with sound off, and waits one extra
    /// second only if at least one animation played.
    /// </summary>
    IEnumerator runSymbolsAnimationRoutine(MelriRia.SymbolAnimationEvents symbolAnimationEvent = MelriRia.SymbolAnimationEvents.ON_WINNING_LINE_DRAWING)
    {
        bool wasThereAnAnimation = false;
        List<Vector2> winningSymbolsIndices = new List<Vector2>();
        for(int lineWinIndex=0; lineWinIndex < spinResult.lineWinsList.Count;lineWinIndex++)
        {
            WinningSymbolsCombination lineWinData = spinResult.lineWinsList[lineWinIndex];
            
            winningSymbolsIndices.AddRange(lineWinData.winningSymbols);            
        }
        for (int i = 0; i < winningSymbolsIndices.Count; i++)
        {
            Symbol symbol = reelSystem.getSymbol((int)winningSymbolsIndices[i].x, (int)winningSymbolsIndices[i].y);

            IEnumerator animation = symbol.getAnimationForEvent(symbolAnimationEvent, i, false);
            if (animation != null)// in case a line was win there will probably be an animation
            {
                wasThereAnAnimation = true;
                yield return StartCoroutine(animation);
            }
        }
        if (wasThereAnAnimation)
        {
         
            yield return new WaitForSeconds(1f);
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// Builds one flow of scale tweens for the line's symbols. Outside WAYS machines each symbol
    /// starts 0.1 seconds after the previous one and goes back to scale 1 after 0.25 seconds, so
    /// the third symbol grows at 0.2 and shrinks at 0.45; on WAYS machines all grow at 0.1 and
    /// shrink at 0.35.
    /// </summary>
    private void animateSymbolsInARow(int lineWinIndex)
    {
        GoTweenFlow go = new GoTweenFlow();

        WinningSymbolsCombination lineWinData = spinResult.lineWinsList[lineWinIndex];
        List<Vector2> winningSymbolsIndexes = lineWinData.winningSymbols;
        for (int i = 0; i < winningSymbolsIndexes.Count; i++)
        {
            Symbol symbol = reelSystem.getSymbol((int)winningSymbolsIndexes[i].x, (int)winningSymbolsIndexes[i].y);
            if(machineSettings.data.calculationType != CalculationType.WAYS) 
            {
                go.insert((i * 0.1f), tweenSymbolScale(symbol, machineSettings.SpecialEffects.animateSymbolsOnWinTargetSize, 0.25f));
                go.insert((i * 0.1f) + 0.25f, tweenSymbolScale(symbol, 1f, 0.25f));
            }else{
                go.insert(0.1f, tweenSymbolScale(symbol, machineSettings.SpecialEffects.animateSymbolsOnWinTargetSize, 0.25f));
                go.insert(0.35f, tweenSymbolScale(symbol, 1f, 0.25f));
            }
        }
        go.play();
    }

    /// <summary>
    /// Tweens the symbol's sprite transform to a non-relative scale of scaleFactor on x and y, with
    /// z held at 1, over tweenTime seconds.
    /// </summary>
    private GoTween tweenSymbolScale(Symbol symbol, float scaleFactor, float tweenTime)
    {
        GoTweenConfig o1 = new GoTweenConfig();
        o1.setEaseType(GoEaseType.ExpoIn);
        ScaleTweenProperty scalePropertyValues = new ScaleTweenProperty(new Vector3(scaleFactor, scaleFactor, 1), false);
        // add property
        o1.addTweenProperty(scalePropertyValues);
        o1.setEaseType(GoEaseType.SineIn);
        GoTween o2 = new GoTween(symbol.sprite.gameObject.transform, tweenTime, o1, (AbstractGoTween tween) => { });
        return o2;
    }

    /// <summary>
    /// Called by the line animator for each shown line and picks the win type from the line's
    /// symbol. Scatter and plain line wins take their amount from the line, while bonus, jackpot
    /// and mystery-box wins take their data from spinResult. Every director may add its data to the
    /// win before it is sent.
    /// </summary>
    public void onLineDisplayed(WinningSymbolsCombination lineWinData)
    {
        IWin win;
        if (lineWinData.symbolType == OddsData.SYMBOLS.SCATTER)
        {
            win = new ScatterWin(lineWinData.winAmount);
        }
        else if (lineWinData.symbolType == OddsData.SYMBOLS.BONUS)
        {
            BonusResult bonusResult = spinResult.bonusResult;
            win = new BonusWin(bonusResult.bonusWin, bonusResult.bonusScore, bonusResult.bonusMultiplier, bonusResult.bonusResultData);
        }
        else if (lineWinData.symbolType == OddsData.SYMBOLS.JACKPOT)
        {
            win = new JackpotWin(spinResult.jackpotWin, spinResult.jackpotType, spinResult.shouldDisplayJackpotWinScreen);
        }
        else if (lineWinData.symbolType == OddsData.SYMBOLS.MYSTERY_BOX)
        {
            win = new MysteryBoxWin(spinResult.mysteryBoxWin);
        }
        else
        {
            win = new LineWin(lineWinData.winAmount);
        }

        foreach (MelriRia.ISideExperienceDirector experienceDirector in this.sideExperienceDirectors)
        {
            experienceDirector.addExperienceDataToWin(spinResult, win);    
        }
        
        onWinCallBack(win);
    }

    /// <summary>
    /// Keys act as a set: pausing twice with one key needs only one Continue with that key, and
    /// different keys must all be released.
    /// </summary>
    public void Pause(string pauseKey)
    {
        if (!currentPauseKeys.Contains(pauseKey))
        {
            currentPauseKeys.Add(pauseKey);
            wasPaused = true;
        }
    }

    /// <summary>
    /// An unknown key leaves the set unchanged, but the count is still checked, so with no keys
    /// held the director is unpaused.
    /// </summary>
    public void Continue(string pauseKey)
    {
        if (currentPauseKeys.Contains(pauseKey))
        {
            currentPauseKeys.Remove(pauseKey);
        }
        if (currentPauseKeys.Count == 0)
        {
            wasPaused = false;
        }
    }

    /// <summary>
    /// Clears drawn lines and stops the display coroutine; the handle is kept, so a repeated call
    /// just clears lines again.
    /// </summary>
    public void StopWinCoroutine()
    {
        if (runningWinCoroutine != null)
        {
            this.m_lineAnimator.clearLine();
            StopCoroutine(runningWinCoroutine);
        }
    }

    /// <summary>
    /// Stops the previous display coroutine, resets the per-spin display state and stores the
    /// behaviour before the spin begins. If the line animator is mid-animation, that animation is
    /// finished first and the spin starts 0.3 seconds later through finishAnimatingLineNow;
    /// otherwise beginSpin runs at once.
    /// </summary>
    public virtual void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour, SPIN_SPEED_SETTINGS speed)
    {
        wasSpinStoppedManualy = false;
        if (machineSettings.MACHINE_TYPE == MelriRia.MachineType.SPIN ||machineSettings.MACHINE_TYPE == MelriRia.MachineType.CASCADE || machineSettings.MACHINE_TYPE == MelriRia.MachineType.COMPOSITE)
        {
            if (runningWinCoroutine != null)
            {
                StopCoroutine(runningWinCoroutine);
            }
        }
        else if (machineSettings.MACHINE_TYPE == global::MelriRia.MachineType.CLASSIC)
        {
            if(runningWinCoroutine != null)
                StopCoroutine(runningWinCoroutine);
        }

        this.isDisplayingLines = false;
        this.isDisplayingWins = false;
        this.spinEnded = false;
        this.winIndex = 0;
        this.specialWinIndex = 0;
        this.displayBehaviour = displayBehaviour;
        if (this.m_lineAnimator.isDuringAnimation)
        {
            // means that the system is still during line display, so finish the line animation first and only then preform the next spin
            StartCoroutine(finishAnimatingLineNow(spinResult, speed));
        }
        else
        {
            beginSpin(spinResult, speed);
        }
    }

    public bool IsDisplayingWins()
    {
        return isDisplayingWins;
    }

    /// <summary>
    /// Virtual; the base answer is the animator's CanStopReelAnimation for that reel.
    /// </summary>
    public virtual bool IsCurrentReelMoving(int reelIndex)
    {     
        return spinAnimator.CanStopReelAnimation(reelIndex);
    }

    

    public bool IsReelAnimationStarted()
    {
        return spinAnimator.IsAnimatingSpin();
    }

    /// <summary>
    /// The order matters: free-spin tracking reads the new result before it is stored, stop counts
    /// and build-up reset, old lines and side-experience wins are cleared, listeners hear
    /// onSpinStart, the reels reset, and then the animator starts.
    /// </summary>
    protected void beginSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
    {
        handleScatterPreSpinAnimation(spinResult);
        symbolStops.Clear();
        scatterBuildUp = 0;
        e_spinSpeed = speed;
        this.m_lineAnimator.clearLine();
        clearAllSideExperienceWins();
        this.spinResult = spinResult;
        this.onSpinStart(spinResult);
        foreach (Reel reel in reelSystem.reelsList)
        {
            reel.onSpinStart();
        }
        // An override from overrideSpinSpeedThisSpin applies to this spin only; its flag is
        // cleared at the end of this method, while e_spinSpeed keeps the requested speed.
        if (!shouldOverrideSpinSpeed)
        {
            spinAnimator.animateSpin(spinResult, speed);
        }
        else
        {
            spinAnimator.animateSpin(spinResult, e_overridingSpinSpeed);
        }
        if (onStopSpinCanBePerformedEvent != null)
        { 
            onStopSpinCanBePerformedEvent(); 
        }
        // A flying or diamond sack win is announced as soon as the reels start, not in the display
        // coroutine.
        if (machineSettings.ENABLE_FLYING_SACK || machineSettings.ENABLE_DIAMOND_SACK)
        {
            if (spinResult.sackWinType != SackWinType.NONE)
            {
                onWinCallBack(new FlyingSackWin(spinResult.flyingSackWinAmount, spinResult.sackWinType));
            }
        }
        // Before-line and after-line wins are computed here from the new result and shown later by
        // displayWinCoroutine; AT_SPIN_START wins are shown at once.
        SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
        SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition.AFTER_LINE_DISPLAY);
        SumUpSideExperiencesForWinPosition(MelriRia.SideExperienceWinPosition.AT_SPIN_START);
        DisplaySideExperienceWins(spinResult,MelriRia.SideExperienceWinPosition.AT_SPIN_START);
        shouldOverrideSpinSpeed = false;
    }

    /// <summary>
    /// Counts free spins across spins and drives the entry-points scatter-spin animation. Example:
    /// a result awarding 3 free spins raises the counter to 3 and this spin uses one, leaving 2,
    /// with no animation because it is the first; the next two spins animate and bring the counter
    /// to 0; the spin after that animates once more and resets the flags. Spins are subtracted only
    /// when an entry-points animator with ShouldAnimateOnScatterSpin is present.
    /// </summary>
    private void handleScatterPreSpinAnimation(ISpinResult spinResult)
    {
        if(spinResult.freeSpins > 0)
        {
            freeSpinCounter += spinResult.freeSpins;
        }
        if (m_EntryPointsAnimations != null && freeSpinCounter > 0 && m_EntryPointsAnimations.ShouldAnimateOnScatterSpin)
        {
            freeSpinCounter--;
            wasInScatter = true;
            if (!isFirstScatter)
            {
                m_EntryPointsAnimations.runScatterSpinAnimation();
            }
            isFirstScatter = false;
        } else if (m_EntryPointsAnimations != null && freeSpinCounter == 0 && m_EntryPointsAnimations.ShouldAnimateOnScatterSpin && wasInScatter)
        {
            wasInScatter = false;
            m_EntryPointsAnimations.runScatterSpinAnimation();
            isFirstScatter = true;
        }
    }

    /// <summary>
    /// Marks the spin as manually stopped, which stops new scatter build-up on reels that end
    /// afterwards, then asks the animator to stop the reel at the given first visible symbol.
    /// </summary>
    public virtual void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        wasSpinStoppedManualy = true;
        spinAnimator.StopReelAnimation(reelIndex,currentFirstVisibleSymbolOnReel);
    }

    /// <summary>
    /// Virtual; the base version forces the running line animation to finish and waits 0.3 seconds
    /// before calling beginSpin.
    /// </summary>
    virtual protected IEnumerator finishAnimatingLineNow(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
    {
        this.m_lineAnimator.finishLineAminationNow();
        yield return new WaitForSeconds(0.3f);
        beginSpin(spinResult, speed);
    }

    public void setIsAutoSpinOn(bool isAutoSpinOn)
    {
        this.isAutoSpinOn = isAutoSpinOn;
    }

    /// <summary>
    /// Until the next beginSpin uses and clears it, getCurrentSpeed also reports this speed.
    /// </summary>
    public void overrideSpinSpeedThisSpin(SPIN_SPEED_SETTINGS speed)
    {
        this.e_overridingSpinSpeed = speed;
        shouldOverrideSpinSpeed = true;
    }

    /// <summary>
    /// Clears drawn lines when the component is disabled.
    /// </summary>
    private void OnDisable()
    {
        this.m_lineAnimator.clearLine();
    }

    /// <summary>
    /// Scans every active GameObject in the scene and returns the first component implementing
    /// IEntryPointsAnimator, or null if there is none; when several exist, the one returned depends
    /// on the order in which Unity lists the objects.
    /// </summary>
    IEntryPointsAnimator findEntryPointsAnimator()
    {
        UnityEngine.Object[] allGos = GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (UnityEngine.Object obj in allGos)
        {
            GameObject go = (GameObject)obj;
            var entryPoints = go.GetComponent(typeof(IEntryPointsAnimator)) as IEntryPointsAnimator;
            if(entryPoints != null)
            {
                return entryPoints;
            }
        }
        return null;
    }

    /// <summary>
    /// Reports a pending override first; once beginSpin has cleared it, reports the speed passed to
    /// that spin.
    /// </summary>
    public SPIN_SPEED_SETTINGS getCurrentSpeed()
    {
        if (shouldOverrideSpinSpeed)
            return e_overridingSpinSpeed;

        return e_spinSpeed;
    }
}
