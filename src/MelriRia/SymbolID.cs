namespace MelriRia {
	/// <summary>
	/// Symbol types by number, with the values of OddsData.SYMBOLS, so (int)TYPE.WILD is the wild's
	/// ResultSymbolData.symbolIdentifier.
	/// </summary>
	public class SymbolID {
		/// <summary>
		/// Symbol types by number; only the wild is named.
		/// </summary>
		public enum TYPE {
			WILD = (int)OddsData.SYMBOLS.WILD
		}
	}
}
