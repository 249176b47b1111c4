/// <summary>
/// Symbol type numbers as stored in ResultSymbolData.symbolIdentifier (the OddsData.SYMBOLS values).
/// </summary>
public static class SymbolIdentifier {
	public const int WILD = (int)OddsData.SYMBOLS.WILD;
}
