using System.Collections.Generic;
using MelriRia;

/// <summary>
/// One cell of a spin result: the item shown (itemIdentifier), its symbol type
/// (symbolIdentifier, an OddsData.SYMBOLS value), extra types it also counts as, and the data side
/// experiences attached to it.
/// </summary>
public class ResultSymbolData {
	public string itemIdentifier { get; set; }
	public int symbolIdentifier { get; set; }
	public List<OddsData.SYMBOLS> _secondarySymbols = new List<OddsData.SYMBOLS>();
	public List<ISideExperienceSymbolData> sideExperiences { get; private set; }

	public ResultSymbolData(string itemIdentifier, int symbolIdentifier) {
		this.itemIdentifier = itemIdentifier;
		this.symbolIdentifier = symbolIdentifier;
		sideExperiences = new List<ISideExperienceSymbolData>();
	}

	public void AddSideExperienceData(ISideExperienceSymbolData sideExperienceData) {
		sideExperiences.Add(sideExperienceData);
	}

	public void ClearSideExperienceData() {
		sideExperiences.Clear();
	}

	// True when the cell is of this type, either as its own type or as one of its secondary types.
	public bool IsOfType(OddsData.SYMBOLS symbolType) {
		return symbolIdentifier == (int)symbolType || _secondarySymbols.Contains(symbolType);
	}

	// The side experience data objects are shared; the lists holding them are new.
	public ResultSymbolData Clone() {
		ResultSymbolData copy = new ResultSymbolData(itemIdentifier, symbolIdentifier);
		copy._secondarySymbols.AddRange(_secondarySymbols);
		copy.sideExperiences.AddRange(sideExperiences);
		return copy;
	}
}
