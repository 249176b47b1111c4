using MelriRia;

/// <summary>
/// Sack odds of one spin: a flying (small) sack comes one in probability spins once
/// minIntervalBetweenSacks spins have passed since the last one; the diamond (big) sack likewise.
/// </summary>
public class FlyingSackData {
	public int probability;
	public int minIntervalBetweenSacks;
	public int diamond_probability;
	public int diamond_minIntervalBetweenSacks;

	public FlyingSackData() {
	}

	public FlyingSackData(FlyingSackData other) {
		probability = other.probability;
		minIntervalBetweenSacks = other.minIntervalBetweenSacks;
		diamond_probability = other.diamond_probability;
		diamond_minIntervalBetweenSacks = other.diamond_minIntervalBetweenSacks;
	}

	public FlyingSackData(IFlyingSackOdds defaults) {
		probability = defaults.DEFAULT_ODDS_FLYING_SACK;
		minIntervalBetweenSacks = defaults.DEFAULT_SPINS_BETWEEEN_FLYING_SACK;
		diamond_probability = defaults.DEFAULT_ODDS_DIAMOND;
		diamond_minIntervalBetweenSacks = defaults.DEFAULT_SPINS_BETWEEEN_DIAMOND;
	}
}
