/*
 * Runs a slot machine whose spins can cascade. Each call to the private spin either starts a fresh
 * spin or continues a cascade. A fresh spin charges the bet or uses up a free spin, then generates
 * a new grid from the current odds. A cascade step collapses the previous grid's winning symbols
 * through cascadeLogic and refills the gaps. Side experiences get hooks before and after
 * generation and calculation, and may add rewards. State such as isInCascade, lastSymbols,
 * lastLineWins, lastSpinResult, hasBonus and currentCascadeWin carries over between calls.
 * Spin-end hooks and analytics wait until any sack or bonus is resolved through the add methods.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class CascadingSpinService : AbstractSpinService, ISpinService
{
    protected SymbolsGenerator symbolsGenerator;
    protected SpinResultsCalcualtor spinResultsCalculator;
    protected FlyingSackGenerator sackGenerator;
    protected MelriRia.IMachineData machineData;
    protected SpinCounters spinCounters;

    private bool shouldReport = true;
    /// <summary>
    /// Odds are polled from the server when the fresh-spin count is a multiple of this, for example
    /// on spins 8, 16 and 24. It is static, so every instance shares it.
    /// </summary>
    private static int pollEveryXSpins = 8;

    /// <summary>
    /// Running total of every step of the current cascade, including side experience rewards and
    /// sacks caught mid-cascade. It is reset at the start of each fresh spin and becomes the final
    /// step's winAmount.
    /// </summary>
    private long currentCascadeWin = 0;
    /// <summary>
    /// Only the GRAVITY, MATCH_ANY and BURSTING cascade types assign this. spin and the dragon
    /// chili setup call it without checking, so it must be set before either runs.
    /// </summary>
    public ICascadeLogic cascadeLogic;

    /// <summary>
    /// The grid of the previous step, which the next cascade step collapses and refills.
    /// </summary>
    private ResultSet lastSymbols;
    /// <summary>
    /// True after a step whose result should collapse. The next spin call then continues this grid
    /// instead of starting a fresh spin.
    /// </summary>
    private bool isInCascade = false;
    /// <summary>
    /// The winning combinations of the previous step, which tell collapseResultSet which symbols to
    /// remove.
    /// </summary>
    private List<WinningSymbolsCombination> lastLineWins;

    /// <summary>
    /// Set only on the first step of a spin and reused by later steps. reportBetAmount is zero on
    /// free spins, while the other two keep the full bet and the bet plus feature tax.
    /// </summary>
    private long reportBetAmount;
    private long totalBetThisSpin;
    private long totalBetWithFeatureTax;

    /// <summary>
    /// The most recent step's result. addBonusToSpinResult, addFlyingSackToSpinResult and the
    /// free-spin methods modify this object after spin has returned it.
    /// </summary>
    private CascadingSpinResult lastSpinResult;

    /// <summary>
    /// Replaced by each paid spin's total and summed across free spins. Bonus wins and sacks caught
    /// after a cascade also add to it.
    /// </summary>
    private long _lastWinAmount;

    /// <summary>
    /// One of these two is set on the calculator at the start of each fresh spin, depending on
    /// whether a free spin is consumed.
    /// </summary>
    private CascadingPayTable paytable;
    private CascadingPayTable freeSpinPaytable;

    /// <summary>
    /// Decides which balance a paid spin debits and whether the bet is converted from premium
    /// coins.
    /// </summary>
    private CurrencyType m_currencyType = CurrencyType.COINS;

    /// <summary>
    /// A bonus is pending. Until addBonusToSpinResult clears it, didSpinEnd returns false and
    /// spin-end hooks wait.
    /// </summary>
    private bool hasBonus = false;

    /// <summary>
    /// Set at the start of each fresh spin and kept through its cascade steps, so the refill odds
    /// come from the same mode.
    /// </summary>
    protected bool isFreeSpin = false;
    
    /// <summary>
    /// Multipliers applied to the score granted when a spin completes. Both default to 1.
    /// </summary>
    public int lineNumberScoreFactor { get; set; }
    public float premiumCoinScoreFactor { get; set; }

    /// <summary>
    /// The order of construction matters. The odds service, calculator, symbol generator and
    /// cascadeLogic must exist before AddSideExperiences, because side experiences receive them and
    /// one registers an extension on cascadeLogic.
    /// </summary>
    public CascadingSpinService(MachineSettings machineSettings, IMachineData machineData)
    {
        paytable = new CascadingPayTable(machineSettings, false);
        freeSpinPaytable = new CascadingPayTable(machineSettings, true);

        m_currencyType = machineSettings.data.currencyType;
        lineNumberScoreFactor = 1;
        premiumCoinScoreFactor = 1;

        this.machineData = machineData;
        this.machineSettings = machineSettings;

        spinCounters = new SpinCounters();

        oddService = new OddService(machineSettings);

        symbolsGenerator = new SymbolsGenerator(machineSettings);
        // The calculator gets its own non-free pay table here. spin later replaces it with
        // paytable or freeSpinPaytable on every fresh spin.
        spinResultsCalculator = new SpinResultsCalcualtor(new CascadingPayTable(machineSettings, false), machineSettings.LOWEST_BONUS_DENOMINATION, machineSettings.BONUS_CONFIGURATION, machineSettings.GetMachineTableDimensions(), machineSettings.MACHINE_TABLE_TYPE, machineSettings.CALCULATION_TYPE, machineSettings.CURRENCY_TYPE);
        sackGenerator = new FlyingSackGenerator(machineSettings.ENABLE_FLYING_SACK, machineSettings.ENABLE_DIAMOND_SACK);

        // GRAVITY and MATCH_ANY share the same collapsing logic.
        if (machineSettings.CASCADE_TYPE == CascadeType.GRAVITY || machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY)
        {
            cascadeLogic = new CascadingLogic();
        }
        else if (machineSettings.CASCADE_TYPE == CascadeType.BURSTING)
        {
            cascadeLogic = new BurstingLogic();
        }

        // Runs after cascadeLogic is chosen, since the dragon chili experience adds a pattern
        // extension to it.
        AddSideExperiences();
        
        // Race or challenge experiences come last in the hook order.
        handleRaceSideExperience(machineSettings.data.instanceStageData.stageData);
    }

    /// <summary>
    /// Win of the last completed spin, summed across a free-spin run.
    /// </summary>
    public long LastWinAmount
    {
        get { return _lastWinAmount; }
    }


    /// <summary>
    /// Each enabled flag adds one experience to sideExperiences. The order of adding is the order
    /// in which spin calls their hooks. Most also register an odds parser with the odds service,
    /// but tesla, wild multiplier, sticky symbols, jackpot eligibility, consecutive wins and wild
    /// win line multiplier do not.
    /// </summary>
    private void AddSideExperiences()
    {
        if (machineSettings.data.sideExperiencesConfiguration.hasTeslaCoilExperience)
        {
            TeslaSideExperience teslaExperience = new TeslaSideExperience(machineSettings);
            sideExperiences.Add(teslaExperience);
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
        {
            PuzzleSideExperience puzzleSideExperience = new PuzzleSideExperience();
            sideExperiences.Add(puzzleSideExperience);
            oddService.addSideExperienceParser(puzzleSideExperience.getSideExperinceOddsParser());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
        {
            WildDragonSideExperience wildDragonExperience = new WildDragonSideExperience(machineSettings);
            sideExperiences.Add(wildDragonExperience);
            oddService.addSideExperienceParser(wildDragonExperience.getSideExperinceOddsParser());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
        {
            SymbolSideBarSideExperience symbolSideBarExperience = new SymbolSideBarSideExperience(machineSettings.MACHINE_TAG,
                machineSettings.data.sideExperiencesConfiguration.sideBarSymbolToCollect,
                machineSettings.data.sideExperiencesConfiguration.symbolSideBarConfiguration,
                (int)machineSettings.NUMBER_OF_LINES);

            sideExperiences.Add(symbolSideBarExperience);
            oddService.addSideExperienceParser(symbolSideBarExperience.getSideExperinceOddsParser());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasCoinRain)
        {
            CoinRainSideExperience coinShowerExperince = new CoinRainSideExperience();
            sideExperiences.Add(coinShowerExperince);
            oddService.addSideExperienceParser(coinShowerExperince.getSideExperinceOddsParser());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
        {
            WildMultiplierSideExperience wildMultiplierSideExperience = new WildMultiplierSideExperience(machineSettings);
            sideExperiences.Add(wildMultiplierSideExperience);
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
        {
            GenieSideExperience genieSideExperience = new GenieSideExperience(spinResultsCalculator, (int)machineSettings.NUMBER_OF_LINES);
            sideExperiences.Add(genieSideExperience);
            oddService.addSideExperienceParser(genieSideExperience.getSideExperinceOddsParser());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
        {
            MatchAnySideExperience matchAnyExperience = new MatchAnySideExperience(spinResultsCalculator, machineSettings.HEIGHT_CONFIGURATION.regularSymbols, machineSettings);
            sideExperiences.Add(matchAnyExperience);
            oddService.addSideExperienceParser(matchAnyExperience.getSideExperinceOddsParser());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience)
        {
            RespinSideExperience respinSideExperience = new RespinSideExperience(machineSettings, spinResultsCalculator, symbolsGenerator);
            sideExperiences.Add(respinSideExperience);
            oddService.addSideExperienceParser(respinSideExperience.getSideExperinceOddsParser());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience)
        {
            StickySymbolsSideExperience stickySymbolsSideExperience = new StickySymbolsSideExperience(machineSettings, spinResultsCalculator);
            sideExperiences.Add(stickySymbolsSideExperience);
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience)
        {
            SymbolSwappingSideExperience symbolSwappingSideExperience = new SymbolSwappingSideExperience(spinResultsCalculator, machineSettings, symbolsGenerator);
            sideExperiences.Add(symbolSwappingSideExperience);
            oddService.addSideExperienceParser(symbolSwappingSideExperience.getSideExperinceOddsParser());
        }

        // Added only when the minimum bet for jackpot eligibility is above 1.
        if (machineSettings.data.minimumBetJackpotEligibility > 1)
        {
            sideExperiences.Add(new JackpotEligibilitySideExperience(machineSettings));
        }

        if(machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience)
        {
            ConsecutiveWinsSideExperience consecutiveWinsSideExperience = new ConsecutiveWinsSideExperience(spinResultsCalculator, machineSettings);
            sideExperiences.Add(consecutiveWinsSideExperience);
        }
        
        if (machineSettings.data.sideExperiencesConfiguration.hasEnforceReelStateExperience)
        {
            EnforceReelStateSideExperience enforceReelStateExperience = new EnforceReelStateSideExperience(machineSettings);
            sideExperiences.Add(enforceReelStateExperience);
            
            oddService.addSideExperienceParser(enforceReelStateExperience.getSideExperinceOddsParser());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasDragonChiliSideExperience)
        {
            DragonChiliSideExperience dragonChiliSideExperience = new DragonChiliSideExperience();
            sideExperiences.Add(dragonChiliSideExperience);
            // Adds to cascadeLogic, so it fails if the cascade type left it unset.
            cascadeLogic.addExtension(dragonChiliSideExperience.patternExtension);
        }

        if(machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience)
        {
            // Stays empty unless symbol population odds are enabled as well.
            List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> symbolPopulationOdds = new List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds>();
            if (machineSettings.data.sideExperiencesConfiguration.symbolPopulationOddsSideExperienceConfiguration.hasSymbolPopulationOddsSideExperience)
            {
                symbolPopulationOdds = machineSettings.data.sideExperiencesConfiguration.symbolPopulationOddsSideExperienceConfiguration.symbolPopulationOddsList;
            }

            sideExperiences.Add(new WildWinLineMultiplierSideExperience(spinResultsCalculator, 
                                                                        (int)machineSettings.NUMBER_OF_LINES, 
                                                                        machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.wildMultiplierList, 
                                                                        machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.shouldCalculateAllWildsInLine, 
                                                                        symbolPopulationOdds));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasLuckyCallExperience)
        {
            LuckyCallExperience luckyCallExperience = new LuckyCallExperience(player);
            sideExperiences.Add(luckyCallExperience);

            oddService.addSideExperienceParser(luckyCallExperience.getSideExperinceOddsParser());
        }
    }

    /// <summary>
    /// Public, and each call appends another experience. A null stage or any other stage type adds
    /// nothing.
    /// </summary>
    public void handleRaceSideExperience(IStageData stageData)
    {
        if (stageData != null && stageData.getStageDataType() == eStageDataType.RACE_DATA)
        {
            RaceSideExperience raceExperience = new RaceSideExperience(machineSettings, spinResultsCalculator, ((RaceStageData)stageData).raceManager);
            sideExperiences.Add(raceExperience);
        }
        else if (stageData != null && stageData.getStageDataType() == eStageDataType.CHALLENGE)
        {
            sideExperiences.Add(new ChallengeManager((ChallengeConstructorData)stageData, machineSettings.MACHINE_TAG, player));
        }
    }

    /// <summary>
    /// Parsers registered in AddSideExperiences went to the service in place at construction, not
    /// to the one set here.
    /// </summary>
    public void setOddsService(IOddsService oddsService)
    {
        oddService = oddsService;
    }

    /// <summary>
    /// Builds a fresh grid from the current odds, which depend on spinCounters and isFreeSpin. It
    /// also rolls the sack win from the spins counted since the last flying and diamond sacks.
    /// </summary>
    public virtual ResultSet getResultSet(int columns, int rows)
    {
        List<OddsData> odds = oddService.getCurrentOdds(spinCounters, isFreeSpin).Odds;
                
        ResultSet results = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());

        results.setActualAndVisibleSymbols(symbolsGenerator.generate(columns, rows, odds));

        results.SackWin = sackGenerator.GenerateSackWin(oddService.getSackOdds(), spinCounters.NumOfSpinsBetweenFlyingSack, spinCounters.NumOfSpinsBetweenDiamondSack);

        return results;
    }

    /// <summary>
    /// spinOptions is not used; this always takes the path that updates counters and may poll odds.
    /// </summary>
    public ISpinResult spin(long bet, int lines, SpinOptions spinOptions)
    {
        ISpinResult spinResult = spin(bet, lines, true);
        return spinResult;
    }

    /// <summary>
    /// The bet is debited before the roll. The gamble wins when the random value is below odds and
    /// pays CONSTANT_GAMBLE_PAYOUT / odds times the bet, truncated. For example, if that constant
    /// were 1, odds of 0.5 and a bet of 100 would pay 200.
    /// </summary>
    public IGambleResult gamble(float odds, long bet)
    {
        IGambleResult result = new GambleResult();
        double gamblePayout = machineSettings.CONSTANT_GAMBLE_PAYOUT / odds;

        result.bet = bet;
        
        player.addBalance(-result.bet);

        // Generate Gamble Result Between 0-1
        float gambleResult = UnityEngine.Random.value;
        // Random.value lies in 0 to 1 inclusive, so odds above 1 always win and odds of 0 never
        // do.
        if (gambleResult < odds)
        {
            result.winAmount = (long)(gamblePayout * bet);
            player.addBalance(result.winAmount);
        }

        foreach (ISideExperience sideExperience in sideExperiences)
        {
            sideExperience.onGambleEnd(result.winAmount, bet);
        }

        // Reported as a single-line spin under the type "gamble".
        MelriRia.AnalyticsManager.sharedManager().ReportSpin(result.winAmount, 1, result.bet, "N/A", "gamble", "N/A", 0);

        return result;
    }

    /// <summary>
    /// SCATTER_SPIN covers both remaining free spins and pending cascade steps, so callers keep
    /// spinning until NONE.
    /// </summary>
    public FOLLOW_UP_SPIN_TYPE hasFollowUpSpin()
    {
        if (0 < spinCounters.CurrentFreeSpins || isInCascade)
        {
            return FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN;
        }

        return FOLLOW_UP_SPIN_TYPE.NONE;
    }

    /// <summary>
    /// A pending cascade takes priority, so this is false mid-cascade even when free spins remain.
    /// </summary>
    public bool isFollowUpSpinScatter()
    {
        if (isInCascade)
        {
            return false;
        }

        if (0 < spinCounters.CurrentFreeSpins)
        {
            return true;
        }

        return false;
    }

    public int getCurrentFreeSpins()
    {
        return spinCounters.CurrentFreeSpins;
    }


    /// <summary>
    /// The first branch handles a fresh spin and the second a cascade step; both then calculate,
    /// run side experiences and update shared state. The final step of a spin, the one that does
    /// not collapse, reports the cascade total, sets the big win type, grants score and may end the
    /// spin.
    /// </summary>
    private CascadingSpinResult spin(long bet, int lines, bool pollServer)
    {
        // Only logs; the spin still proceeds.
        if (!didSpinEnd())
        {
            MelriRia.LogManager.sharedManager.LogError("Spin Happened again before spin had ended!!!");
        }

        long calculatedBet = bet;

        // Premium bets are converted to regular coins and divided by lines to get a per-line bet.
        // For example, a conversion of 5000 with 25 lines gives 200. The premium balance is still
        // charged the raw bet.
        if (m_currencyType == CurrencyType.PREMIUM_COINS)
        {
            calculatedBet = (int) (machineSettings.data.premiumCoinConfigurations.ConvertPremiumCoinsToRegularCoins(bet) / lines);
        }

        List<ResultSymbolData> cascadedSymbols = new List<ResultSymbolData> ();

        CascadingSpinResult result;

        ResultSet results;

        bool isFirstSpin;

        if (!isInCascade)
        {
            isFirstSpin = true;
            
            currentCascadeWin = 0;

            // Clears any state the cascade logic kept from the previous spin.
            cascadeLogic.reset();

            // The counters and polling advance once per fresh spin, never per cascade step.
            if (pollServer)
            {
                spinCounters.NumOfSpins++;
                spinCounters.NumOfSpinsBetweenFlyingSack++;
                spinCounters.NumOfSpinsBetweenDiamondSack++;
                if (spinCounters.NumOfSpins % pollEveryXSpins == 0)
                {
                    oddService.pollOdds(player,lines);
                }
            }

            
            // Each fresh spin gets a new spin_id, which its cascade steps share.
            MelriRia.AnalyticsManager.sharedManager().setSharedParameter("odds_id", oddService.getOddsId());
            MelriRia.AnalyticsManager.sharedManager().setSharedParameter("spin_id", Guid.NewGuid().ToString());

            reportBetAmount = (calculatedBet * lines);
            totalBetThisSpin = (calculatedBet * lines);
            // The tax is truncated to whole coins. For example, a total bet of 1000 with a rate of
            // 0.1 gives a tax of 100 and 1100 charged.
            long tax = (long)(totalBetThisSpin * machineSettings.FEATURE_TAX_PERCENTAGE);
            totalBetWithFeatureTax = totalBetThisSpin + tax;

            // A free spin consumes one counter, charges nothing, reports a zero bet and uses the
            // free-spin pay table.
            if (0 < spinCounters.CurrentFreeSpins)
            {
                reportBetAmount = 0;
                spinCounters.CurrentFreeSpins--;
                isFreeSpin = true;
                spinResultsCalculator.setPayTable(freeSpinPaytable);
            }
            else
            {
                isFreeSpin = false;
                if (m_currencyType == CurrencyType.COINS)
                {
                    // Coin spins pay the bet plus feature tax, while the premium branch below
                    // charges only the raw bet.
                    player.addBalance(-totalBetWithFeatureTax);
                }
                else if (m_currencyType == CurrencyType.PREMIUM_COINS)
                {
                    long addedBalance = -bet;
                    player.addPremiumBalance(addedBalance);
                }

                spinResultsCalculator.setPayTable(paytable);
            }

            foreach (ISideExperience sideExperience in sideExperiences)
            {
                sideExperience.OnBeforeResultSetOddsGeneration();
            }

            MachineTableDimensions tableDimensions = machineSettings.GetMachineTableDimensions();

            results = getResultSet(tableDimensions.numOfColumns, tableDimensions.numOfRows);

            foreach (ISideExperience sideExperience in sideExperiences)
            {
                // Receives the free-spin count after any decrement above.
                sideExperience.ModifyResultSetBeforeCalculation(results, spinCounters.NumOfSpins, false, isFreeSpin, calculatedBet, spinCounters.CurrentFreeSpins);
            }
        }
        else
        {
            isFirstSpin = false;
            
            // Removes the previous step's winning symbols. The generator below fills the gaps and
            // returns which symbols were newly dropped in.
            ResultSymbolData[][] collapsedSymbols = cascadeLogic.collapseResultSet(lastSymbols.actualSymbols, lastLineWins);

            List<OddsData> odds = oddService.getCurrentOdds(spinCounters, isFreeSpin).Odds;

            // When set, refill odds move the weight of special symbols onto normal ones, so those
            // symbols cannot drop into a cascade.
            if (machineSettings.data.disabelSpecialSymbolsOnCascade)
            {
                odds = getBonanzaOddsWithoutSpecialSymbols(odds);
            }

            CascadeGenerateResultContainer generateContainer = symbolsGenerator.generate(collapsedSymbols, odds);

            cascadedSymbols = generateContainer.cascadedSymbols;

            results = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());

            results.setResultSymbols(generateContainer.resultSymbols);

            results.CleanSideExperienceResultData();

            foreach (ISideExperience sideExperience in sideExperiences)
            {
                // Side experiences get the newly dropped symbols so they can react only to what
                // the cascade added.
                sideExperience.ModifyResultBeforeCascadeCalculation(results, calculatedBet, cascadedSymbols);
            }

        }
        // Runs for both fresh spins and cascade steps.
        cascadeLogic.addDataToResultSet(results);

        // The jackpot is rebuilt every step. Progressive takes precedence over quick hit, and the
        // machine data jackpot is the fallback.
        IJackpot jackpot = null;
        if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
        {
            jackpot = new ProgressiveJackpot(machineSettings.data.jackpotConfiguration.progressiveJackpotConfig, player, calculatedBet, machineSettings);
        }
        else if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot)
        {
            jackpot = new QuickHitJackpot(machineSettings.data.jackpotConfiguration.quickHitJackpotConfig, player, calculatedBet, machineSettings.data.jackpotConfiguration, machineSettings);
        }
        else
        {
            jackpot = new MelriRia.Jackpot(machineData.Jackpot, calculatedBet, machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY);
        }
        // This first pass, with its last argument false, only decides whether to collapse. A final
        // step is recalculated below with that argument at its default, and that second result
        // replaces this one.
        ISpinResult calculatedResult = spinResultsCalculator.calculate(results, calculatedBet, lines, machineSettings.FEATURE_TAX_PERCENTAGE, machineSettings.data.winThresholdConfiguration, jackpot, results.SackWin, false);

        result = new CascadingSpinResult(calculatedResult);

        result.bet = calculatedBet;

        result.lines = lines;
        result.isFreeSpin = isFreeSpin;
        result.odds_id = oddService.getOddsId();

        lastSpinResult = result;
        hasBonus = result.hasBonus;
        if(!cascadeLogic.shouldCollapse(result))
        {
            isInCascade = false;
            // Recalculated because this step ends the sequence.
            calculatedResult = spinResultsCalculator.calculate(results, calculatedBet, lines, machineSettings.FEATURE_TAX_PERCENTAGE, machineSettings.data.winThresholdConfiguration, jackpot, results.SackWin);

            result = new CascadingSpinResult(calculatedResult);
            result.lines = lines;
            result.bet = calculatedBet;
            result.isFreeSpin = isFreeSpin;
            result.odds_id = oddService.getOddsId();

            lastSpinResult = result;

            hasBonus = lastSpinResult.hasBonus;
        }
        else
        {
            isInCascade = true;
            result.hasCascade = true;
            // Big wins are suppressed on intermediate steps. The final step sets one from the
            // cascade total in addBigWinTypeToSpinResult.
            result.bigWinType = BIG_WIN_TYPE.NONE;
        }
        

        // The first step of a spin uses the after-calculation hook and later steps use the
        // after-cascade hook. In both, a completed experience adds its reward to this step's win.
        foreach (ISideExperience sideExperience in sideExperiences)
        {
            if (isFirstSpin)
            {
                sideExperience.ModifyResultSetAfterCalculation(result.resultSet, reportBetAmount, false, result.winAmount, totalBetThisSpin, totalBetWithFeatureTax);

                if (sideExperience.canCompleteExperience())
                {
                    completeSideExp(sideExperience, ref result);
                }
            }
            else
            {
                sideExperience.ModifyResultSetAfterCascade(result.resultSet, cascadedSymbols);
                if (sideExperience.canCompleteExperience())
                {
                    completeSideExp(sideExperience, ref result);
                }
            }
        }

        // Side rewards are already in winAmount here, so they count toward the cascade total.
        currentCascadeWin += result.winAmount;


        // Each step's win is credited immediately. For example, steps winning 100, 50 and 0 credit
        // 100, then 50, then 0, and the last result reports 150.
        player.addBalance(result.winAmount);

        if (!isInCascade)
        {
            result.winAmount = currentCascadeWin;

            // Free spins accumulate, while a paid spin replaces the previous figure.
            if (isFreeSpin)
            {
                _lastWinAmount += result.winAmount;
            }
            else
            {
                _lastWinAmount = result.winAmount;
            }

            addBigWinTypeToSpinResult(calculatedBet, lines, result);

            // Deferred while a sack or bonus is pending; the matching add method runs it once
            // resolved.
            if (didSpinEnd())
            {
                runSpinEnd(lastSpinResult);
            }

            // Add To player Score
            long score = (long)(calculatedBet * lines * lineNumberScoreFactor * premiumCoinScoreFactor);
            player.addScore(score);
            result.score = score;
            if (MelriRia.LevelComponent.shouldLevelUp(player))
            {
                result.hasLevelUp = true;
                result.levelUpAmount = MelriRia.LevelComponent.getLevelUpBonus(player.getLevel());
            }

            // Counts once per completed spin, not per cascade step.
            oddService.IncrementSpin();
        }

        // Kept so the next cascade step knows which symbols to remove.
        lastLineWins = result.lineWinsList;

        if (result.hasScatter)
        {
            // Free spins won on any step, intermediate or final, are banked.
            spinCounters.CurrentFreeSpins += result.freeSpins;
        }

        if (result.sackWinType != SackWinType.NONE)
        {
            // A small sack resets the flying sack counter and a big one resets the diamond sack
            // counter, so the sack odds start over.
            if (result.sackWinType == SackWinType.SMALL)
            {
                spinCounters.NumOfSpinsBetweenFlyingSack = 0;
            }
            if (result.sackWinType == SackWinType.BIG)
            {
                spinCounters.NumOfSpinsBetweenDiamondSack = 0;
            }
        }

        if (hasFollowUpSpin() == FOLLOW_UP_SPIN_TYPE.NONE)
        {
            result.isLastInSequence = true;
        }
        else
        {
            result.isLastInSequence = false;
        }

        // Becomes the grid that the next cascade step collapses.
        lastSymbols = result.resultSet;
        return result;
    }

    /// <summary>
    /// Adds the reward to both the total win and the side experience wins, and may recalculate the
    /// big win on that new total. Reset prevents the same completion from paying again on a later
    /// step.
    /// </summary>
    private void completeSideExp(ISideExperience sideExperience, ref CascadingSpinResult calculatedResult)
    {
        long sideExperienceReward = sideExperience.getReward();
        calculatedResult.winAmount += sideExperienceReward;
        calculatedResult.sideExperincesWins   += sideExperienceReward;

        if (sideExperience.ShouldRecalculateBigWinsAfterCalculation(calculatedResult.resultSet))
        {
            spinResultsCalculator.AddSideExperienceWinResult(calculatedResult, calculatedResult.winAmount, machineSettings.data.winThresholdConfiguration);
        }
        sideExperience.Reset();
    }

    private void addBigWinTypeToSpinResult(long bet, int lines, CascadingSpinResult calculatedResult)
    {
        spinResultsCalculator.setBigWinTypeInSpinResult(bet,  calculatedResult.featureTaxPercentage, lines, calculatedResult, machineSettings.data.winThresholdConfiguration);
    }

    /// <summary>
    /// Lets every side experience add its initial data to the given set, in the order they were
    /// added.
    /// </summary>
    public void addInitialSideExperienceData(ResultSet results)
    {
        foreach (ISideExperience sideExperience in sideExperiences)
        {
            sideExperience.addSideExperienceInitialData(results);
        }
    }

    

    /// <summary>
    /// Notifies each side experience in turn, then reports the spin to analytics with the given
    /// result's totals.
    /// </summary>
    private void runSpinEnd(CascadingSpinResult lastSpinResult)
    {
        foreach(ISideExperience sideExperience in sideExperiences)
        {
            sideExperience.onSpinEnded(lastSpinResult);
        }

        MelriRia.AnalyticsManager.sharedManager().ReportSpin(lastSpinResult.winAmount, lastSpinResult.lines, lastSpinResult.getReportTotalBetAmount(), lastSpinResult.odds_id, "spin", "N/A", lastSpinResult.getTotalBet());
    }

    /// <summary>
    /// True when there is no previous result, or when no sack and no bonus are pending. The first
    /// local is true when no sack is pending, and the second when no bonus is pending.
    /// </summary>
    private bool didSpinEnd()
    {
        if (lastSpinResult != null)
        {
            bool didFlyingSackHappen = lastSpinResult.sackWinType == SackWinType.NONE;
            bool hasBonusStarted = !hasBonus;
            
            return (didFlyingSackHappen && hasBonusStarted);
        }
        return true;
    }

    /// <summary>
    /// Works on copies so the odds service's own data is untouched. In each copy, the weights of
    /// SCATTER, BONUS and JACKPOT move onto NORMAL_8, NORMAL_7 and NORMAL_6 respectively, so each
    /// entry's total weight is unchanged. For example, NORMAL_8 at 30 with SCATTER at 5 becomes 35
    /// and 0.
    /// </summary>
    private List<OddsData> getBonanzaOddsWithoutSpecialSymbols(List<OddsData> odds)
    {
        List<OddsData> updatedOdds = new List<OddsData>();
        for(int i=0;i<odds.Count;i++)
        {
            OddsData currentSpinOdds = odds[i];

            //when you do copy odds you create a new object with the same values
            OddsData copiedCurrentSpinOdds = new OddsData(currentSpinOdds);


            updatedOdds.Add(copiedCurrentSpinOdds);

            //now go over the odds that we generated and nullify special symbols
            SymbolOddsData symbolOddsData = copiedCurrentSpinOdds.getOddForSymbol("NORMAL_8");
            // Only NORMAL_8 is checked; the other five symbols are read assuming they exist
            // whenever it does. Entries without NORMAL_8 are copied unchanged.
            if (symbolOddsData != null)
            {
                int userSymbol = copiedCurrentSpinOdds.getOddForSymbol("NORMAL_8").probability;

                int specialSymbol = copiedCurrentSpinOdds.getOddForSymbol("SCATTER").probability;

                copiedCurrentSpinOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 0);
                copiedCurrentSpinOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, (userSymbol + specialSymbol));

                userSymbol = copiedCurrentSpinOdds.getOddForSymbol("NORMAL_7").probability;

                specialSymbol = copiedCurrentSpinOdds.getOddForSymbol("BONUS").probability;

                copiedCurrentSpinOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 0);

                copiedCurrentSpinOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, (userSymbol + specialSymbol));

                userSymbol = copiedCurrentSpinOdds.getOddForSymbol("NORMAL_6").probability;

                specialSymbol = copiedCurrentSpinOdds.getOddForSymbol("JACKPOT").probability;

                copiedCurrentSpinOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);

                copiedCurrentSpinOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, (userSymbol + specialSymbol));
            }
        }
        return updatedOdds;
    }

    /// <summary>
    /// Valid only while a bonus is pending, otherwise it logs and returns the last result. The
    /// bonus win is credited and added to LastWinAmount but not to currentCascadeWin.
    /// </summary>
    public ISpinResult addBonusToSpinResult(int bonusScore)
    {
        if (!hasBonus)
        {
            MelriRia.LogManager.sharedManager.LogError("addBonusToSpinResult when bonus shouldnt have been displayed!!!");
            return lastSpinResult;
        }


        lastSpinResult = (CascadingSpinResult)spinResultsCalculator.AddBonusScoreToWinResult(bonusScore, lastSpinResult, machineSettings.data.winThresholdConfiguration);
        hasBonus = false;
        player.addBalance(lastSpinResult.bonusResult.bonusWin);
        _lastWinAmount += lastSpinResult.bonusResult.bonusWin;

        if (didSpinEnd())
        {
            runSpinEnd(lastSpinResult);
        }

        return lastSpinResult;
    }

    /// <summary>
    /// A sack is cleared whether caught or not. A caught sack credits the player and counts toward
    /// the cascade total; mid-cascade it also suppresses the big win, and LastWinAmount is left for
    /// the final step to set.
    /// </summary>
    public ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win)
    {
        if (lastSpinResult.sackWinType == SackWinType.NONE)
        {
            MelriRia.LogManager.sharedManager.LogError("addFlyingSackToSpinResult when flying sack shouldnt have been displayed!!!");
            return lastSpinResult;
        }

        if (didCatchSack)
        {
            lastSpinResult = (CascadingSpinResult)spinResultsCalculator.AddFlyingSackToSpinResult(win, lastSpinResult, machineSettings.data.winThresholdConfiguration);

            if (lastSpinResult.hasCascade)
            {
                lastSpinResult.bigWinType = BIG_WIN_TYPE.NONE;
            }

            currentCascadeWin += win;
            player.addBalance(win);
            if (!isInCascade)
            {
                _lastWinAmount += win;
            }
        }
        lastSpinResult.sackWinType = SackWinType.NONE;

        // Mid-cascade, the spin end waits for the cascade's final step instead.
        if (!isInCascade && didSpinEnd())
        {
            runSpinEnd(lastSpinResult);
        }


        return lastSpinResult;
    }

    /// <summary>
    /// Non-positive counts are ignored. Otherwise both the counter and the last result grow, and
    /// side experiences are told.
    /// </summary>
    public ISpinResult addFreeSpinsToSpinResult(int freeSpins)
    {
        if (freeSpins > 0)
        {

            spinCounters.CurrentFreeSpins += freeSpins;

            foreach (ISideExperience sideExperience in sideExperiences)
            {
                sideExperience.OnAddedFreeSpins(freeSpins);
            }
            lastSpinResult.freeSpins += freeSpins;
        }

        return lastSpinResult;
    }

    /// <summary>
    /// Subtracts from both the counter and the last result without any check.
    /// </summary>
    public void decreaseFreeSpinsFromSpinResult(int freeSpins)
    {
        spinCounters.CurrentFreeSpins -= freeSpins;
        lastSpinResult.freeSpins -= freeSpins;
    }

    /// <summary>
    /// Always returns the regular pay table, even during free spins.
    /// </summary>
    public IPayTable getPayTable
    {
        get
        {
            return paytable;
        }
    }

    public void enableReports(bool enableReports)
    {
        shouldReport = enableReports;
    }

    /// <summary>
    /// Computes bet times lines times one plus the tax rate, truncated once at the end. For
    /// example, 10 on 25 lines at 0.1 gives 275. It uses the configured line count, not a caller's.
    /// </summary>
    public long getTotalBetWithFeatureTax(long bet)
    {
        return (long)((bet * (int)machineSettings.data.numberOfLines) + (bet * (int)machineSettings.data.numberOfLines * machineSettings.FEATURE_TAX_PERCENTAGE));
    }
    public void setCompositeActiveMachines(int[] activeMachinesIDs)
    { }
    /// <summary>
    /// Forwards machine exit to every side experience.
    /// </summary>
    public void onMachineExit()
    {
        foreach (ISideExperience sideExperience in sideExperiences)
        {
            sideExperience.onMachineExit();
        }
    }

    /// <summary>
    /// Forwards the pause state to every side experience.
    /// </summary>
    public void onApplicationPause(bool isApplicationPaused)
    {
        foreach (ISideExperience sideExperience in sideExperiences)
        {
            sideExperience.onApplicationPause(isApplicationPaused);
        }
    }
}
