using System.Collections.Generic;

/// <summary>
/// The fixed reel strips of the machines that spin on constant reels, by tag ("_scatter" after a
/// tag names its free-spin strips, other suffixes name feature strips), and the draw of the
/// "VARIABLE" cells on them: the items a VARIABLE cell can become, their weights in normal and
/// free spins, whether free spins keep one item for the whole run, and per-reel weights for items
/// drawn separately on each reel.
/// </summary>
public partial class ConstantReelsDefinitions {
	private static readonly Dictionary<string, string[]> strips = new Dictionary<string, string[]>() {
		{ "wildlionslots", new string[] {
			"NORMAL_1 NORMAL_5 NORMAL_2 VARIABLE NORMAL_6 NORMAL_3 WILD_DIAMOND NORMAL_7 NORMAL_4 NORMAL_8 SCATTER NORMAL_5 NORMAL_1 NORMAL_6 NORMAL_2 NORMAL_7 VARIABLE NORMAL_8 NORMAL_3 NORMAL_4",
			"NORMAL_2 NORMAL_6 VARIABLE NORMAL_1 NORMAL_7 NORMAL_3 NORMAL_8 WILD_DIAMOND NORMAL_5 NORMAL_4 NORMAL_6 SCATTER NORMAL_2 NORMAL_7 NORMAL_1 VARIABLE NORMAL_8 NORMAL_3 NORMAL_5 NORMAL_4",
			"NORMAL_3 NORMAL_7 NORMAL_1 NORMAL_8 VARIABLE NORMAL_2 NORMAL_5 NORMAL_4 WILD_DIAMOND NORMAL_6 SCATTER NORMAL_3 NORMAL_7 NORMAL_1 NORMAL_8 NORMAL_2 VARIABLE NORMAL_5 NORMAL_6 NORMAL_4",
			"NORMAL_4 NORMAL_8 NORMAL_2 VARIABLE NORMAL_5 NORMAL_1 NORMAL_6 NORMAL_3 NORMAL_7 WILD_DIAMOND NORMAL_4 SCATTER NORMAL_8 NORMAL_2 NORMAL_5 NORMAL_1 NORMAL_6 VARIABLE NORMAL_3 NORMAL_7",
			"NORMAL_5 NORMAL_1 NORMAL_6 NORMAL_2 VARIABLE NORMAL_7 NORMAL_3 NORMAL_8 NORMAL_4 WILD_DIAMOND SCATTER NORMAL_5 NORMAL_1 NORMAL_6 NORMAL_2 NORMAL_7 NORMAL_3 VARIABLE NORMAL_8 NORMAL_4" } },
		{ "wildlionslots_scatter", new string[] {
			"NORMAL_1 VARIABLE NORMAL_2 WILD_DIAMOND NORMAL_3 NORMAL_4 SCATTER NORMAL_5 VARIABLE NORMAL_6",
			"NORMAL_2 NORMAL_3 VARIABLE NORMAL_1 WILD_DIAMOND NORMAL_4 NORMAL_6 SCATTER NORMAL_5 VARIABLE",
			"NORMAL_3 VARIABLE NORMAL_4 NORMAL_1 WILD_DIAMOND NORMAL_2 SCATTER NORMAL_6 VARIABLE NORMAL_5",
			"NORMAL_4 NORMAL_1 VARIABLE NORMAL_2 NORMAL_3 WILD_DIAMOND NORMAL_5 SCATTER VARIABLE NORMAL_6",
			"NORMAL_5 VARIABLE NORMAL_6 NORMAL_1 NORMAL_2 WILD_DIAMOND NORMAL_3 SCATTER NORMAL_4 VARIABLE" } },
		{ "wildlionslots_scatter1", fillStrips("NORMAL_1 NORMAL_2 WILD_DIAMOND NORMAL_3 NORMAL_4 NORMAL_5 NORMAL_6 NORMAL_1 NORMAL_2 NORMAL_3") },
		{ "wildlionslots_scatter2", fillStrips("NORMAL_1 WILD_DIAMOND NORMAL_2 NORMAL_3 WILD_DIAMOND NORMAL_4 NORMAL_5 NORMAL_6 NORMAL_1 NORMAL_2") },
		{ "wildlionslots_scatter3", fillStrips("WILD_DIAMOND NORMAL_1 NORMAL_2 WILD_DIAMOND NORMAL_3 NORMAL_4 WILD_DIAMOND NORMAL_5 NORMAL_6 NORMAL_1") },
		{ "wildlionslots_scatter4", fillStrips("WILD_DIAMOND NORMAL_1 WILD_DIAMOND NORMAL_2 WILD_DIAMOND NORMAL_3 NORMAL_4 WILD_DIAMOND NORMAL_5 NORMAL_6") }
	};

	private static readonly Dictionary<string, string[]> variableItems = new Dictionary<string, string[]>() {
		{ "wildlionslots", new string[] { "NORMAL_1", "NORMAL_2", "NORMAL_3", "NORMAL_4" } }
	};

	private static readonly Dictionary<string, int[]> variableWeights = new Dictionary<string, int[]>() {
		{ "wildlionslots", new int[] { 1, 2, 3, 4 } },
		{ "wildlionslots_scatter", new int[] { 4, 3, 2, 1 } }
	};

	private static readonly List<string> constantVariableInFreeSpins = new List<string>() { "wildlionslots" };

	private static readonly Dictionary<string, int[][]> variableWeightsPerReel = new Dictionary<string, int[][]>() {
		{ "wildlionslots:NORMAL_1", new int[][] { new int[] { 1, 0, 0, 0 }, new int[] { 1, 0, 0, 0 }, new int[] { 2, 1, 1, 1 }, new int[] { 2, 1, 1, 1 }, new int[] { 2, 1, 1, 1 } } }
	};

	private static string[] fillStrips(string strip) {
		return new string[] { strip, strip, strip, strip, strip };
	}

	public static bool hasFreeSpinsReel(string tag) {
		return strips.ContainsKey(tag + "_scatter");
	}

	// New arrays on every call, so filling their VARIABLE cells leaves the definitions as they are.
	// Null for an unknown tag.
	public static string[][] getConstantReelsDefinitions(string tag) {
		string[] reels;
		if (tag == null || !strips.TryGetValue(tag, out reels)) {
			return null;
		}
		string[][] result = new string[reels.Length][];
		for (int i = 0; i < reels.Length; i++) {
			result[i] = reels[i].Split(' ');
		}
		return result;
	}

	// Machines with VARIABLE cells get their placeholders back after each spin, so each spin
	// draws them anew.
	public static bool ShouldResetReelAfterSpin(string tag) {
		return variableItems.ContainsKey(tag);
	}

	public static string[] getReelItems(string tag) {
		string[] items;
		return variableItems.TryGetValue(tag, out items) ? items : null;
	}

	// A fresh copy each call (weight modifiers change it); free spins use the "_scatter" weights
	// when the machine has them.
	public static int[] getReelWeights(string tag, bool isFreeSpin) {
		int[] weights;
		if ((isFreeSpin && variableWeights.TryGetValue(tag + "_scatter", out weights)) || variableWeights.TryGetValue(tag, out weights)) {
			return (int[])weights.Clone();
		}
		return null;
	}

	public static bool machineHasConstantVariableInFreeSpins(string tag) {
		return constantVariableInFreeSpins.Contains(tag);
	}

	// The items that, once drawn, are drawn again for each reel with that reel's own weights.
	public static List<string> getVariableWeightStrings(string tag) {
		List<string> items = new List<string>();
		foreach (string key in variableWeightsPerReel.Keys) {
			if (key.StartsWith(tag + ":")) {
				items.Add(key.Substring(tag.Length + 1));
			}
		}
		return items.Count > 0 ? items : null;
	}

	public static int[] getReelWeightsForVariable(string tag, string symbol, int reelIndex) {
		int[][] weights;
		if (variableWeightsPerReel.TryGetValue(tag + ":" + symbol, out weights) && reelIndex < weights.Length) {
			return (int[])weights[reelIndex].Clone();
		}
		return null;
	}
}
