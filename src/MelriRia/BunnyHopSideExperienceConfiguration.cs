using System;

namespace MelriRia
{
	[Serializable]
	public class BunnyHopSideExperienceConfiguration
	{
		public bool hasBunnyHopSideExperience;
		public string hopItemIdentifier = "BUNNY";
		public BunnyHopCell[] board = new BunnyHopCell[0];

		[Serializable]
		public class BunnyHopCell
		{
			public eBunnyHopCellType type;
			public int value;
		}
	}
}
