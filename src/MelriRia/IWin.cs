using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// One win the spin director hands to Machine.onWin; side experience directors may attach their
	/// result data to it.
	/// </summary>
	public interface IWin {
		WIN_TYPE getWinType();

		long getWinAmount();

		List<ISideExperienceResultData> SideExperienceResultData { get; set; }
	}
}
