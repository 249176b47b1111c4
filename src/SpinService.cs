/*
 * Runs each slot spin for one machine. The constructor builds a symbol generator, two pay tables,
 * a results calculator, a sack generator and a list of optional side experiences, all from the
 * machine settings. Each spin settles the bet and updates the counters. It then copies the current
 * odds and lets each side experience edit the odds and then the generated grid. The calculator
 * works out the wins, side-experience rewards are folded in, and the player is credited. A spin
 * stays open while a flying sack or bonus is pending; addFlyingSackToSpinResult and
 * addBonusToSpinResult settle those, and runSpinEnd fires once both are done. Free-spin and
 * follow-up state is shared through spinCounters, m_InFreeSpins, hasBonus and lastSpinResult.
 */
using UnityEngine;
using MelriRia;
using MelriRia.TornadoSlotsSideExperienceStructs;
using System.Collections.Generic;
using System;
using System.Linq;
using MelriRia.CoinRainSideExperienceStructs;
using MelriRia.NightOfTheWolfSideExperienceStructs;
using MelriRia.EnforceReelStateSideExperienceStructs;

/// <summary>
/// The sideExperiences, oddService, machineSettings and player members come from the base class.
/// The order of the sideExperiences list is the order in which every per-spin hook below runs.
/// </summary>
public class SpinService : AbstractSpinService, ISpinService {
	/// <summary>
	/// Odds are re-polled on each spin whose NumOfSpins is a multiple of this value; with 8, spins
	/// 8, 16 and 24 call pollOdds. The field is static, so all instances share it.
	/// </summary>
	private static int pollEveryXSpins = 8;

	protected ISymbolsGenerator symbolsGenerator;
    protected SpinResultsCalcualtor spinResultsCalculator;
    protected FlyingSackGenerator sackGenerator;
	protected bool processingScatter;
	/// <summary>
	/// spin sets this to true on follow-up spins and false on paid spins. getResultSet copies wilds
	/// forward only while it is true.
	/// </summary>
	public	 bool stickWilds;
    /// <summary>
    /// Clone of the previous grid, stored only when sticky wilds are enabled, so that its WILD
    /// cells can be laid over the next grid.
    /// </summary>
    protected ResultSet lastResultForStickyWilds;
    protected IMachineData machineData;
    /// <summary>
    /// Holds the free-spin count and the spin, flying-sack and diamond-sack counters. Odds lookup,
    /// sack generation and the follow-up decision all read it.
    /// </summary>
    protected SpinCounters spinCounters;
    /// <summary>
    /// Result of the latest spin. The sack, bonus and free-spin methods amend it after spin
    /// returns, and didSpinEnd reads its sack state.
    /// </summary>
    protected SpinResult lastSpinResult;

    /// <summary>
    /// This factor and premiumCoinScoreFactor both start at 1. Score per spin is the per-line bet ×
    /// lines × both factors.
    /// </summary>
    public int lineNumberScoreFactor { get; set; }
    public float premiumCoinScoreFactor { get; set; }
    /// <summary>
    /// On a paid spin this is set to that spin's win. During free spins and follow-ups it keeps
    /// accumulating, and later sack and bonus wins are added on top.
    /// </summary>
    private long _lastWinAmount;

    public long LastWinAmount
    {
        get { return _lastWinAmount; }
    }

    /// <summary>
    /// Reused buffer. Each spin copies the current odds into it, and side experiences then edit its
    /// Odds list before the grid is generated.
    /// </summary>
    private OddsTypeData clonedOdds = new OddsTypeData();
    private IStageData m_StageData;
    /// <summary>
    /// Set through enableReports. It gates the analytics ReportSpin calls in gamble and runSpinEnd.
    /// </summary>
    private bool shouldReport = true;

    /// <summary>
    /// True while the bonus from the last spin has not yet been settled by addBonusToSpinResult.
    /// While it is true, didSpinEnd keeps the spin open.
    /// </summary>
    private bool hasBonus;

    /// <summary>
    /// spin switches the calculator to this table for paid spins and to freeSpinPaytable for
    /// follow-up spins.
    /// </summary>
    private PayTable paytable;
    private PayTable freeSpinPaytable;

    private CurrencyType m_currencyType;

    /// <summary>
    /// Tracks whether play is inside a free-spin run. Unless useFreeSpinsReelsInRetrigger is set,
    /// it decides whether the symbol generator uses free-spin reels.
    /// </summary>
    private bool m_InFreeSpins;

    /// <summary>
    /// Construction order matters here. The symbol generator, calculator and sack generator must
    /// exist before AddSideExperiences, because many side experiences take them as constructor
    /// arguments. oddService must exist first so their odds parsers can be registered.
    /// </summary>
    public SpinService( MachineSettings machineSettings, IMachineData machineData ) {
        this.lineNumberScoreFactor = 1;
        this.premiumCoinScoreFactor = 1.0f;
        this.machineSettings = machineSettings;
        this.machineData = machineData;
		spinCounters = new SpinCounters();
        oddService = new OddService(machineSettings);

        m_currencyType = machineSettings.CURRENCY_TYPE;

		// When the settings ask for it, a constant-reel generator is used instead of the default
		// one. Side experiences built later receive whichever generator was chosen.
		if (machineSettings.data.useConstantReel) {
			this.symbolsGenerator = new SymbolsGeneratorConstReel(machineSettings);
		}
		else {
			this.symbolsGenerator = new SymbolsGenerator( machineSettings );
		}

        // The bool argument selects the free-spin variant. The calculator below starts on the
        // regular table.
        paytable = new PayTable(machineSettings, false);
        freeSpinPaytable = new PayTable(machineSettings, true);

		this.spinResultsCalculator = 
			new SpinResultsCalcualtor( paytable, machineSettings.LOWEST_BONUS_DENOMINATION,
			machineSettings.BONUS_CONFIGURATION, machineSettings.GetMachineTableDimensions(),
				machineSettings.MACHINE_TABLE_TYPE, machineSettings.data.limitToOneSpecialSymbolPerReel, machineSettings.data.useContinousSpecialSymbolWin,
				machineSettings.data.calculateTallSpecialSymbolsAsSingleSymbol, machineSettings.HEIGHT_CONFIGURATION,
				machineSettings.data.scatterBuildupConfiguration.buildUpSymbol, machineSettings.data.symbolsForContinuousWin, machineSettings.CALCULATION_TYPE, m_currencyType );

		this.sackGenerator = new FlyingSackGenerator( machineSettings.ENABLE_FLYING_SACK, machineSettings.ENABLE_DIAMOND_SACK );

        // Race or challenge experiences are appended after this call, so the optional Order sort
        // at the end of AddSideExperiences does not include them.
        AddSideExperiences();

        handleRaceSideExperience(machineSettings.data.instanceStageData.stageData);
	}
	static Comparison<ISideExperience> chd;
	/// <summary>
	/// Builds sideExperiences from configuration flags in a fixed sequence, and that sequence is
	/// their run order unless useSideExperienceOrders re-sorts them. Experiences that expose an
	/// odds parser register it with oddService so odds data can carry their settings.
	/// </summary>
	private void AddSideExperiences() {

		if (this.machineSettings.data.sideExperiencesConfiguration.hasScatterToStickyWildSideExperience) {
			ScatterToStickyWildSideExperience side = new ScatterToStickyWildSideExperience( this.machineSettings, this.spinResultsCalculator );
			sideExperiences.Add( side );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasWildTunesSideExperience) {
			WildTunesSideExperience wildTunesSideExperience = new WildTunesSideExperience();
			sideExperiences.Add( wildTunesSideExperience );
		}

		if (machineSettings.data.sideExperiencesConfiguration.mirrorReelsConfiguration.hasMirrorReelsExperience) {
			MirrorReelsSideExperience mirrorReelSideExperience = new MirrorReelsSideExperience( this.machineSettings, this.spinResultsCalculator );
			sideExperiences.Add( mirrorReelSideExperience );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience) {
			TornadoSlotsSideExperience tornadoSlotsSideExperience = new TornadoSlotsSideExperience(this.spinResultsCalculator);
			sideExperiences.Add(tornadoSlotsSideExperience);
			oddService.addSideExperienceParser(tornadoSlotsSideExperience.getSideExperinceOddsParser());
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience) {
			PuzzleSideExperience puzzleSideExperience = new PuzzleSideExperience();
			sideExperiences.Add(puzzleSideExperience);
			oddService.addSideExperienceParser(puzzleSideExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience) {
			GenieSideExperience genie = new GenieSideExperience( spinResultsCalculator, (int) machineSettings.NUMBER_OF_LINES );
			sideExperiences.Add( genie );
			oddService.addSideExperienceParser( genie.getSideExperinceOddsParser() );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience) {
			SymbolSideBarSideExperience symbolSideBarSideExperience = new SymbolSideBarSideExperience(
				machineSettings.MACHINE_TAG, 
				machineSettings.data.sideExperiencesConfiguration.sideBarSymbolToCollect,
				machineSettings.data.sideExperiencesConfiguration.symbolSideBarConfiguration,
				(int) machineSettings.NUMBER_OF_LINES
			);
			sideExperiences.Add(symbolSideBarSideExperience);
			oddService.addSideExperienceParser(symbolSideBarSideExperience.getSideExperinceOddsParser());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasCoinRain) {
			CoinRainSideExperience coinRain = new CoinRainSideExperience();
			sideExperiences.Add(coinRain);
			oddService.addSideExperienceParser(coinRain.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasNightOfTheWolfExperience) {
			var nightOfTheWolfSideExperience = new NightOfTheWolfSideExperience(machineSettings, spinResultsCalculator);
			sideExperiences.Add( nightOfTheWolfSideExperience );
		}

		if (machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds) {
			var expandedWildsSideExperience = new ExpandedWildSideExperience(machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration, symbolsGenerator);
			sideExperiences.Add( expandedWildsSideExperience );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasDetectReelStateExperience) {
			var detectReelStateExperience = new DetectReelStateExperience(machineSettings.data.sideExperiencesConfiguration.detectReelStateConfiguration);
			sideExperiences.Add(detectReelStateExperience);
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasEnforceReelStateExperience) {
			var enforceReelStateExperience = new EnforceReelStateSideExperience(machineSettings);
			sideExperiences.Add(enforceReelStateExperience);
			oddService.addSideExperienceParser(enforceReelStateExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsRewardFreeSpinsExperience) {
			var symbolsRewardFreeSpinSideExperience = new SymbolsRewardFreeSpinsSideExperience(machineSettings);
			sideExperiences.Add( symbolsRewardFreeSpinSideExperience );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience) {
			var wildMultiplierSideExperience = new WildMultiplierSideExperience(machineSettings);
			sideExperiences.Add( wildMultiplierSideExperience );
			oddService.addSideExperienceParser( wildMultiplierSideExperience.getSideExperinceOddsParser() );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience) {
			var freeSpinChangeReel = new ConstReelsChangedDuringFreeSpinsSideExperience(symbolsGenerator, machineSettings.data.sideExperiencesConfiguration.featureReels);
			sideExperiences.Add(freeSpinChangeReel);
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasOddsTableCangeForFreeSpinsExperience) {
			var oddsTableChangeForFreeSpinsExperience = new OddsTableChangeForFreeSpinsSideExperience( machineSettings );
			sideExperiences.Add( oddsTableChangeForFreeSpinsExperience );
			oddService.addSideExperienceParser( oddsTableChangeForFreeSpinsExperience.getSideExperinceOddsParser() );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience) {
			var selectConstReelSideExprerience = new SelectConstReelByItemSideExperience(spinResultsCalculator, machineSettings, symbolsGenerator);
			sideExperiences.Add(selectConstReelSideExprerience);
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience) {
			var matchAnySideExperience = new MatchAnySideExperience(spinResultsCalculator, machineSettings.HEIGHT_CONFIGURATION.regularSymbols, machineSettings);
			sideExperiences.Add(matchAnySideExperience);
			oddService.addSideExperienceParser(matchAnySideExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience) {
			var allWaysWildSideExperience = new AllWaysWildSideExperience(machineSettings);
			sideExperiences.Add(allWaysWildSideExperience);
			oddService.addSideExperienceParser(allWaysWildSideExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience) {
			var respinSideExperience = new RespinSideExperience(machineSettings, spinResultsCalculator, symbolsGenerator);
			sideExperiences.Add(respinSideExperience);
			oddService.addSideExperienceParser(respinSideExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience) {
			var symbolSwappingSideExperience = new SymbolSwappingSideExperience(spinResultsCalculator, machineSettings, symbolsGenerator);
			sideExperiences.Add(symbolSwappingSideExperience);
			oddService.addSideExperienceParser(symbolSwappingSideExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.stickyLineWinsDuringRespinSideExperienceConfiguration.hasStickyLineWinsDuringRespinSideExperience) {
			sideExperiences.Add( new StickyLineWinsDuringRespinSideExperience( machineSettings, spinResultsCalculator, machineSettings.data.sideExperiencesConfiguration.stickyLineWinsDuringRespinSideExperienceConfiguration ) );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience) {
			StickySymbolsSideExperience stickySymbolsSideExperience = new StickySymbolsSideExperience(machineSettings, spinResultsCalculator);
			sideExperiences.Add(stickySymbolsSideExperience);
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience) {
			var symbolToWildSideExperience = new SymbolsToWildSideExperience(machineSettings);
			sideExperiences.Add(symbolToWildSideExperience);
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolOddsScatterChangeSideExperience) {
			var symbolOddsScatterChangeSideExperience = new SymbolOddsScatterChangeSideExperience(spinResultsCalculator, machineSettings);
			sideExperiences.Add(symbolOddsScatterChangeSideExperience);
			oddService.addSideExperienceParser(symbolOddsScatterChangeSideExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience) {
			var freeSpinGenerator = new FreeSpinNumberGeneratorSideExperience(spinResultsCalculator, machineSettings);
			sideExperiences.Add(freeSpinGenerator);
			oddService.addSideExperienceParser(freeSpinGenerator.getSideExperinceOddsParser());
		}

		// The jackpot eligibility experience is added whenever the minimum eligible bet is above
		// 1. It has no flag of its own.
		if (machineSettings.data.minimumBetJackpotEligibility > 1) {
			sideExperiences.Add(new JackpotEligibilitySideExperience(machineSettings));
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience) {
			var jumpingWildBehaviour = new JumpingWildsSideExperience(this.machineSettings);
			sideExperiences.Add(jumpingWildBehaviour);
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience) {
			var wildDragonExperience = new WildDragonSideExperience(machineSettings);
			sideExperiences.Add(wildDragonExperience);
			oddService.addSideExperienceParser(wildDragonExperience.getSideExperinceOddsParser());
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience) {
			var wildPathExperience = new WildPathSideExperience(machineSettings);
			sideExperiences.Add(wildPathExperience);
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience) {
			var onReelsWild = new OnReelsWildSideExperience(spinResultsCalculator, machineSettings);
			sideExperiences.Add(onReelsWild);
		}

		if (machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol) {
			AdditionalFreeSpinsFromSymbolSideExperience additionalFreeSpinsFromSymbolSideExperience = new AdditionalFreeSpinsFromSymbolSideExperience(machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.symbolsList, true);
			sideExperiences.Add(additionalFreeSpinsFromSymbolSideExperience);
			oddService.addSideExperienceParser(additionalFreeSpinsFromSymbolSideExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.has3dReelsExperience) {
			sideExperiences.Add(new GoldenReelsSideExperience());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSecondStrikeSideExperience) {
			sideExperiences.Add(new SecondStrikeSideExperience(machineSettings));
		}

		if (machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience) {
			var consecutiveWinsExperience = new ConsecutiveWinsSideExperience(spinResultsCalculator, machineSettings);
			sideExperiences.Add(consecutiveWinsExperience);
			oddService.addSideExperienceParser(consecutiveWinsExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.hasBlankPadding) {
			sideExperiences.Add(new BlankSymbolsPadding(machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.symbolIdentifier,
				machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.firstSymbolBlankOnReelOdds));
		}

		if (machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience) {
			sideExperiences.Add(new TallSymbolLockSideExperience(machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.symbolToLock));
		}

		if (machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience) {
			var cluedoSideExperience = new CluedoSideExperience(machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration);
			sideExperiences.Add(cluedoSideExperience);
			oddService.addSideExperienceParser(cluedoSideExperience.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience) {
			sideExperiences.Add(new RewardFromSymbolSideExperience(machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration, (int)machineSettings.NUMBER_OF_LINES));
		}

		if (machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience) {
			// The population odds default to an empty list. The configured list is passed only
			// when the symbol population odds experience is also enabled.
			List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> list = new List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds>();
			if( machineSettings.data.sideExperiencesConfiguration.symbolPopulationOddsSideExperienceConfiguration.hasSymbolPopulationOddsSideExperience ) {
				list = machineSettings.data.sideExperiencesConfiguration.symbolPopulationOddsSideExperienceConfiguration.symbolPopulationOddsList;
			}
			sideExperiences.Add(new WildWinLineMultiplierSideExperience(spinResultsCalculator, (int)machineSettings.NUMBER_OF_LINES, 
				machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.wildMultiplierList, 
				machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.shouldCalculateAllWildsInLine, list));
		}

		if (machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience) {
			sideExperiences.Add(new RewardOnTriggerSideExperience(machineSettings, machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasLuckyCallExperience) {
			// Receives the player as held by the base class at the moment of construction.
			LuckyCallExperience luckyCall = new LuckyCallExperience(player);
			sideExperiences.Add(luckyCall);
			oddService.addSideExperienceParser(luckyCall.getSideExperinceOddsParser());
		}

		if (machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience) {
			sideExperiences.Add(new ThunderCatSideExperience (spinResultsCalculator, symbolsGenerator, machineSettings, machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations));
		}

		if (machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration.hasBunnyHopSideExperience) {
			sideExperiences.Add(new BunnyHopSideExperience (machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration, (int)machineSettings.NUMBER_OF_LINES));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasTimedChallengeExperience) {	
			sideExperiences.Add(new TimedChallengeSideExperience(machineSettings, (int)machineSettings.NUMBER_OF_LINES, spinResultsCalculator));
		}

		if (machineSettings.data.sideExperiencesConfiguration.HasFrenzyExperience) {
			sideExperiences.Add(new FrenzyProgressiveValuesSideExperience((int)machineSettings.NUMBER_OF_LINES));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions.HasHotRoadExperience) {
			sideExperiences.Add(new HotRaodBonusSideExperience(machineSettings, spinResultsCalculator, machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions));
		}

		if (machineSettings.data.sideExperiencesConfiguration.useDancingWildSideExperience) {
			sideExperiences.Add(new DancingWildSideExperience(machineSettings));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.useSymbolTransformSideExperience) {
			sideExperiences.Add(new SymbolTransformSideExperience(machineSettings));
		}

		if (machineSettings.data.sideExperiencesConfiguration.raccoonHoodConfiguration.hasRaccoonHoodExperience) {
			sideExperiences.Add(new RaccoonHoodSideExperience(machineSettings, spinResultsCalculator));
		}

		// Experiences that do not implement IOrderableSideExperience sort before all orderable
		// ones, and orderable ones follow in ascending Order. For example, [plain A, Order 5,
		// plain B, Order 2] becomes the two plain ones, then Order 2, then Order 5. List.Sort is
		// not stable, so entries that compare equal, such as two plain ones, may swap places.
		if (machineSettings.data.sideExperiencesConfiguration.useSideExperienceOrders) {
			sideExperiences.Sort( delegate( ISideExperience se1, ISideExperience se2 ) {
				if ( se1 as IOrderableSideExperience == null ) {
					return ( se2 as IOrderableSideExperience == null ) ? 0 : -1;
				}
				else if ( se2 as IOrderableSideExperience == null ) {
					return 1;
				}
				
				IOrderableSideExperience oSe1 = ( IOrderableSideExperience ) se1;
				IOrderableSideExperience oSe2 = ( IOrderableSideExperience ) se2;

				if ( oSe1.Order < oSe2.Order ) {
					return -1;
				}
				else if ( oSe1.Order > oSe2.Order ) {
					return 1;
				}

				return 0;

			}  );
		}

	}

	/// <summary>
	/// Replaces the odds service and registers the parser of each side experience that returns a
	/// non-null one. Parsers added during construction went to the service created at that time.
	/// </summary>
	public void setOddsService(IOddsService oddsService)
	{
		this.oddService = oddsService;
		foreach (ISideExperience s in sideExperiences) {
			if (s.getSideExperinceOddsParser() != null) {
				oddsService.addSideExperienceParser(s.getSideExperinceOddsParser());
			}
		}
	}


	/// <summary>
	/// Only RACE_DATA and CHALLENGE stage types add an experience; null or any other type adds
	/// nothing. The stage data is cast to the concrete class that matches its reported type.
	/// </summary>
	public void handleRaceSideExperience (IStageData stageData) {

		if (stageData != null) {
			if (stageData.getStageDataType () == eStageDataType.RACE_DATA) {
				RaceSideExperience raceSideExperience = new RaceSideExperience (this.machineSettings, this.spinResultsCalculator, ((RaceStageData)stageData).raceManager);
				sideExperiences.Add (raceSideExperience);
			} else if (stageData.getStageDataType () == eStageDataType.CHALLENGE) {
				sideExperiences.Add (new ChallengeManager ((ChallengeConstructorData)stageData, this.machineSettings.MACHINE_TAG, player));
			}
		}
	}


    /// <summary>
    /// Shortcut that generates a grid straight from the current non-free-spin odds. It skips the
    /// odds copy and the side-experience edits that spin applies.
    /// </summary>
    public virtual ResultSet getResultSet( int columns, int rows ) {
        return this.getResultSet(columns, rows, oddService.getCurrentOdds(spinCounters, false).Odds);
    }

    /// <summary>
    /// Generates a grid from the given odds, attaches a sack roll, and then applies sticky wilds.
    /// When sticky wilds are enabled, stickWilds is set and a previous grid exists, every WILD in
    /// the previous grid overwrites the same cell here. The loops walk the previous grid's bounds,
    /// so both grids need the same shape.
    /// </summary>
    public virtual ResultSet getResultSet( int columns, int rows, List<OddsData> odds ) {
        List<OddsData> spinOdds = odds;
        ResultSet result = new ResultSet( this.machineSettings.HEIGHT_CONFIGURATION, this.machineSettings.GetMachineTableDimensions() );

        result.setActualAndVisibleSymbols( symbolsGenerator.generate( columns, rows, spinOdds ) );
        // Sack chances receive the number of spins since the last small and the last big sack.
        // spin resets each of those counters when its sack is won.
        result.SackWin = sackGenerator.GenerateSackWin(oddService.getSackOdds(), spinCounters.NumOfSpinsBetweenFlyingSack, spinCounters.NumOfSpinsBetweenDiamondSack);

        if (machineSettings.ENABLE_STICKY_WILDS && stickWilds && this.lastResultForStickyWilds != null) {
            for (int c = 0; c < this.lastResultForStickyWilds.actualSymbols.Length; c++) {
                for (int r = 0; r < this.lastResultForStickyWilds.actualSymbols[c].Length; r++) {
                    if (this.lastResultForStickyWilds.actualSymbols[c][r].symbolIdentifier == SymbolIdentifier.WILD) {
                        result.actualSymbols[c][r].symbolIdentifier = SymbolIdentifier.WILD;
                        result.actualSymbols[c][r].itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
                    }
				}
            }
        }

        // The clone is taken after the wilds have been copied in, so wilds carry across
        // consecutive follow-up spins. It is refreshed on every call, paid spins included.
        if (machineSettings.ENABLE_STICKY_WILDS)
            this.lastResultForStickyWilds = result.Clone();

        return result;
    }

    /// <summary>
    /// Lets each side experience write its starting data into the given result set, in list order.
    /// </summary>
    public void addInitialSideExperienceData(ResultSet result)
    {
        foreach (ISideExperience se in sideExperiences)
        {
            se.addSideExperienceInitialData(result);
        }
    }

    public int getCurrentFreeSpins()
    {
        return spinCounters.CurrentFreeSpins;
    }

    /// <summary>
    /// Public entry point. It always counts the spin and allows the periodic odds poll.
    /// </summary>
    public ISpinResult spin( long bet, int lines, SpinOptions spinOptions) {
        ISpinResult result = this.spin( bet, lines, true, spinOptions);
		
        return result;
    }

	public IGambleResult gamble (float odds, long bet) {
		// Charges the bet first. The player then wins with probability odds, and the payout is
		// CONSTANT_GAMBLE_PAYOUT / odds × bet, truncated to long. For example, if the constant
		// were 1, odds of 0.5 and a bet of 100 would pay 200 on a win.
		IGambleResult result = new GambleResult();
		double payoutPerOdds = machineSettings.CONSTANT_GAMBLE_PAYOUT/ odds;
		
		result.bet = bet;
		player.addBalance(-result.bet);
		
		float random = UnityEngine.Random.value;
		if ((random < odds)) {
			result.winAmount = (long) (payoutPerOdds *bet);
			player.addBalance(result.winAmount);
		}

		// Side experiences receive the win (0 on a loss) and the stake, after the balance has
		// already been changed.
		foreach (ISideExperience se in sideExperiences) {
			se.onGambleEnd(result.winAmount, bet);
		}

		if( this.shouldReport ) {
			AnalyticsManager.sharedManager().ReportSpin( result.winAmount, 1, result.bet, "N/A", "gamble", "N/A", 0 );
		}

		return result;
	}

	/// <summary>
	/// Return the type of follow up spin we should trigger.
	/// </summary>
	public FOLLOW_UP_SPIN_TYPE hasFollowUpSpin() {
		// Any side experience that asks for a follow-up takes priority over pending free spins.
		// Free spins count only when no experience asks.
		foreach (ISideExperience se in sideExperiences) {
			if (se.hasFollowUpSpin()) {
				return FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN;
			}
		}
		if (0 < spinCounters.CurrentFreeSpins) {
			return FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN;
		}
		return FOLLOW_UP_SPIN_TYPE.NONE;
	}

    /// <summary>
    /// Runs one spin end to end, in this order: bet overrides and currency conversion, counters and
    /// polling, paid versus follow-up, odds preparation, grid generation and edits, jackpot,
    /// calculation, side-experience rewards, free spins and sacks, balance and score. At the end
    /// the spin is closed if nothing is pending. Side-experience hooks run in list order at each
    /// stage.
    /// </summary>
    private ISpinResult spin( long bet, int lines, bool pollServer, SpinOptions spinOptions) {
        // A new spin while a sack or bonus is still pending is only logged. It then proceeds and
        // replaces lastSpinResult.
        if (!didSpinEnd()) {
            LogManager.sharedManager.LogError("Spin Happened again before spin had ended!!!");
        }

        //look in side experiences if some side experience want to change the bet ( like weekly, hourly bonus events )
        List<long> betList = new List<long>();
        // hasFollowUpSpin is evaluated before any counter changes, so experiences see whether this
        // spin is about to be a free one.
        foreach (ISideExperience sE in sideExperiences) {
            if (sE.shouldChangeBet(bet, hasFollowUpSpin())) {
                betList.Add(sE.getNewBet(bet));
            }
        }
        // A bet change is applied only when exactly one experience requests it. Two or more
        // requests leave the original bet unchanged.
        if (betList.Count > 1) {
            LogManager.sharedManager.LogError("More than one side experience tried to change the bet, ignoring bet change");
        } else if (betList.Count == 1) {
            bet = betList[0];
        }

        // For COINS the bet is already per line. For PREMIUM_COINS the bet is a premium total,
        // which is converted to regular coins and divided by lines through an int cast. For
        // example, if 10 premium coins convert to 2000 coins over 20 lines, the per-line bet is
        // 100.
        long betInRegularCoins = bet;
        if (m_currencyType == CurrencyType.PREMIUM_COINS) {
            betInRegularCoins = (int)(machineSettings.data.premiumCoinConfigurations.ConvertPremiumCoinsToRegularCoins(bet) / lines);
        }

		long bet_total = betInRegularCoins * lines;

		// The tax is a truncated fraction of the total bet. For example, 100 per line × 20 lines =
		// 2000, and FEATURE_TAX_PERCENTAGE 0.1 gives 200 tax, so 2200 is charged.
		long beatWithoutFeatureTax = betInRegularCoins * lines;
		long featureTax = (long) (beatWithoutFeatureTax * machineSettings.FEATURE_TAX_PERCENTAGE);
		long beatWithFeatureTax = beatWithoutFeatureTax + featureTax;

		bool isFreeSpin = false;
		// pollServer is always true when called from the public spin. The sack counters advance
		// here and are reset below only when the matching sack is won.
		if (pollServer) {
			spinCounters.NumOfSpins++;
            spinCounters.NumOfSpinsBetweenFlyingSack++;
            spinCounters.NumOfSpinsBetweenDiamondSack++;
			if (spinCounters.NumOfSpins % pollEveryXSpins == 0) {
				this.oddService.pollOdds(player, lines);
			}
		}
		// While the app is playing, the shared analytics parameters receive the current odds id
		// and a fresh spin id for each spin.
		if (UnityEngine.Application.isPlaying) {
			AnalyticsManager.sharedManager().setSharedParameter ("odds_id", this.oddService.getOddsId ());
			AnalyticsManager.sharedManager().setSharedParameter ("spin_id", System.Guid.NewGuid ().ToString ());
		}

		FOLLOW_UP_SPIN_TYPE followUpSpinType = hasFollowUpSpin();
		bool followUpSpin = followUpSpinType != FOLLOW_UP_SPIN_TYPE.NONE;

		// Follow-up spins cost nothing: bet_total is zeroed for the side-experience hooks and no
		// balance is taken. Only a SCATTER_SPIN uses up a free spin; a side-experience follow-up
		// leaves CurrentFreeSpins unchanged.
		if (followUpSpin) {
			bet_total = 0;
			if (followUpSpinType == FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN) {
				spinCounters.CurrentFreeSpins--;
			}
			isFreeSpin = true;
			stickWilds = true;
			this.spinResultsCalculator.setPayTable (freeSpinPaytable);
		} else {
        
			// Callers can pass SpinOptions to skip the charge; null options charge normally. COINS
			// pays the bet plus feature tax, while PREMIUM_COINS pays the raw premium bet with no
			// tax added.
			bool reduceSpinCostFromBalance = true;
			if (spinOptions != null) {
				reduceSpinCostFromBalance = spinOptions.removeTotalBetFromBalance;
			}
			if (reduceSpinCostFromBalance) {
				if (m_currencyType == CurrencyType.COINS)
				{
					player.addBalance(-beatWithFeatureTax);
				}
				else if (m_currencyType == CurrencyType.PREMIUM_COINS)
				{
					long premiumBet = -bet;
					player.addPremiumBalance(premiumBet);
				}
			}
			stickWilds = false;
			this.spinResultsCalculator.setPayTable (paytable);
		}

		// The flag turns on when free spins remain, or when a free follow-up happens inside an
		// existing run. It turns off only when a paid spin runs with none left. A free follow-up
		// outside a run with a zero count leaves it unchanged.
		if ((0 < spinCounters.CurrentFreeSpins) || (isFreeSpin && m_InFreeSpins)) {
			m_InFreeSpins = true;
		} else if ((spinCounters.CurrentFreeSpins == 0) && (!isFreeSpin)) {
			m_InFreeSpins = false;
		}

        // With useFreeSpinsReelsInRetrigger, free-spin reels follow only whether this spin is a
        // follow-up. Otherwise they follow the whole free-spin run.
        symbolsGenerator.setIsFreeSpin(machineSettings.data.useFreeSpinsReelsInRetrigger ? followUpSpin : m_InFreeSpins);

		MachineTableDimensions machineTable = machineSettings.GetMachineTableDimensions();

		// The hooks run in a fixed order so that all odds edits are in place before the grid is
		// generated. First comes the before-odds hook, then ModifyOddsData on the copied odds,
		// then generation, then SetOddsData and ModifyResultSetBeforeCalculation on the grid.
		foreach (ISideExperience sideExperience in sideExperiences) {
			sideExperience.OnBeforeResultSetOddsGeneration ();
		}

        clonedOdds.Copy(oddService.getCurrentOdds(spinCounters, isFreeSpin));
        List<OddsData> oddsList = clonedOdds.Odds;

        foreach (ISideExperience sE in sideExperiences) {
			sE.ModifyOddsData(oddsList, isFreeSpin);
        }

        ResultSet resultSet = getResultSet( machineTable.numOfColumns, machineTable.numOfRows, oddsList );

		foreach (ISideExperience sideExperience in sideExperiences) {
			sideExperience.SetOddsData (oddsList);
			sideExperience.ModifyResultSetBeforeCalculation (resultSet, spinCounters.NumOfSpins, stickWilds, followUpSpin, betInRegularCoins, spinCounters.CurrentFreeSpins);
		}
        
        // The jackpot type is chosen by priority: progressive first, then quick hit, otherwise the
        // machine's default jackpot. A new object is built on every spin from the per-line bet.
        IJackpot jackpot = null;

        if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots) {
            jackpot = new ProgressiveJackpot(machineSettings.data.jackpotConfiguration.progressiveJackpotConfig, player, betInRegularCoins, machineSettings);
        } else if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot) {
            jackpot = new QuickHitJackpot(machineSettings.data.jackpotConfiguration.quickHitJackpotConfig, player, betInRegularCoins, machineSettings.data.jackpotConfiguration, machineSettings);
        } else {
            jackpot = new Jackpot(machineData.Jackpot, betInRegularCoins, machineSettings.data.minimumBetJackpotEligibility);
        }

        jackpot.onSpin();

        // The calculator uses the per-line regular-coin bet and the line count. Its bonus and
        // scatter outcomes are copied onto resultSet, so hooks that read only the grid can see
        // them.
        SpinResult res = spinResultsCalculator.calculate( resultSet, betInRegularCoins, lines, machineSettings.FEATURE_TAX_PERCENTAGE, machineSettings.data.winThresholdConfiguration, jackpot, resultSet.SackWin);
        res.resultSet.BonusResult = res.bonusResult;
        res.isFreeSpin = isFreeSpin;
        res.resultSet.hasScatter = res.hasScatter;
        res.resultSet.hasBonus = res.hasBonus;

        res.odds_id = this.oddService.getOddsId ();

        // Side experiences may adjust line and special wins before any of their own rewards are
        // collected.
        foreach (ISideExperience sE in sideExperiences) {
            sE.ModifyWinningSymbolsCombinationWinsAfterCalculation(res.lineWinsList, res.specialWins);
        }

        // Each experience that can complete adds its reward and extra free spins. It may grant a
        // scatter when none was hit, and is then Reset. sideExperiencesTotal accumulates only for
        // experiences that ask for a big-win recalculation, so each such call receives the running
        // sum. For example, rewards of 500 and 300 pass 500, then 800.
        long sideExperiencesTotal = 0;
        foreach (ISideExperience sE in sideExperiences) {
            sE.ModifyResultSetAfterCalculation(res.resultSet, bet_total, stickWilds, res.winAmount, beatWithoutFeatureTax, beatWithFeatureTax);
            if (sE.canCompleteExperience()) {
                long sideExperienceWin = sE.getReward();
                res.sideExperincesWins += sideExperienceWin;
                res.freeSpins += sE.GetAdditionalFreeSpins();
                if (!res.hasScatter)
                    res.hasScatter = sE.shouldRewardScatter(res.resultSet);

                if (sE.ShouldRecalculateBigWinsAfterCalculation(res.resultSet)) {
                    sideExperiencesTotal += sideExperienceWin;
                    spinResultsCalculator.AddSideExperienceWinResult(res, sideExperiencesTotal, machineSettings.data.winThresholdConfiguration);
                }
                sE.Reset();
            }
        }

		// Side-experience rewards join winAmount only after the loop, so every
		// ModifyResultSetAfterCalculation call above sees only the calculator's win.
		res.winAmount += res.sideExperincesWins;

		// check for free spin side experience: Rain Power Jewels
		bool isFollowupFreeSpin = false;
		// hasFollowUpSpin is asked again, now reflecting side-experience state after this spin. If
		// another side-experience spin is queued, one of two things happens. Either the scatter is
		// dropped and freeSpins is set to 1, or one extra free spin is reported and then
		// subtracted below, so the counter does not grow by it.
		if (hasFollowUpSpin () == FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN) {

			// check if we should disable scatter wins if respin was a win
			if (machineSettings.data.shouldDisableScatterWinOnRespinWin) {
				res.hasScatter = false;
				res.freeSpins = 1; // keep at least one free spin in case of a follow up spin
			} else {
				isFollowupFreeSpin = true;
				res.freeSpins += 1;
			}
		}

		if (res.hasScatter) {
			// Example: a scatter gives 10 free spins while a follow-up is queued and the scatter
			// is not disabled. freeSpins becomes 11, and CurrentFreeSpins grows by 10.
			spinCounters.CurrentFreeSpins += res.freeSpins + (isFollowupFreeSpin ? -1 : 0);
		}
        
        // Winning a small or a big sack resets only that sack's spin counter, which
        // GenerateSackWin reads on later spins.
        if (res.sackWinType != SackWinType.NONE) {
            if (res.sackWinType == SackWinType.SMALL) {
                spinCounters.NumOfSpinsBetweenFlyingSack = 0;
            }
            if (res.sackWinType == SackWinType.BIG) {
                spinCounters.NumOfSpinsBetweenDiamondSack = 0;
            }
        }

		// Credits the full win, side-experience rewards included. Sack and bonus wins are credited
		// later by their own methods.
		player.addBalance(res.winAmount);

		// Score is skipped on free spins when the settings disallow experience during them.
		// Example: a per-line bet of 100 × 20 lines × 1 × 1.5 gives 3000, truncated to long.
		bool addExperience = true;
		if ((!machineSettings.ADD_EXPERINCE_DURING_FREE_SPINS && (isFreeSpin)))
		{
			addExperience = false;
		}

		if (addExperience) {
			long score = (long) (betInRegularCoins * lines * this.lineNumberScoreFactor * this.premiumCoinScoreFactor);
            player.addScore(score);
			res.score = score;
            // Level-up is checked right after the score is added. The bonus amount uses the level
            // the player reports at that moment.
            if (LevelComponent.shouldLevelUp(player)) {
                res.hasLevelUp = true;
                res.levelUpAmount = LevelComponent.getLevelUpBonus(player.getLevel());
            }
        }

		// Free spins, follow-ups included, add to the running total, while a paid spin starts it
		// over.
		if (isFreeSpin)
		{
			_lastWinAmount += res.winAmount;
		}
		else
		{
			_lastWinAmount = res.winAmount;
		}

        lastSpinResult = res;
        // hasBonus mirrors the new result, so a spin with a bonus stays open until
        // addBonusToSpinResult is called.
        hasBonus = res.hasBonus;

        // The spin closes here only when neither a sack nor a bonus is pending. Otherwise,
        // whichever of those methods settles last calls runSpinEnd.
        if (didSpinEnd()) {
            runSpinEnd(lastSpinResult);
        }

        return res;
	}

    /// <summary>
    /// Notifies every side experience and then reports the settled spin to analytics. It runs only
    /// after pending rewards are added, so the reported win includes any sack and bonus wins.
    /// </summary>
    private void runSpinEnd(SpinResult lastSpinResult) {
        foreach (ISideExperience sE in sideExperiences) {
            sE.onSpinEnded(lastSpinResult);
        }

        //report the compulsory event ( sent after reward completion )
        if (this.shouldReport) {
            AnalyticsManager.sharedManager().ReportSpin( lastSpinResult.winAmount, lastSpinResult.lines, lastSpinResult.getReportTotalBetAmount(), lastSpinResult.odds_id, "spin", "N/A", lastSpinResult.getTotalBet() );
        }
    }
    

    /// <summary>
    /// Settles a pending flying sack; with no sack pending it only logs and returns the result
    /// unchanged. A caught sack adds the win to the result, the balance and the running total. In
    /// either case the sack state is cleared, so didSpinEnd can pass.
    /// </summary>
    public ISpinResult addFlyingSackToSpinResult( bool didCatchSack, long win) {
        if (lastSpinResult.sackWinType == SackWinType.NONE) {
            LogManager.sharedManager.LogError("addFlyingSackToSpinResult when flying sack shouldnt have been displayed!!!");
            return lastSpinResult;
        }
        if (didCatchSack) {
            lastSpinResult = spinResultsCalculator.AddFlyingSackToSpinResult(win, lastSpinResult, machineSettings.data.winThresholdConfiguration);
            this.player.addBalance( win );
            _lastWinAmount += win;

            foreach (ISideExperience se in sideExperiences) {
                se.OnAddFlyingSackToSpinResult(lastSpinResult);
            }
        }
        
        lastSpinResult.sackWinType = SackWinType.NONE;

        if (didSpinEnd()) {
            runSpinEnd(lastSpinResult);
        }

        return lastSpinResult;
	}

    /// <summary>
    /// Settles a pending bonus. The calculator folds bonusScore into the result, and the bonus win
    /// it reports is credited. hasBonus is cleared before didSpinEnd, so the spin ends here unless
    /// a sack is still pending.
    /// </summary>
    public ISpinResult addBonusToSpinResult(int bonusScore) {
        if (!hasBonus) {
            LogManager.sharedManager.LogError("addBonusToSpinResult when bonus shouldnt have been displayed!!!");
            return lastSpinResult;
        }
        lastSpinResult = spinResultsCalculator.AddBonusScoreToWinResult(bonusScore, lastSpinResult, machineSettings.data.winThresholdConfiguration);
        hasBonus = false;

        this.player.addBalance( lastSpinResult.bonusResult.bonusWin );
        _lastWinAmount += lastSpinResult.bonusResult.bonusWin;

        foreach (ISideExperience se in sideExperiences) {
            se.OnAddBonusToSpinResult(lastSpinResult);
        }

        if (didSpinEnd()) {
            runSpinEnd(lastSpinResult);
        }

        return lastSpinResult;
    }

    /// <summary>
    /// Zero or negative counts are ignored. Positive counts raise the live counter, notify side
    /// experiences and appear on the last result, which requires that a spin has already run.
    /// </summary>
    public ISpinResult addFreeSpinsToSpinResult(int freeSpins)
    {
        if (freeSpins > 0)
        {
            spinCounters.CurrentFreeSpins += freeSpins;
            foreach (ISideExperience se in sideExperiences)
            {
                se.OnAddedFreeSpins(freeSpins);
            }
            this.lastSpinResult.freeSpins += freeSpins;
        }
        return lastSpinResult;
    }

    /// <summary>
    /// Subtracts the same amount from the live counter and from the last result, without notifying
    /// side experiences; a negative argument adds instead.
    /// </summary>
    public void decreaseFreeSpinsFromSpinResult(int freeSpins)
    {
        spinCounters.CurrentFreeSpins -= freeSpins;
        this.lastSpinResult.freeSpins -= freeSpins;
    }

	/// <summary>
	/// Returns true before any spin has run. After that it is true only when neither a sack nor a
	/// bonus is pending.
	/// </summary>
	private bool didSpinEnd() {
		if (lastSpinResult != null) {
			bool didFlyingSackEnd = lastSpinResult.sackWinType == SackWinType.NONE;
			bool didBonusEnd = !hasBonus;

			return didFlyingSackEnd && didBonusEnd;
		}
		return true;
	}

	/// <summary>
	/// In some cases we don't want to show the scatter intro, just quote N free spins.
	/// The main example is when we need to follow up with another spin of side experience, since there
	/// will be a reel spin at the end of the scatter intro that we wont want to have.
	/// </summary>
	public bool isFollowUpSpinScatter() {
		// True only when pending free spins drive the next spin and no side experience claims it.
		return hasFollowUpSpin() == FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN;
	}

	public IPayTable getPayTable {
		get { return this.paytable; }
	}

	public void enableReports(bool enableReports) {
        this.shouldReport = enableReports;
	}

	/// <summary>
	/// Uses the configured line count, not the lines passed to spin. For example, a bet of 100, 20
	/// lines and tax 0.1 give 2000 + 200 = 2200, truncated to long.
	/// </summary>
	public long getTotalBetWithFeatureTax(long bet) {
		return (long) (bet * (int)machineSettings.data.numberOfLines + bet * (int)machineSettings.data.numberOfLines * machineSettings.FEATURE_TAX_PERCENTAGE);
	}

	/// <summary>
	/// Forwards the active machine ids to every side experience, in list order.
	/// </summary>
	public void setCompositeActiveMachines(int[] activeMachinesIDs) {
		foreach (ISideExperience sE in sideExperiences) {
			sE.setCompositeActiveMachines(activeMachinesIDs);
		}
    }
    
    /// <summary>
    /// Lets every side experience react to leaving the machine, in list order.
    /// </summary>
    public void onMachineExit() {
        foreach (ISideExperience sE in sideExperiences) {
            sE.onMachineExit();
        }
    }

    /// <summary>
    /// Forwards the pause state to every side experience, in list order.
    /// </summary>
    public void onApplicationPause(bool isApplicationPaused) {
        foreach (ISideExperience sE in sideExperiences) {
            sE.onApplicationPause(isApplicationPaused);
        }
    }
}
