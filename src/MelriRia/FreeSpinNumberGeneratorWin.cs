using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The free spins drawn for the scatter, and the numbers drawn from.
	/// </summary>
	public class FreeSpinNumberGeneratorWin : ISideExperienceWin
	{
		public FreeSpinNumberGeneratorWin(FreeSpinNumberGeneratorResultData resultData)
		{
			this.resultData = resultData;
		}

		public FreeSpinNumberGeneratorResultData resultData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.FREE_SPIN_NUMBER_GENERATOR; }
	}
}
