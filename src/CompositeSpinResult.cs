/*
 * Merges the results of several machines that spin together into one result, and rates how big the
 * combined win is. The constructor walks the per-machine results once. It sums money, score, free
 * spins and lines, joins the odds ids with commas, ORs the flags, and moves level-up from the
 * children onto the composite. It then divides the total win by the bet summed over every child
 * and picks a big-win tier, either from configured averages or from fixed multiples per currency.
 * The child results are kept by reference, keyed by machine ID, and the query and remove methods
 * act on that dictionary directly.
 */
using MelriRia;
using System.Collections.Generic;

public class CompositeSpinResult : ISpinResult{

	public BIG_WIN_TYPE bigWinType { get; set; }
	public long bet { get; set; }
	public int lines { get; set; }
	public int[] buildUpSymbolPerReel { get; set; }
	public long winAmount { get; set; }
	public long lineWinAmount { get; set; }
	public ResultSet resultSet { get; set; }
	public SPIN_RESULT_TYPE spinResultType { get; private set; }
	public long score { get; set; }
	public bool isFreeSpin { get; set; }
	public long flyingSackWinAmount { get; set; }
	public int freeSpins { get; set; }
	public bool hasLevelUp { get; set; }
	public long levelUpAmount { get; set; }
	public List<WinningSymbolsCombination> lineWinsList { get; set; }
	public List<WinningSymbolsCombination> specialWins { get; set; }
	public bool shouldDisplayJackpotWinScreen { get; set; }
	public double featureTaxPercentage { get; set; }
	public string odds_id { get; set; }
	public bool hasSpecailSymbols { get; set; }
	public BonusResult bonusResult { get; set; }
	public bool hasBonus { get; set; }
	public bool hasJackpot { get; set; }
	public long jackpotWin { get; set; }
	public bool hasMysteryBox { get; set; }
	public long mysteryBoxWin { get; set; }
	public SackWinType sackWinType { get; set; }
	public int lowPayoutThreshold { get; set; }
	public int highPayoutThreshold { get; set; }
	public long sideExperincesWins{ get; set; }
	public bool hasRespin { get; set; }
	public bool hasScatter { get; set; }
	public eJackpotType jackpotType{ get; set; }
	/// <summary>
	/// Machine ID to that machine's result. It is the caller's dictionary itself, not a copy, so
	/// CompositeSpinService clearing or refilling it on its next spin changes what this result
	/// sees, including getTotalBet.
	/// </summary>
	public Dictionary<int,ISpinResult> serviceToResultDict;

	public CompositeSpinResult(ResultSet resultSet) {
		
	}

	/// <summary>
	/// The loop also writes back to the children. It resets each child's bigWinType to NONE and
	/// clears its hasLevelUp, so only the composite reports a big win or a level-up.
	/// </summary>
	public CompositeSpinResult(Dictionary<int,ISpinResult> spinServiceToResultDict, MelriRia.CurrencyType currencyType, WinThresholdConfiguration winThresholdConfig) {
		serviceToResultDict = spinServiceToResultDict;
		odds_id = string.Empty;
		foreach (ISpinResult result in serviceToResultDict.Values) {
			result.bigWinType = BIG_WIN_TYPE.NONE;
			odds_id += result.odds_id + ",";
			lineWinAmount += result.lineWinAmount;
			// bet is overwritten on each pass, so the composite keeps the bet of whichever child
			// the dictionary yields last; lines, by contrast, is summed further down.
			bet = result.bet;
			score += result.score;
			winAmount += result.winAmount;
			flyingSackWinAmount += result.flyingSackWinAmount;
			freeSpins += result.freeSpins;
			// Only the exact types SpinResult and CascadingSpinResult are checked; a subclass of
			// either fails the GetType comparison and does not mark the composite as a free spin.
			if (result.GetType () == typeof(SpinResult)) {
				if ((result as SpinResult).isFreeSpin) {
					isFreeSpin = true;
				}
			} else if (result.GetType () == typeof(CascadingSpinResult)) {
				if ((result as CascadingSpinResult).isFreeSpin) {
					isFreeSpin = true;
				}
			}
			if (result.hasLevelUp) {
				hasLevelUp = true;
				result.hasLevelUp = false;
			}
			if (result.hasScatter) {
				hasScatter = true;
			}
			// A later child with a positive bonus win replaces an earlier one, so at most one
			// bonus result survives on the composite.
			if (result.bonusResult != null && result.bonusResult.bonusWin > 0) {
				bonusResult = result.bonusResult;
			}
			lines += result.lines;
			// Overwritten on each pass, so the last child's level-up amount is kept.
			levelUpAmount = result.levelUpAmount;
			if(result.sideExperincesWins>0){
				sideExperincesWins+= result.sideExperincesWins;
			}
		}
		// Drops the trailing comma, so ids a and b give "a,b". An empty dictionary leaves no
		// comma, LastIndexOf returns -1 and Remove throws ArgumentOutOfRangeException.
		odds_id = odds_id.Remove (odds_id.LastIndexOf (','), 1);




		long totalBet = getTotalBet ();

		// The win is converted to float before dividing, so a win of 250 on a total bet of
		// 100 gives 2.5. A total bet of zero gives infinity, or NaN when nothing was won.
		float winRatio = (float)winAmount / totalBet;
		setBigWinStatusAccordingToCurrency (currencyType, winRatio, winThresholdConfig);
	}

	/// <summary>
	/// Each child contributes its own bet times its own lines. For example, bets of 10 on 20 lines
	/// and 10 on 25 lines give 200 + 250 = 450.
	/// </summary>
	public long getTotalBet() {
		long totalBet = 0;
		foreach (ISpinResult result in serviceToResultDict.Values) {
			totalBet += result.bet * result.lines;
		}

		return totalBet;
	}

	/// <summary>
	/// Free spins cost nothing, so they are reported with a zero bet, while getTotalBet still gives
	/// the nominal stake.
	/// </summary>
	public long getReportTotalBetAmount(){
		if (isFreeSpin) {
			return 0L;
		}

		return getTotalBet ();
	}

	public void addLineWin(WinningSymbolsCombination lineWin){

	}

	public void addSpecialWin(WinningSymbolsCombination specialWin){

	}

	/// <summary>
	/// Sets bigWinType from the combined win. With the threshold configuration, line wins are rated
	/// against fixed multiples of the stake, and bonus, side-experience and flying-sack wins are
	/// rated against their configured averages; otherwise only fixed per-currency multiples of
	/// winRatio are used.
	/// </summary>
	private void setBigWinStatusAccordingToCurrency(MelriRia.CurrencyType currencyType,float winRatio, WinThresholdConfiguration winThresholdConfig)
	{
		if (winThresholdConfig.shouldUseThresholdConfiguration) {
			// The last child's bet times the summed lines. For bet 10 on 20 lines this is 200, so
			// a win of 3000 (15x) gives MEGA_WIN and a win of 5000 (25x) gives ULTRA_WIN.
			float betAmount = bet * lines;
			if (lineWinAmount > 0) {
				if (winAmount >= betAmount * 25f) {
					bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
				} else if (winAmount >= betAmount * 15f) {
					if (bigWinType != BIG_WIN_TYPE.ULTRA_WIN) {
						bigWinType = BIG_WIN_TYPE.MEGA_WIN;
					}
				} else if (winAmount >= betAmount * 10f) {
					if (bigWinType != BIG_WIN_TYPE.ULTRA_WIN && bigWinType != BIG_WIN_TYPE.MEGA_WIN) {
						bigWinType = BIG_WIN_TYPE.BIG_WIN;
					}
				}
			}
			// Each lower tier is assigned only when no higher tier is already set, so these later
			// checks can raise the tier reached above but never lower it. With averageBonusWin 5,
			// a winRatio of 12 gives ULTRA_WIN, 8 gives MEGA_WIN and 5 gives BIG_WIN.
			if (bonusResult != null && bonusResult.bonusWin > 0) {
				if (winRatio >= winThresholdConfig.averageBonusWin + 7) {
					bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
				} else if (winRatio >= winThresholdConfig.averageBonusWin + 3) {
					if (bigWinType != BIG_WIN_TYPE.ULTRA_WIN) {
						bigWinType = BIG_WIN_TYPE.MEGA_WIN;
					}
				} else if (winRatio >= winThresholdConfig.averageBonusWin) {
					if (bigWinType != BIG_WIN_TYPE.ULTRA_WIN && bigWinType != BIG_WIN_TYPE.MEGA_WIN) {
						bigWinType = BIG_WIN_TYPE.BIG_WIN;
					}
				}
			}

			// Same +7, +3 and +0 steps as the bonus check, measured against the side-experience
			// average.
			if(sideExperincesWins>0){
				if (winRatio >= winThresholdConfig.averageSideExperienceWin+7) {
					bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
				} else if (winRatio >= winThresholdConfig.averageSideExperienceWin + 3) {
					if (bigWinType != BIG_WIN_TYPE.ULTRA_WIN) {
						bigWinType = BIG_WIN_TYPE.MEGA_WIN;
					}
				} else if (winRatio >= winThresholdConfig.averageSideExperienceWin) {
					if (bigWinType != BIG_WIN_TYPE.ULTRA_WIN && bigWinType != BIG_WIN_TYPE.MEGA_WIN) {
						bigWinType = BIG_WIN_TYPE.BIG_WIN;
					}
				}
			}

			// Same steps again, against the flying-sack average; this check runs last.
			if (flyingSackWinAmount > 0) {
				if (winRatio >= winThresholdConfig.averageFlyingSackWin + 7) {
					bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
				} else if (winRatio >= winThresholdConfig.averageFlyingSackWin + 3) {
					if (bigWinType != BIG_WIN_TYPE.ULTRA_WIN) {
						bigWinType = BIG_WIN_TYPE.MEGA_WIN;
					}
				} else if (winRatio >= winThresholdConfig.averageFlyingSackWin) {
					if (bigWinType != BIG_WIN_TYPE.ULTRA_WIN && bigWinType != BIG_WIN_TYPE.MEGA_WIN) {
						bigWinType = BIG_WIN_TYPE.BIG_WIN;
					}
				}
			}
		} else {
			// COINS needs 24x, 16x or 8x the total bet for ULTRA, MEGA or BIG; any other currency
			// needs 4x, 2x or 1x. A winRatio of 17 is MEGA_WIN in coins but ULTRA_WIN otherwise.
			if((currencyType == MelriRia.CurrencyType.COINS ? 24f : 4f) <= winRatio)
			{
				bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
			}
			else if((currencyType == MelriRia.CurrencyType.COINS ? 16f : 2f) <= winRatio)
			{
				bigWinType = BIG_WIN_TYPE.MEGA_WIN;
			}
			else if((currencyType == MelriRia.CurrencyType.COINS ? 8f : 1f) <= winRatio)
			{
				bigWinType = BIG_WIN_TYPE.BIG_WIN;
			}
		}
	}

	/// <summary>
	/// Uses the indexer, so an ID with no result throws KeyNotFoundException; check hasResultForID
	/// first.
	/// </summary>
	public ISpinResult getResultForID(int i){
		return serviceToResultDict [i];
	}

	public bool hasResultForID(int machineViewID){
		return serviceToResultDict.ContainsKey(machineViewID);
	}

	/// <summary>
	/// Removes from the shared dictionary, which also lowers getTotalBet for any later call.
	/// </summary>
	public void removeResultForID(int machineViewID){
		serviceToResultDict.Remove(machineViewID);
	}

	public bool isResultEmpty(){
		return serviceToResultDict.Count == 0;
	}
}
