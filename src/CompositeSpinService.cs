/*
 * Runs several per-machine spin services as one composite machine. The constructor creates one
 * child service per entry in MACHINE_SETTINGS_LIST, a cascading or a standard one, and gives each
 * child a SealedPlayer. The children therefore cannot move the real player's balance or score, and
 * this class charges and credits once from the combined result. Each spin lets the side
 * experiences choose the active machine IDs, spins those children, merges their results into a
 * CompositeSpinResult, then applies side-experience rewards, free spins, experience and the win.
 * State shared across calls includes the active-machine arrays, the free-spin counters and the
 * last result, which the free-spin methods modify.
 */
using MelriRia;
using System;
using System.Collections.Generic;
using UnityEngine;
using CORE;

public class CompositeSpinService :AbstractSpinService, ISpinService {
	/// <summary>
	/// A service's index here is its machine ID: the same number used in activeMachinesIDs, as the
	/// result dictionary key, and as the index into MACHINE_SETTINGS_LIST.
	/// </summary>
	protected List<ISpinService> spinServicesList = new List<ISpinService>();

    protected CompositeSpinResult lastSpinResult;
	private int _lineNumberScoreFactor;
	private float _premiumCoinScoreFactor;
	/// <summary>
	/// Starts as { 0 }, so only machine 0 is active until a side experience supplies other IDs.
	/// </summary>
	private int[] activeMachinesIDs = new int[1];
	/// <summary>
	/// The IDs that were active when the last spin began; LastWinAmount sums only these machines.
	/// </summary>
	private int[] lastSpinActiveMachinesIDs = new int[1];
	protected SpinCounters spinCounters;
	/// <summary>
	/// Reused for every spin and handed by reference to each CompositeSpinResult, so it is cleared
	/// under the previous result at the start of the next spin.
	/// </summary>
	private Dictionary<int,ISpinResult> spinServiceToResultDict = new Dictionary<int, ISpinResult>();

	public Action<int[]> onActiveMachinesChange;

	public CompositeSpinService(MachineSettings settings, IMachineData machineData) : base() {
		spinCounters = new SpinCounters ();
		machineSettings = settings;

		// Must run after machineSettings is assigned, because it reads the side-experience
		// configuration from it.
		setSideExperiences ();

		for (int i = 0; i < machineSettings.MACHINE_SETTINGS_LIST.Count; i++) {
			var slotService = getSpinService (machineSettings.MACHINE_SETTINGS_LIST [i], machineData);
			slotService.enableReports (false);
			spinServicesList.Add (slotService);
		}

        // Every side experience must implement ICompositeSideExperience; the as cast gives null
        // otherwise and the next call throws. With several side experiences, the last one's
        // initial IDs win, and the view is notified once for each of them.
        foreach (var sideExperience in sideExperiences)
        {
            var compositeSideExperience = sideExperience as ICompositeSideExperience;

            activeMachinesIDs = compositeSideExperience.getInitialStateMachineIDs();
            updateActiveMachinesForView();
        }
    }

	public void setOddsService(IOddsService oddsService)	{
		
	}
		

	/// <summary>
	/// Pairs services and odds services by position; a shorter list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void setOddsService(List<IOddsService> oddsServiceList){
		int count = 0;
		foreach (var item in spinServicesList) {
			item.setOddsService(oddsServiceList[count]);
			count++;
		}
	}

	/// <summary>
	/// Setting the factor pushes it to every child, so the children and the composite always agree.
	/// </summary>
	public int lineNumberScoreFactor {

		get{ return _lineNumberScoreFactor;}
		set {
			_lineNumberScoreFactor = value;
			foreach (var commandInstance in spinServicesList) {
				commandInstance.lineNumberScoreFactor = _lineNumberScoreFactor;
			}
		}
	}

	public float premiumCoinScoreFactor {

		get{ return _premiumCoinScoreFactor;}
		set {
			_premiumCoinScoreFactor = value;
			foreach (var commandInstance in spinServicesList) {
				commandInstance.premiumCoinScoreFactor = _premiumCoinScoreFactor;
			}
		}
	}



	/// <summary>
	/// Virtual, so a subclass can supply other child service types; CASCADE machines get a
	/// CascadingSpinService and every other type gets a SpinService.
	/// </summary>
	public virtual ISpinService getSpinService(MachineSettings settings, IMachineData data) {
		if (settings.MACHINE_TYPE == MachineType.CASCADE) {
			return new CascadingSpinService (settings, data);
		} else {
			return new SpinService(settings, data);
		}
	}


	public int getCurrentFreeSpins() {
		return spinCounters.CurrentFreeSpins;
	}

    /// <summary>
    /// Only active machines are asked, and the last one reporting a follow-up decides the type.
    /// When no machine has one but free spins remain, the composite reports SCATTER_SPIN.
    /// </summary>
    public FOLLOW_UP_SPIN_TYPE hasFollowUpSpin()
    {
        FOLLOW_UP_SPIN_TYPE followUpType = FOLLOW_UP_SPIN_TYPE.NONE;
        foreach (var machineIndex in activeMachinesIDs) {
            if (spinServicesList[machineIndex].hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.NONE) {
                followUpType = spinServicesList[machineIndex].hasFollowUpSpin();
            }
        }
        if (followUpType == FOLLOW_UP_SPIN_TYPE.NONE && spinCounters.CurrentFreeSpins > 0) {
            followUpType = FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN;
        }
        return followUpType;
    }

	public long LastWinAmount{
		get{
			long totalWin = 0;
			foreach (var machineIndex in lastSpinActiveMachinesIDs) {
				totalWin+=spinServicesList[machineIndex].LastWinAmount;
			}
			return totalWin;
		}
	}
		
	/// <summary>
	/// The children receive a wrapper whose balance and score methods do nothing, while this class
	/// keeps the real player for its own charges and credits.
	/// </summary>
	public override void setPlayer(IPlayer basePlayer) {
		player = basePlayer;
		SealedPlayer sealedPlayer = new SealedPlayer (player);
		foreach (var commandInstance in spinServicesList) {
			commandInstance.setPlayer(sealedPlayer);
		}
	}

	public void addInitialSideExperienceData(ResultSet result) {
		foreach (var commandInstance in spinServicesList) {
			commandInstance.addInitialSideExperienceData(result);
		}
	}

	public void addInitialSideExperienceData(CompositeResultSet compositeResultSet) {
		// Result set i goes to child service i; a null entry leaves that machine without initial
		// data.
		for (int i = 0;i < compositeResultSet.resultSets.Count; i++) {
			if (compositeResultSet.resultSets [i] != null) {
				spinServicesList [i].addInitialSideExperienceData (compositeResultSet.resultSets [i]);	
			}
		}

		foreach (var sideExperience in sideExperiences)
		{
            ICompositeSideExperience compositeSideExperience = (ICompositeSideExperience)sideExperience;
            if (compositeSideExperience != null) {
                compositeSideExperience.addSideExperienceInitialData(compositeResultSet);
            }
		}

	}



	/// <summary>
	/// Answers from machine 0 only.
	/// </summary>
	public ResultSet getResultSet(int columns, int rows) {
		return spinServicesList[0].getResultSet(columns, rows);
	}

	/// <summary>
	/// Builds one result set per child in list order, each sized by that machine's own column and
	/// row counts.
	/// </summary>
	public CompositeResultSet getResultSet(MachineSettings settings) {
		CompositeResultSet set = new CompositeResultSet ();
		for (int i = 0; i < spinServicesList.Count; i++) {
			set.resultSets.Add(spinServicesList[i].getResultSet (settings.MACHINE_SETTINGS_LIST[i].GetMachineTableDimensions().numOfColumns, settings.MACHINE_SETTINGS_LIST[i].GetMachineTableDimensions().numOfRows));
		}
		return set;
	}

	/// <summary>
	/// Needs a prior spin: lastSpinResult is null until spin has run once.
	/// </summary>
	public void decreaseFreeSpinsFromSpinResult(int freeSpins) {
		spinCounters.CurrentFreeSpins -= freeSpins;
		lastSpinResult.freeSpins -= freeSpins;
	}
		
	/// <summary>
	/// Zero or a negative count changes nothing and returns the last result unchanged; a positive
	/// count also notifies every side experience.
	/// </summary>
	public ISpinResult addFreeSpinsToSpinResult(int freeSpins) {
		if (freeSpins > 0) {
			spinCounters.CurrentFreeSpins += freeSpins;
			foreach (var sideExperince in sideExperiences)
			{
				sideExperince.OnAddedFreeSpins(freeSpins);
			}
			lastSpinResult.freeSpins += freeSpins;
		}
		return lastSpinResult;
	}

	public ISpinResult addBonusToSpinResult(int bonusScore) {
		return lastSpinResult;
	}

	public ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win) {
		return lastSpinResult;
	}

	public IPayTable getPayTable {
		get {
			return spinServicesList[0].getPayTable;
		}
	}

	/// <summary>
	/// The bet is taken first, and a win pays bet times CONSTANT_GAMBLE_PAYOUT divided by odds.
	/// With a constant of 1 and odds 0.5, a bet of 100 wins with about half probability and pays
	/// 200. UnityEngine.Random.value is in [0, 1], so odds of 0 never win.
	/// </summary>
	public IGambleResult gamble(float odds, long bet) {
		IGambleResult gambleResult = new GambleResult();
		double payoutMultiplier = machineSettings.CONSTANT_GAMBLE_PAYOUT / odds;
		gambleResult.bet = bet;
		player.addBalance(-gambleResult.bet);
		
		float number = UnityEngine.Random.value;
		if (number < odds) {
			gambleResult.winAmount = (long)(payoutMultiplier * bet);
			player.addBalance(gambleResult.winAmount);
		}
		return gambleResult;
	}

	public bool isFollowUpSpinScatter()
	{
        return hasFollowUpSpin() == FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN;
	}

	public ISpinResult spin(long bet, int lines, SpinOptions spinOptions) {
        bool isFreeSpin = false;
        bool shouldAddExperience = true;

        // Captured before the side experiences below change the active set.
        lastSpinActiveMachinesIDs = activeMachinesIDs;
        spinServiceToResultDict.Clear();

        // The side experiences may change which machines spin; each one's IDs overwrite the
        // previous, and every child is told the new set.
        foreach (ISideExperience sideExperience in sideExperiences) {
            ICompositeSideExperience compositeSideExperience = sideExperience as ICompositeSideExperience;
            compositeSideExperience.beforeResultCalculation();
            activeMachinesIDs = compositeSideExperience.getActiveMachinesIDs();
            foreach (var spinService in spinServicesList)
                spinService.setCompositeActiveMachines(activeMachinesIDs);
        }

        updateActiveMachinesForView();

        // Evaluated against the newly chosen active machines.
        var compositeFollowUp = hasFollowUpSpin();
        bool didHaveFollowUpSpin = compositeFollowUp != FOLLOW_UP_SPIN_TYPE.NONE;
        bool shouldCreateNewSpinResult = true;

        if (compositeFollowUp != FOLLOW_UP_SPIN_TYPE.NONE) {

            bool didSpinFollowUpSpin = false;
            // When any active machine has its own follow-up spin, only those machines spin. For
            // example, with {0,1,2} active and a respin only on 1, the dictionary ends with key 1
            // alone.
            foreach (var machineIndex in activeMachinesIDs) {
                if (spinServicesList [machineIndex].hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.NONE) {
                    didSpinFollowUpSpin = true;
                    spinServiceToResultDict.Add (machineIndex, spinServicesList [machineIndex].spin (bet, (int)machineSettings.MACHINE_SETTINGS_LIST [machineIndex].data.numberOfLines, null));
                }
            }
            if (didSpinFollowUpSpin) {
                shouldCreateNewSpinResult = false;
            }
        }

        // Reached on a normal spin, or when the follow-up comes only from the composite free-spin
        // counter; then every active machine spins. Each uses its configured line count, and a
        // repeated ID would make Add throw.
        if (shouldCreateNewSpinResult) {
            foreach (var machineIndex in activeMachinesIDs) {
                spinServiceToResultDict.Add(machineIndex, spinServicesList[machineIndex].spin(bet, (int)machineSettings.MACHINE_SETTINGS_LIST[machineIndex].data.numberOfLines, null));
            }
        }

        // The big-win tier is fixed here, before side-experience rewards are added below, so those
        // rewards never change it.
        CompositeSpinResult spinResult = new CompositeSpinResult(spinServiceToResultDict, machineSettings.data.currencyType, machineSettings.data.winThresholdConfiguration);
		spinResult.resultSet = new ResultSet (machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());

        // Follow-up spins are free and use up one composite free spin, never going below zero. A
        // normal spin charges the real player the summed stake of all spun machines.
        if (didHaveFollowUpSpin) {
			if (spinCounters.CurrentFreeSpins > 0) {
				spinCounters.CurrentFreeSpins--;
			}
            isFreeSpin = true;
            spinResult.isFreeSpin = true;
		} else {
			player.addBalance(-spinResult.getTotalBet());			
		}

        foreach (ISideExperience sideExperience in sideExperiences)
        {
            ICompositeSideExperience compositeSideExperience = sideExperience as ICompositeSideExperience;
            // Each reward is added to both sideExperincesWins and winAmount, so it is paid out
            // with the spin win.
            compositeSideExperience.afterResultCalculation(spinResult, bet, spinResult.getTotalBet());
            activeMachinesIDs = compositeSideExperience.getActiveMachinesIDs();
            long reward =sideExperience.getReward();
            spinResult.sideExperincesWins+= reward ;
            spinResult.winAmount += reward;
        }
        foreach (ISideExperience sideExperience in sideExperiences) {
			// Completed side experiences add free spins; the first one that asks for a scatter
			// sets hasScatter, and later ones are not asked.
			if (sideExperience.canCompleteExperience()) {
                spinResult.freeSpins += sideExperience.GetAdditionalFreeSpins();
                if (!spinResult.hasScatter) {
                    spinResult.hasScatter = sideExperience.shouldRewardScatter(spinResult.resultSet);
                }
            }
		}

        // Free spins, including those summed from the children, are banked only when the result
        // has a scatter.
        if (spinResult.hasScatter) {
			spinCounters.CurrentFreeSpins += spinResult.freeSpins;
		}

		if (!machineSettings.ADD_EXPERINCE_DURING_FREE_SPINS && isFreeSpin) {
            shouldAddExperience = false;
        }

        // The experience is the summed child score, and a level-up stores the bonus for the
        // player's new level on the result.
        if (shouldAddExperience) {
            long experience = spinResult.score;
            player.addScore(experience);
            if (LevelComponent.shouldLevelUp(player)) {
                spinResult.hasLevelUp = true;
                spinResult.levelUpAmount = LevelComponent.getLevelUpBonus(player.getLevel());
            }
        }

        // Credits the whole win, child wins plus side-experience rewards, once to the real player.
        player.addBalance(spinResult.winAmount);
        lastSpinResult = spinResult;

        // didSpinEnd returns true, so every spin is reported.
        if (didSpinEnd()) {
            runSpinEnd(lastSpinResult);
        }
        return spinResult;
    }

	/// <summary>
	/// Only the WildTunes composite side experience is ever added, and only when the configuration
	/// enables it.
	/// </summary>
	private void setSideExperiences(){
        if (machineSettings.data.sideExperiencesConfiguration.hasWildTunesSideExperience){
			sideExperiences.Add(new WildTunesCompositeSideExperience(machineSettings));	
		}
    }

	/// <summary>
	/// Sends the current active IDs to any subscriber of onActiveMachinesChange.
	/// </summary>
	private void updateActiveMachinesForView(){
		if (onActiveMachinesChange != null) {
			onActiveMachinesChange.Invoke (activeMachinesIDs);
		}
	}

	public void enableReports(bool enableReports) {
	}

    /// <summary>
    /// Sums each active machine's lines times bet, plus that amount times its
    /// FEATURE_TAX_PERCENTAGE, truncated to long. Bet 10 on 20 lines with 0.1 gives 200 + 20 = 220.
    /// </summary>
    public long getTotalBetWithFeatureTax(long bet){
		long totalBet = 0; 
		foreach (var machineIndex in activeMachinesIDs) {
			var settings = machineSettings.MACHINE_SETTINGS_LIST [machineIndex];
			totalBet += (long)((bet*(int)settings.data.numberOfLines)+((bet*(int)settings.data.numberOfLines)*settings.FEATURE_TAX_PERCENTAGE));
		}
		return totalBet;
	}

	/// <summary>
	/// Reports the composite win, summed lines and joined odds ids, with a zero bet on free spins
	/// alongside the full total bet.
	/// </summary>
	private void runSpinEnd(CompositeSpinResult lastSpinResult) {
       
		AnalyticsManager.sharedManager ().ReportSpin(lastSpinResult.winAmount, lastSpinResult.lines, lastSpinResult.getReportTotalBetAmount(), lastSpinResult.odds_id,"spin", "N/A",lastSpinResult.getTotalBet());
	}

	private bool didSpinEnd() {
		return true;		
	}

	public void setCompositeActiveMachines(int[] activeMachinesIDs){		
	}

    public void onMachineExit(){
    }

    public void onApplicationPause(bool isApplicationPaused)
    {       
    }
}
