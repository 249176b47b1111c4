using System;

namespace MelriRia
{
	/// <summary>
	/// A symbol that turns wild once the winning streak reaches numberOfWins.
	/// </summary>
	[Serializable]
	public class ConsecutiveWinsSymbols
	{
		public OddsData.SYMBOLS symbol;
		public int numberOfWins;
	}
}
