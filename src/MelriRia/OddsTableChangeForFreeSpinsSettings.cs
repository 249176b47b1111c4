using System;

namespace MelriRia
{
	[Serializable]
	public class OddsTableChangeForFreeSpinsSettings
	{
		public OddsTableFreeSpinsDefinition[] oddsTables = new OddsTableFreeSpinsDefinition[0];
	}
}
