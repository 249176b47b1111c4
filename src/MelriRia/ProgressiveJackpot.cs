namespace MelriRia {
	/// <summary>
	/// The player's bronze/silver/gold progressive jackpots of a machine. Each kind is won by its
	/// number of jackpot symbols (the highest kind the count reaches) when the bet per line reaches
	/// its minimum; with a bet multiplier the amount grows with the bet.
	/// </summary>
	public class ProgressiveJackpot : IJackpot {
		private ProgressiveJackpotConfiguration configuration;
		private IPlayer player;
		private long bet;
		private string machineTag;

		public ProgressiveJackpot(ProgressiveJackpotConfiguration configuration, IPlayer player, long bet, MachineSettings machineSettings) {
			this.configuration = configuration;
			this.player = player;
			this.bet = bet;
			machineTag = machineSettings.MACHINE_TAG;
			JackpotType = eJackpotType.PROGRESSSIVE_JACKPOT;
		}

		public eJackpotType JackpotType { get; private set; }

		public bool shouldDisplayJackpotWinScreen {
			get { return true; }
		}

		// How many of the lowest minimum bets the bet is (at least 1); the shown and won amounts are
		// the stored jackpot times this.
		public static long GetJackpotMultiplierByBet(long bet, ProgressiveJackpotConfiguration configuration) {
			long lowestMinimumBet = long.MaxValue;
			foreach (ProgressiveJackpotParams jackpotParams in configuration.progressiveJackpots) {
				if (jackpotParams.minimumBet < lowestMinimumBet) {
					lowestMinimumBet = jackpotParams.minimumBet;
				}
			}
			if (lowestMinimumBet == long.MaxValue || lowestMinimumBet < 1) {
				lowestMinimumBet = 1;
			}
			return bet / lowestMinimumBet > 1 ? bet / lowestMinimumBet : 1;
		}

		public long getWinAmountByNumOfMatches(int numberOfMatches) {
			bool found = false;
			ProgressiveJackpotParams won = default(ProgressiveJackpotParams);
			foreach (ProgressiveJackpotParams jackpotParams in configuration.progressiveJackpots) {
				if (jackpotParams.numOfMatches <= numberOfMatches && bet >= jackpotParams.minimumBet && (!found || jackpotParams.numOfMatches > won.numOfMatches)) {
					won = jackpotParams;
					found = true;
				}
			}
			if (!found) {
				return 0;
			}
			JackpotType = won.jackpotType;
			long multiplier = configuration.hasBetMultiplier ? GetJackpotMultiplierByBet(bet, configuration) : 1;
			switch (won.jackpotType) {
			case eJackpotType.BRONZE:
				return player.getBronzeJackpot(machineTag) * multiplier;
			case eJackpotType.SILVER:
				return player.getSilverJackpot(machineTag) * multiplier;
			case eJackpotType.GOLD:
				return player.getGoldJackpot(machineTag) * multiplier;
			default:
				return won.initialJackpot * multiplier;
			}
		}

		// The jackpots rise on the machine's timer and are reset by the machine after a win.
		public void onSpin() {
		}
	}
}
