namespace MelriRia {
	/// <summary>
	/// A machine's default sack odds: one in DEFAULT_ODDS_* spins once DEFAULT_SPINS_BETWEEEN_*
	/// spins have passed since the last sack of that kind, and the range of its win.
	/// </summary>
	public interface IFlyingSackOdds {
		int DEFAULT_ODDS_FLYING_SACK { get; }
		int DEFAULT_SPINS_BETWEEEN_FLYING_SACK { get; }
		int DEFAULT_FLYING_SACK_MIN_WIN { get; }
		int DEFAULT_FLYING_SACK_MAX_WIN { get; }
		int DEFAULT_ODDS_DIAMOND { get; }
		int DEFAULT_SPINS_BETWEEEN_DIAMOND { get; }
		int DEFAULT_DIAMOND_MIN_WIN { get; }
		int DEFAULT_DIAMOND_MAX_WIN { get; }
	}
}
