using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A spin's bunny hops: the start cell, the cells passed and landed on, and the coins and free spins won.
	/// </summary>
	public class BunnyHopSideExperienceResultData : ISideExperienceResultData
	{
		public BunnyHopSideExperienceResultData(int startPosition, List<int> path, List<eBunnyHopCellType> landedCells, long coinsWon, int freeSpinsWon)
		{
			StartPosition = startPosition;
			Path = path;
			LandedCells = landedCells;
			CoinsWon = coinsWon;
			FreeSpinsWon = freeSpinsWon;
		}

		public int StartPosition { get; private set; }
		public List<int> Path { get; private set; }
		public List<eBunnyHopCellType> LandedCells { get; private set; }
		public long CoinsWon { get; private set; }
		public int FreeSpinsWon { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.BUNNY_HOP_DATA; } }
	}
}
