using System.Collections.Generic;
using MelriRia;

/// <summary>
/// How a cascading machine clears the winning symbols of a step before the gaps are refilled.
/// </summary>
public interface ICascadeLogic {
	void reset();

	void addExtension(CascadePatternExtension extension);

	void addDataToResultSet(ResultSet resultSet);

	bool shouldCollapse(CascadingSpinResult result);

	ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] symbols, List<WinningSymbolsCombination> lineWins);
}
