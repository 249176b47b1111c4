namespace MelriRia {
	// Symbol types by number, with the values of OddsData.SYMBOLS, so (int)TYPE.WILD is the wild's
	// ResultSymbolData.symbolIdentifier.
	public class SymbolID {
		public enum TYPE {
			WILD = (int)OddsData.SYMBOLS.WILD
		}
	}
}
