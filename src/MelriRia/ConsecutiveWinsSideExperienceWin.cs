/*
 * Carries the streak's result data and the cells it changes to the displayer. It pays nothing
 * itself, since getWinAmount always returns zero.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The winning streak and the cells it changes.
	/// </summary>
	public class ConsecutiveWinsSideExperienceWin : ISideExperienceWin
	{
		public ConsecutiveWinsSideExperienceWin(ConsecutiveWinsSideExperienceResultData resultData, List<ConsecutiveWinsSideExperienceSymbolData> symbolsData)
		{
			this.resultData = resultData;
			this.symbolsData = symbolsData;
		}

		public ConsecutiveWinsSideExperienceResultData resultData { get; private set; }
		public List<ConsecutiveWinsSideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		/// <summary>
		/// Always zero, so counting this win adds nothing to a spin's coins.
		/// </summary>
		public long getWinAmount() { return 0; }
		/// <summary>
		/// The constructor does not fill this.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.CONSECUTIVE_WINS_WIN; }
	}
}
