/// <summary>
/// The weight of one item (itemIdentifier, of type symbolType) in the draw of one reel.
/// </summary>
public class SymbolOddsData {
	public OddsData.SYMBOLS symbolType;
	public int probability;
	public string itemIdentifier;

	public SymbolOddsData(OddsData.SYMBOLS symbolType) : this(symbolType, 0, symbolType.ToString()) {
	}

	public SymbolOddsData(OddsData.SYMBOLS symbolType, int probability, string itemIdentifier) {
		this.symbolType = symbolType;
		this.probability = probability;
		this.itemIdentifier = itemIdentifier;
	}

	public void Copy(SymbolOddsData other) {
		symbolType = other.symbolType;
		probability = other.probability;
		itemIdentifier = other.itemIdentifier;
	}
}
