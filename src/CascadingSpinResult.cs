using MelriRia;

/// <summary>
/// One step of a cascade chain. hasCascade says another collapse follows; isLastInSequence says
/// no follow-up spin (cascade or free spin) is pending after it.
/// </summary>
public class CascadingSpinResult : SpinResult {
	public bool hasCascade { get; set; }
	public bool isLastInSequence { get; set; }

	// Copies a calculated result into a cascade step.
	public CascadingSpinResult(ISpinResult result) : base(result.resultSet) {
		spinResultType = SPIN_RESULT_TYPE.CASCADE;
		bigWinType = result.bigWinType;
		bet = result.bet;
		lines = result.lines;
		buildUpSymbolPerReel = result.buildUpSymbolPerReel;
		winAmount = result.winAmount;
		lineWinAmount = result.lineWinAmount;
		score = result.score;
		flyingSackWinAmount = result.flyingSackWinAmount;
		freeSpins = result.freeSpins;
		hasLevelUp = result.hasLevelUp;
		levelUpAmount = result.levelUpAmount;
		lineWinsList = result.lineWinsList;
		specialWins = result.specialWins;
		shouldDisplayJackpotWinScreen = result.shouldDisplayJackpotWinScreen;
		odds_id = result.odds_id;
		bonusResult = result.bonusResult;
		hasBonus = result.hasBonus;
		hasJackpot = result.hasJackpot;
		jackpotWin = result.jackpotWin;
		hasMysteryBox = result.hasMysteryBox;
		mysteryBoxWin = result.mysteryBoxWin;
		sackWinType = result.sackWinType;
		lowPayoutThreshold = result.lowPayoutThreshold;
		highPayoutThreshold = result.highPayoutThreshold;
		sideExperincesWins = result.sideExperincesWins;
		hasRespin = result.hasRespin;
		hasScatter = result.hasScatter;
		jackpotType = result.jackpotType;
		SpinResult spinResult = result as SpinResult;
		if (spinResult != null) {
			isFreeSpin = spinResult.isFreeSpin;
			featureTaxPercentage = spinResult.featureTaxPercentage;
		}
	}
}
