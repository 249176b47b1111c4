using System.Collections.Generic;
using MelriRia;

/// <summary>
/// The pay table of a machine, built from MachineSettings.payTableData. Entry i of a symbol's row
/// is what (i + 1) of a kind pays. The SCATTER row gives free spins instead of coins: in the
/// free-spin table a retrigger gives scatterConfiguration.freeSpinsRetrigger free spins when set,
/// and nothing when the machine has no retrigger. A DECIMAL table holds hundredths of a multiplier.
/// </summary>
public class PayTable : IPayTable {
	private Dictionary<OddsData.SYMBOLS, PayTableValue[]> lineValues = new Dictionary<OddsData.SYMBOLS, PayTableValue[]>();
	private Dictionary<OddsData.SYMBOLS, PayTableValue[]> anywhereValues = new Dictionary<OddsData.SYMBOLS, PayTableValue[]>();
	private CombinationConfiguration combinationConfiguration;
	private bool isDecimal;
	private bool isFreeSpin;
	private ScatterConfiguration scatterConfiguration;

	public PayTable(MachineSettings machineSettings, bool isFreeSpin) {
		PayTableData data = machineSettings.payTableData;
		this.isFreeSpin = isFreeSpin;
		scatterConfiguration = machineSettings.SCATTER_CONFIGURATION;
		isDecimal = data.type == PayTableData.TYPE.DECIMAL;
		fill(lineValues, data.data);
		if (data.useScatterTableData) {
			fill(anywhereValues, data.scatterData);
		}
		if (data.combinationConfiguration.hasSymbolCombination) {
			combinationConfiguration = data.combinationConfiguration;
		}
	}

	private static void fill(Dictionary<OddsData.SYMBOLS, PayTableValue[]> values, SymbolPayData[] rows) {
		if (rows == null) {
			return;
		}
		foreach (SymbolPayData row in rows) {
			PayTableValue[] entries = new PayTableValue[row.pay.Length];
			for (int i = 0; i < entries.Length; i++) {
				entries[i] = new PayTableValue(row.pay[i], row.valueType);
			}
			values[row.symbolIdentifier] = entries;
		}
	}

	// The entry for (index + 1) of a kind, or 0 when the symbol has no row, the row pays another
	// way, or the table is shorter.
	public long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int index) {
		PayTableValue entry = getEntry(lineValues, symbol, index + 1);
		return entry != null && entry.valueType == valueType ? entry.value : 0;
	}

	// Coins that count symbols in a row (on a line or on all ways) pay for one bet per line.
	public long getLineWin(OddsData.SYMBOLS symbol, int count, long betPerLine) {
		return toCoins(getEntry(lineValues, symbol, count), betPerLine);
	}

	// Coins that count symbols anywhere on the screen pay: the scatter table when the machine
	// has one, else the line table.
	public long getAnywhereWin(OddsData.SYMBOLS symbol, int count, long betPerLine) {
		Dictionary<OddsData.SYMBOLS, PayTableValue[]> values = anywhereValues.ContainsKey(symbol) ? anywhereValues : lineValues;
		return toCoins(getEntry(values, symbol, count), betPerLine);
	}

	public bool hasCombinations {
		get { return combinationConfiguration != null; }
	}

	// The combination group (e.g. "any bar") whose symbols all the given symbols belong to,
	// or null. The group pays as its paying symbol in the combination table.
	public CombinationCollectionConfiguration getCombination(List<OddsData.SYMBOLS> symbols) {
		if (combinationConfiguration == null) {
			return null;
		}
		foreach (CombinationCollectionConfiguration combination in combinationConfiguration.CombinationCollectionConfigurations) {
			if (symbols.TrueForAll(symbol => combination.symbolsCombinationsCollection.Contains(symbol))) {
				return combination;
			}
		}
		return null;
	}

	public long getCombinationWin(CombinationCollectionConfiguration combination, int count, long betPerLine) {
		foreach (SymbolPayData row in combinationConfiguration.symbolPayData) {
			int index = getIndex(row.pay.Length, count);
			if (row.symbolIdentifier == combination.payingSymbolIdentifier && count > 0 && index < row.pay.Length) {
				return toCoins(new PayTableValue(row.pay[index], row.valueType), betPerLine);
			}
		}
		return 0;
	}

	// Free spins count scatters give. The free-spin table pays the retrigger amount instead.
	public int getScatterFreeSpins(int count) {
		PayTableValue entry = getEntry(lineValues, OddsData.SYMBOLS.SCATTER, count);
		int freeSpins = entry != null ? (int)entry.value : 0;
		if (isFreeSpin && freeSpins > 0) {
			if (!scatterConfiguration.hasRetrigger) {
				return 0;
			}
			if (scatterConfiguration.freeSpinsRetrigger > 0) {
				return scatterConfiguration.freeSpinsRetrigger;
			}
		}
		return freeSpins;
	}

	// The value count symbols of a feature (bonus, mystery box) reach, 0 when they do not.
	public long getFeatureValue(OddsData.SYMBOLS symbol, int count) {
		PayTableValue entry = getEntry(lineValues, symbol, count);
		return entry != null ? entry.value : 0;
	}

	// The smallest count that pays for this symbol, or 0 when its row pays nothing.
	public int getMinimumWinningCount(OddsData.SYMBOLS symbol) {
		PayTableValue[] entries;
		if (lineValues.TryGetValue(symbol, out entries)) {
			for (int i = 0; i < entries.Length; i++) {
				if (entries[i].value > 0) {
					return i + 1;
				}
			}
		}
		return 0;
	}

	private PayTableValue getEntry(Dictionary<OddsData.SYMBOLS, PayTableValue[]> values, OddsData.SYMBOLS symbol, int count) {
		PayTableValue[] entries;
		if (count <= 0 || !values.TryGetValue(symbol, out entries) || entries.Length == 0) {
			return null;
		}
		int index = getIndex(entries.Length, count);
		return index < entries.Length ? entries[index] : null;
	}

	// Index of the entry for count of a kind; a count beyond the table falls outside it.
	protected virtual int getIndex(int length, int count) {
		return count - 1;
	}

	private long toCoins(PayTableValue entry, long betPerLine) {
		if (entry == null) {
			return 0;
		}
		long coins = entry.valueType == PayTableValue.PayTableValueType.CONSTANT ? entry.value : entry.value * betPerLine;
		return isDecimal ? coins / 100 : coins;
	}
}
