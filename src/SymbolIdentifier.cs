// Symbol type numbers as stored in ResultSymbolData.symbolIdentifier (the OddsData.SYMBOLS values).
public static class SymbolIdentifier {
	public const int WILD = (int)OddsData.SYMBOLS.WILD;
}
