using System.Collections.Generic;
using MelriRia;

/// <summary>
/// Draws each reel from the top down, one item at a time by weight from that reel's odds (the
/// last odds serve any further reels). A tall item fills its height and is drawn only where it
/// fits, a stacked one fills what is left of its height; items limited to some reels appear only
/// there. Special symbols (scatter, bonus, jackpot, mystery box) keep to the machine's limits: at
/// most one per reel when so set, and at most getLimitOfSpecialSymbol of each on the screen.
/// </summary>
public class SymbolsGenerator : ISymbolsGenerator {
	private static readonly OddsData.SYMBOLS[] specialSymbols = { OddsData.SYMBOLS.SCATTER, OddsData.SYMBOLS.BONUS, OddsData.SYMBOLS.JACKPOT, OddsData.SYMBOLS.MYSTERY_BOX };

	private MachineSettings machineSettings;

	public SymbolsGenerator(MachineSettings machineSettings) {
		this.machineSettings = machineSettings;
	}

	// The odds service already hands free spins their own odds, so nothing changes here.
	public void setIsFreeSpin(bool isFreeSpin) {
	}

	public string[][] generate(int columns, int rows, List<OddsData> oddsList) {
		string[][] result = new string[columns][];
		Dictionary<OddsData.SYMBOLS, int> specialsOnScreen = new Dictionary<OddsData.SYMBOLS, int>();
		for (int reel = 0; reel < columns; reel++) {
			result[reel] = new string[rows];
			List<OddsData.SYMBOLS> specialsOnReel = new List<OddsData.SYMBOLS>();
			int row = 0;
			while (row < rows) {
				SymbolOddsData drawn = draw(getOdds(oddsList, reel), reel, rows - row, specialsOnReel, specialsOnScreen);
				SymbolDimensions dimensions = getDimensions(drawn.itemIdentifier);
				int height = dimensions != null ? System.Math.Max(1, dimensions.height) : 1;
				for (int i = 0; i < height && row < rows; i++) {
					result[reel][row++] = drawn.itemIdentifier;
				}
				countSpecial(drawn.symbolType, specialsOnReel, specialsOnScreen);
			}
		}
		return result;
	}

	// Refills the emptied (null) cells of a collapsed cascade grid; returns the full grid and the
	// new cells.
	public CascadeGenerateResultContainer generate(ResultSymbolData[][] collapsedSymbols, List<OddsData> oddsList) {
		CascadeGenerateResultContainer container = new CascadeGenerateResultContainer();
		container.resultSymbols = new ResultSymbolData[collapsedSymbols.Length][];
		container.cascadedSymbols = new List<ResultSymbolData>();
		Dictionary<OddsData.SYMBOLS, int> specialsOnScreen = new Dictionary<OddsData.SYMBOLS, int>();
		foreach (ResultSymbolData[] reel in collapsedSymbols) {
			foreach (ResultSymbolData symbol in reel) {
				if (symbol != null) {
					countSpecial((OddsData.SYMBOLS)symbol.symbolIdentifier, null, specialsOnScreen);
				}
			}
		}
		for (int reel = 0; reel < collapsedSymbols.Length; reel++) {
			List<OddsData.SYMBOLS> specialsOnReel = new List<OddsData.SYMBOLS>();
			foreach (ResultSymbolData symbol in collapsedSymbols[reel]) {
				if (symbol != null && isSpecial((OddsData.SYMBOLS)symbol.symbolIdentifier)) {
					specialsOnReel.Add((OddsData.SYMBOLS)symbol.symbolIdentifier);
				}
			}
			container.resultSymbols[reel] = new ResultSymbolData[collapsedSymbols[reel].Length];
			for (int row = 0; row < collapsedSymbols[reel].Length; row++) {
				ResultSymbolData symbol = collapsedSymbols[reel][row];
				if (symbol == null) {
					SymbolOddsData drawn = draw(getOdds(oddsList, reel), reel, 1, specialsOnReel, specialsOnScreen);
					symbol = new ResultSymbolData(drawn.itemIdentifier, (int)ResultSet.getSymbolType(machineSettings.HEIGHT_CONFIGURATION, drawn.itemIdentifier));
					countSpecial(drawn.symbolType, specialsOnReel, specialsOnScreen);
					container.cascadedSymbols.Add(symbol);
				}
				container.resultSymbols[reel][row] = symbol;
			}
		}
		return container;
	}

	// A weighted draw among the odds entries whose item is one of possibleItems (all regular
	// symbols when the list is empty).
	public SymbolOddsData GetNormalSymbolByOdds(OddsData odds, List<string> possibleItems) {
		List<SymbolOddsData> candidates = odds.odds.FindAll(entry => possibleItems != null && possibleItems.Count > 0
			? possibleItems.Contains(entry.itemIdentifier)
			: !isSpecial(entry.symbolType) && entry.symbolType != OddsData.SYMBOLS.WILD);
		return pick(candidates) ?? fallback();
	}

	private SymbolOddsData draw(OddsData odds, int reel, int maxHeight, List<OddsData.SYMBOLS> specialsOnReel, Dictionary<OddsData.SYMBOLS, int> specialsOnScreen) {
		List<SymbolOddsData> candidates = new List<SymbolOddsData>();
		if (odds != null) {
			foreach (SymbolOddsData entry in odds.odds) {
				if (isAllowed(entry, reel, maxHeight, specialsOnReel, specialsOnScreen)) {
					candidates.Add(entry);
				}
			}
		}
		return pick(candidates) ?? fallback();
	}

	private bool isAllowed(SymbolOddsData entry, int reel, int maxHeight, List<OddsData.SYMBOLS> specialsOnReel, Dictionary<OddsData.SYMBOLS, int> specialsOnScreen) {
		if (entry.probability <= 0) {
			return false;
		}
		SymbolDimensions dimensions = getDimensions(entry.itemIdentifier);
		if (dimensions != null) {
			if (dimensions.height > maxHeight && !dimensions.isStack) {
				return false;
			}
			if (dimensions.isLimitedToSpecificReels && !dimensions.specificReelsList.Contains(reel)) {
				return false;
			}
		}
		if (isSpecial(entry.symbolType)) {
			if (machineSettings.ShouldLimitSpecailSymbolOnePerReel(entry.symbolType) && specialsOnReel.Contains(entry.symbolType)) {
				return false;
			}
			int onScreen;
			specialsOnScreen.TryGetValue(entry.symbolType, out onScreen);
			if (onScreen >= machineSettings.getLimitOfSpecialSymbol(entry.symbolType)) {
				return false;
			}
		}
		return true;
	}

	// Weighted pick: with weights 3, 1 and 6 a roll of 0-2 picks the first, 3 the second, 4-9 the
	// third. Null when nothing can be drawn.
	private static SymbolOddsData pick(List<SymbolOddsData> candidates) {
		int total = 0;
		foreach (SymbolOddsData candidate in candidates) {
			total += System.Math.Max(0, candidate.probability);
		}
		if (total <= 0) {
			return null;
		}
		int roll = UnityEngine.Random.Range(0, total);
		foreach (SymbolOddsData candidate in candidates) {
			roll -= System.Math.Max(0, candidate.probability);
			if (roll < 0) {
				return candidate;
			}
		}
		return null;
	}

	// With no odds left to draw from, the machine's first regular symbol.
	private SymbolOddsData fallback() {
		SymbolDimensions first = machineSettings.HEIGHT_CONFIGURATION.regularSymbols[0];
		return new SymbolOddsData(first.symbolIdentifier, 0, first.itemIdentifier);
	}

	private static OddsData getOdds(List<OddsData> oddsList, int reel) {
		if (oddsList == null || oddsList.Count == 0) {
			return null;
		}
		return oddsList[reel < oddsList.Count ? reel : oddsList.Count - 1];
	}

	private SymbolDimensions getDimensions(string itemIdentifier) {
		HeightConfiguration heightConfiguration = machineSettings.HEIGHT_CONFIGURATION;
		return heightConfiguration.hasItemID(itemIdentifier) ? heightConfiguration.getSymbolDimensionByItemId(itemIdentifier) : null;
	}

	private static bool isSpecial(OddsData.SYMBOLS symbol) {
		return System.Array.IndexOf(specialSymbols, symbol) >= 0;
	}

	private static void countSpecial(OddsData.SYMBOLS symbol, List<OddsData.SYMBOLS> specialsOnReel, Dictionary<OddsData.SYMBOLS, int> specialsOnScreen) {
		if (!isSpecial(symbol)) {
			return;
		}
		if (specialsOnReel != null) {
			specialsOnReel.Add(symbol);
		}
		int onScreen;
		specialsOnScreen.TryGetValue(symbol, out onScreen);
		specialsOnScreen[symbol] = onScreen + 1;
	}
}
