/*
 * Declares what each spin produces and what cascade steps copy. CascadingSpinResult's constructor
 * carries every property listed here from a calculated result into a new step. CascadingLogic
 * decides whether to collapse from lineWinsList.
 */
using System.Collections.Generic;
using MelriRia;

/// <summary>
/// What one spin produced: its symbols, wins, features and the rating of its total win.
/// SpinResult, CascadingSpinResult and CompositeSpinResult implement it.
/// </summary>
public interface ISpinResult {
	BIG_WIN_TYPE bigWinType { get; set; }
	long bet { get; set; }
	int lines { get; set; }
	int[] buildUpSymbolPerReel { get; set; }
	long winAmount { get; set; }
	long lineWinAmount { get; set; }
	ResultSet resultSet { get; set; }
	/// <summary>
	/// Read-only here. CascadingSpinResult sets it to CASCADE in its own constructor, after
	/// base(result.resultSet).
	/// </summary>
	SPIN_RESULT_TYPE spinResultType { get; }
	long score { get; set; }
	long flyingSackWinAmount { get; set; }
	int freeSpins { get; set; }
	bool hasLevelUp { get; set; }
	long levelUpAmount { get; set; }
	/// <summary>
	/// A cascade step copies this list by reference. CascadingLogic.shouldCollapse collapses
	/// whenever it has any entry.
	/// </summary>
	List<WinningSymbolsCombination> lineWinsList { get; set; }
	List<WinningSymbolsCombination> specialWins { get; set; }
	bool shouldDisplayJackpotWinScreen { get; set; }
	string odds_id { get; set; }
	BonusResult bonusResult { get; set; }
	bool hasBonus { get; set; }
	bool hasJackpot { get; set; }
	long jackpotWin { get; set; }
	bool hasMysteryBox { get; set; }
	long mysteryBoxWin { get; set; }
	SackWinType sackWinType { get; set; }
	int lowPayoutThreshold { get; set; }
	int highPayoutThreshold { get; set; }
	long sideExperincesWins { get; set; }
	bool hasRespin { get; set; }
	bool hasScatter { get; set; }
	eJackpotType jackpotType { get; set; }

	long getTotalBet();

	long getReportTotalBetAmount();

	void addLineWin(WinningSymbolsCombination lineWin);

	void addSpecialWin(WinningSymbolsCombination specialWin);
}
