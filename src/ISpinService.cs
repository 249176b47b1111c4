using MelriRia;

/// <summary>
/// What a machine asks of its spin service: spins (paid or follow-up), the free spins, bonus and
/// sack added afterwards, gamble, the bet with feature tax, and the machine's lifecycle.
/// </summary>
public interface ISpinService {
	int lineNumberScoreFactor { get; set; }
	float premiumCoinScoreFactor { get; set; }
	long LastWinAmount { get; }
	IPayTable getPayTable { get; }

	void setPlayer(IPlayer player);

	void setOddsService(IOddsService oddsService);

	void enableReports(bool enableReports);

	void setCompositeActiveMachines(int[] activeMachinesIDs);

	// Follow-up spins (cascade steps, free spins) pass no options.
	ISpinResult spin(long bet, int lines, SpinOptions spinOptions = null);

	ResultSet getResultSet(int columns, int rows);

	void addInitialSideExperienceData(ResultSet result);

	ISpinResult addBonusToSpinResult(int bonusScore);

	ISpinResult addFreeSpinsToSpinResult(int freeSpins);

	void decreaseFreeSpinsFromSpinResult(int freeSpins);

	ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win);

	int getCurrentFreeSpins();

	FOLLOW_UP_SPIN_TYPE hasFollowUpSpin();

	bool isFollowUpSpinScatter();

	IGambleResult gamble(float odds, long bet);

	long getTotalBetWithFeatureTax(long bet);

	void onMachineExit();

	void onApplicationPause(bool isApplicationPaused);
}
