using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The cells that turned into jumping wilds this spin; it pays nothing itself.
	/// </summary>
	public class JumpingWildsSideExperienceWin : ISideExperienceWin
	{
		public JumpingWildsSideExperienceWin(List<JumpingWildsSideExperienceSymbolData> symbols)
		{
			this.symbols = symbols;
		}

		public List<JumpingWildsSideExperienceSymbolData> symbols { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.JUMPING_WILDS_WIN; }
	}
}
