using System;

namespace MelriRia
{
	/// <summary>
	/// The odds tables free spins may be played on.
	/// </summary>
	[Serializable]
	public class OddsTableChangeForFreeSpinsSettings
	{
		public OddsTableFreeSpinsDefinition[] oddsTables = new OddsTableFreeSpinsDefinition[0];
	}
}
