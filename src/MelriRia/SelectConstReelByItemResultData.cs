namespace MelriRia
{
	/// <summary>
	/// Progress of the collected items during free spins: this spin's count, the total, the reel set
	/// reached (-1 none yet) and, on the last free spin, the items the view animates.
	/// </summary>
	public class SelectConstReelByItemResultData : ISideExperienceResultData
	{
		public int collectedThisSpin;
		public int totalCollected;
		public int reelLevel;
		public string reelTag;
		public bool reelsChanged;
		public string[] itemsToAnimate = new string[0];

		public SideExperienceDataType type { get { return SideExperienceDataType.SELECT_CONST_REEL; } }
	}
}
