using System;
using System.Collections.Generic;
using MelriRia;

/// <summary>
/// The symbols of one spin, [reel][row], with the sack it offers, the data side experiences
/// attached to it and the flags set after its wins were calculated.
/// </summary>
public class ResultSet {
	private HeightConfiguration heightConfiguration;
	private MachineTableDimensions dimensions;
	private List<ISideExperienceResultData> sideExperiencesResultData = new List<ISideExperienceResultData>();

	public SymbolsArray actualSymbolsArray { get; private set; }
	public SackWinType SackWin { get; set; }
	public BonusResult BonusResult { get; set; }
	public bool hasScatter { get; set; }
	public bool hasBonus { get; set; }
	public bool hasRespin { get; set; }

	public ResultSet(HeightConfiguration heightConfiguration, MachineTableDimensions dimensions) {
		this.heightConfiguration = heightConfiguration;
		this.dimensions = dimensions;
		setResultSymbols(new ResultSymbolData[0][]);
	}

	public ResultSymbolData[][] actualSymbols {
		get { return actualSymbolsArray.resultSymbols; }
	}

	// Builds the cells from item identifiers; each cell's symbol type comes from the machine's
	// symbol dimensions, or from the identifier's name for items the machine does not list.
	public void setActualAndVisibleSymbols(string[][] itemIdentifiers) {
		ResultSymbolData[][] symbols = new ResultSymbolData[itemIdentifiers.Length][];
		for (int reel = 0; reel < itemIdentifiers.Length; reel++) {
			symbols[reel] = new ResultSymbolData[itemIdentifiers[reel].Length];
			for (int row = 0; row < itemIdentifiers[reel].Length; row++) {
				string itemIdentifier = itemIdentifiers[reel][row];
				symbols[reel][row] = new ResultSymbolData(itemIdentifier, (int)getSymbolType(heightConfiguration, itemIdentifier));
			}
		}
		setResultSymbols(symbols);
	}

	public void setResultSymbols(ResultSymbolData[][] resultSymbols) {
		actualSymbolsArray = new SymbolsArray(resultSymbols, dimensions);
	}

	// A symbol listed in the height configuration has its type there; otherwise the identifier
	// is read as a SYMBOLS name, dropping "_suffix" parts until one matches
	// ("NORMAL_1_STICKY" is NORMAL_1).
	internal static OddsData.SYMBOLS getSymbolType(HeightConfiguration heightConfiguration, string itemIdentifier) {
		if (heightConfiguration != null && heightConfiguration.hasItemID(itemIdentifier)) {
			return heightConfiguration.getSymbolDimensionByItemId(itemIdentifier).symbolIdentifier;
		}
		string name = itemIdentifier ?? string.Empty;
		while (name.Length > 0) {
			OddsData.SYMBOLS symbol;
			if (Enum.TryParse(name, out symbol) && Enum.IsDefined(typeof(OddsData.SYMBOLS), symbol)) {
				return symbol;
			}
			int cut = name.LastIndexOf('_');
			name = cut < 0 ? string.Empty : name.Substring(0, cut);
		}
		return OddsData.SYMBOLS.NORMAL_1;
	}

	public void AddSideExperienceResultData(ISideExperienceResultData sideExperienceResultData) {
		sideExperiencesResultData.Add(sideExperienceResultData);
	}

	public List<ISideExperienceResultData> GetSideExperiencesResultData() {
		return sideExperiencesResultData;
	}

	public void CleanSideExperienceResultData() {
		sideExperiencesResultData.Clear();
	}

	// The side experience data of every cell, reel by reel.
	public List<ISideExperienceSymbolData> GetSideExperienceSymbolData() {
		List<ISideExperienceSymbolData> symbolData = new List<ISideExperienceSymbolData>();
		foreach (ResultSymbolData symbol in actualSymbolsArray.getResultSymbolsList()) {
			symbolData.AddRange(symbol.sideExperiences);
		}
		return symbolData;
	}

	// A copy whose cells and lists can be changed without touching this result.
	public ResultSet Clone() {
		ResultSet copy = new ResultSet(heightConfiguration, dimensions);
		ResultSymbolData[][] symbols = new ResultSymbolData[actualSymbols.Length][];
		for (int reel = 0; reel < symbols.Length; reel++) {
			symbols[reel] = new ResultSymbolData[actualSymbols[reel].Length];
			for (int row = 0; row < symbols[reel].Length; row++) {
				symbols[reel][row] = actualSymbols[reel][row].Clone();
			}
		}
		copy.setResultSymbols(symbols);
		copy.sideExperiencesResultData.AddRange(sideExperiencesResultData);
		copy.SackWin = SackWin;
		copy.BonusResult = BonusResult;
		copy.hasScatter = hasScatter;
		copy.hasBonus = hasBonus;
		copy.hasRespin = hasRespin;
		return copy;
	}
}
