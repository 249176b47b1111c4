using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One win found in a result: the symbol type, the cells (x = reel, y = row), the pay line it lies
/// on (-1 when not on a line) and what it pays. For a scatter, winAmount is the number of free
/// spins.
/// </summary>
public class WinningSymbolsCombination {
	public OddsData.SYMBOLS symbolType;
	public long winAmount;
	public int winningLine = -1;
	public List<Vector2> winningSymbols = new List<Vector2>();
	public List<Vector2> winningSymbolsToIgnoreOnLineDrawing = new List<Vector2>();

	public WinningSymbolsCombination(OddsData.SYMBOLS symbolType, long winAmount, List<Vector2> winningSymbols, int winningLine = -1) {
		this.symbolType = symbolType;
		this.winAmount = winAmount;
		this.winningSymbols = winningSymbols;
		this.winningLine = winningLine;
	}
}
