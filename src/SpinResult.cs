using System.Collections.Generic;
using MelriRia;

/// <summary>
/// The result of one spin of a single machine, filled by SpinResultsCalcualtor and completed by
/// the spin service (free-spin flag, score, level up, side experience wins).
/// </summary>
public class SpinResult : ISpinResult {
	public BIG_WIN_TYPE bigWinType { get; set; }
	public long bet { get; set; }
	public int lines { get; set; }
	public int[] buildUpSymbolPerReel { get; set; }
	public long winAmount { get; set; }
	public long lineWinAmount { get; set; }
	public ResultSet resultSet { get; set; }
	public SPIN_RESULT_TYPE spinResultType { get; protected set; }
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
	public BonusResult bonusResult { get; set; }
	public bool hasBonus { get; set; }
	public bool hasJackpot { get; set; }
	public long jackpotWin { get; set; }
	public bool hasMysteryBox { get; set; }
	public long mysteryBoxWin { get; set; }
	public SackWinType sackWinType { get; set; }
	public int lowPayoutThreshold { get; set; }
	public int highPayoutThreshold { get; set; }
	public long sideExperincesWins { get; set; }
	public bool hasRespin { get; set; }
	public bool hasScatter { get; set; }
	public eJackpotType jackpotType { get; set; }

	public SpinResult(ResultSet resultSet) {
		this.resultSet = resultSet;
		spinResultType = SPIN_RESULT_TYPE.NORMAL;
		lineWinsList = new List<WinningSymbolsCombination>();
		specialWins = new List<WinningSymbolsCombination>();
		buildUpSymbolPerReel = new int[0];
	}

	// Bet per line times lines, e.g. 25 on 20 lines is 500.
	public long getTotalBet() {
		return bet * lines;
	}

	// Free spins cost nothing, so reports show a zero bet for them.
	public long getReportTotalBetAmount() {
		return isFreeSpin ? 0L : getTotalBet();
	}

	// The line's coins count in both the line win and the spin's win.
	public void addLineWin(WinningSymbolsCombination lineWin) {
		lineWinsList.Add(lineWin);
		lineWinAmount += lineWin.winAmount;
		winAmount += lineWin.winAmount;
	}

	// Scatter, bonus, jackpot and mystery box cells; their coins (if any) are booked separately.
	public void addSpecialWin(WinningSymbolsCombination specialWin) {
		specialWins.Add(specialWin);
	}
}
