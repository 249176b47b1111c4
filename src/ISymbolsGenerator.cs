using System.Collections.Generic;

// Draws the item identifiers of a spin, [reel][row], from the odds of each reel.
public interface ISymbolsGenerator {
	string[][] generate(int columns, int rows, List<OddsData> oddsList);

	void setIsFreeSpin(bool isFreeSpin);
}
