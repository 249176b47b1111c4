using MelriRia;
using UnityEngine;

/// <summary>
/// Decides whether a spin offers a sack, for the sack kinds the machine enables. The rarer
/// diamond (big) sack is drawn first.
/// </summary>
public class FlyingSackGenerator {
	private bool enableFlyingSack;
	private bool enableDiamondSack;

	public FlyingSackGenerator(bool enableFlyingSack, bool enableDiamondSack) {
		this.enableFlyingSack = enableFlyingSack;
		this.enableDiamondSack = enableDiamondSack;
	}

	public SackWinType GenerateSackWin(FlyingSackData odds, int spinsSinceFlyingSack, int spinsSinceDiamondSack) {
		if (odds == null) {
			return SackWinType.NONE;
		}
		if (enableDiamondSack && draw(odds.diamond_probability, spinsSinceDiamondSack, odds.diamond_minIntervalBetweenSacks)) {
			return SackWinType.BIG;
		}
		if (enableFlyingSack && draw(odds.probability, spinsSinceFlyingSack, odds.minIntervalBetweenSacks)) {
			return SackWinType.SMALL;
		}
		return SackWinType.NONE;
	}

	// One in oneIn, once enough spins have passed.
	private static bool draw(int oneIn, int spinsSinceLast, int minInterval) {
		return oneIn > 0 && spinsSinceLast >= minInterval && Random.Range(0, oneIn) == 0;
	}
}
