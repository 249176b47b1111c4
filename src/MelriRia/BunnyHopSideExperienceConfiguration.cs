using System;

namespace MelriRia
{
	/// <summary>
	/// A machine's bunny hop settings: whether it has the experience, the hop symbol and the board.
	/// </summary>
	[Serializable]
	public class BunnyHopSideExperienceConfiguration
	{
		public bool hasBunnyHopSideExperience;
		public string hopItemIdentifier = "BUNNY";
		public BunnyHopCell[] board = new BunnyHopCell[0];

		/// <summary>
		/// One cell of the bunny hop board: its type and value.
		/// </summary>
		[Serializable]
		public class BunnyHopCell
		{
			public eBunnyHopCellType type;
			public int value;
		}
	}
}
