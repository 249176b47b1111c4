using System;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The feature reels used for a number of free spins, and the symbols they may turn wild.
	/// </summary>
	[Serializable]
	public class FeatureReels
	{
		public int freeSpins;
		public string fetuareReelsTag;
		public List<string> symbolsToWild = new List<string>();
	}
}
