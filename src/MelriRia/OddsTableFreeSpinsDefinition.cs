using System;

namespace MelriRia
{
	/// <summary>
	/// One odds table free spins may be played on: the table's identifier, the item the reels show
	/// more of while it is used, and its weight in the draw when free spins start.
	/// </summary>
	[Serializable]
	public class OddsTableFreeSpinsDefinition : IWeightedProperty
	{
		public string oddsTableIdentifier;
		public string reelSymbol;
		public int weight;

		public int Weight { get { return weight; } }
	}
}
