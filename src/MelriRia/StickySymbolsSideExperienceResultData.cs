namespace MelriRia
{
	/// <summary>
	/// State of a sticky run after a spin: whether it was the run's last spin and the line wins of the
	/// run so far.
	/// </summary>
	public class StickySymbolsSideExperienceResultData : ISideExperienceResultData
	{
		public bool lastSpin;
		public long accumulatedLineWin;

		public StickySymbolsSideExperienceResultData(bool lastSpin, long accumulatedLineWin)
		{
			this.lastSpin = lastSpin;
			this.accumulatedLineWin = accumulatedLineWin;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE; } }
	}
}
