using System;

namespace MelriRia
{
	[Serializable]
	public class ConsecutiveWinsSymbols
	{
		public OddsData.SYMBOLS symbol;
		public int numberOfWins;
	}
}
