using System.Collections.Generic;
using MelriRia;
using UnityEngine;

/// <summary>
/// Gravity cascade: the cells of the line wins (and of the extensions' patterns) are removed, the
/// symbols above fall down, and the emptied cells (null) are left at the top of each reel for the
/// generator to refill. With a pattern extension, every reel that shows a jackpot symbol is
/// cleared as one pattern.
/// </summary>
public class CascadingLogic : ICascadeLogic {
	private List<CascadePatternExtension> extensions = new List<CascadePatternExtension>();

	public void reset() {
		foreach (CascadePatternExtension extension in extensions) {
			extension.currentPatternsToCascade = new List<List<CascadePatternExtension.CascadePoint>>();
		}
	}

	public void addExtension(CascadePatternExtension extension) {
		if (!extensions.Contains(extension)) {
			extensions.Add(extension);
		}
	}

	// Finds this step's patterns before its wins are calculated.
	public void addDataToResultSet(ResultSet resultSet) {
		if (extensions.Count == 0) {
			return;
		}
		ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
		List<List<CascadePatternExtension.CascadePoint>> patterns = new List<List<CascadePatternExtension.CascadePoint>>();
		for (int reel = 0; reel < symbols.Length; reel++) {
			bool hasJackpot = false;
			foreach (ResultSymbolData symbol in symbols[reel]) {
				hasJackpot |= symbol.IsOfType(OddsData.SYMBOLS.JACKPOT);
			}
			if (hasJackpot) {
				List<CascadePatternExtension.CascadePoint> pattern = new List<CascadePatternExtension.CascadePoint>();
				for (int row = 0; row < symbols[reel].Length; row++) {
					pattern.Add(new CascadePatternExtension.CascadePoint(reel, row));
				}
				patterns.Add(pattern);
			}
		}
		foreach (CascadePatternExtension extension in extensions) {
			extension.currentPatternsToCascade = patterns;
		}
	}

	public bool shouldCollapse(CascadingSpinResult result) {
		if (result.lineWinsList.Count > 0) {
			return true;
		}
		foreach (CascadePatternExtension extension in extensions) {
			if (extension.currentPatternsToCascade.Count > 0) {
				return true;
			}
		}
		return false;
	}

	// A new grid; the given one is left as it was.
	public ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] symbols, List<WinningSymbolsCombination> lineWins) {
		bool[][] removed = new bool[symbols.Length][];
		for (int reel = 0; reel < symbols.Length; reel++) {
			removed[reel] = new bool[symbols[reel].Length];
		}
		if (lineWins != null) {
			foreach (WinningSymbolsCombination win in lineWins) {
				foreach (Vector2 cell in win.winningSymbols) {
					remove(removed, (int)cell.x, (int)cell.y);
				}
			}
		}
		foreach (CascadePatternExtension extension in extensions) {
			foreach (List<CascadePatternExtension.CascadePoint> pattern in extension.currentPatternsToCascade) {
				foreach (CascadePatternExtension.CascadePoint cell in pattern) {
					remove(removed, cell.x, cell.y);
				}
			}
		}

		ResultSymbolData[][] collapsed = new ResultSymbolData[symbols.Length][];
		for (int reel = 0; reel < symbols.Length; reel++) {
			collapsed[reel] = collapseReel(symbols[reel], removed[reel]);
		}
		return collapsed;
	}

	private static void remove(bool[][] removed, int reel, int row) {
		if (reel >= 0 && reel < removed.Length && row >= 0 && row < removed[reel].Length) {
			removed[reel][row] = true;
		}
	}

	// Row 0 is the top: the kept symbols keep their order at the bottom of the reel.
	protected virtual ResultSymbolData[] collapseReel(ResultSymbolData[] reel, bool[] removed) {
		ResultSymbolData[] collapsed = new ResultSymbolData[reel.Length];
		int target = reel.Length - 1;
		for (int row = reel.Length - 1; row >= 0; row--) {
			if (!removed[row]) {
				collapsed[target--] = reel[row];
			}
		}
		return collapsed;
	}
}
