using System.Collections.Generic;

/// <summary>
/// Draws the item identifiers of a spin, [reel][row], from the odds of each reel.
/// </summary>
public interface ISymbolsGenerator {
	string[][] generate(int columns, int rows, List<OddsData> oddsList);

	void setIsFreeSpin(bool isFreeSpin);
}
