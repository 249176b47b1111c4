namespace MelriRia {
	/// <summary>
	/// The machine's own jackpot (MachineData.Jackpot): three or more jackpot symbols win all of it
	/// when the bet per line reaches the eligibility minimum.
	/// </summary>
	public class Jackpot : IJackpot {
		public const int MATCHES_FOR_JACKPOT = 3;

		private long jackpot;
		private long bet;
		private long minimumBet;

		public Jackpot(long jackpot, long bet, long minimumBet = 1) {
			this.jackpot = jackpot;
			this.bet = bet;
			this.minimumBet = minimumBet;
		}

		public eJackpotType JackpotType {
			get { return eJackpotType.REGULAR; }
		}

		public bool shouldDisplayJackpotWinScreen {
			get { return true; }
		}

		public long getWinAmountByNumOfMatches(int numberOfMatches) {
			return numberOfMatches >= MATCHES_FOR_JACKPOT && bet >= minimumBet ? jackpot : 0;
		}

		// The amount rises on the machine's timer, not per spin.
		public void onSpin() {
		}
	}
}
