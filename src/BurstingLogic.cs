/// <summary>
/// Bursting cascade: the winning symbols burst where they are and nothing falls; the emptied
/// cells (null) are refilled in place.
/// </summary>
public class BurstingLogic : CascadingLogic {
	protected override ResultSymbolData[] collapseReel(ResultSymbolData[] reel, bool[] removed) {
		ResultSymbolData[] collapsed = new ResultSymbolData[reel.Length];
		for (int row = 0; row < reel.Length; row++) {
			collapsed[row] = removed[row] ? null : reel[row];
		}
		return collapsed;
	}
}
