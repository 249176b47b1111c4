using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Shown before the lines of a spin whose reels were set to an enforced state; resultSet is that
	/// spin's result with its triggers.
	/// </summary>
	public class EnforceReelStateSideExperienceWin : ISideExperienceWin
	{
		public ResultSet resultSet;

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.ENFORCE_REEL_STATE; }
	}
}
