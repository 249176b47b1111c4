using System;
using System.Collections.Generic;

namespace MelriRia
{
	[Serializable]
	public class FeatureReels
	{
		public int freeSpins;
		public string fetuareReelsTag;
		public List<string> symbolsToWild = new List<string>();
	}
}
