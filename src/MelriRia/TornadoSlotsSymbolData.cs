using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A cell of a tornado spin: what it showed before the shuffle and what it held when drawn.
	/// shouldRunSymbolShuffleExperience is true on the shuffle spins and false on the spin that queues
	/// them. The view binds symbol and the flying copy swappingSymbol.
	/// </summary>
	public class TornadoSlotsSymbolData : ISideExperienceSymbolData
	{
		public int originalSymbolIdentifier;
		public string originalItemIdentifier;
		public string newItemIdentifier;
		public bool switchStickiness;
		public bool shouldRunSymbolShuffleExperience;
		public Symbol symbol;
		public GameObject swappingSymbol;

		public TornadoSlotsSymbolData(int originalSymbolIdentifier, string originalItemIdentifier, string newItemIdentifier, bool switchStickiness, bool shouldRunSymbolShuffleExperience)
		{
			this.originalSymbolIdentifier = originalSymbolIdentifier;
			this.originalItemIdentifier = originalItemIdentifier;
			this.newItemIdentifier = newItemIdentifier;
			this.switchStickiness = switchStickiness;
			this.shouldRunSymbolShuffleExperience = shouldRunSymbolShuffleExperience;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.TORNADO_EXPERIENCE_DATA; } }
	}
}
