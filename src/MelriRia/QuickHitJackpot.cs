namespace MelriRia {
	/// <summary>
	/// The player's quick-hit jackpots (3 to 9 symbols) of the machine whose quick-hit data the
	/// player has loaded. The kind with the highest count reached wins when the bet per line
	/// reaches its minimum; a bet multiplier multiplies its amount.
	/// </summary>
	public class QuickHitJackpot : IJackpot {
		private QuickHitJackpotConfiguration configuration;
		private IPlayer player;
		private long bet;
		private bool displayWinScreen = true;

		public QuickHitJackpot(QuickHitJackpotConfiguration configuration, IPlayer player, long bet, JackpotConfiguration jackpotConfiguration, MachineSettings machineSettings) {
			this.configuration = configuration;
			this.player = player;
			this.bet = bet;
			JackpotType = eJackpotType.QUICK_HIT_JACKPOT_3;
		}

		public eJackpotType JackpotType { get; private set; }

		public bool shouldDisplayJackpotWinScreen {
			get { return displayWinScreen; }
		}

		public long getWinAmountByNumOfMatches(int numberOfMatches) {
			bool found = false;
			QuickHitJackpotParams won = default(QuickHitJackpotParams);
			foreach (QuickHitJackpotParams jackpotParams in configuration.quickHitJackpots) {
				if (jackpotParams.numOfMatches <= numberOfMatches && bet >= jackpotParams.minimumBet && (!found || jackpotParams.numOfMatches > won.numOfMatches)) {
					won = jackpotParams;
					found = true;
				}
			}
			if (!found) {
				return 0;
			}
			JackpotType = won.jackpotType;
			displayWinScreen = won.QuickHitJackpotDisplayConfig == null || won.QuickHitJackpotDisplayConfig.ShouldDisplayJackpotWinScreen;
			long multiplier = won.QuickHitJackpotBetMultiplierConfig.hasBetMultiplier && won.QuickHitJackpotBetMultiplierConfig.betMultiplier > 0 ? won.QuickHitJackpotBetMultiplierConfig.betMultiplier : 1;
			return getJackpot(won.jackpotType) * multiplier;
		}

		private long getJackpot(eJackpotType jackpotType) {
			switch (jackpotType) {
			case eJackpotType.QUICK_HIT_JACKPOT_3: return player.quickHitJackpotThree;
			case eJackpotType.QUICK_HIT_JACKPOT_4: return player.quickHitJackpotFour;
			case eJackpotType.QUICK_HIT_JACKPOT_5: return player.quickHitJackpotFive;
			case eJackpotType.QUICK_HIT_JACKPOT_6: return player.quickHitJackpotSix;
			case eJackpotType.QUICK_HIT_JACKPOT_7: return player.quickHitJackpotSeven;
			case eJackpotType.QUICK_HIT_JACKPOT_8: return player.quickHitJackpotEight;
			case eJackpotType.QUICK_HIT_JACKPOT_9: return player.quickHitJackpotNine;
			default: return 0;
			}
		}

		// The jackpots rise on the machine's timer and are reset by the machine after a win.
		public void onSpin() {
		}
	}
}
