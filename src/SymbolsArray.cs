using System.Collections.Generic;
using MelriRia;

/// <summary>
/// The symbol grid of a result, indexed [reel][row]. Reels can be shorter than the grid (see
/// MachineTableDimensions.reelLengths); the "within dimensions" views hold only the cells a reel
/// actually shows.
/// </summary>
public class SymbolsArray {
	public ResultSymbolData[][] resultSymbols;
	private MachineTableDimensions dimensions;

	public SymbolsArray(ResultSymbolData[][] resultSymbols, MachineTableDimensions dimensions) {
		this.resultSymbols = resultSymbols;
		this.dimensions = dimensions;
	}

	public List<ResultSymbolData> getResultSymbolsList() {
		List<ResultSymbolData> list = new List<ResultSymbolData>();
		foreach (ResultSymbolData[] reel in resultSymbols) {
			list.AddRange(reel);
		}
		return list;
	}

	public ResultSymbolData[][] getResultSymbolsWithinDimensions() {
		ResultSymbolData[][] visible = new ResultSymbolData[resultSymbols.Length][];
		for (int reel = 0; reel < resultSymbols.Length; reel++) {
			int length = resultSymbols[reel].Length;
			if (dimensions.reelLengths != null && reel < dimensions.reelLengths.Count && dimensions.reelLengths[reel] < length) {
				length = dimensions.reelLengths[reel];
			}
			visible[reel] = new ResultSymbolData[length];
			System.Array.Copy(resultSymbols[reel], visible[reel], length);
		}
		return visible;
	}

	public List<ResultSymbolData> getResultSymbolsListWithinDimensions() {
		List<ResultSymbolData> list = new List<ResultSymbolData>();
		foreach (ResultSymbolData[] reel in getResultSymbolsWithinDimensions()) {
			list.AddRange(reel);
		}
		return list;
	}
}
